using System.Data;
using System.Web.UI;

namespace WELVOZA.lib.dalFactory
{
    /// <summary>
    /// 内容模型
    /// </summary>
    public interface Ic_Model
    {
        string acdel_finnaly(string ascx_id);
        string add(string model_Name, string mulua, string dtablea, string dxm_name, string dxm_danwei, string dDescription, string is_vipusermodel);
        string add_content(string model_id, string ext_tb_name, Control pg, int is_chk_lanmu_needed, int is_vipadd_or_adminadd);
        string add_ziduan(string model_id, string bieming, string db_zd_name, string isvipuse_list, string isvipuse_add, string isvipuse_edit, string isuse_list, string isuse_add, string isuse_edit, string is_inser, string cixu, string is_bangding, string show_ascx_id, string dDescription, Control pg);
        string addascx(string ascx_Name, string path, string dinit_method, string dsave_method, string issetuse, string dDescription, string ascx_myid_ziduan_needs, string ascx_myid_cans);
        string del_content(string info_id, string md_biao);
        int del_content_recl(string i);
        string del_finnaly(string model_id);
        string doupdate(string model_id, string model_Name, string mulua, string dtablea, string dxm_name, string dxm_danwei, string dDescription, string is_vipusermodel);
        string get_a_ziduan_setting(string ziduan_id, string can_var_name);
        string get_a_ziduan_value(string ziduan_id, string info_id, string ext_ziduan_varname);
        DataTable get_ascx_cans_info(string ID);
        DataTable get_ascx_info(string ID);
        DataTable get_ascx_list();
        DataTable get_ascx_ziduanneeds_info(string ID);
        DataTable get_info(string ID);
        string get_model_table(string ID);
        string get_model_xmname(string ID);
        DataTable get_model_ziduans_info(string ID);
        DataTable get_model_ziduans_list_by_model_id(string ID);
        DataTable get_models_list();
        string get_modelname(string ID);
        DataTable get_ziduan_ziduanneeds_sets_f(string ziduan_id);
        DataTable get_ziduan_ziduans_settings_f(string ziduan_id, string can_varname);
        string qiyong_or_jin(string ziduan_id);
        string qiyong_or_jin_model(string model_id);
        int reok_content_recl(string i);
        string save_a_ziduan_value(string ziduan_id, string info_id, string ext_ziduan_varname, string valuet);
        string update_content(string model_id, string ext_tb_name, Control pg, string info_id, int is_chk_lanmu_needed, int is_vipadd_or_adminadd);
        string update_sys_settings(Control pg, string set_group_id);
        string update_ziduan(string model_id, string ziduan_id, string bieming, string db_zd_name, string isvipuse_list, string isvipuse_add, string isvipuse_edit, string isuse_list, string isuse_add, string isuse_edit, string is_inser, string cixu, string is_bangding, string show_ascx_id, string dDescription, Control pg);
        string updateascx(string ascx_id, string ascx_Name, string path, string dinit_method, string dsave_method, string issetuse, string dDescription, string ascx_myid_ziduan_needs, string ascx_myid_cans);
        string ziduandel_finnaly(string ziduan_id);
    }
}
