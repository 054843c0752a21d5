using System.Data;
using WELVOZA.lib.model;

namespace WELVOZA.lib.dalFactory
{
    /// <summary>
    /// 自定义控件的相关操作
    /// </summary>
    public interface Iacsx_class
    {

        /// <summary>
        /// 删除一个自定义控件
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        int del_ascxClass(string i);

        /// <summary>
        /// 增加控件
        /// </summary>
        /// <param name="cname"></param>
        /// <param name="pclassid"></param>
        /// <param name="beizhu"></param>
        /// <returns></returns>
        int add_aClass(string cname, string pclassid, string beizhu);

        /// <summary>
        /// 查询一个自定义控件的信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        DataTable get_class_info(string ID);

        /// <summary>
        /// 更新一个控件信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="cname"></param>
        /// <param name="pclassid"></param>
        /// <param name="beizhu"></param>
        /// <returns></returns>
        int update_aClass(string id, string cname, string pclassid, string beizhu);

        /// <summary>
        /// 得到一个分类下的所有子分类
        /// </summary>
        /// <param name="pid"></param>
        /// <returns></returns>
        DataTable get_childclass_list(string pid);


        /// <summary>
        /// 删除一个自定义类下面的所有控件
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        int del_ascxClass_finnaly(string i);

        /// <summary>
        /// 根据制定的sn_key选择性修复自定义控件的用户编码避免新建用户后sn_key 重复问题
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        int reok(string i);

        /// <summary>
        /// 获取一个获得相似信息的列表
        /// </summary>
        /// <param name="inputkey"></param>
        /// <param name="count"></param>
        /// <param name="biao"></param>
        /// <param name="title_name"></param>
        /// <returns></returns>
        string[] get_words_auto_list(string inputkey, int count, string biao, string title_name);

        int sel_defCname(string defCname);

        int sel_defEname(string defEname);

        int Add(string Str_ColumnsType, string defCname, string defEname, int definSelected, int Isnull, string defColumns, string defExp, string definedvalue, int DtType);

        DataTable Str_Start_Sql(int ID);

        int Update(string Str_ColumnsType, string Str_DefName, string Str_DefEname, string Str_DefType, int Str_DefIsNull, string Str_DefColumns, string Str_DefExpr, int DefID, string definedvalue, int type);

        int update_defineClass(string Str_NewText, string DefID);

        DataTable GetPage(string defid, int PageIndex, int PageSize, out int RecordCount, out int PageCount, params SQLConditionInfo[] SqlCondition);

        int del_defineStr(string pr);

        int del_deData(int DefID);

        int sel_defineClass(string _NewText, int exceptId);

        void del_ascxClass(string DefID, int flag);

        DataTable getDefineUser(int type);

        int AddUpdateDefine(int Id, string DsnewsId, string DsEName, string DsnewsTable, int DsType, string DsContent, string DsApiId, string SiteID, int flag);
    }
}
