/*
 * Reads and writes custom template labels in one table whose name is Pre plus "_c_syslabel".
 * Labels are listed, fetched by their string key zt_id, soft-deleted, restored and purged. One
 * method saves a label from the current web request's form values. It checks the label name's
 * format and uniqueness, then inserts a new label when the id is empty and updates the existing
 * one otherwise. Two lookups follow a label's SiteID into the sites table. A separate static class
 * opens SQL Server connections from an app setting.
 */
using WELVOZA.lib.dalFactoryData;
using System.Data;
using System.Web;
using WELVOZA.lib.comm;
using System.Data.Common;
using WELVOZA.lib.dalFactoryDb;
using System;
using WELVOZA.lib.dalFactory;


namespace WELVOZA.lib.dalFactoryData
{
    public class d_syslabel : DbBase
    {
        /// <summary>
        /// Table name without prefix; the constructor sets it, and every query prefixes it with
        /// Pre.
        /// </summary>
        public string tbname = "";
        public d_syslabel()
        {
            tbname = "_c_syslabel";
        }

        /// <summary>
        /// Returns every label, recycled ones included because nothing filters on isRecyle, with
        /// the highest id first.
        /// </summary>
        public DataTable get_zhuanti_list()
        {
            string sql = "Select * From " + Pre + tbname + " order by id desc";
            return DbHelper.ExecuteTable(CommandType.Text, sql);
        }

