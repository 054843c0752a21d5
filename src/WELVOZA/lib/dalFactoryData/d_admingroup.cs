/*
 * Reads and writes rows in the tables named Pre + "_admingroup", _User, _Usergroup and their
 * userfields tables. Each method builds SQL from the Pre prefix plus a table name and runs it
 * through DbHelper with DbParameters made by welvozaDbParameter.make. The guarded deletes first
 * open a connection from welvozaDB.getconn and read the target row, throwing before any change
 * when the row is protected. The two update_ methods read their values from the current
 * HttpContext request. A blank id makes them insert and any other id makes them update, and they
 * return 0 when the name is missing, 2 on a duplicate name, and 1 on success.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;  

using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactoryDb;

namespace WELVOZA.lib.dalFactoryData
{
	public class d_admingroup:DbBase
	{
		/// <summary>
		/// Table suffix appended after Pre in every query on the group table; the constructor sets
		/// it to "_admingroup".
		/// </summary>
		public string tbname="";
        public d_admingroup()
        {
            tbname = "_admingroup";
        }
		/// <summary>
		/// Returns every row of the group table, highest id first.
		/// </summary>
		public DataTable get_zhuanti_list()
	    {
			string sql = "Select * From " + Pre + tbname+ " order by id desc";
               return  DbHelper.ExecuteTable(CommandType.Text, sql,null);
	    }
		/// <summary>
		/// Reads the _Usergroup table rather than tbname, ordered by ascending id.
		/// </summary>
		public DataTable get_vipuser_group_list()
	    {
			string sql = "Select * From " + Pre + "_Usergroup order by id asc";
               return  DbHelper.ExecuteTable(CommandType.Text, sql,null);
	    }
        /// <summary>
        /// Matches on the string key adminGroupid, not on the numeric id column.
        /// </summary>
        public DataTable get_a_zhuanti(string id)
        {
            string sql = "Select * From " + Pre + tbname+ " where adminGroupid=@id";
               return  DbHelper.ExecuteTable(CommandType.Text, sql, new DbParameter[] { welvozaDbParameter.make("@id", id) });
        }
		/// <summary>
		/// Looks up one user row in _User by its UserNumid key.
		/// </summary>
		public DataTable get_a_zhuanti_user(string id)
        {
            string sql = "Select * From " + Pre + "_User where UserNumid=@id";
               return  DbHelper.ExecuteTable(CommandType.Text, sql, new DbParameter[] { welvozaDbParameter.make("@id", id) });
        }
		/// <summary>
		/// Returns zt_name from the first matching row, or "" when nothing matches.
		/// </summary>
		public String get_zhuantiname_by_bzlabelname(string ID)
        {
			string sql = "Select * From " + Pre + tbname + " where zt_label=@ID";
               DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, new DbParameter[] { welvozaDbParameter.make("@Id", ID) });
               if (dt.Rows.Count > 0)
               {
                   return dt.Rows[0]["zt_name"].ToString();
               }
               else
                   return "";
        }
		/// <summary>
		/// Makes a two-step lookup. The SiteID of the first matching row selects a row in _c_sites,
		/// and that row's site_name is returned. If either query finds no row, the result is "".
		/// </summary>
		public String get_zhuanti_sitename_by_ztid(string ID)
        {
			string sql = "Select * From " + Pre + tbname + " where zt_id=@ID";
               DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, new DbParameter[] { welvozaDbParameter.make("@Id", ID) });
               if (dt.Rows.Count > 0)
               {
			   		sql = "Select * From " + Pre + "_c_sites" + " where site_id=@ID";
               		DataTable dt1 = DbHelper.ExecuteTable(CommandType.Text, sql, new DbParameter[] { welvozaDbParameter.make("@Id", dt.Rows[0]["SiteID"].ToString()) });
			   		if (dt1.Rows.Count > 0)
               		{
                   return dt1.Rows[0]["site_name"].ToString();
               		}
               }
               return "";
        }
        /// <summary>
        /// Marks a row as recycled instead of deleting it. If the matching row has issys "1", it
        /// throws before any update runs. Otherwise it sets isRecyle to 1 and returns 1, including
        /// when no row matched and nothing was updated.
        /// </summary>
        public int del_a_zhuanti_rr(string id)
        {
            string strSql = "";
			/*开始操作数据库*/
			retDB retdb = welvozaDB.getconn();
			DbConnection conn = retdb.dbconn;
			DbParameter Dp_id=welvozaDbParameter.make("@id", id)   ;
			string SQLStringWithdel="select issys from "+Pre+tbname+" where [zt_id]=@id";
			// The guard reader runs on the connection from getconn. The update below goes through
			// DbHelper without that connection.
			using (IDataReader dr = DbHelper.ExecuteReader(conn, CommandType.Text, SQLStringWithdel, new DbParameter[] { Dp_id }))
			if (dr.Read()) {
				 //如果这个专题是系统的则停止
				if (dr["issys"].ToString() == "1")
					 throw new Exception("系统文档属性禁止删除!");
			}
			strSql = "update  "+Pre+tbname + " set isRecyle=1 where zt_id=@id";
				DbHelper.ExecuteNonQuery(CommandType.Text, strSql, new DbParameter[] { welvozaDbParameter.make("@id", id) });
			rcomm.closeconn(retdb);
			return 1 ;
        }
		/// <summary>
		/// Reverses del_a_zhuanti_rr by setting isRecyle back to 0. There is no issys check, and it
		/// always returns 1.
		/// </summary>
		public int reok(string id)
        {
			string strSql = "";
			/*开始操作数据库*/
			retDB retdb = welvozaDB.getconn();
			DbConnection conn = retdb.dbconn;
			strSql = "update  "+Pre+tbname + " set isRecyle=0 where zt_id=@id";
				DbHelper.ExecuteNonQuery(CommandType.Text, strSql, new DbParameter[] { welvozaDbParameter.make("@id", id) });
			rcomm.closeconn(retdb);
			return 1 ;
        }
		/// <summary>
		/// Permanently deletes the group row matched by adminGroupid, with no issys guard, and
		/// always returns 1.
		/// </summary>
		public int del_a_zhuanti(string id)
        {
            string strSql = "";
			/*开始操作数据库*/
			retDB retdb = welvozaDB.getconn();
			DbConnection conn = retdb.dbconn;
			strSql = "delete from  "+Pre+tbname + " where adminGroupid=@id";
				DbHelper.ExecuteNonQuery(CommandType.Text, strSql, new DbParameter[] { welvozaDbParameter.make("@id", id) });
			rcomm.closeconn(retdb);
			return 1 ;
        }
		/// <summary>
		/// Deletes a user and its _User_userfields rows, matched by UserNumid. It throws first when
		/// that user's UserName is exactly "admin", so that account's rows are never removed here.
		/// </summary>
		public int del_a_zhuanti_u(string id)
        {
            string strSql = "";
			/*开始操作数据库*/
			retDB retdb = welvozaDB.getconn();
			DbConnection conn = retdb.dbconn;
			DbParameter Dp_id=welvozaDbParameter.make("@id", id)   ;
			string SQLStringWithdel="select * from "+Pre+"_user where [UserNumid]=@id";
			using (IDataReader dr = DbHelper.ExecuteReader(conn, CommandType.Text, SQLStringWithdel, new DbParameter[] { Dp_id }))
			if (dr.Read()) {
				if (dr["UserName"].ToString() == "admin")
					 throw new Exception("admin为根管理员,禁止删除!");
			}
			// The user row is deleted before its field rows. The field rows are matched on their
			// userid column using the same id value.
			strSql = "delete from  "+Pre+"_user where UserNumid=@id";
				DbHelper.ExecuteNonQuery(CommandType.Text, strSql, new DbParameter[] { welvozaDbParameter.make("@id", id) });
			strSql ="delete from  "+Pre+"_User_userfields where userid=@id";
				DbHelper.ExecuteNonQuery(CommandType.Text, strSql, new DbParameter[] { welvozaDbParameter.make("@id", id) });
			return 1 ;
        }
		/// <summary>
		/// Deletes a _Usergroup row and its _Usergroup_userfields rows by usergpid. It throws
		/// before deleting when the group's issys is "1".
		/// </summary>
		public int del_a_zhuanti_u_gp(string id)
        {
            string strSql = "";
			/*开始操作数据库*/
			retDB retdb = welvozaDB.getconn();
			DbConnection conn = retdb.dbconn;
			DbParameter Dp_id=welvozaDbParameter.make("@id", id)   ;
			string SQLStringWithdel="select * from "+Pre+"_Usergroup where [usergpid]=@id";
			using (IDataReader dr = DbHelper.ExecuteReader(conn, CommandType.Text, SQLStringWithdel, new DbParameter[] { Dp_id }))
			if (dr.Read()) {
				if (dr["issys"].ToString() == "1")
					 throw new Exception("系统会员组禁止删除!");
			}
			strSql = "delete from  "+Pre+"_Usergroup where usergpid=@id";
				DbHelper.ExecuteNonQuery(CommandType.Text, strSql, new DbParameter[] { welvozaDbParameter.make("@id", id) });
			strSql ="delete from  "+Pre+"_Usergroup_userfields where usergpid=@id";
				DbHelper.ExecuteNonQuery(CommandType.Text, strSql, new DbParameter[] { welvozaDbParameter.make("@id", id) });
			return 1 ;
        }
        /// <summary>
        /// Inserts or renames a group from the request fields dName (the name) and quanxianids
        /// (stored in t_auth_List). An empty dName shows a js_alert and returns 0 before any query
        /// runs. An empty id means insert, and any other id is the adminGroupid to update.
        /// </summary>
        public int update_a_zhuanti(string id)
        {
          string GroupName = "";
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["dName"]))
            {
              GroupName = System.Web.HttpContext.Current.Request["dName"];
            }
			string quanxianids = "";
			if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["quanxianids"]))
            {
              quanxianids = System.Web.HttpContext.Current.Request["quanxianids"];
            }
            if (GroupName == "")
            {
                rcomm.js_alert("请输入用户组名称");
                return 0;
            }
            if (id == "")
            {
                // On insert, any existing row with the same GroupName blocks the insert and
                // returns 2.
                string strSql = "select * from " + Pre + tbname + " where GroupName=@GroupName";
                DataTable dt1 = DbHelper.ExecuteTable(CommandType.Text, strSql, new DbParameter[] { welvozaDbParameter.make("@GroupName", GroupName) });
                if (dt1.Rows.Count > 0)
                {
                    return 2;
                }
              	// Public.getRndId supplies the string key and Public.getNumeId the numeric id,
              	// each for this table and column.
              	string adminGroupid=Public.getRndId(tbname, "adminGroupid");
				int ids=Public.getNumeId(tbname, "id");
				DbParameter[] cmdParms = {
                              welvozaDbParameter.make("@id", welvoza_dbtype.int_t, 4),
                              welvozaDbParameter.make("@adminGroupid", welvoza_dbtype.NVarChar, 50),
                              welvozaDbParameter.make("@GroupName", welvoza_dbtype.NVarChar, 200),
                              welvozaDbParameter.make("@CreatTime", welvoza_dbtype.datetime_t, 8),
							  welvozaDbParameter.make("@t_auth_List", welvoza_dbtype.ntext, quanxianids.Length)
							 };
				cmdParms[0].Value=ids;
				cmdParms[1].Value=adminGroupid;
				cmdParms[2].Value=GroupName;
				cmdParms[3].Value=DateTime.Now;
				cmdParms[4].Value=quanxianids;
                string newchanuserfields_sql = "insert into " + Pre + tbname + "(id,adminGroupid,GroupName,CreatTime,t_auth_List) values(@id,@adminGroupid,@GroupName,@CreatTime,@t_auth_List)";
           		DbHelper.ExecuteNonQuery(CommandType.Text, newchanuserfields_sql, cmdParms);
            }
            else
            {
                // Leaves out the row being edited, so saving a group under its current name does
                // not count as a duplicate.
                string strSql = "select * from " + Pre + tbname + " where GroupName=@GroupName and adminGroupid<>@id";
                DataTable dt1 = DbHelper.ExecuteTable(CommandType.Text, strSql, new DbParameter[] { welvozaDbParameter.make("@GroupName", GroupName), welvozaDbParameter.make("@id", id) });
                if (dt1.Rows.Count > 0)
                {
                    return 2;
                }
			   // Parameters are listed in the order their placeholders appear in the Update
			   // statement below.
			   DbParameter[] cmdParms = {
                              welvozaDbParameter.make("@GroupName", welvoza_dbtype.NVarChar, 200),
							  welvozaDbParameter.make("@t_auth_List", welvoza_dbtype.ntext, quanxianids.Length),
                              welvozaDbParameter.make("@id", welvoza_dbtype.NVarChar, 200)
							 };
				cmdParms[0].Value=GroupName;
				cmdParms[1].Value=quanxianids;
				cmdParms[2].Value=id;
      	        string newchanuserfields_sql = "Update " + Pre + tbname + " set GroupName=@GroupName,t_auth_List=@t_auth_List where adminGroupid=@id";
           		DbHelper.ExecuteNonQuery(CommandType.Text, newchanuserfields_sql, cmdParms);
			}
            return 1;
        }
      
		
		/// <summary>
		/// Creates or edits a user from the request fields dName, pwd, isadmin, lk and usergp. cids
		/// and zt_ids are comma-separated id lists, and each id's add, edit and delete flags are
		/// read from the request. It returns 0 for an empty dName, 2 for a duplicate UserName, and
		/// 1 otherwise.
		/// </summary>
		public int update_a_zhuanti_user(string id,string cids,string zt_ids)
        {
          string dName = "";
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["dName"]))
            {
              dName = System.Web.HttpContext.Current.Request["dName"];
            }
			string pwd = "";
            if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["pwd"]))
            {
              pwd = System.Web.HttpContext.Current.Request["pwd"];
            }
			// isadmin and lk become "1" only when the request value is exactly "1", and stay "0"
			// otherwise, so the int.Parse calls below always see "0" or "1".
			string isadmin = "0";
			 if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["isadmin"]))
            {
				if (System.Web.HttpContext.Current.Request["isadmin"] == "1")
              		isadmin = "1";
            }
			string lk = "0";
			 if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["lk"]))
            {
				if (System.Web.HttpContext.Current.Request["lk"] == "1")
              		lk = "1";
            }
			string usergp = "";
			if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["usergp"]))
            {
              usergp = System.Web.HttpContext.Current.Request["usergp"];
            }
            if (dName == "")
            {
                rcomm.js_alert("请输入用户名");
                return 0;
            }
			string sf_list="";
			// Each id becomes "id|add|edit|del", with any missing flag defaulting to "0". For
			// example, cids "5,7" with only lmadd_5=1 builds "5|1|0|0,7|0|0|0,". An empty cids
			// still splits into one empty id, which gives "|0|0|0".
			string[] f1 = cids.Split(',');
				for (int aa = 0; aa < f1.Length; aa++)
				{
					string fadd="0",fedit="0",fdel="0";
					if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["lmadd_"+f1[aa]]))
            		{
              			fadd = System.Web.HttpContext.Current.Request["lmadd_"+f1[aa]];
            		}
					if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["lmedit_"+f1[aa]]))
            		{
              			fedit = System.Web.HttpContext.Current.Request["lmedit_"+f1[aa]];
            		}
					if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["lmdel_"+f1[aa]]))
            		{
              			fdel = System.Web.HttpContext.Current.Request["lmdel_"+f1[aa]];
            		}
					string f1a=f1[aa]+"|"+fadd+"|"+fedit+"|"+fdel;
					sf_list+=f1a+",";
				}
 				// The loop always leaves a trailing comma, and this removes it.
 				if (sf_list != "")
                {
                if (sf_list.Substring(sf_list.Length - 1, 1) == ",")
                    sf_list = sf_list.Substring(0, sf_list.Length - 1);
                }
			string sp_list="";
			// Builds the SpecialList string the same way, using the ztadd_, ztedit_ and ztdel_
			// request flags for each id in zt_ids.
			string[] sp = zt_ids.Split(',');
				for (int aa = 0; aa < sp.Length; aa++)
				{
					string fadd="0",fedit="0",fdel="0";
					if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["ztadd_"+sp[aa]]))
            		{
              			fadd = System.Web.HttpContext.Current.Request["ztadd_"+sp[aa]];
            		}
					if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["ztedit_"+sp[aa]]))
            		{
              			fedit = System.Web.HttpContext.Current.Request["ztedit_"+sp[aa]];
            		}
					if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request["ztdel_"+sp[aa]]))
            		{
              			fdel = System.Web.HttpContext.Current.Request["ztdel_"+sp[aa]];
            		}
					string f1a=sp[aa]+"|"+fadd+"|"+fedit+"|"+fdel;
					sp_list+=f1a+",";
				}
				if (sp_list != "")
                {
                if (sp_list.Substring(sp_list.Length - 1, 1) == ",")
                    sp_list = sp_list.Substring(0, sp_list.Length - 1);
                }
            // A blank id creates a new user, and any existing row with the same UserName returns 2
            // first.
            if (id == "")
            {
                string strSql = "select * from " + Pre + "_User where UserName=@UserName";
                DataTable dt1 = DbHelper.ExecuteTable(CommandType.Text, strSql, new DbParameter[] { welvozaDbParameter.make("@UserName", dName) });
                if (dt1.Rows.Count > 0)
                {
                    return 2;
                }
              	// New keys for the user come from the _User table's UserNumid and id columns.
              	string UserNumid=Public.getRndId("_User", "UserNumid");
				int ids=Public.getNumeId("_User", "id");
				DbParameter[] cmdParms = {
                              welvozaDbParameter.make("@id", welvoza_dbtype.int_t, 4),
                              welvozaDbParameter.make("@UserNumid", welvoza_dbtype.NVarChar, 50),
                              welvozaDbParameter.make("@UserName", welvoza_dbtype.NVarChar, 200),
                              welvozaDbParameter.make("@UserPwd", welvoza_dbtype.NVarChar, 200),
                              welvozaDbParameter.make("@isAdmin", welvoza_dbtype.int_t, 4),
                              welvozaDbParameter.make("@UserGroupNumber", welvoza_dbtype.NVarChar, 50),
                              welvozaDbParameter.make("@isLock", welvoza_dbtype.int_t, 4),
							  welvozaDbParameter.make("@RegTime", welvoza_dbtype.datetime_t, 8),
                              welvozaDbParameter.make("@ClassList", welvoza_dbtype.ntext, sf_list.Length),
                              welvozaDbParameter.make("@SpecialList", welvoza_dbtype.ntext, sp_list.Length),
							 };
				cmdParms[0].Value=ids;
				cmdParms[1].Value=UserNumid;
				cmdParms[2].Value=dName;
				// The password is stored as Input.MD5(pwd), and on insert an empty pwd is hashed
				// as well.
				cmdParms[3].Value=Input.MD5(pwd);
				cmdParms[4].Value=int.Parse(isadmin);
				cmdParms[5].Value=usergp;
				cmdParms[6].Value=int.Parse(lk);
				cmdParms[7].Value=DateTime.Now;
				cmdParms[8].Value=sf_list;
				cmdParms[9].Value=sp_list;
                // OnlineTime, OnlineTF and LoginNumber start as literal zeros in the statement
                // instead of parameters.
                string newchanuserfields_sql = "insert into " + Pre + "_User(id,UserNumid,UserName,UserPwd,isAdmin,UserGroupNumber,isLock,RegTime,OnlineTime,OnlineTF,LoginNumber,ClassList,SpecialList) values(@id,@UserNumid,@UserName,@UserPwd,@isAdmin,@UserGroupNumber,@isLock,@RegTime,0,0,0,@ClassList,@SpecialList)";
           		DbHelper.ExecuteNonQuery(CommandType.Text, newchanuserfields_sql, cmdParms);
            }
            else
            {
                // Leaves out the user being edited, so keeping the same UserName is not a
                // duplicate.
                string strSql = "select * from " + Pre + "_User where UserName=@UserName and UserNumid<>@id";
                DataTable dt1 = DbHelper.ExecuteTable(CommandType.Text, strSql, new DbParameter[] { welvozaDbParameter.make("@UserName", dName), welvozaDbParameter.make("@id", id) });
                if (dt1.Rows.Count > 0)
                {
                    return 2;
                }
			   // This update does not change UserName or RegTime. The password is handled
			   // separately below.
			   DbParameter[] cmdParms = {
                              welvozaDbParameter.make("@isAdmin", welvoza_dbtype.int_t, 4),
                              welvozaDbParameter.make("@UserGroupNumber", welvoza_dbtype.NVarChar, 50),
                              welvozaDbParameter.make("@isLock", welvoza_dbtype.int_t, 4),
							  welvozaDbParameter.make("@ClassList", welvoza_dbtype.ntext, sf_list.Length),
                              welvozaDbParameter.make("@SpecialList", welvoza_dbtype.ntext, sp_list.Length),
                              welvozaDbParameter.make("@id", welvoza_dbtype.NVarChar, 200)
							 };
				cmdParms[0].Value=int.Parse(isadmin);
				cmdParms[1].Value=usergp;
				cmdParms[2].Value=int.Parse(lk);
				cmdParms[3].Value=sf_list;
				cmdParms[4].Value=sp_list;
				cmdParms[5].Value=id;
      	        string newchanuserfields_sql = "Update " + Pre + "_User set isAdmin=@isAdmin,UserGroupNumber=@UserGroupNumber,isLock=@isLock,ClassList=@ClassList,SpecialList=@SpecialList where UserNumid=@id";
           		DbHelper.ExecuteNonQuery(CommandType.Text, newchanuserfields_sql, cmdParms);
				// The hash is replaced only when a new pwd was submitted, so leaving it blank
				// keeps the stored password.
				if(pwd!="")
				{
      	        string password_sql = "Update " + Pre + "_User set UserPwd=@UserPwd where UserNumid=@id";
           		DbHelper.ExecuteNonQuery(CommandType.Text, password_sql, new DbParameter[] { welvozaDbParameter.make("@UserPwd", Input.MD5(pwd)), welvozaDbParameter.make("@id", id) });
				}
			}
            return 1;
        }
    }
}
