/*
 * Forwards model, field, control and content operations to an Ic_Model object obtained from
 * DataAccess, adding no logic of its own. Each method passes its arguments in the same order and
 * returns the data object's string, int or DataTable result unchanged. A change to an Ic_Model
 * signature must therefore be mirrored here. Unlike adminascx_Ilib, which builds
 * dalFactoryData.c_Model directly, this class goes through the configured reflective factory.
 */
namespace WELVOZA.lib.dalFactoryCont
{
    using System.Data;
    using System.Web.UI;
    using WELVOZA.lib.dalFactory;

    public class c_model
    {
        private WELVOZA.lib.dalFactory.Ic_Model dal;

        public c_model()
        {
            // The data object is created once per c_model and reused by every call on that
            // instance. Construction fails if DataAccess cannot create it.
            this.dal = DataAccess.CreateC_Model();
        }

        public string acdel_finnaly(string i)
        {
            return this.dal.acdel_finnaly(i);
        }

        public string add(string model_Name, string mulua, string dtablea, string dxm_name, string dxm_danwei, string dDescription, string is_vipusermodel)
        {
            return this.dal.add(model_Name, mulua, dtablea, dxm_name, dxm_danwei, dDescription, is_vipusermodel);
        }

        /// <summary>
        /// The Control is handed through as it is, and the Ic_Model implementation decides which of
        /// its child controls are read. The two int flags also pass through without checks.
        /// </summary>
        public string add_content(string model_id, string ext_tb_name, Control pg, int is_chk_lanmu_needed, int is_vipadd_or_adminadd)
        {
            return this.dal.add_content(model_id, ext_tb_name, pg, is_chk_lanmu_needed, is_vipadd_or_adminadd);
        }

        public string add_ziduan(string model_id, string bieming, string db_zd_name, string isvipuse_list, string isvipuse_add, string isvipuse_edit, string isuse_list, string isuse_add, string isuse_edit, string is_inser, string cixu, string is_bangding, string show_ascx_id, string dDescription, Control pg)
        {
            // The fifteen arguments keep Ic_Model's order. update_ziduan takes the same list with
            // ziduan_id inserted after model_id.
            return this.dal.add_ziduan(model_id, bieming, db_zd_name, isvipuse_list, isvipuse_add, isvipuse_edit, isuse_list, isuse_add, isuse_edit, is_inser, cixu, is_bangding, show_ascx_id, dDescription, pg);
        }

        public string addascx(string ascx_Name, string path, string dinit_method, string dsave_method, string issetuse, string dDescription, string ascx_myid_ziduan_needs, string ascx_myid_cans)
        {
            // updateascx takes these same eight arguments preceded by ascx_id, so the two must
            // stay aligned when fields are added.
            return this.dal.addascx(ascx_Name, path, dinit_method, dsave_method, issetuse, dDescription, ascx_myid_ziduan_needs, ascx_myid_cans);
        }

        public string del_content(string info_id, string md_biao)
        {
            return this.dal.del_content(info_id, md_biao);
        }

        public int del_content_recl(string i)
        {
            // Returns an int, unlike most methods here; reok_content_recl has the same shape.
            return this.dal.del_content_recl(i);
        }

        public string del_finnaly(string i)
        {
            return this.dal.del_finnaly(i);
        }

        public string doupdate(string model_id, string model_Name, string mulua, string dtablea, string dxm_name, string dxm_danwei, string dDescription, string is_vipusermodel)
        {
            // Takes the same arguments as add, with model_id placed first.
            return this.dal.doupdate(model_id, model_Name, mulua, dtablea, dxm_name, dxm_danwei, dDescription, is_vipusermodel);
        }

        public string get_a_ziduan_setting(string ziduan_id, string can_var_name)
        {
            // These two reads and save_a_ziduan_value mirror the adminascx_Ilib helpers but reach
            // the data layer through the factory.
            return this.dal.get_a_ziduan_setting(ziduan_id, can_var_name);
        }

        public string get_a_ziduan_value(string ziduan_id, string info_id, string ext_ziduan_varname)
        {
            return this.dal.get_a_ziduan_value(ziduan_id, info_id, ext_ziduan_varname);
        }

