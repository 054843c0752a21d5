/*
 * Registers three background tick tasks, each an ExecItem wrapping a task object with its own
 * thread name, then starts the executor through BkExecManager.Execer.dothread(). The demo task
 * adds one to a counter and logs it on every tick.
 */
using System;
using System.Web;
using System.Data.OleDb;



using WELVOZA.lib;
using WELVOZA.lib.model;
using WELVOZA.lib.comm;

namespace ALTALIX.neibu.zhanquan.lib
{
    public class resume_able_thread
    {
        public static  void add_sys_tick_task()
        {
            ExecItem itm0 = new ExecItem(new resume_able_thread_tick_show { mythreadname = "zhunquan_thread" }, "_1", null, "系统后台任务tick", "", false);
            ExecItem itm1 = new ExecItem(new ruan_api_caiji_more_keys_by_ticks_class { mythreadname = "keys_more_caiji_thread" }, "_1", null, "keys_more_caiji_thread_tick", "", false);
            ExecItem itm2 = new ExecItem(new ruan_api_caiji_artc_by_ticks_class { mythreadname = "artc_caiji_thread" }, "_1", null, "artc_caiji_thread_tick", "", false);
            BkExecManager.Execer.dothread();
        }
    }

   
    /// <summary>
    /// 演示tick类,程序会定时调用任务中的主函数"main_thread_by_tick_method",每次把当前tick计数写入日志
    /// </summary>
    [Serializable]
    public class resume_able_thread_tick_show : resume_able_thread_base_class
    {

        public int cur_tick = 0;
        /// <summary>
        /// Returns "redo_it" on every call; cur_tick is an instance field, so the logged count
        /// rises by one with each call on the same object.
        /// </summary>
        public override string main_thread_by_tick_method()
        {
            cur_tick++;
            ExecItem.wtlog("cur_tick: "+cur_tick.ToString() + " ");
            return "redo_it";
        }
    }
}
