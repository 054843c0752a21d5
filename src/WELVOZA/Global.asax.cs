using System;
using System.Threading;
using System.Web;
using ALTALIX.neibu.zhanquan.lib;
using WELVOZA.lib.dalFactoryData;

namespace WELVOZA
{
    /// <summary>
    /// 网站启动: 开启后台任务, 定时采集 (spider_bytimer) 每分钟检查一次是否到时
    /// </summary>
    public class Global : HttpApplication
    {
        private static Timer spider_timer;

        protected void Application_Start(object sender, EventArgs e)
        {
            // BkExecManager 第一次用到时就读取任务目录,目录须先存在
            System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "App_Data/BkItem/");
            resume_able_thread.add_sys_tick_task();
            spider_timer = new Timer(spider_tick, null, 60000, 60000);
        }

        private static void spider_tick(object state)
        {
            try
            {
                new spider_bytimer().timer_thread();
            }
            catch
            {
            }
        }
    }
}