        public DataTable get_ascx_cans_info(string ID)
        {
            return this.dal.get_ascx_cans_info(ID);
        }

        public DataTable get_ascx_info(string ID)
        {
            return this.dal.get_ascx_info(ID);
        }

        public DataTable get_ascx_list()
        {
            return this.dal.get_ascx_list();
        }

        public DataTable get_ascx_ziduanneeds_info(string ID)
        {
            return this.dal.get_ascx_ziduanneeds_info(ID);
        }

        public DataTable get_info(string ID)
        {
            return this.dal.get_info(ID);
        }

        public string get_model_table(string ID)
        {
            return this.dal.get_model_table(ID);
        }

        public string get_model_xmname(string ID)
        {
            return this.dal.get_model_xmname(ID);
        }

        public DataTable get_model_ziduans_info(string ID)
        {
            return this.dal.get_model_ziduans_info(ID);
        }

        public DataTable get_model_ziduans_list_by_model_id(string ID)
        {
            return this.dal.get_model_ziduans_list_by_model_id(ID);
        }

        public DataTable get_models_list()
        {
            return this.dal.get_models_list();
        }

        public string get_modelname(string ID)
        {
            return this.dal.get_modelname(ID);
        }

        public DataTable get_ziduan_ziduanneeds_sets_f(string ziduan_id)
        {
            return this.dal.get_ziduan_ziduanneeds_sets_f(ziduan_id);
        }

        public DataTable get_ziduan_ziduans_settings_f(string ziduan_id, string can_varname)
        {
            return this.dal.get_ziduan_ziduans_settings_f(ziduan_id, can_varname);
        }

        public string qiyong_or_jin(string ziduan_id)
        {
            return this.dal.qiyong_or_jin(ziduan_id);
        }

        public string qiyong_or_jin_model(string model_id)
        {
            return this.dal.qiyong_or_jin_model(model_id);
        }

        public int reok_content_recl(string i)
        {
            return this.dal.reok_content_recl(i);
        }

        public string save_a_ziduan_value(string ziduan_id, string info_id, string ext_ziduan_varname, string valuet)
        {
            return this.dal.save_a_ziduan_value(ziduan_id, info_id, ext_ziduan_varname, valuet);
        }

        public string update_content(string model_id, string ext_tb_name, Control pg, string info_id, int is_chk_lanmu_needed, int is_vipadd_or_adminadd)
        {
            // Matches add_content except that info_id is inserted after the Control argument.
            return this.dal.update_content(model_id, ext_tb_name, pg, info_id, is_chk_lanmu_needed, is_vipadd_or_adminadd);
        }

        public string update_sys_settings(Control pg, string set_group_id)
        {
            // Passes the Control and the group id through; the result string comes straight from
            // the data object.
            return this.dal.update_sys_settings(pg, set_group_id);
        }

        public string update_ziduan(string model_id, string ziduan_id, string bieming, string db_zd_name, string isvipuse_list, string isvipuse_add, string isvipuse_edit, string isuse_list, string isuse_add, string isuse_edit, string is_inser, string cixu, string is_bangding, string show_ascx_id, string dDescription, Control pg)
        {
            return this.dal.update_ziduan(model_id, ziduan_id, bieming, db_zd_name, isvipuse_list, isvipuse_add, isvipuse_edit, isuse_list, isuse_add, isuse_edit, is_inser, cixu, is_bangding, show_ascx_id, dDescription, pg);
        }

        public string updateascx(string ascx_id, string ascx_Name, string path, string dinit_method, string dsave_method, string issetuse, string dDescription, string ascx_myid_ziduan_needs, string ascx_myid_cans)
        {
            return this.dal.updateascx(ascx_id, ascx_Name, path, dinit_method, dsave_method, issetuse, dDescription, ascx_myid_ziduan_needs, ascx_myid_cans);
        }

        public string ziduandel_finnaly(string ziduan_id)
        {
            // del_finnaly, acdel_finnaly and ziduandel_finnaly each return the data object's
            // string result unchanged.
            return this.dal.ziduandel_finnaly(ziduan_id);
        }
    }
}
