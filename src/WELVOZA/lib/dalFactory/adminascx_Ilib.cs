/*
 *  这个类，可根据“模型-自定义字段配置表”来动态加载和相应字段的保存
 */
namespace WELVOZA.lib.dalFactory
{
    using System.Web.UI;
    using WELVOZA.lib.dalFactoryData;

    /// <summary>
    /// Static helpers that read and save configured field settings and values. Each call builds a
    /// fresh dalFactoryData.c_Model directly instead of going through the DataAccess factory.
    /// </summary>
    public static class adminascx_Ilib
    {
        public static string get_a_ziduan_setting(string ziduan_id, string can_var_name)
        {
            WELVOZA.lib.dalFactoryData.c_Model model = new WELVOZA.lib.dalFactoryData.c_Model();
            // Returns the setting string for one field and parameter name exactly as c_Model gives
            // it.
            return model.get_a_ziduan_setting(ziduan_id, can_var_name);
        }

        public static string get_a_ziduan_value(string ziduan_id, string info_id, string ext_ziduan_varname)
        {
            WELVOZA.lib.dalFactoryData.c_Model model = new WELVOZA.lib.dalFactoryData.c_Model();
            return model.get_a_ziduan_value(ziduan_id, info_id, ext_ziduan_varname);
        }

        public static string save_a_ziduan_value(string ziduan_id, string info_id, string ext_ziduan_varname, string valuet)
        {
            WELVOZA.lib.dalFactoryData.c_Model model = new WELVOZA.lib.dalFactoryData.c_Model();
            // Forwards the value to save and returns c_Model's result string unchanged.
            return model.save_a_ziduan_value(ziduan_id, info_id, ext_ziduan_varname, valuet);
        }
    }
}
