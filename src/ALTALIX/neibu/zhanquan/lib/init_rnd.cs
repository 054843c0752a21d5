using System;

namespace ALTALIX.neibu.zhanquan.lib
{
    /// <summary>
    /// 采集和伪原创共用的随机数
    /// </summary>
    public static class init_rnd
    {
        public static Random rand = new Random();

        /// <summary>
        /// 以当前时间重新播种
        /// </summary>
        public static void init()
        {
            rand = new Random(unchecked((int)DateTime.Now.Ticks));
        }
    }
}