        public DataTable get_a_zhuanti(string id)
        {
            string sql = "Select * From " + Pre + tbname + " where zt_id=@ID";
            return DbHelper.ExecuteTable(CommandType.Text, sql, welvozaDbParameter.make("@Id", id ?? ""));

        }
        /// <summary>
        /// Returns the zt_name of the first row matching the key, or an empty string when no row
        /// matches.
        /// </summary>
        public string get_zhuantiname(string ID)
        {
            string sql = "Select * From " + Pre + tbname + " where zt_id=@ID";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, welvozaDbParameter.make("@Id", ID));
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["zt_name"].ToString();
            }
            else
            { return ""; }

        }
        /// <summary>
        /// Takes two lookups: the label row gives its SiteID, which is then matched against site_id
        /// in the sites table. If either lookup finds no row, the result is an empty string.
        /// </summary>
        public string get_zhuanti_sitename_by_ztid(string ID)
        {
            string sql = "Select * From " + Pre + tbname + " where zt_id=@ID";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, welvozaDbParameter.make("@Id", ID));
            if (dt.Rows.Count > 0)
            {
                sql = "Select * From " + Pre + "_c_sites where site_id=@ID";
                DataTable dt2 = DbHelper.ExecuteTable(CommandType.Text, sql, welvozaDbParameter.make("@Id", dt.Rows[0]["SiteID"].ToString()));
                if (dt2.Rows.Count > 0)
                {
                    return dt2.Rows[0]["site_name"].ToString();
                }
            }
            return "";
        }
        /// <summary>
        /// Same two lookups as the site-name method, but returns site_id from the sites table. A
        /// non-empty result therefore means both the label and its site row exist.
        /// </summary>
        public string get_zhuanti_siteid_by_ztid(string ID)
        {
            string sql = "Select * From " + Pre + tbname + " where zt_id=@ID";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, welvozaDbParameter.make("@Id", ID));
            if (dt.Rows.Count > 0)
            {
                sql = "Select * From " + Pre + "_c_sites where site_id=@ID";
                DataTable dt2 = DbHelper.ExecuteTable(CommandType.Text, sql, welvozaDbParameter.make("@Id", dt.Rows[0]["SiteID"].ToString()));
                if (dt2.Rows.Count > 0)
                {
                    return dt2.Rows[0]["site_id"].ToString();
                }
            }
            return "";
        }
        ///   <summary>   
        ///   删除标签   
        ///   </summary>   
        //   <param   name= "id ">标签ID </param> 
        public int del_a_zhuanti(string id)
        {
            string strSql = string.Empty;
            retDB ret = welvozaDB.getconn();
            DbConnection conn = ret.dbconn;

            // Soft delete: isRecyle=1 moves the label to the recycle state, and reok sets it back
            // to 0. The method returns 1 whether or not any row matched.
            strSql = "update  " + Pre + tbname + " set isRecyle=1 where zt_id=@id";
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql, new DbParameter[] { welvozaDbParameter.make("@id", id ?? "") });

            return 1;
        }
        public int reok(string id)
        {
            string strSql = string.Empty;
            retDB ret = welvozaDB.getconn();
            DbConnection conn = ret.dbconn;

            // Restores a soft-deleted label by clearing isRecyle; it returns 1 regardless of how
            // many rows changed.
            strSql = "update  " + Pre + tbname + " set isRecyle=0 where zt_id=@id";
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql, new DbParameter[] { welvozaDbParameter.make("@id", id ?? "") });

            return 1;
        }
        ///   <summary>   
        ///   彻底删除标签   
        ///   </summary>   
        //   <param   name= "id ">标签ID </param> 
        public int del_a_zhuanti_finnaly(string id)
        {
            string strSql = string.Empty;
            retDB ret = welvozaDB.getconn();
            DbConnection conn = ret.dbconn;

            // Permanent removal, unlike the isRecyle flag used by the soft delete; returns 1
            // whatever the row count.
            strSql = "delete from  " + Pre + tbname + " where zt_id=@id";
            DbHelper.ExecuteNonQuery(CommandType.Text, strSql, new DbParameter[] { welvozaDbParameter.make("@id", id ?? "") });

            return 1;
        }

        /// <summary>
        /// Returns 0 after a browser alert when the name fails validation, 2 when another label
        /// already uses the name, and 1 after a successful insert or update. Only an empty id
        /// selects the insert path; any other id, null included, goes to the update path.
        /// </summary>
        public int update_a_zhuanti(string id)
        {
            string dName = "";
            if (string.IsNullOrEmpty(HttpContext.Current.Request["dName"]) == false)
            {
                dName = HttpContext.Current.Request["dName"];
            }
            if (dName == "")
            {
                rcomm.js_alert("请输入标签名");
                return 0;
            }
            // Names shorter than four characters fall to the else branch and are rejected. For
            // example, "{JW}" has length 4 but its prefix "{JW}" is not "{JW_", so it fails.
            // "{JW_" passes the prefix test but fails the closing-brace test. "{JW_news}" passes
            // every check.
            if (dName.Length >= 4)
            {
                // The prefix comparison is case-sensitive, so "{jw_news}" is rejected.
                if (dName.Substring(0, 4) != "{JW_")
                {
                    rcomm.js_alert("标签名必须以{JW_开头");
                    return 0;
                }
                if (dName.Length > 0)
                {
                    if (dName.Substring(dName.Length - 1, 1) != "}")
                    {
                        rcomm.js_alert("标签名必须以}号结尾");
                        return 0;
                    }
                }
                // The banned-word checks lower-case the name first, so "{JW_Free}" is rejected as
                // well as "{JW_free}".
                if (dName.ToLower().IndexOf("free") != -1)
                {
                    rcomm.js_alert("标签名不能含free");
                    return 0;
                }
                if (dName.ToLower().IndexOf("sys") != -1)
                {
                    rcomm.js_alert("标签名不能含sys");
                    return 0;
                }
                if (dName.ToLower().IndexOf("_syssets_") != -1)
                {
                    rcomm.js_alert("标签名不能含_syssets_");
                    return 0;
                }
            }
            else
            {
                rcomm.js_alert("标签名必须以{JW_开头");
                return 0;
            }


            // The description (zt_shuoming) and content (zt_cont) are optional and stay empty
            // strings when absent from the request.
            string dShuoming = "";
            if (string.IsNullOrEmpty(HttpContext.Current.Request["zt_shuoming"]) == false)
            {
                dShuoming = HttpContext.Current.Request["zt_shuoming"];
            }
            string dAbout = "";
            if (string.IsNullOrEmpty(HttpContext.Current.Request["zt_cont"]) == false)
            {
                dAbout = HttpContext.Current.Request["zt_cont"];
            }
            if (id == "")
            {
                // Any existing row with the same name blocks the insert, including a recycled one.
                string sql = "select * from " + Pre + tbname + " where zt_name=@zt_name";
                DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, welvozaDbParameter.make("@zt_name", dName));
                if (dt.Rows.Count > 0)
                {
                    return 2;
                }
                // The string key and numeric id both come from Public helpers given this table and
                // the column names.
                string t_id = Public.getRndId(tbname, "zt_id");
                int new_id = Public.getNumeId(tbname, "id");
                // The ntext parameters are sized to the actual text length, while name and key get
                // fixed sizes of 200 and 50.
                DbParameter[] parms = {
                                            welvozaDbParameter.make("@id",welvoza_dbtype.int_t,4),
                                             welvozaDbParameter.make("@zt_id",welvoza_dbtype.NVarChar, 50),
                                                welvozaDbParameter.make("@zt_name",welvoza_dbtype.NVarChar, 200),
                                                  welvozaDbParameter.make("@zt_shuoming",welvoza_dbtype.ntext, dShuoming.Length),
                                                    welvozaDbParameter.make("@zt_cont",welvoza_dbtype.ntext, dAbout.Length)
                                       };

                parms[0].Value = new_id;
                parms[1].Value = t_id;
                parms[2].Value = dName;
                parms[3].Value = dShuoming;
                parms[4].Value = dAbout;

                // A new label always starts with isRecyle=0, so it is not recycled.
                string strSql = "insert into " + Pre + tbname + "(id,zt_id,zt_name,zt_shuoming,zt_cont,isRecyle) values(@id,@zt_id,@zt_name,@zt_shuoming,@zt_cont,0)";
                DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);

            }
            else
            {
                // The duplicate check excludes the label's own row, so saving a label under its
                // current name is allowed.
                string sql = "select * from " + Pre + tbname + " where zt_name=@zt_name and zt_id<>@id";
                DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, welvozaDbParameter.make("@zt_name", dName), welvozaDbParameter.make("@id", id ?? ""));
                if (dt.Rows.Count > 0)
                {
                    return 2;
                }
                DbParameter[] parms = {
                                         
                                            welvozaDbParameter.make("@zt_name",welvoza_dbtype.NVarChar, 200),
                                                  welvozaDbParameter.make("@zt_shuoming",welvoza_dbtype.ntext, dShuoming.Length),
                                                    welvozaDbParameter.make("@zt_cont",welvoza_dbtype.ntext, dAbout.Length),
                                                  welvozaDbParameter.make("@id",welvoza_dbtype.NVarChar,200)
                                       };
                parms[0].Value = dName;
                parms[1].Value = dShuoming;
                parms[2].Value = dAbout;
                parms[3].Value = id;
                string strSql = "Update " + Pre + tbname + " set zt_name=@zt_name,zt_shuoming=@zt_shuoming,zt_cont=@zt_cont where zt_id=@id";



                DbHelper.ExecuteNonQuery(CommandType.Text, strSql, parms);

            }
            return 1;
        }


    }
}

public class DB
{
    /// <summary>
    /// Returns an already opened connection built from the OLEDBCONNECTIONSTRING app setting; the
    /// caller must close it.
    /// </summary>
    public static System.Data.SqlClient.SqlConnection CreateDB()
    {
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection();
        conn.ConnectionString = System.Configuration.ConfigurationManager.AppSettings["OLEDBCONNECTIONSTRING"].ToString();
        conn.Open();
        return conn;
    }

}
