/*
 * Reads and writes the free label table, named Pre plus "_c_freelabel", through
 * dalFactoryDb.DbHelper with bound parameters, and the site lookups also read Pre plus "_c_sites".
 * Lookups return a DataTable or one column as a string, with "" when no row matches. Removal has
 * two stages: the isRecyle flag marks or restores a row, and a separate method deletes it for
 * good. update_a_zhuanti reads its fields from the current HTTP request, checks the label name,
 * rejects duplicate names, and then inserts when id is empty or updates the row with that zt_id.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using WELVOZA.lib.comm;
using System.Web.SessionState;
using System.Data;
using System.Data.Common;

namespace WELVOZA.lib.dalFactoryData{
	public class d_freelabel : DbBase
	{
        /// <summary>
        /// Table name without its prefix; each query puts Pre in front of it.
        /// </summary>
        public string tbname = "";
        public d_freelabel() { tbname = "_c_freelabel"; }
        public DataTable get_zhuanti_list()
        {
            // Returns every row, recycled ones included, newest id first.
            string cmdText_1 = "Select * From " + Pre + tbname + " order by id desc";
            return dalFactoryDb.DbHelper.ExecuteTable(CommandType.Text, cmdText_1);
        }
        public DataTable get_a_zhuanti(string id)
        {
            string cmdText_1 = "Select * From " + Pre + tbname + " where zt_id=@zt_id";
            // A null id is bound as "", so it only matches rows whose zt_id is empty.
            return dalFactoryDb.DbHelper.ExecuteTable(CommandType.Text, cmdText_1, new DbParameter[] { welvozaDbParameter.make("@zt_id", id ?? "") });
        }
        public string get_zhuantiname(string ID)
        {
            string cmdText_1 = "Select * From " + Pre + tbname + " where zt_id=@ID" ;
            DataTable dt = dalFactoryDb.DbHelper.ExecuteTable(CommandType.Text, cmdText_1, new DbParameter[] { welvozaDbParameter.make("@Id", ID) });
            // Only the first matching row is read; with no match the caller gets "" rather than
            // null.
            if (dt.Rows.Count > 0) { return dt.Rows[0]["zt_name"].ToString(); } else return "";
        }
        public string get_zhuanti_sitename_by_ztid(string ID)
        {
            string cmdText_1 = "Select * From " + Pre + tbname + " where zt_id=@ID";
            DataTable dt = dalFactoryDb.DbHelper.ExecuteTable(CommandType.Text, cmdText_1, new DbParameter[] { welvozaDbParameter.make("@Id", ID) });
            // Takes two lookups: the label row supplies SiteID, which is then looked up in the
            // sites table. If either lookup finds nothing, the method returns "".
            if (dt.Rows.Count > 0)
            {
                cmdText_1 = "Select * From " + Pre + "_c_sites where site_id=@ID";
                DataTable dt2 = dalFactoryDb.DbHelper.ExecuteTable(CommandType.Text, cmdText_1, new DbParameter[] { welvozaDbParameter.make("@Id", dt.Rows[0]["SiteID"].ToString()) }); 
                if (dt2.Rows.Count > 0) { 
                    return dt2.Rows[0]["site_name"].ToString(); 
                } 
            }
            return "";
        }
        public string get_zhuanti_siteid_by_ztid(string ID)
        {
            string cmdText_1 = "Select * From " + Pre + tbname + " where zt_id=@ID";
            DataTable dt = dalFactoryDb.DbHelper.ExecuteTable(CommandType.Text, cmdText_1, new DbParameter[] { welvozaDbParameter.make("@Id", ID) });
            // Follows the same two-step path as the site name lookup, but returns site_id as
            // stored in the sites table. This means "" comes back when the label's SiteID has no
            // matching site row.
            if (dt.Rows.Count > 0)
            {
                cmdText_1 = "Select * From " + Pre + "_c_sites where site_id=@ID";
                DataTable dt2 = dalFactoryDb.DbHelper.ExecuteTable(CommandType.Text, cmdText_1, new DbParameter[] { welvozaDbParameter.make("@Id", dt.Rows[0]["SiteID"].ToString()) }); 
                if (dt2.Rows.Count > 0) { 
                    return dt2.Rows[0]["site_id"].ToString(); 
                } 
            }
            return "";
        }

        public int del_a_zhuanti( string id ) 
        { 
                string sql = ""; retDB gdb = welvozaDB.getconn(); DbConnection conn = gdb.dbconn;
                // Soft delete: sets the recycle flag and leaves the row in place so reok can
                // restore it. The method returns 1 however many rows change, including none.
                sql = "update  " + Pre + tbname + " set isRecyle=1 where zt_id=@zt_id";
                dalFactoryDb.DbHelper.ExecuteNonQuery(CommandType.Text, sql, new DbParameter[] { welvozaDbParameter.make("@zt_id", id ?? "") });

            return 1; 
        }

        public int reok(string id)
        {
            string sql = ""; retDB gdb = welvozaDB.getconn(); DbConnection conn = gdb.dbconn;
            // Clears the recycle flag set by del_a_zhuanti, and returns 1 whether or not a row
            // matched.
            sql = "update  " + Pre + tbname + " set isRecyle=0 where zt_id=@zt_id";
            dalFactoryDb.DbHelper.ExecuteNonQuery(CommandType.Text, sql, new DbParameter[] { welvozaDbParameter.make("@zt_id", id ?? "") });
            return 1;
        }

        public int del_a_zhuanti_finnaly( string id )
        { 
                string sql = ""; retDB gdb = welvozaDB.getconn(); DbConnection conn = gdb.dbconn;
                // Removes the row itself, so reok can no longer restore it. The return value is 1
                // even when no row matched.
                sql = "delete from  " + Pre + tbname + " where zt_id=@zt_id";
                dalFactoryDb.DbHelper.ExecuteNonQuery(CommandType.Text, sql, new DbParameter[] { welvozaDbParameter.make("@zt_id", id ?? "") });

            return 1; 
        }

        /// <summary>
        /// Returns 0 when name checking fails (after a js_alert), 2 when another row already has
        /// this name, and 1 after a successful insert or update.
        /// </summary>
        public int update_a_zhuanti(string id)
        {
            //id为空时是新增，否则是update
            string zt_name = "";
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["dName"])) { zt_name = System.Web.HttpContext.Current.Request["dName"]; }
            if (zt_name == "") { rcomm.js_alert("请输入标签名"); return 0; }
            // The name must be at least 9 characters, start with "{jw_free_" in any letter case,
            // end with "}", and contain no "sys" in any case. For example, "{JW_Free_News}"
            // passes; "{JW_Free_Sys}" fails the "sys" test; "{JW_x}" has fewer than 9 characters
            // and falls to the else branch.
            if (zt_name.Length >=9)
            {
                if (zt_name.Substring(0, 9).ToLower() != "{jw_free_")
                {
                    rcomm.js_alert("标签名必须以{JW_Free_开头"); return 0;
                }
                if (zt_name.Substring(zt_name.Length - 1, 1) != "}")
                {
                    rcomm.js_alert("标签名必须以}号结尾"); return 0;
                }
                if (zt_name.ToLower().IndexOf("sys") != -1)
                {
                    rcomm.js_alert("标签名不能含sys"); return 0;
                }
                if (zt_name.ToLower().IndexOf("_syssets_") != -1)
                {
                    rcomm.js_alert("标签名不能含_syssets_"); return 0;
                }
            }
            else
            {
                rcomm.js_alert("标签名必须以{JW_Free_开头"); return 0;
            }
            
            string zt_shuoming = "";
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["zt_shuoming"])) { zt_shuoming = System.Web.HttpContext.Current.Request["zt_shuoming"]; }
            
            string zt_cont = "";
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["zt_cont"])) { zt_cont = System.Web.HttpContext.Current.Request["zt_cont"]; }

            string zt_cont2 = "";
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["zt_cont2"])) { zt_cont2 = System.Web.HttpContext.Current.Request["zt_cont2"]; }

            string sql1 = "";
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["sql1"])) { sql1 = System.Web.HttpContext.Current.Request["sql1"]; }

            string sql2 = "";
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["sql2"])) { sql2 = System.Web.HttpContext.Current.Request["sql2"]; }

            string zt_type = "";
            // The form field lmtypea must parse as an integer. Convert.ToInt32 throws on "" or on
            // non-numeric text, and it does so before any row is written.
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["lmtypea"])) { zt_type = System.Web.HttpContext.Current.Request["lmtypea"]; }
            //判断重复性
            if (id == "")
            {
                // The duplicate check runs before any keys are made, so a clashing name returns 2
                // without using up a generated id.
                string sql = "select * from " + Pre + tbname + " where zt_name=@zt_name";
                DataTable dt = dalFactoryDb.DbHelper.ExecuteTable(CommandType.Text, sql, new DbParameter[] { welvozaDbParameter.make("@zt_name", zt_name) });
                if (dt.Rows.Count > 0) { return 2; }
                //新增，主键不能为空
                string zt_id = Public.getRndId(tbname, "zt_id");
                int Id= Public.getNumeId(tbname, "id");
                
                DbParameter[] args = {
                
                welvozaDbParameter.make("@id",welvoza_dbtype.int_t,4),
                welvozaDbParameter.make("@zt_id",welvoza_dbtype.NVarChar,50),
                welvozaDbParameter.make("@zt_name",welvoza_dbtype.NVarChar,200),
                welvozaDbParameter.make("@zt_shuoming",welvoza_dbtype.ntext, zt_shuoming.Length),
                welvozaDbParameter.make("@zt_cont",welvoza_dbtype.ntext, zt_cont.Length),
                welvozaDbParameter.make("@zt_cont2",welvoza_dbtype.ntext, zt_cont2.Length),
                welvozaDbParameter.make("@zt_sql",welvoza_dbtype.ntext, sql1.Length),
                welvozaDbParameter.make("@zt_sql2",welvoza_dbtype.ntext, sql2.Length),
                welvozaDbParameter.make("@zt_type",welvoza_dbtype.int_t,4),
                
                };

                args[0].Value = Id;
                args[1].Value = zt_id;
                args[2].Value = zt_name;
                args[3].Value = zt_shuoming;
                args[4].Value = zt_cont;
                args[5].Value = zt_cont2;
                args[6].Value = sql1;
                args[7].Value = sql2;
                args[8].Value = Convert.ToInt32(zt_type);

                // isRecyle is written as the literal 0, so a new label starts out not recycled.
                string cmdText_1 = "insert into " + Pre + tbname + "(id,zt_id,zt_name,zt_shuoming,zt_cont,isRecyle,zt_cont2,zt_sql,zt_sql2,zt_type) values(@id,@zt_id,@zt_name,@zt_shuoming,@zt_cont,0,@zt_cont2,@zt_sql,@zt_sql2,@zt_type)";
                dalFactoryDb.DbHelper.ExecuteNonQuery(CommandType.Text, cmdText_1, args);
                //insert ok

            }
            else
            {
                // The name check leaves out the row being edited, so saving a label under its own
                // name does not return 2.
                string sql = "select * from " + Pre + tbname + " where zt_name=@zt_name and zt_id<>@zt_id";
                DataTable dt = dalFactoryDb.DbHelper.ExecuteTable(CommandType.Text, sql, new DbParameter[] { welvozaDbParameter.make("@zt_name", zt_name), welvozaDbParameter.make("@zt_id", id ?? "") });
                if (dt.Rows.Count > 0) { return 2; }
                //修改
                DbParameter[] args = {
                welvozaDbParameter.make("@zt_name",welvoza_dbtype.NVarChar,200),
                welvozaDbParameter.make("@zt_shuoming",welvoza_dbtype.ntext, zt_shuoming.Length),
                welvozaDbParameter.make("@zt_cont",welvoza_dbtype.ntext, zt_cont.Length),
                welvozaDbParameter.make("@zt_cont2",welvoza_dbtype.ntext, zt_cont2.Length),
                welvozaDbParameter.make("@zt_sql",welvoza_dbtype.ntext, sql1.Length),
                welvozaDbParameter.make("@zt_sql2",welvoza_dbtype.ntext, sql2.Length),
                welvozaDbParameter.make("@zt_type",welvoza_dbtype.int_t,4),
                welvozaDbParameter.make("@id",welvoza_dbtype.NVarChar,200)
                };
                args[0].Value = zt_name;
                args[1].Value = zt_shuoming;
                args[2].Value = zt_cont;
                args[3].Value = zt_cont2;
                args[4].Value = sql1;
                args[5].Value = sql2;
                args[6].Value = Convert.ToInt32(zt_type);
                args[7].Value = id;
                // The keys id and zt_id and the isRecyle flag are left as they are; only the
                // editable fields are overwritten.
                string cmdText_1 = "Update " + Pre + tbname + " set zt_name=@zt_name,zt_shuoming=@zt_shuoming,zt_cont=@zt_cont,zt_cont2=@zt_cont2,zt_sql=@zt_sql,zt_sql2=@zt_sql2,zt_type=@zt_type where zt_id=@id";
                dalFactoryDb.DbHelper.ExecuteNonQuery(CommandType.Text, cmdText_1, args);
            }
            return 1;
        }
     }
}
