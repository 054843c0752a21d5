/*
 * Reads and writes topic rows in the _c_zhuanti table, whose full name is Pre plus tbname, with
 * lookups into the content and site tables. Removal is two-staged: del_a_zhuanti sets isRecyle to
 * 1, reok sets it back to 0, and del_a_zhuanti_finnaly deletes the row. update_a_zhuanti takes its
 * field values from the current HTTP request, so it only works inside a web request. Lookups
 * return an empty string or an empty table when nothing matches.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Web;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactoryDb;

namespace WELVOZA.lib.dalFactoryData
{
	/// <summary>
	/// 数据层：专题
	/// </summary>
	public class d_zhuanti : DbBase
	{
		#region _数据（模型）

		/// <summary>
		/// Table suffix set by the constructor; every topic query puts Pre in front of it.
		/// </summary>
		public string tbname = "";

		#endregion

		#region _构造函数
		public d_zhuanti()//构造函数
		{
			tbname = "_c_zhuanti";
		}
		#endregion
			//根据文章ID获取文章对应的专题id
		public string get_zhuantiid_by_infoid(string infoid)
		{
			// Reads the zhuanti_id_list column of the first content row whose n_cont_id matches,
			// or returns "" when there is none.
			string w = "Select * From " + Pre + "_c_cont where n_cont_id=@ID";
			DataTable lsTable = DbHelper.ExecuteTable(
				CommandType.Text
				, w
				, welvozaDbParameter.make("@Id", infoid));
			if (lsTable.Rows.Count > 0)
			{
				return lsTable.Rows[0]["zhuanti_id_list"].ToString();
			}
			else
				return "";
		}
		//0得回专题列表
		public DataTable get_zhuanti_list()
		{
			// Lists every topic, recycled ones included, with the highest id first.
			string w = "Select * From " + Pre + tbname + " order by id desc";
			return DbHelper.ExecuteTable(CommandType.Text, w, null);
		}
		//0得回专题列表
		public DataTable get_zhuanti_list_exist()
		{
			// Same as get_zhuanti_list but keeps only rows where isRecyle is 0.
			string w = "Select * From " + Pre + tbname + " where isRecyle=0 order by id desc";
			return DbHelper.ExecuteTable(CommandType.Text, w, null);
		}
		//0得回专题
		public DataTable get_a_zhuanti(string id)
		{
			// The returned table may have no rows, so callers must check Rows.Count before reading
			// Rows[0].
			string w = "Select * From " + Pre + tbname + " where zt_id=@ID";
			return DbHelper.ExecuteTable(CommandType.Text, w, welvozaDbParameter.make("@Id", id));
		}
		//0得回专题
		public string get_zhuantiname(string ID)
		{
			string w = "Select * From " + Pre + tbname + " where zt_id=@ID";
			DataTable lsTable = DbHelper.ExecuteTable(
				CommandType.Text
				, w
				, welvozaDbParameter.make("@Id", ID));
			if (lsTable.Rows.Count > 0)
			{
				// Only the first row's zt_name is read if zt_id matches more than one row.
				return lsTable.Rows[0]["zt_name"].ToString();
			}
			else
				return "";
		}
		public string get_zhuanti_sitename_by_ztid(string ID)
		{
			// Two lookups: the topic row gives SiteID, and the site row with that site_id gives
			// site_name. If either row is missing, the result is "".
			string w = "Select * From " + Pre + tbname + " where zt_id=@ID";
			DataTable lsTable = DbHelper.ExecuteTable(
				CommandType.Text
				, w
				, welvozaDbParameter.make("@Id", ID));
			if (lsTable.Rows.Count > 0)
			{
				w = "Select * From " + Pre + "_c_sites where site_id=@ID";
				DataTable siteTable = DbHelper.ExecuteTable(
					CommandType.Text
					, w
					, welvozaDbParameter.make("@Id", lsTable.Rows[0]["SiteID"].ToString()));
				if (siteTable.Rows.Count > 0)
				{
					return siteTable.Rows[0]["site_name"].ToString();
				}
			}

			return "";
		}
		public string get_zhuanti_siteid_by_ztid(string ID)
		{
			string w = "Select * From " + Pre + tbname + " where zt_id=@ID";
			DataTable lsTable = DbHelper.ExecuteTable(
				CommandType.Text
				, w
				, welvozaDbParameter.make("@Id", ID));
			if (lsTable.Rows.Count > 0)
			{
				w = "Select * From " + Pre + "_c_sites where site_id=@ID";
				DataTable siteTable = DbHelper.ExecuteTable(
					CommandType.Text
					, w
					, welvozaDbParameter.make("@Id", lsTable.Rows[0]["SiteID"].ToString()));
				if (siteTable.Rows.Count > 0)
				{
					// Returns site_id from the site row, not the topic's own SiteID, so the result
					// is "" when SiteID names no existing site.
					return siteTable.Rows[0]["site_id"].ToString();
				}
			}

			return "";
		}

		/// <summary>
		/// 删除一个专题
		/// </summary>
		/// <param name="id">ID编号</param>
		/// <returns>1：成功；0：失败</returns>
		public int del_a_zhuanti(string id)
		{
			string sql = "";
			retDB dbRet = welvozaDB.getconn();
			DbConnection dbConn = dbRet.dbconn;
			string s1 = "select * from " + Pre + tbname + " where isRecyle=0";
			DataTable dt1 = DbHelper.ExecuteTable(
				CommandType.Text
				, s1
				, null);
			// Counts all active topics, not just the one being removed. For example, with one
			// active topic the method throws; with two it goes ahead, even if id is already
			// recycled.
			if (dt1.Rows.Count<2)
			{
				throw new Exception("由于系统需求，至少需要保留一个专题");
			}
			// Soft delete: the row stays and reok can restore it.
			sql = "update  " + Pre + tbname + " set isRecyle=1 where zt_id=@ID";
			DbHelper.ExecuteNonQuery(
				CommandType.Text
				, sql
				, new DbParameter[] { welvozaDbParameter.make("@Id", id) });
			// Returns 1 after the update even if no row matched id.
			return 1;
		}
		/// <summary>
		/// 恢复一个专题
		/// </summary>
		/// <param name="id">ID编号</param>
		/// <returns>1：成功；0：失败</returns>
		public int reok(string id)
		{
			string sql = "";
			retDB dbRet = welvozaDB.getconn();
			DbConnection dbConn = dbRet.dbconn;
			// Sets the row active again. No duplicate or count check runs here.
			sql = "update  " + Pre + tbname + " set isRecyle=0 where zt_id=@ID";
			DbHelper.ExecuteNonQuery(
				CommandType.Text
				, sql
				, new DbParameter[] { welvozaDbParameter.make("@Id", id) });
			return 1;
		}
		/// <summary>
		/// 彻底删除一个专题
		/// </summary>
		/// <param name="id">ID编号</param>
		/// <returns>1：成功；0：失败</returns>
		public int del_a_zhuanti_finnaly(string id)
		{
			string sql = "";
			retDB dbRet = welvozaDB.getconn();
			DbConnection dbConn = dbRet.dbconn;
			// Hard delete with no active-count check, so it can also remove the last remaining
			// topic.
			sql = "delete from  " + Pre + tbname + " where zt_id=@ID";
			DbHelper.ExecuteNonQuery(
				CommandType.Text
				, sql
				, new DbParameter[] { welvozaDbParameter.make("@Id", id) });
			return 1;
		}
		/// <summary>
		/// 增加或修改一个专题
		/// </summary>
		/// <param name="id">ID编号，为空时增加</param>
		/// <returns>1：成功；0：失败；2：专题名重复</returns>
        public int update_a_zhuanti(string id)
		{
			string zt_name = "";
			// Each form field stays "" when it is absent or empty, which is what the validation
			// below checks for.
			if (! string.IsNullOrEmpty(HttpContext.Current.Request["dName"]))
			{
				zt_name = HttpContext.Current.Request["dName"];
			}
			string zt_urlpath = "";
			if (!string.IsNullOrEmpty(HttpContext.Current.Request["mululm"]))
			{
				zt_urlpath = HttpContext.Current.Request["mululm"];
			}
			string zt_moban = "";
			if (!string.IsNullOrEmpty(HttpContext.Current.Request["listmbpath"]))
			{
				zt_moban = HttpContext.Current.Request["listmbpath"];
			}
			// Validation runs in a fixed order: name, then template, then output path. The first
			// failure shows a script alert and returns 0 without touching the database.
			if (zt_name == "")
			{
				rcomm.js_alert("请输入专题名");
				return 0;
			}
			if (zt_moban == "")
			{
				rcomm.js_alert("请选择专题模板");
				return 0;
			}
			if (zt_urlpath == "")
			{
				rcomm.js_alert("请输入专题网页输出路径");
				return 0;
			}
			string SiteID = "";
			if (!string.IsNullOrEmpty(HttpContext.Current.Request["psiteID"]))
			{
                SiteID = HttpContext.Current.Request["psiteID"];
			}
            // Defaults to "0". A non-numeric value makes Convert.ToInt32 throw further down.
            string is_htmled = "0";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["is_htmled"]))
            {
                is_htmled = HttpContext.Current.Request["is_htmled"];
            }
			//判断是否增加操作

			
			if (id == "")//增加操作
			{
				//判重复
				string sql = "select * from " + Pre + tbname + " where zt_name=@zt_name";
				// Adding: any existing row with the same zt_name, recycled ones included, makes
				// the method return 2 before anything is inserted.
				DataTable dt = DbHelper.ExecuteTable(
					CommandType.Text
					, sql
					, welvozaDbParameter.make("@zt_name", zt_name));
				if (dt.Rows.Count > 0)
				{
					return 2;
				}
				//增加操作
				string sID = Public.getRndId(tbname, "zt_id");
				int nID = Public.getNumeId(tbname, "id");
				DbParameter[] addParms ={
						welvozaDbParameter.make("@id",welvoza_dbtype.int_t,4)
						,welvozaDbParameter.make("@zt_id",welvoza_dbtype.NVarChar,50)
						,welvozaDbParameter.make("@zt_name",welvoza_dbtype.NVarChar,200)
						,welvozaDbParameter.make("@zt_urlpath",welvoza_dbtype.NVarChar,200)
						,welvozaDbParameter.make("@zt_moban",welvoza_dbtype.NVarChar,200)
		                ,welvozaDbParameter.make("@SiteID",welvoza_dbtype.NVarChar,200)
                        ,welvozaDbParameter.make("@is_htmled",welvoza_dbtype.int_t,4)
				};
				// The index assignments must follow the order of addParms above. Swapping an entry
				// there would put values in the wrong columns.
				addParms[0].Value = nID;
				addParms[1].Value = sID;
				addParms[2].Value = zt_name;
				addParms[3].Value = zt_urlpath;
				addParms[4].Value = zt_moban;
                addParms[5].Value = SiteID;
                addParms[6].Value = Convert.ToInt32(is_htmled);
                // isRecyle is written as the literal 0, so a new topic always starts active.
                string sql1 = "insert into " + Pre + tbname + "(id,zt_id,zt_name,zt_urlpath,zt_moban,isRecyle,SiteID,is_htmled) values(@id,@zt_id,@zt_name,@zt_urlpath,@zt_moban,0,@SiteID,@is_htmled)";
                DbHelper.ExecuteNonQuery(
					CommandType.Text
					, sql1
					, addParms);
			}
			else//修改操作
			{
				// Editing: the zt_id<>@zt_id clause keeps the topic being edited out of the check,
				// so keeping its own name is not a duplicate.
				string sql = "select * from " + Pre + tbname + " where zt_name=@zt_name and zt_id<>@zt_id";
				DataTable dt = DbHelper.ExecuteTable(
					CommandType.Text
					, sql
					, welvozaDbParameter.make("@zt_name", zt_name)
					, welvozaDbParameter.make("@zt_id", id));
				if (dt.Rows.Count > 0)
				{
					return 2;
				}
				//修改操作

				DbParameter[] modiPms ={
				 welvozaDbParameter.make("@zt_name",welvoza_dbtype.NVarChar,200)
				,welvozaDbParameter.make("@zt_urlpath",welvoza_dbtype.NVarChar,200)
                ,welvozaDbParameter.make("@zt_moban",welvoza_dbtype.NVarChar,200)
                , welvozaDbParameter.make("@SiteID", welvoza_dbtype.NVarChar, 200)
                , welvozaDbParameter.make("@is_htmled", welvoza_dbtype.int_t, 4)
                , welvozaDbParameter.make("@id",welvoza_dbtype.NVarChar,200)
				};
				modiPms[0].Value = zt_name;
				modiPms[1].Value = zt_urlpath;
				modiPms[2].Value = zt_moban;
				modiPms[3].Value = SiteID;
                modiPms[4].Value = Convert.ToInt32(is_htmled);
                // @id is bound to the string topic key and matched against zt_id, not the numeric
                // id column.
                modiPms[5].Value = id;
                string m_sql = "Update " + Pre + tbname + " set zt_name=@zt_name,zt_urlpath=@zt_urlpath,zt_moban=@zt_moban,SiteID=@SiteID,is_htmled=@is_htmled where zt_id=@id";
				DbHelper.ExecuteNonQuery(
					CommandType.Text
					, m_sql
					, modiPms);
			}
			// Returns 1 after either the insert or the update; 0 and 2 are only returned earlier.
			return 1;
		}
	}
}
