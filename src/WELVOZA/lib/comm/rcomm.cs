using System;
using System.Data;
using System.Web;
using WELVOZA.lib.dalFactoryDb;

namespace WELVOZA.lib.comm
{
    public static class rcomm
    {
        /// <summary>
        /// 向页面输出一个脚本提示框
        /// </summary>
        public static void js_alert(string msg)
        {
            HttpContext.Current.Response.Write("<script>alert('" + msg.Replace("\\", "\\\\").Replace("'", "\\'") + "');</script>");
        }

        public static void closeconn(retDB r)
        {
            if (r != null && r.dbconn != null && r.dbconn.State != ConnectionState.Closed)
            {
                r.dbconn.Close();
            }
        }

        /// <summary>
        /// 数据表 tb 是否有字段 ziduan
        /// </summary>
        public static bool IsExist_ziduan(string tb, string ziduan)
        {
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, "select top 1 * from [" + tb + "]");
            return dt.Columns.Contains(ziduan);
        }

        /// <summary>
        /// 数据表 tb 是否存在
        /// </summary>
        public static bool IsExist_table(string tb)
        {
            try
            {
                DbHelper.ExecuteTable(CommandType.Text, "select top 1 * from [" + tb + "]");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
