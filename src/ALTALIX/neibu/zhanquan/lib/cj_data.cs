/*
 * Reads and writes settings rows through DbHelper. Constructing it registers the instance as
 * DbHelper's provider, so the IDbBase factory methods choose SQL Server or OLE DB objects from the
 * isaccess_or_mssql config value. Per-site settings sit in the table named by dataTb_before plus
 * "_zz_webs_settings", keyed by set_type and webid, and global ones sit in zz_settings. Arguments
 * go through sql_str before being joined into SQL text, while the zz_exe_Sql_* methods run the
 * caller's SQL unchanged.
 */
using System;
using System.Data;
using System.Data.Common;
using WELVOZA.lib;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactoryDb;
namespace ALTALIX.neibu.zhanquan.lib
{
	/// <summary>
	/// cj_data 的摘要说明。
	/// </summary>
	public  class cj_data:WELVOZA.lib.dalFactoryDb.IDbBase
    
    {
        public string Prea="cb_";
        public string tb="";
        /// <summary>
        /// Set to 1 while zz_get_web_a_setting_byinit runs, so another call on the same instance
        /// waits until it returns to 0.
        /// </summary>
        public int suoding_1 = 0;
		public cj_data()
		{
			// The provider is set before the config is initialized, and later DbHelper calls build
			// their commands, connections, adapters and parameters through the methods below.
			WELVOZA.lib.dalFactoryDb.DbHelper.Provider=this;
            WELVOZA.lib.model.WELVOZAConfig.WELVOZAConfig_init();
		}
        protected string Pre;
 

        #region    IDbBase 成员
        DbCommand WELVOZA.lib.dalFactoryDb.IDbBase.CreateCommand()
        {
            // "1" selects SqlClient, and any other value, null included, selects OleDb. Each
            // factory method repeats the same test, so all four objects come from one provider.
            if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "1")
            {
                return new System.Data.SqlClient.SqlCommand();
            }
            else
            {
                return new System.Data.OleDb.OleDbCommand();
            }


        }

