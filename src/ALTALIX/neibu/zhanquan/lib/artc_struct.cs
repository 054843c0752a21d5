using System;

namespace ALTALIX.neibu.zhanquan.lib
{
    /// <summary>
    /// 采集到的一篇文章
    /// </summary>
    public class artc_struct
    {
        public string title;
        public string cont;
        public string get_from_url;
        public string zuozhe;
        public string fabu_time;
    }
}
