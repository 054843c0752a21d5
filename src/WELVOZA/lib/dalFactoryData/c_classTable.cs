using System.Collections.Generic;
using System.Data;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactory;
using WELVOZA.lib.dalFactoryDb;

namespace WELVOZA.lib.dalFactoryData
{
    /// <summary>
    /// 栏目分类, 由 DataAccess.CreateC_class 创建
    /// </summary>
    public class c_classTable : DbBase, Ic_class
    {
        public string tbname = "_c_class";

        private DataTable get_by(string where, params System.Data.Common.DbParameter[] parms)
        {
            return DbHelper.ExecuteTable(CommandType.Text, "select * from " + Pre + tbname + " where " + where, parms);
        }

        public DataTable get_allclass()
        {
            return get_by("isRecyle=0 order by orderID asc,Id asc");
        }

        public DataTable get_childclass_list(string pid)
        {
            return get_by("parentid=@pid and isRecyle=0 order by orderID asc,Id asc", welvozaDbParameter.make("@pid", pid));
        }

        public DataTable get_class_info(string ID)
        {
            return get_by("classid=@classid", welvozaDbParameter.make("@classid", ID));
        }

        public string get_classname(string classid)
        {
            DataTable dt = get_class_info(classid);
            return dt.Rows.Count > 0 ? dt.Rows[0]["class_name"].ToString() : "";
        }

        public string get_class_sitename_by_cid(string classid)
        {
            string sql = "select s.site_name from " + Pre + tbname + " c," + Pre + "_c_sites s where c.SiteID=s.site_id and c.classid=@classid";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, welvozaDbParameter.make("@classid", classid));
            return dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : "";
        }

        /// <summary>
        /// 内容所属栏目列表(逗号分隔)
        /// </summary>
        public string get_classid_by_infoid(string infoid)
        {
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, "select n_classid_list from " + Pre + "_c_cont where n_cont_id=@id", welvozaDbParameter.make("@id", infoid));
            return dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : "";
        }

        public int add_aClass(string cname, string pclassid, string beizhu)
        {
            int deepth = 0;
            string siteid = System.Web.HttpContext.Current.Request["psiteID"] ?? "";
            if (pclassid != "" && pclassid != "0")
            {
                DataTable p = get_class_info(pclassid);
                if (p.Rows.Count == 0)
                {
                    return 0;
                }
                deepth = int.Parse(p.Rows[0]["deepth"].ToString()) + 1;
                siteid = p.Rows[0]["SiteID"].ToString();
            }
            int id = Public.getNumeId(tbname, "Id");
            string sql = "insert into " + Pre + tbname + "(Id,classid,class_name,parentid,deepth,beizhu,SiteID,orderID,isRecyle) values(@Id,@classid,@class_name,@parentid,@deepth,@beizhu,@SiteID,@Id,0)";
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, welvozaDbParameter.make("@Id", id), welvozaDbParameter.make("@classid", Public.getRndId(tbname, "classid")),
                welvozaDbParameter.make("@class_name", cname), welvozaDbParameter.make("@parentid", pclassid), welvozaDbParameter.make("@deepth", deepth),
                welvozaDbParameter.make("@beizhu", beizhu), welvozaDbParameter.make("@SiteID", siteid));
            return 1;
        }

        public int update_aClass(string id, string cname, string pclassid, string beizhu)
        {
            string sql = "update " + Pre + tbname + " set class_name=@class_name,parentid=@parentid,beizhu=@beizhu where classid=@classid";
            DbHelper.ExecuteNonQuery(CommandType.Text, sql, welvozaDbParameter.make("@class_name", cname), welvozaDbParameter.make("@parentid", pclassid),
                welvozaDbParameter.make("@beizhu", beizhu), welvozaDbParameter.make("@classid", id));
            return 1;
        }

        /// <summary>
        /// 放入回收站
        /// </summary>
        public int del_ascxClass(string i)
        {
            DbHelper.ExecuteNonQuery(CommandType.Text, "update " + Pre + tbname + " set isRecyle=1 where classid=@classid", welvozaDbParameter.make("@classid", i));
            return 1;
        }

        public int reok(string i)
        {
            DbHelper.ExecuteNonQuery(CommandType.Text, "update " + Pre + tbname + " set isRecyle=0 where classid=@classid", welvozaDbParameter.make("@classid", i));
            return 1;
        }

        /// <summary>
        /// 彻底删除, 有子栏目时不删
        /// </summary>
        public int del_ascxClass_finnaly(string i)
        {
            if (DbHelper.ExecuteTable(CommandType.Text, "select Id from " + Pre + tbname + " where parentid=@classid", welvozaDbParameter.make("@classid", i)).Rows.Count > 0)
            {
                return 0;
            }
            DbHelper.ExecuteNonQuery(CommandType.Text, "delete from " + Pre + tbname + " where classid=@classid", welvozaDbParameter.make("@classid", i));
            return 1;
        }

        /// <summary>
        /// 表 biao 中 title_name 列以 inputkey 开头的前 count 个值
        /// </summary>
        public string[] get_words_auto_list(string inputkey, int count, string biao, string title_name)
        {
            string sql = "select top " + count + " [" + title_name + "] from [" + Pre + biao + "] where [" + title_name + "] like @k";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, welvozaDbParameter.make("@k", inputkey + "%"));
            List<string> l = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                l.Add(dr[0].ToString());
            }
            return l.ToArray();
        }
    }
}