        DbConnection WELVOZA.lib.dalFactoryDb.IDbBase.CreateConnection()
        {
            if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "1")
            {
                return new System.Data.SqlClient.SqlConnection();
            }
            else
            {
                return new System.Data.OleDb.OleDbConnection();
            }
        }

        DbDataAdapter WELVOZA.lib.dalFactoryDb.IDbBase.CreateDataAdapter()
        {
            if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "1")
            {
                return new System.Data.SqlClient.SqlDataAdapter();
            }
            else
            {
                return new System.Data.OleDb.OleDbDataAdapter();
            }
        }

        DbParameter WELVOZA.lib.dalFactoryDb.IDbBase.CreateParameter()
        {
            if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "1")
            {
                return new System.Data.SqlClient.SqlParameter();
            }
            else
            {
                return new System.Data.OleDb.OleDbParameter();
            }
        }
        #endregion
        private static string sql_str(string s)
        {
            // Doubles each single quote so the value stays inside a quoted literal: O'Neil becomes
            // O''Neil. Null is returned as null.
            return s == null ? null : s.Replace("'", "''");
        }
        /// <summary>
        /// 更新网站一些独立配置的值,所有像生成目录这种带网站id的
        /// </summary>
        public void zz_update_web_a_setting(string set_type, string webid, string set_value)
        {
            // The select only checks whether a row exists for this webid and set_type. If none is
            // found, a row is inserted first so that the update below has a target.
            string sql = "select * from " + WELVOZA.lib.model.WELVOZAConfig.dataTb_before + "_zz_webs_settings where set_type='" + sql_str(set_type) + "' and webid='" + sql_str(webid) + "'";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, null);
            if (dt.Rows.Count == 0)
            {
                // setid is the result of RandomStr.CreateRadNum(12, false) followed by the current
                // second, which adds one or two digits (0 to 59).
                string setid = RandomStr.CreateRadNum(12, false) + DateTime.Now.Second.ToString();
                // The inserted value has its quotes removed instead of doubled, but the update
                // below replaces it with the sql_str form.
                string sqlid = "insert into " + WELVOZA.lib.model.WELVOZAConfig.dataTb_before + "_zz_webs_settings(webid,set_value,set_type,setid) values('" + sql_str(webid) + "','" + set_value.Replace("'", "") + "','" + set_type.Replace("'", "") + "','" + setid + "')";
                DbHelper.ExecuteNonQuery(CommandType.Text, sqlid, null);
            }


            int iup = 1;
            if (iup == 1)
            {
                // The update runs after either path and changes every row that matches webid and
                // set_type.
                string sqlup = "update  " + WELVOZA.lib.model.WELVOZAConfig.dataTb_before + "_zz_webs_settings  set set_value='" + sql_str(set_value) + "' where webid='" + sql_str(webid) + "' and set_type='" + sql_str(set_type) + "'";
                DbHelper.ExecuteNonQuery(CommandType.Text, sqlup, null);
            }
        }
        public string zz_get_setting(string typea)
        {
            string sql = "select set_value from zz_settings  where set_type='" + sql_str(typea) + "'";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, null);
            if (dt.Rows.Count > 0)
            {
                // Only the first matching row is read. With no row the result is "", the same as a
                // stored empty value.
                return dt.Rows[0]["set_value"].ToString();
            }
            else
                return "";
        }
        public void zz_update_setting(string typea, string set_value)
        {
            // Changes only existing rows. If no row has this set_type, nothing is inserted.
            string sql = "Update zz_settings   set set_value='" + sql_str(set_value) + "'  where set_type='" + sql_str(typea) + "'";
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, null);

        }
        public string zz_get_web_a_setting_byinit(string set_type, string webid, string initvalue)
        {
            int maxlock = 40;
            int jslock = 0;
            // Waits in 10 ms steps while the flag is held and stops after 40 steps (about 400 ms),
            // then continues either way.
            while (suoding_1 == 1 && jslock < maxlock)
            {
                jslock = jslock + 1;
                System.Threading.Thread.Sleep(10);
            }
            System.Threading.Thread.Sleep(10);
            // Both return paths below reset the flag to 0.
            suoding_1 = 1;

            string sql = "select * from " + WELVOZA.lib.model.WELVOZAConfig.dataTb_before + "_zz_webs_settings where set_type='" + sql_str(set_type) + "' and webid='" + sql_str(webid) + "'";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, null);
            if (dt.Rows.Count > 0)
            {
                suoding_1 = 0;
                return dt.Rows[0]["set_value"].ToString();
            }
            else
            {
                string setid = RandomStr.CreateRadNum(12, false) + DateTime.Now.Second.ToString();
                string sqlid = "insert into " + WELVOZA.lib.model.WELVOZAConfig.dataTb_before + "_zz_webs_settings(webid,set_value,set_type,setid) values('" + sql_str(webid) + "','" + initvalue.Replace("'", "") + "','" + set_type.Replace("'", "") + "','" + setid + "')";
                DbHelper.ExecuteNonQuery(CommandType.Text, sqlid, null);
                suoding_1 = 0;
                // The value returned is initvalue as passed, while the stored copy has its quotes
                // removed, so "a'b" is stored as "ab" but "a'b" is returned.
                return initvalue;
            }

        }
        public DataTable zz_exe_Sql_table(string sqla)
        {

            // The SQL runs as given, with no parameters, so any quoting must already be in sqla.
            return DbHelper.ExecuteTable(CommandType.Text, sqla, null);
        }
        public int zz_exe_Sql_get_count(string sqla)
        {

            // Counts rows by loading the whole result into a DataTable.
            return DbHelper.ExecuteTable(CommandType.Text, sqla, null).Rows.Count;
        }
        public void zz_exe_Sql_noquery(string sqla)
        {
            DbHelper.ExecuteNonQuery(CommandType.Text, sqla, null);
        }

    }
}
