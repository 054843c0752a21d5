/*
 * Holds one static edition flag read when category pages are built: 1 turns on the host-domain
 * check and leaves out the footer notice, and 0 does the reverse.
 */
using WELVOZA.lib.comm;
using System.Web;
using System.Data.Common;
using WELVOZA.lib.dalFactory;
using WELVOZA.lib.dalFactoryData;
using WELVOZA.lib.dalFactoryDb;

namespace WELVOZA.lib.Process_Templet
{
    public class LabelMass_ext
    {
        public LabelMass_ext()
        {

        }
        /// <summary>
        /// 商业版标志,为1时检查域名授权
        /// </summary>
        public static readonly int is_shangyeban = 1;
    }
}
