using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactory;
using WELVOZA.lib.dalFactoryDb;
using WELVOZA.lib.model;

namespace WELVOZA.lib.dalFactoryData
{
    /// <summary>
    /// 自定义表: 分类(_ascx_class, 分类树的操作同栏目), 分类下的字段(_DefineTable, DefineType 为分类的 Id),
    /// 字段的数据(_DefineData). 由 DataAccess.CreateDefineTable 创建
    /// </summary>
    public class ascx_classTable : c_classTable, Iacsx_class
    {
        private const string deftb = "_DefineTable";
        private const string datatb = "_DefineData";

        public ascx_classTable()
        {
            tbname = "_ascx_class";
        }

        private static DbParameter p(string name, object value)
        {
            return welvozaDbParameter.make(name, value);
        }

        private int count(string sql, params DbParameter[] parms)
        {
            return Convert.ToInt32(DbHelper.ExecuteTable(CommandType.Text, sql, parms).Rows[0][0]);
        }

        private int exec(string sql, params DbParameter[] parms)
        {
            return DbHelper.ExecuteNonQuery(CommandType.Text, sql, parms);
        }

        /// <summary>
        /// 中文名为 defCname 的字段数
        /// </summary>
        public int sel_defCname(string defCname)
        {
            return count("select count(*) from " + Pre + deftb + " where DefineCname=@n", p("@n", defCname));
        }

        /// <summary>
        /// 英文名为 defEname 的字段数
        /// </summary>
        public int sel_defEname(string defEname)
        {
            return count("select count(*) from " + Pre + deftb + " where DefineEname=@n", p("@n", defEname));
        }

        /// <summary>
        /// 在分类 definSelected 下增加字段
        /// </summary>
        public int Add(string Str_ColumnsType, string defCname, string defEname, int definSelected, int Isnull, string defColumns, string defExp, string definedvalue, int DtType)
        {
            return exec("insert into " + Pre + deftb + "(DefID,DefineType,DefineCname,DefineEname,ColumnsType,DefIsNull,DefineColumns,DefineExpr,DefinedValue,DtType) values(@id,@t,@c,@e,@ct,@n,@cols,@exp,@v,@dt)",
                p("@id", Public.getNumeId(deftb, "DefID")), p("@t", definSelected), p("@c", defCname), p("@e", defEname), p("@ct", Str_ColumnsType),
                p("@n", Isnull), p("@cols", defColumns), p("@exp", defExp), p("@v", definedvalue), p("@dt", DtType));
        }

        public DataTable Str_Start_Sql(int ID)
        {
            return DbHelper.ExecuteTable(CommandType.Text, "select * from " + Pre + deftb + " where DefID=@id", p("@id", ID));
        }

        public int Update(string Str_ColumnsType, string Str_DefName, string Str_DefEname, string Str_DefType, int Str_DefIsNull, string Str_DefColumns, string Str_DefExpr, int DefID, string definedvalue, int type)
        {
            return exec("update " + Pre + deftb + " set ColumnsType=@ct,DefineCname=@c,DefineEname=@e,DefineType=@t,DefIsNull=@n,DefineColumns=@cols,DefineExpr=@exp,DefinedValue=@v,DtType=@dt where DefID=@id",
                p("@ct", Str_ColumnsType), p("@c", Str_DefName), p("@e", Str_DefEname), p("@t", int.Parse(Str_DefType)), p("@n", Str_DefIsNull),
                p("@cols", Str_DefColumns), p("@exp", Str_DefExpr), p("@v", definedvalue), p("@dt", type), p("@id", DefID));
        }

        /// <summary>
        /// 分类改名
        /// </summary>
        public int update_defineClass(string Str_NewText, string DefID)
        {
            return exec("update " + Pre + tbname + " set class_name=@c where Id=@id", p("@c", Str_NewText), p("@id", int.Parse(DefID)));
        }

