/*
 * Stores and maintains document attribute records, each with a display name (zt_name), a label
 * name (zt_label), a string key (zt_id), a numeric id, and the flags isRecyle and issys. Every
 * query goes through DbHelper against the table named by the inherited Pre prefix plus tbname.
 * Readers return raw DataTables or a single column as a string, giving "" when nothing matches.
 * Removal has two steps: del_a_zhuanti sets isRecyle to 1, reok sets it back to 0, and
 * del_a_zhuanti_finnaly removes the row outright. update_a_zhuanti reads its input from the
 * current HTTP request and both creates and edits records, reporting the outcome as an integer
 * code.
 */
using WELVOZA.lib.comm;
using System;
using System.Data;
using System.Data.Common;
using WELVOZA.lib.dalFactoryDb;
namespace WELVOZA.lib.dalFactoryData
{
	/// <summary>
	/// 数据访问类:d_biaozi
	/// </summary>
	public class d_biaozi:DbBase
	{
		/// <summary>
		/// Table name without the prefix; every query in this class builds its table name as Pre +
		/// tbname.
		/// </summary>
		public string tbname="";
		
		public d_biaozi()
		{
			tbname="_c_biaozi";
		}
		
		//得到列表
		public DataTable get_zhuanti_list()
		{
			 // Newest first by numeric id; this includes rows with isRecyle set, because the query
			 // does not filter on it.
			 string strSql="Select * From "+Pre+tbname+" order by id desc";
             return DbHelper.ExecuteTable(CommandType.Text, strSql,null);
		}
		
		//得到一条数据
		public DataTable get_a_zhuanti(string id)
		{
			string sql="Select * From "+Pre+tbname+" where zt_id=@id";
			return DbHelper.ExecuteTable(CommandType.Text,sql, new DbParameter[] { welvozaDbParameter.make("@id", id ?? "") });

		}
		
		public string get_zhuantiname_by_bzlabelname(string ID)
		{
			string sql="Select * From "+Pre+tbname+" where zt_label=@ID";
			DataTable dt=DbHelper.ExecuteTable(CommandType.Text,sql, new DbParameter[] { welvozaDbParameter.make("@Id", ID) });
			if(dt.Rows.Count>0)
			{
				return dt.Rows[0]["zt_name"].ToString();
			}
			else
			{return "";}
		}
		/// <summary>
		/// Makes two lookups: it reads SiteID from the attribute row, then reads site_name for that
		/// SiteID from the _c_sites table. It returns "" if either row is missing.
		/// </summary>
		public string get_zhuanti_sitename_by_ztid(string ID)
		{
			string sql="Select * From "+Pre+tbname+" where zt_id=@ID";
			DataTable dt=DbHelper.ExecuteTable(CommandType.Text,sql, new DbParameter[] { welvozaDbParameter.make("@Id", ID) });
			if(dt.Rows.Count>0)
			{
				   sql="Select * From "+Pre+"_c_sites where site_id=@ID";
				   DataTable dt1=DbHelper.ExecuteTable(CommandType.Text,sql, new DbParameter[] { welvozaDbParameter.make("@Id",dt.Rows[0]["SiteID"].ToString()) });
				   if(dt1.Rows.Count>0)
				   {
			             return dt1.Rows[0]["site_name"].ToString();
				   }
			}
				return "";
		}
		
		//删除数据
		public int del_a_zhuanti(string id)
		{
			string sql="";
			
			// The connection is opened first so the issys check can run through a data reader on
			// it.
			retDB conn = welvozaDB.getconn();
			var Id = welvozaDbParameter.make("@id", id);
			string str = "select issys from " + Pre + tbname + " where [zt_id]=@id";
			using (var dr = DbHelper.ExecuteReader(conn.dbconn, CommandType.Text, str, new DbParameter[] { Id }))
			{
				if (dr.Read())
				{
					// Rows flagged as system rows (issys = "1") are never moved to the recycle
					// bin; the exception stops the method before the update runs. If no row
					// matches, Read returns false and the update still runs, affecting nothing.
					if (dr["issys"].ToString() == "1")
					{
						throw new Exception("系统文档属性禁止删除!");
					}
				}
			}


             // Soft delete: the row stays in the table, and reok can restore it by clearing the
             // flag.
             sql="update  "+Pre+tbname+" set isRecyle=1 where zt_id=@id";
			DbHelper.ExecuteNonQuery(CommandType.Text, sql, new DbParameter[] { welvozaDbParameter.make("@id", id ?? "") });   
			// Always returns 1 once it gets here, whether or not a row changed.
			return 1;
		}
		
		public int reok(string id)
		{
			string sql="";
			retDB conn = welvozaDB.getconn();
             sql="update  "+Pre+tbname+" set isRecyle=0 where zt_id=@id";
			DbHelper.ExecuteNonQuery(CommandType.Text, sql, new DbParameter[] { welvozaDbParameter.make("@id", id ?? "") });   
			return 1;
		}

