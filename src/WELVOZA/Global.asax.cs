using System;
using System.Threading;
using System.Web;
using WELVOZA.lib.dalFactoryData;

namespace WELVOZA
{
    /// <summary>
    /// 网站启动: 定时采集 (spider_bytimer) 每分钟检查一次是否到时
    /// </summary>
    public class Global : HttpApplication
    {
        private static Timer spider_timer;

        protected void Application_Start(object sender, EventArgs e)
        {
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
