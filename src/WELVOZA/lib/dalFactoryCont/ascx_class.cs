/*
 * Passes every call for user-defined tables and their categories straight to one data-access
 * object, adding no logic of its own. The object is created once per instance in the constructor,
 * and every method returns that object's result unchanged, including the out values of GetPage.
 * Callers therefore get whatever validation, SQL and error behaviour the data-access
 * implementation provides.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WELVOZA.lib.dalFactory;
namespace WELVOZA.lib.dalFactoryCont
{
    public class ascx_class
    {
        /// <summary>
        /// Set only in the constructor and never reassigned, so all methods of one instance share
        /// the same data-access object.
        /// </summary>
        Iacsx_class dal;
        public ascx_class()
        {
            // Whatever DataAccess.CreateDefineTable returns serves every call; if it throws,
            // construction fails and no method can be used.
            dal = DataAccess.CreateDefineTable();
        }
        public int del_ascxClass(string i)
        {
            return dal.del_ascxClass(i);
        }
        public int add_aClass(string cname, string pclassid, string beizhu)
        {
            return dal.add_aClass(cname, pclassid, beizhu);
        }
        public DataTable get_class_info(string ID)
        {
            return dal.get_class_info(ID);
        }
        public int update_aClass(string id, string cname, string pclassid, string beizhu)
        {
            return dal.update_aClass(id, cname, pclassid, beizhu);
        }
        public DataTable get_childclass_list(string pid)
        {
            return dal.get_childclass_list(pid);
        }
        public int del_ascxClass_finnaly(string i)
        {
            return dal.del_ascxClass_finnaly(i);
        }
        public int reok(string i)
        {
            return dal.reok(i);
        }
        /// <summary>
        /// biao and title_name are handed through untouched together with the key and count; the
        /// returned array comes straight from the data-access call.
        /// </summary>
        public string[] get_words_auto_list(string inputkey, int count, string biao, string title_name)
        {
            return dal.get_words_auto_list(inputkey, count,biao, title_name);
        }
        public int sel_defCname(string defCname)
        {
            return dal.sel_defCname(defCname);
        }
        public int sel_defEname(string defEname)
        {
            return dal.sel_defEname(defEname);
        }
        public int Add(string Str_ColumnsType, string defCname, string defEname, int definSelected, int Isnull, string defColumns, string defExp, string definedvalue, int DtType)
        {
            return dal.Add(Str_ColumnsType,defCname,defEname,definSelected,Isnull,defColumns,defExp,definedvalue,DtType);
        }
        public DataTable Str_Start_Sql(int ID)
        {
            return dal.Str_Start_Sql(ID);
        }
        public int Update(string Str_ColumnsType, string Str_DefName, string Str_DefEname, string Str_DefType, int Str_DefIsNull, string Str_DefColumns,string Str_DefExpr,int DefID,string definedvalue,int type)
        {
            return dal.Update(Str_ColumnsType,Str_DefName,Str_DefEname,Str_DefType,Str_DefIsNull,Str_DefColumns, Str_DefExpr, DefID, definedvalue,type); 
        }
        public int update_defineClass(string Str_NewText, string DefID)
        {
            return dal.update_defineClass(Str_NewText,DefID);
        }
        /// <summary>
        /// RecordCount and PageCount are filled by the data-access call and passed back as they
        /// are; SqlCondition may be empty, since params allows a call with no conditions.
        /// </summary>
        public DataTable GetPage(string defid, int PageIndex, int PageSize, out int RecordCount, out int PageCount, params WELVOZA.lib.model.SQLConditionInfo[] SqlCondition)
        {
                return dal.GetPage(defid, PageIndex, PageSize, out RecordCount, out PageCount ,SqlCondition);
        }
        public int del_defineStr(string pr)
        {
            return dal.del_defineStr(pr);
        }
        public int del_deData(int DefID)
        {
            return dal.del_deData(DefID);
        }
        public int sel_defineClass(string _NewText, int exceptId)
        {
            return dal.sel_defineClass(_NewText,exceptId);
        }
        /// <summary>
        /// This overload takes an extra flag and discards any result, unlike the single-argument
        /// del_ascxClass above, which returns an int.
        /// </summary>
        public void del_ascxClass(string DefID, int flag)
        {
            dal.del_ascxClass(DefID, flag);
        }
        /// <summary>
        /// 获取自定义表1的认证账户
        /// </summary>
        public DataTable getDefineUser(int type)
        {
            return dal.getDefineUser(type);
        }
        /// <summary>
        /// 添加和修改自定义表
        /// </summary>
        public int AddUpdateDefine(int Id, string DsnewsId, string DsEName, string DsnewsTable, int DsType, string DsContent, string DsApiId, string SiteID, int flag)
        {
            return dal.AddUpdateDefine(Id, DsnewsId, DsEName, DsnewsTable, DsType, DsContent, DsApiId, SiteID,flag);
        }
        


    }
}