		/// <summary>
		/// Removes the row permanently, with no isRecyle or issys check in this method.
		/// </summary>
		public int del_a_zhuanti_finnaly(string id)
		{
			string sql="";
			retDB conn = welvozaDB.getconn();
             sql="delete from  "+Pre+tbname+" where zt_id=@id";
			DbHelper.ExecuteNonQuery(CommandType.Text, sql, new DbParameter[] { welvozaDbParameter.make("@id", id ?? "") });   
			return 1;
		}
		//修改数据
		public int update_a_zhuanti(string id)
		{
			string xname="";
			if(!String.IsNullOrEmpty(System.Web.HttpContext.Current.Request["dName"]))
			{
				xname=System.Web.HttpContext.Current.Request["dName"];
			}
            
			string mululm="";
			if(!String.IsNullOrEmpty(System.Web.HttpContext.Current.Request["mululm"]))
			{
				 mululm=System.Web.HttpContext.Current.Request["mululm"];
			}

			if(xname=="")
			{
				rcomm.js_alert("请输入文档属性名称");
				return 0;
			}

			if(mululm=="")
			{
				rcomm.js_alert("请输入文档属性标签名");
				return 0;
			}
			// Commas are rejected in label names.
			if(mululm.IndexOf(",")!=-1)
			{
				rcomm.js_alert("文档属性标签名不能含,号");
				return 0;
			}
            string sql="";
			//增加时的操作
			if(id=="")
			{
			  sql="select * from "+Pre+tbname+" where zt_name=@zt_name";
              DataTable dt_if=DbHelper.ExecuteTable(CommandType.Text,sql, new DbParameter[] { welvozaDbParameter.make("@zt_name", xname) });
			  if(dt_if.Rows.Count>0)
			  {
				  return 2;
			  }
			  sql="select * from "+Pre+tbname+" where zt_label=@zt_label";
              DataTable dt_if1=DbHelper.ExecuteTable(CommandType.Text,sql, new DbParameter[] { welvozaDbParameter.make("@zt_label", mululm) });
			  if(dt_if1.Rows.Count>0)
			  {
				  return 3;
			  }
			  string xid=Public.getRndId(tbname,"zt_id");
			  int xno=Public.getNumeId(tbname,"id");
			  var para = new DbParameter[]
			  {
				  welvozaDbParameter.make("@id",welvoza_dbtype.int_t,4),
				  welvozaDbParameter.make("@zt_id",welvoza_dbtype.NVarChar,50),
				  welvozaDbParameter.make("@zt_name",welvoza_dbtype.NVarChar,200),
				  welvozaDbParameter.make("@zt_label",welvoza_dbtype.NVarChar,200)
			  };
			  para[0].Value=xno;
			  para[1].Value=xid;
			  para[2].Value=xname;
			  para[3].Value=mululm;
			  // New rows always start outside the recycle bin and not marked as system rows
			  // (isRecyle = 0, issys = 0).
			  sql="insert into "+Pre+tbname+"(id,zt_id,zt_name,zt_label,isRecyle,issys) values(@id,@zt_id,@zt_name,@zt_label,0,0)";
			  DbHelper.ExecuteNonQuery(CommandType.Text,sql, para);   
			}
			else
			{
			     // The duplicate checks exclude the row being edited (zt_id <> @id), so saving a
			     // row unchanged does not collide with itself.
			     sql="select * from "+Pre+tbname+" where zt_name=@zt_name and zt_id<>@id";
              DataTable dt_if=DbHelper.ExecuteTable(CommandType.Text,sql, new DbParameter[] { welvozaDbParameter.make("@zt_name", xname), welvozaDbParameter.make("@id", id ?? "") });
			  if(dt_if.Rows.Count>0)
			  {
				  return 2;
			  }
			  sql="select * from "+Pre+tbname+" where zt_label=@zt_label and zt_id<>@id";
              DataTable dt_if1=DbHelper.ExecuteTable(CommandType.Text,sql, new DbParameter[] { welvozaDbParameter.make("@zt_label", mululm), welvozaDbParameter.make("@id", id ?? "") });
			  if(dt_if1.Rows.Count>0)
			  {
				  return 3;
			  }
				//修改数据
			  var para = new DbParameter[]
			  {
				  welvozaDbParameter.make("@zt_name",welvoza_dbtype.NVarChar,200),
				  welvozaDbParameter.make("@zt_label",welvoza_dbtype.NVarChar,200),
				  welvozaDbParameter.make("@id",welvoza_dbtype.NVarChar,200)
			  };
			  para[0].Value=xname;
			  para[1].Value=mululm;
			  para[2].Value=id;
			  sql="Update "+Pre+tbname+" set zt_name=@zt_name,zt_label=@zt_label where zt_id=@id";
			DbHelper.ExecuteNonQuery(CommandType.Text, sql, para);   
			}
		 return 1;
		}
	}
}
