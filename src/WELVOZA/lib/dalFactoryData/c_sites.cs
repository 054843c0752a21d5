using System.Data;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactoryDb;

namespace WELVOZA.lib.dalFactoryData
{
    /// <summary>
    /// 站点 (站群)
    /// </summary>
    public class c_sites : DbBase
    {
        public string tbname = "_c_sites";

        /// <summary>
        /// 顶级站点
        /// </summary>
        public DataTable get_allsite()
        {
            return DbHelper.ExecuteTable(CommandType.Text, "select * from " + Pre + tbname + " where deepth=0 order by id asc");
        }

        /// <summary>
        /// 站点下的子站点
        /// </summary>
        public DataTable get_childclass_list(string site_id)
        {
            return DbHelper.ExecuteTable(CommandType.Text, "select * from " + Pre + tbname + " where ParentId=@site_id order by id asc", welvozaDbParameter.make("@site_id", site_id));
        }

        /// <summary>
        /// 首页生成html的站点
        /// </summary>
        public DataTable get_allsite_need_htmled()
        {
            return DbHelper.ExecuteTable(CommandType.Text, "select * from " + Pre + tbname + " where is_htmled=1 order by id asc");
        }

        /// <summary>
        /// 根站点
        /// </summary>
        public DataTable get_root_site()
        {
            return DbHelper.ExecuteTable(CommandType.Text, "select * from " + Pre + tbname + " where isroot=1 order by id asc");
        }
    }
}