        /// <summary>
        /// 分类 defid 下的字段, 分页; 条件为字段列名=值 (blur 时 like)
        /// </summary>
        public DataTable GetPage(string defid, int PageIndex, int PageSize, out int RecordCount, out int PageCount, params SQLConditionInfo[] SqlCondition)
        {
            string where = " where DefineType=@defid";
            List<DbParameter> parms = new List<DbParameter>();
            parms.Add(p("@defid", int.Parse(defid)));
            for (int i = 0; i < SqlCondition.Length; i++)
            {
                where += " and [" + SqlCondition[i].name.Replace("]", "]]") + "]" + (SqlCondition[i].blur ? " like @c" : "=@c") + i;
                parms.Add(p("@c" + i, SqlCondition[i].blur ? "%" + SqlCondition[i].value + "%" : SqlCondition[i].value));
            }
            return DbHelper.ExecutePage("*", Pre + deftb + where, "DefID", "order by DefID desc", PageIndex, PageSize, out RecordCount, out PageCount, parms.ToArray());
        }

        /// <summary>
        /// 删除字段, pr 为逗号分隔的 DefID
        /// </summary>
        public int del_defineStr(string pr)
        {
            int n = 0;
            foreach (string id in pr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                n += del_deData(int.Parse(id));
            }
            return n;
        }

        public int del_deData(int DefID)
        {
            return exec("delete from " + Pre + deftb + " where DefID=@id", p("@id", DefID));
        }

        /// <summary>
        /// 除 Id 为 exceptId 的分类外, 名为 _NewText 的分类数
        /// </summary>
        public int sel_defineClass(string _NewText, int exceptId)
        {
            return count("select count(*) from " + Pre + tbname + " where class_name=@c and Id<>@id", p("@c", _NewText), p("@id", exceptId));
        }

        /// <summary>
        /// 删除分类及其子类和字段; flag 为 1 时 DefID 为逗号分隔的多个分类 Id
        /// </summary>
        public void del_ascxClass(string DefID, int flag)
        {
            string[] ids = flag == 1 ? DefID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : new string[] { DefID };
            foreach (string id in ids)
            {
                DataTable dt = DbHelper.ExecuteTable(CommandType.Text, "select Id,classid from " + Pre + tbname + " where Id=@id", p("@id", int.Parse(id)));
                if (dt.Rows.Count == 0)
                {
                    continue;
                }
                DataTable sub = DbHelper.ExecuteTable(CommandType.Text, "select Id from " + Pre + tbname + " where parentid=@pid", p("@pid", dt.Rows[0]["classid"].ToString()));
                foreach (DataRow dr in sub.Rows)
                {
                    del_ascxClass(dr["Id"].ToString(), 0);
                }
                exec("delete from " + Pre + deftb + " where DefineType=@id", p("@id", int.Parse(id)));
                exec("delete from " + Pre + tbname + " where Id=@id", p("@id", int.Parse(id)));
            }
        }

        /// <summary>
        /// 类型为 type 的自定义数据
        /// </summary>
        public DataTable getDefineUser(int type)
        {
            return DbHelper.ExecuteTable(CommandType.Text, "select * from " + Pre + datatb + " where DsType=@t order by Id asc", p("@t", type));
        }

        /// <summary>
        /// 自定义数据: flag 为 0 时新增, 否则修改编号为 Id 的一条
        /// </summary>
        public int AddUpdateDefine(int Id, string DsnewsId, string DsEName, string DsnewsTable, int DsType, string DsContent, string DsApiId, string SiteID, int flag)
        {
            string sql = flag == 0
                ? "insert into " + Pre + datatb + "(Id,DsNewsID,DsEName,DsNewsTable,DsType,DsContent,DsApiID,SiteID) values(@id,@n,@e,@tb,@t,@c,@api,@s)"
                : "update " + Pre + datatb + " set DsNewsID=@n,DsEName=@e,DsNewsTable=@tb,DsType=@t,DsContent=@c,DsApiID=@api,SiteID=@s where Id=@id";
            return exec(sql, p("@id", flag == 0 ? Public.getNumeId(datatb, "Id") : Id), p("@n", DsnewsId), p("@e", DsEName), p("@tb", DsnewsTable),
                p("@t", DsType), p("@c", DsContent), p("@api", DsApiId), p("@s", SiteID));
        }
    }
}
