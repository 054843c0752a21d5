/*
 * Two serializable types: one pairs a keys string with a deepth count, and an abstract base gives
 * subclasses a thread name and one string-returning method they must implement.
 */
using System;

using System.Data.Common;
using System.Data.SqlClient;
using WELVOZA.lib.model;
using WELVOZA.lib;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactoryDb;
using Net.LikeShow.ContentAnalyze;
using System.Web;
using ALTALIX.neibu.zhanquan.lib;
namespace ALTALIX.neibu.zhanquan.lib
{
    [Serializable]

    public class caiji_more_keys_info
    {
        public string keys = "";
        public int deepth = 0;
    }

    [Serializable]
    public abstract class resume_able_thread_base_class 
    {
        public string mythreadname = "";
        public abstract string main_thread_by_tick_method();
    }
}
