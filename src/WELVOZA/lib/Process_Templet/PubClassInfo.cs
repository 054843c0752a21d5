/*
 * Plain data holder for one site category: a numeric Id plus string fields that default to zero or
 * empty, linked upward through ParentID.
 */
using System.Web;

namespace WELVOZA.lib.Process_Templet
{
    public class  PubClassInfo
    {
         public int Id = 0;//编号
        public string ClassID = string.Empty;//栏目Id
        public string ClassCName = string.Empty;//类名
        public string ClassEName = string.Empty;//拼音简写
        public string ParentID = string.Empty;//父ID
        public string IsURL = string.Empty;//链接地址
        public string SiteID = string.Empty;//站点ID
    }
}
