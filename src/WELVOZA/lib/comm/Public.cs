using System;
using System.Data;
using WELVOZA.lib.dalFactoryDb;
using WELVOZA.lib.model;

namespace WELVOZA.lib.comm
{
    /// <summary>
    /// 由程序分配的编号, 表名不含前缀
    /// </summary>
    public static class Public
    {
        /// <summary>
        /// 表中 col 列的最大值加 1
        /// </summary>
        public static int getNumeId(string tb, string col)
        {
            return getNumeId_by_quan_tbname(WELVOZAConfig.dataTb_before + tb, col);
        }

        public static int getNumeId_by_quan_tbname(string tb, string col)
        {
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, "select max([" + col + "]) from [" + tb + "]");
            object o = dt.Rows[0][0];
            return o == DBNull.Value ? 1 : Convert.ToInt32(o) + 1;
        }

        /// <summary>
        /// 表中 col 列未用过的随机编号
        /// </summary>
        public static string getRndId(string tb, string col)
        {
            string sql = "select count(*) from [" + WELVOZAConfig.dataTb_before + tb + "] where [" + col + "]=@id";
            while (true)
            {
                string id = DateTime.Now.ToString("yyMMddHHmmss") + RandomStr.CreateRadNum(6, false);
                DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, welvozaDbParameter.make("@id", id));
                if (Convert.ToInt32(dt.Rows[0][0]) == 0)
                {
                    return id;
                }
            }
        }
    }
}
