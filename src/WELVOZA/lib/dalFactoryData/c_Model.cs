using System;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using System.Xml;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactoryDb;
using WELVOZA.lib.dalFactory;
using WELVOZA.lib.model;
using WELVOZA.lib.Process_Templet;
namespace WELVOZA.lib.dalFactoryData
{
	/// <summary>
	/// Every query goes through DbHelper with table names built from Pre plus a fixed suffix.
	/// Values reach the database as DbParameters made by welvozaDbParameter.make, while table and
	/// column names are joined into the SQL text. Many write methods report problems by returning a
	/// string, "ok" on success or a localized message from sys_vars.strsv or a literal Chinese
	/// message, rather than by throwing. Callers must therefore compare the returned text;
	/// del_content_recl and del_content_recl_by_no_lanmu_chk throw instead.
	/// </summary>
	public class c_Model:DbBase,Ic_Model
	{
	    /// <summary>
	    /// Suffix of the model registry table: Pre + tbname is the same table that
	    /// qiyong_or_jin_model addresses directly as Pre + "_c_model_reg". The field is public and
	    /// writable, so changing it on one instance redirects every Pre + tbname query of that
	    /// instance, including get_info, get_model_table, get_modelname, add, doupdate and
	    /// del_finnaly.
	    /// </summary>
	    public string tbname = "";
		  public c_Model()
		  { 
              // Set in the constructor, so a new instance always points at the registry table. add
              // also passes tbname without Pre to Public.getRndId and Public.getNumeId.
              tbname="_c_model_reg";
          }
        
        //删除自定义设置项
        public string del_a_custom_setting(string biaoqian_ming)
        {            
	            
                string Sql = "";
                // Two separate deletes with no transaction. The _c_config row goes first, keyed by
                // the tag itself, for example "{JW_syssets_logo}". If the second delete throws,
                // the config row is already gone.
                Sql = "delete from  " + Pre + "_c_config where datatype=@datatype";
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@datatype", biaoqian_ming));

                //删除字段设置表
                Sql = "delete from  " + Pre + "_c_model_ziduans_settings where ziduan_reged_id=@ziduan_reged_id";
                // Control settings of a custom setting are stored under "xm_cst_seetings_" + tag,
                // the key add_custom_setting writes, so this removes every variable stored for
                // that tag.
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@ziduan_reged_id", "xm_cst_seetings_" + biaoqian_ming));
                // Always "ok"; a tag that matches nothing deletes zero rows without any message.
                return "ok";
        }
            //更新某内容是否需要重新生成静态页面信息
            public string update_info_htmled_biaozhi(string infoid)
            {
                string Sql = "";
                // Raises n_is_htmled_update to 1 for one item. This is the only place in this
                // class that writes 1; update_content and del_content_recl write 0 to the same
                // column, and new items start at 0.
                Sql = "update  " + Pre + "_c_cont set n_is_htmled_update=1 where n_cont_id=@n_cont_id";
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@n_cont_id", infoid));
                return "ok";
            }

        //投稿审核栏目
            public string update_info_tougao_ok(string infoid)
            {
                string Sql = "";
                // Approving a submission sets both n_cont_state and n_tougao_state to 1. An
                // n_tougao_state of "1" is what del_content_recl_by_no_lanmu_chk treats as
                // approved and refuses to recycle; add_content stores 3 for member submissions and
                // 1 for every other add.
                Sql = "update  " + Pre + "_c_cont set n_cont_state=1,n_tougao_state=1 where n_cont_id=@n_cont_id";
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@n_cont_id", infoid));
                return "ok";
            }

            //投稿退回栏目
            public string update_info_tougao_to(string infoid)
            {
                string Sql = "";
                // Returning a submission only sets n_tougao_state to 2 and leaves n_cont_state as
                // it was, so the item can still be recycled through
                // del_content_recl_by_no_lanmu_chk.
                Sql = "update  " + Pre + "_c_cont set n_tougao_state=2 where n_cont_id=@n_cont_id";
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@n_cont_id", infoid));
                return "ok";
            }
        //删除某模型内容
            public string del_content(string info_id, string md_biao)
            {
                string Sql = "";
                // Hard delete of one content item and its row in the model table md_biao. md_biao
                // is placed between brackets in the second delete, so it must be the exact table
                // name, for example the model_dbtable value that add stored.
                Sql = "delete from  " + Pre + "_c_cont where n_cont_id=@info_id";
                retDB r = welvozaDB.getconn();
                DbConnection conn = r.dbconn;

                DbParameter Dp1 = welvozaDbParameter.make("@info_id", info_id);
                string sql1 = "select n_cont_id_in_model from " + Pre + "_c_cont where [n_cont_id]=@info_id";
                DbParameter[] parms = { Dp1 };
                // The model-side key n_cont_id_in_model has to be read before the _c_cont row is
                // deleted, because afterwards nothing is left to look it up from; only the first
                // row is used.
                IDataReader read = DbHelper.ExecuteReader(conn, CommandType.Text, sql1, parms);
                // Stays empty when the content id is unknown. The model-table delete then runs
                // with info_id = '' and removes only rows whose info_id is an empty string.
                string f_content_id_v = "";
                while (read.Read())
                {
                    f_content_id_v = read["n_cont_id_in_model"].ToString();
                    break;
                }
                // The reader is closed before the deletes run.
                read.Close();
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@info_id", info_id));



                // Model-table rows are keyed by info_id, which add_content and add_content_vip set
                // to the same random id they write to n_cont_id and n_cont_id_in_model, so the
                // value read above finds the matching row.
                Sql = "delete from  [" + md_biao + "] where info_id=@info_id";
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@info_id", f_content_id_v));
                // Always "ok", even when neither delete matched a row.
                return "ok";
            }

            /// <summary>
            /// Moves one item to the recycle bin (n_isrecyle = 1) without the class and
            /// special-topic checks that del_content_recl performs, and without removing generated
            /// HTML pages. Failures are reported by throwing; when the method returns, the result
            /// is always 1.
            /// </summary>
            public int del_content_recl_by_no_lanmu_chk(string i)
            {
                string ssq = "";
                // The login timeout is checked first, so an expired session throws before any
                // lookup is made.
                if (Current.IsTimeout())
                {
                    throw (new Exception("登录超时,请重新登录!"));
                }
                //检查是否为投稿，投稿状态已通过的不能删除
                string v1 = this.get_a_info_tougao_state_byid(i);
                if (v1 == "1")
                {
                    throw (new Exception("已经通过的投稿不能被删除!"));
                }


                //不检查用户权限的删除
                ssq = "update  " + Pre + "_c_cont set n_isrecyle=1 where n_cont_id=@n_cont_id";
                // Only the recycle flag changes; the row and its model-table data stay, and
                // reok_content_recl can clear the flag again.
                DbHelper.ExecuteNonQuery(CommandType.Text, ssq, welvozaDbParameter.make("@n_cont_id", i));
                return 1;
            }

            /// <summary>
            /// Recycles one item after checking that the current user holds the delete flag for
            /// every class and every special topic the item belongs to, then tries to remove the
            /// item's generated HTML pages. Refusals are thrown as exceptions whose message names
            /// the first class or topic that failed; nothing is changed before all checks pass.
            /// </summary>
            public int del_content_recl(string i)
            {

                string ssq = "";
                if (Current.IsTimeout())
                {
                    throw (new Exception("登录超时,请重新登录!"));
                }
                //删除栏目内容检查权限
                c_classTable cadmin = new c_classTable();
                // The item's class ids as a comma-separated string. Splitting an empty string
                // gives one empty element, so the empty case is tested separately below: an item
                // with no class skips the class check, while an item with classes must pass it for
                // each of them.
                string ssid = cadmin.get_classid_by_infoid(i);
                string[] ssids = ssid.Split(',');
                // The user's ClassList: comma-separated entries, each split on '|' into a class id
                // followed by flags. This method reads flag index 3 for delete; add_content reads
                // index 1 for add and update_content index 2 for edit. Example entry "12|1|0|1":
                // class 12, may add, may not edit, may delete.
                string aa = get_user_lanmus_quanxians(Current.UserName);
                // RemoveEmptyEntries drops blanks from a trailing or doubled comma:
                // "12|1|0|1,,8|0|0|0," gives two entries. An empty ClassList, including the one
                // returned for an unknown user, gives no entries, so every class of the item then
                // fails.
                string[] aaa = aa.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                //修改如果该栏目下内容无内容，直接删除，记录为0
                if (cadmin.get_classid_by_infoid(i) == "")
                {
                }
                else
                {
                    #region 栏目
                    // k0 drops to 0 at the first class without a delete-flagged entry, and enn4
                    // keeps that class id for the message.
                    int k0 = 1;
                    string enn4 = "";


                    //如果没有栏目对此项内容的修改权限
                    for (int I = 0; I < ssids.Length; I++)
                    {
                        int kk1 = 0;
                        // Every entry is scanned even after a match. Each entry must split into at
                        // least four '|' parts, otherwise reading index 3 throws
                        // IndexOutOfRangeException.
                        for (int J = 0; J < aaa.Length; J++)
                        {
                            string b1 = aaa[J].Split('|')[0];
                            string b4 = aaa[J].Split('|')[3];
                            // Example: item classes "3,7" and entries "3|0|0|1,7|1|1|0". Class 3
                            // passes; class 7 has flag 3 = "0", so k0 becomes 0 and enn4 = "7".
                            if (b1 == ssids[I] && b4 == "1")
                            {
                                kk1 = 1;
                            }

                        }
                        if (kk1 == 0)
                        {
                            k0 = 0;
                            enn4 = ssids[I];
                            break;
                        }

                    }

                    if (k0 == 0)
                    {
                        c_classTable cs_adname = new c_classTable();
                        // The message embeds the class name looked up from enn4; nothing has been
                        // changed yet at this point.
                        throw (new Exception("您对栏目[" + cs_adname.get_classname(enn4) + "]没有删除内容的权限,请联系系统管理员修改您的权限"));
                    }
                }
                #endregion

                #region 专题
                //删除专题内容检查权限
                d_zhuanti d_z = new d_zhuanti();
                // The item's special-topic ids, checked against the user's SpecialList with the
                // same entry layout and the same delete flag at index 3.
                string ssid2 = d_z.get_zhuantiid_by_infoid(i);
                ssids = ssid2.Split(',');
                aa = get_user_zhuanti_quanxians(Current.UserName);
                aaa = aa.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // An item with no topic skips the topic check.
                if (d_z.get_zhuantiid_by_infoid(i) == "")
                {
                }
                else
                {
                    // Same first-failure bookkeeping as the class loop: k0 and enn4 are fresh
                    // variables scoped to this block.
                    int k0 = 1;
                    string enn4 = "";

                    //如果没有专题对此项内容的修改权限
                    for (int I = 0; I < ssids.Length; I++)
                    {
                        int kk1 = 0;
                        for (int J = 0; J < aaa.Length; J++)
                        {
                            string b1 = aaa[J].Split('|')[0];
                            string b4 = aaa[J].Split('|')[3];
                            if (b1 == ssids[I] && b4 == "1")
                            {
                                kk1 = 1;
                            }

                        }
                        if (kk1 == 0)
                        {
                            k0 = 0;
                            enn4 = ssids[I];
                            break;
                        }

                    }
                    if (k0 == 0)
                    {
                        d_zhuanti d_zhuanti1 = new d_zhuanti();
                        // Thrown before the HTML removal and the recycle update, so a refused item
                        // is left untouched.
                        throw (new Exception("您对专题[" + d_zhuanti1.get_zhuantiname(enn4) + "]没有删除内容的权限,请联系系统管理员修改您的权限"));
                    }
                }
                #endregion

                //删除静态html
                try
                {
                    // Page removal is best effort: any failure in this block, such as an
                    // unreadable setting or a missing file, is swallowed by the empty catch and
                    // the recycle update below still runs.
                    c_Model d1_mdel = new c_Model();
                    string webdir = d1_mdel.get_setting_value("{JW_syssets_webdir}");
                    file_rw frw = new file_rw();
                    // LabelMass is constructed with the content id so that getNewsURL can build
                    // the page address of this item.
                    LabelMass lm = new LabelMass("", "", i, "", "", 0, 0, 0);

                    // One page address is built and deleted for each class id of the item; an item
                    // with no class yields a single empty class id.
                    string[] ditids = cadmin.get_classid_by_infoid(i).Split(',');
                    for (int k = 0; k < ditids.Length; k++)
                    {
                        // The address is passed through Ghtml_maker.rep_site_qianzhui before
                        // file_rw.delete_a_file receives it.
                        string httpurl = lm.getNewsURL(ditids[k], i);
                        httpurl = Ghtml_maker.rep_site_qianzhui(httpurl);
                        frw.delete_a_file(httpurl);
                    }
                }
                catch { }

                // Recycling also writes n_is_htmled_update = 0, the value update_content writes
                // after an edit.
                ssq = "update  " + Pre + "_c_cont set n_isrecyle=1,n_is_htmled_update=0 where n_cont_id=@n_cont_id";
                DbHelper.ExecuteNonQuery(CommandType.Text, ssq, welvozaDbParameter.make("@n_cont_id", i));
                // Returned only on success; every refusal above throws instead.
                return 1;
            }

            /// <summary>
            /// Restores an item from the recycle bin by clearing n_isrecyle. No timeout or
            /// permission check runs here, and pages removed by del_content_recl are not recreated
            /// by this method.
            /// </summary>
            public int reok_content_recl(string i)
            {
                string ssq = "";
                ssq = "update  " + Pre + "_c_cont set n_isrecyle=0 where n_cont_id=@n_cont_id";
                DbHelper.ExecuteNonQuery(CommandType.Text, ssq, welvozaDbParameter.make("@n_cont_id", i));
                return 1;
            }
        //删除模型
            public string del_finnaly(string model_id)
            {
                // Deletes a whole model: its data table and content rows, each registered field
                // with its extension columns, and finally the registry row. A model flagged is_sys
                // = 1 is refused with a localized message before anything is removed.
                string Sql = "";
                // Prepared now but run last, so the registry row is only removed after the other
                // steps have run.
                Sql = "delete from  " + Pre + tbname + " where model_id=@model_id";
                retDB r = welvozaDB.getconn();
                DbConnection conn = r.dbconn;

                DbParameter Dp1 = welvozaDbParameter.make("@model_id", model_id);
                string sql1 = "select is_sys,model_dbtable from " + Pre + tbname + " where [model_id]=@model_id";
                DbParameter[] parms = { Dp1 };
                // Only the first matching row is examined; an unknown model_id leaves model_biao
                // empty.
                IDataReader read = DbHelper.ExecuteReader(conn, CommandType.Text, sql1, parms);
                string model_biao = "";
                while (read.Read())
                {
                    if (read["is_sys"].ToString() == "1")
                    {
                        // The refusal is returned from inside the read loop, before anything is
                        // deleted.
                        return sys_vars.strsv["errs", "sysmodelnodel"];
                    }

                    model_biao = read["model_dbtable"].ToString();
                    break;
                }
                read.Close();


                // drop_table throws when the table cannot be dropped, for example when model_biao
                // is empty; the exception is swallowed so field cleanup and the registry delete
                // still run. Because drop_table deletes the model's _c_cont rows only after the
                // DROP succeeds, a failed DROP also leaves those rows in place.
                try
                {
                    //删除模型表
                    this.drop_table(model_biao, model_id);
                }
                catch
                {

                }

                //删除对应字段
                DbParameter Dp2 = welvozaDbParameter.make("@model_id", model_id);
                string sql2 = "select * from " + Pre + "_c_model_ziduans_reg where [model_id]=@model_id";
                DbParameter[] parms1 = { Dp2 };
                // Every registered field of the model, including disabled ones, unlike
                // get_model_ziduans_list_by_model_id which filters on is_using = 1.
                DataTable dt1 = DbHelper.ExecuteTable(CommandType.Text, sql2, parms1);
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    // Each field is removed through ziduandel_finnaly, which drops its extension
                    // columns and its settings and typeid rows. Its return value is ignored, so a
                    // field flagged is_sys keeps its registration row while the model row is still
                    // deleted.
                    this.ziduandel_finnaly(dt1.Rows[i]["ziduan_id"].ToString());
                }

                // Last step: the registry row itself.
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@model_id", model_id));
                return "ok";
            }
        //禁用或启用某模型
            public string qiyong_or_jin_model(string model_id)
            {
                // Toggles a model's is_using flag: a stored "1" becomes 0 and any other value,
                // including NULL, becomes 1. If the model id has no row, toval stays "0" and the
                // update matches nothing.
                string Sql = "";
                string toval = "0";    
                retDB r = welvozaDB.getconn();
                DbConnection conn = r.dbconn;

                DbParameter Dp1 = welvozaDbParameter.make("@model_id", model_id);
                string sql1 = "select is_using from " + Pre + "_c_model_reg where [model_id]=@model_id";
                DbParameter[] parms = { Dp1 };
                IDataReader read = DbHelper.ExecuteReader(conn, CommandType.Text, sql1, parms);
                while (read.Read())
                {
                    if (read["is_using"].ToString() == "1")
                    {
                        toval = "0";
                    }
                    else
                    {
                        toval = "1";
                    }
                    break;
                }
                read.Close();

                // toval is only ever "0" or "1" and is written into the statement text;
                // get_models_list and get_vipuser_models_list show only models whose flag is 1.
                Sql = "update   " + Pre + "_c_model_reg set is_using=" + toval + "  where model_id=@model_id";
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@model_id", model_id));
                return "ok";
            }
        //禁用或启用字段
            public string qiyong_or_jin(string ziduan_id)
            {
                // Same toggle as qiyong_or_jin_model, applied to one field in
                // _c_model_ziduans_reg. Disabled fields drop out of
                // get_model_ziduans_list_by_model_id, so add_content, add_content_vip and
                // update_content stop saving them; their columns and stored values remain.
                string Sql = "";
                string toval = "0";
                retDB r = welvozaDB.getconn();
                DbConnection conn = r.dbconn;

                DbParameter Dp1 = welvozaDbParameter.make("@ziduan_id", ziduan_id);
                string sql1 = "select is_using from " + Pre + "_c_model_ziduans_reg where [ziduan_id]=@ziduan_id";
                DbParameter[] parms = { Dp1 };
                IDataReader read = DbHelper.ExecuteReader(conn, CommandType.Text, sql1, parms);
                while (read.Read())
                {
                    if (read["is_using"].ToString() == "1")
                    {
                        toval = "0";
                    }
                    else
                    {
                        toval = "1";
                    }
                    break;
                }
                read.Close();

                Sql = "update   " + Pre + "_c_model_ziduans_reg set is_using=" + toval + "  where ziduan_id=@ziduan_id";
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@ziduan_id", ziduan_id));
                return "ok";
            }

        //删除字段(在数据里面)
        public string ziduandel_finnaly(string ziduan_id)
        {
            // Removes a field completely: drops each physical column recorded for it in
            // _c_model_ziduans_typeids, then deletes its registration, settings and typeid rows. A
            // field with is_sys = 1 is refused with a localized message and nothing is removed.
            string Sql = "";
            Sql = "delete from  " + Pre + "_c_model_ziduans_reg where ziduan_id=@ziduan_id";
            retDB r = welvozaDB.getconn();
            DbConnection conn = r.dbconn;

            DbParameter Dp1 = welvozaDbParameter.make("@ziduan_id", ziduan_id);
            string sql1 = "select is_sys from " + Pre + "_c_model_ziduans_reg where [ziduan_id]=@ziduan_id";
            DbParameter[] parms = { Dp1 };
            IDataReader read = DbHelper.ExecuteReader(conn, CommandType.Text, sql1, parms);
            // Only the is_sys flag of the first row matters; an unknown id passes through, and the
            // deletes below simply match nothing.
            if (read.Read())
            {
                if (read["is_sys"].ToString() == "1")
                {
                    return sys_vars.strsv["errs", "sys_ziduan_nodel"];
                }
            }
            read.Close();

            //删除对应的附加字段
            DataTable dtf_c_f = this.get_ziduan_ziduanneeds_sets_f(ziduan_id);
            // Typeid rows list every column the field owns: one for a plain extension field, or
            // several such as price, price__2 and price__3 when its control needs more than one
            // value. A bound field has no typeid rows, so no column is dropped for it.
            for (int jk = 0; jk < dtf_c_f.Rows.Count; jk++)
            {
                string ziduan_name_f = dtf_c_f.Rows[jk]["ziduan_name"].ToString();
                string model_id_f = dtf_c_f.Rows[jk]["model_id"].ToString();

                // The table is resolved from each row's own model_id. The two user models have no
                // registry row, so their fixed extension tables replace the lookup result just
                // below.
                DataTable dt_info_f = get_info(model_id_f);
                string model_biao_f = "";
                if (dt_info_f.Rows.Count > 0)
                {
                    model_biao_f = dt_info_f.Rows[0]["model_dbtable"].ToString();
                }
                if (model_id_f == "sys_user_fields_model")
                {
                    model_biao_f = Pre + "_User_userfields";
                }
                if (model_id_f == "sys_user_fields_model_gp")
                {
                    model_biao_f = Pre + "_Usergroup_userfields";
                }
                // Dropping is best effort: a column that is already gone, or an empty table name,
                // throws and is ignored so the registry rows are still cleaned up.
                try
                {
                    del_a_ziduan(model_biao_f, ziduan_name_f);
                }
                catch
                {

                }
            }



            Sql = "delete from  " + Pre + "_c_model_ziduans_reg where ziduan_id=@ziduan_id";
            DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@ziduan_id", ziduan_id));
            // Settings rows are keyed by ziduan_reged_id and typeid rows by model_ziduan_reged_id;
            // both hold the field's ziduan_id.
            Sql = "delete from  " + Pre + "_c_model_ziduans_settings where ziduan_reged_id=@ziduan_id";
            DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@ziduan_id", ziduan_id));
            Sql = "delete from  " + Pre + "_c_model_ziduans_typeids where model_ziduan_reged_id=@ziduan_id";
            DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@ziduan_id", ziduan_id));

            // Also "ok" for an unknown field id.
            return "ok";
        }

        //删除附件控件
        public string acdel_finnaly(string ascx_id)
        {
            // Unregisters one editor control from _c_admin_ascx_reg unless its is_sys flag is 1.
            // Only the registry row is deleted; its rows in _c_admin_ascx_ziduans_needed and
            // _c_admin_ascx_settings_reg, and fields whose ziduan_admin_ascx_id still names it,
            // are not touched here.
            string Sql = "";
            Sql = "delete from  " + Pre + "_c_admin_ascx_reg where ascx_id=@ascx_id";
            retDB r = welvozaDB.getconn();
            DbConnection conn = r.dbconn;

            DbParameter Dp1 = welvozaDbParameter.make("@ascx_id", ascx_id);
            string sql1 = "select is_sys from " + Pre + "_c_admin_ascx_reg where [ascx_id]=@ascx_id";
            DbParameter[] parms = { Dp1 };
            IDataReader read = DbHelper.ExecuteReader(conn, CommandType.Text, sql1, parms);
            if (read.Read())
            {
                if (read["is_sys"].ToString() == "1")
                {
                    return sys_vars.strsv["errs", "sys_ascx_nodel"];
                }
            }
            read.Close();
            DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@ascx_id", ascx_id));
            return "ok";
        }

        //获取模型列表
        public DataTable get_models_list()
        {
            // Enabled models only (is_using = 1), in the order the database returns them.
            string Sql = "Select * From " + Pre + "_c_model_reg where is_using=1";           
            return DbHelper.ExecuteTable(CommandType.Text, Sql);
            
        }
        //获取前台投稿模型列表
        public DataTable get_vipuser_models_list()
        {
            // Enabled models that also carry is_vipusermodel = 1, the value add and doupdate store
            // from their is_vipusermodel argument.
            string Sql = "Select * From " + Pre + "_c_model_reg where is_using=1 and is_vipusermodel=1";
            return DbHelper.ExecuteTable(CommandType.Text, Sql);

        }
        //获取附加控件信息
        public DataTable get_ascx_info(string ID)
        {
            // The whole registry row of one editor control. add_content and add_content_vip use
            // its ascx_path, prefixed with sys_vars.dir_set, to load the control of fields that
            // are not edited on the page.
            string Sql = "Select * From "+Pre+"_c_admin_ascx_reg where ascx_id=@ID";
            return DbHelper.ExecuteTable(CommandType.Text,Sql,welvozaDbParameter.make("@Id",ID)); 
        }
        //获取附加控件所要数据项目列表信息
        public DataTable get_ascx_cans_info(string ID)
        {
            // Settings the control declares, one row per ascx_settings_varName. add_ziduan,
            // update_ziduan and add_custom_setting store one value per row, taken from a source
            // control when ascx_settings_using_ascx_id is set and from the posted form otherwise.
            string Sql = "Select * From "+Pre+"_c_admin_ascx_settings_reg where ascx_id=@ID";
            return DbHelper.ExecuteTable(CommandType.Text,Sql,welvozaDbParameter.make("@Id",ID)); 
        }
        //添加控件获取所需字段信息
        public DataTable get_ascx_ziduanneeds_info(string ID)
        {
            // Data columns the control needs, in the order the database returns them. That order
            // decides the column names: the first row uses db_zd_name and the k-th row (counting
            // from 1, k of 2 or more) uses db_zd_name + "__" + k.
            string Sql = "Select * From "+Pre+"_c_admin_ascx_ziduans_needed where ascx_id=@ID";
            return DbHelper.ExecuteTable(CommandType.Text,Sql,welvozaDbParameter.make("@Id",ID)); 
        }

        //获取所建字段信息
        public DataTable get_model_ziduans_info(string ID)
        {
            // One field's registration row by ziduan_id, whether it is enabled or not.
            string Sql = "Select * From " + Pre + "_c_model_ziduans_reg where ziduan_id=@ID";
            return DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@Id", ID));
        }

        //获取所建字段信息(按数据表名称查询)
        
        public DataTable get_model_ziduans_info_b(string zdname, string model_id)
        {
            // Finds a field by its physical column name inside one model;
            // get_a_ext_ziduan_value_by_zdname uses the first row returned.
            string Sql = "Select * From " + Pre + "_c_model_ziduans_reg where db_zd_name=@zdname and model_id=@model_id";
            return DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@zdname", zdname), welvozaDbParameter.make("@model_id", model_id));
        }

        //获取某模型下的所有字段列表信息
        public DataTable get_model_ziduans_list_by_model_id(string ID)
        {
            // Enabled fields of one model ordered by cixu ascending; the add and edit paths
            // process fields in this order, and cixu comes from the value given to add_ziduan or
            // update_ziduan.
            string Sql = "Select * From "+Pre+"_c_model_ziduans_reg where model_id=@ID and is_using=1 order by cixu asc";
            return DbHelper.ExecuteTable(CommandType.Text,Sql,welvozaDbParameter.make("@Id",ID)); 
        }

        //获取模型字段附加设置信息
        public DataTable get_ziduan_ziduanneeds_sets(string ID)
        {
            // All typeid rows of a model, across all of its fields.
            string Sql = "Select * From "+Pre+"_c_model_ziduans_typeids where model_id=@ID";
            return DbHelper.ExecuteTable(CommandType.Text,Sql,welvozaDbParameter.make("@Id",ID)); 
        }
        //获取模型字段附加设置信息（按模型字段ID）
        public DataTable get_ziduan_ziduanneeds_sets_f(string ziduan_id)
        {
            // Typeid rows owned by one field, that is, the physical columns it created;
            // ziduandel_finnaly and update_ziduan use this list to drop or migrate those columns.
            string Sql = "Select * From " + Pre + "_c_model_ziduans_typeids where model_ziduan_reged_id=@ziduan_id";
            return DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@ziduan_id", ziduan_id));
        }

        //获取模型字段的附加控件所要数据(值)信息（可根据控件标识查）
        public DataTable get_ziduan_ziduans_settings_f(string ziduan_id, string can_varname)
        {
            // The stored value of one settings variable of one field; an empty table when it was
            // never set.
            string Sql = "Select * From " + Pre + "_c_model_ziduans_settings where ziduan_reged_id=@ziduan_id and ziduan_admin_ascx_settings_varName=@settings_varName";
            return DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@ziduan_id", ziduan_id), welvozaDbParameter.make("@settings_varName", can_varname));
        }

        //保存某个字段的新值（指定字段名）
        public void save_ziduan_value_by_ziduan_name(string sys_ziduan_reged_name, string model_id, string info_id, string v)
        {
            //_c_cont
            string Sql = "";
            // Writes one _c_cont column by name for one content item. The column name is placed
            // into the SQL text without brackets, so it must be an actual _c_cont column, such as
            // n_is_htmled_update or n_updatetime, which update_content passes.
            Sql = "update " + Pre + "_c_cont set " + sys_ziduan_reged_name + "=@v where n_cont_id=@info_id";
            DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@v", v), welvozaDbParameter.make("@info_id", info_id));
        }


        //获取模型字段的附加控件所要数据信息(通过字段ID获取其所有附加控件需要的数据)
        public DataTable get_ziduan_ziduans_settings_fa(string ziduan_id)
        {
            // Every settings row of a field; update_ziduan compares them with the settings the
            // chosen control declares and deletes the ones no longer declared.
            string Sql = "Select * From " + Pre + "_c_model_ziduans_settings where ziduan_reged_id=@ziduan_id";
            return DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@ziduan_id", ziduan_id));
        }



        //判断某模型下的某字段的字段附加设置是否已存在
        public bool get_ziduan_ziduanneeds_ishave_set(string model_id, string zd_name)
        {
            // True when any field of the model already owns a physical column with this name among
            // the typeid rows. add_ziduan uses it so a new name such as price__2 cannot collide
            // with another field's extra column.
            string Sql = "Select * From " + Pre + "_c_model_ziduans_typeids where ziduan_name=@zd_name and model_id=@model_id";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@zd_name", zd_name), welvozaDbParameter.make("@model_id", model_id));
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
                return false;
        }


        //判断某模型下的某邦定字段的字段是否被设置　
        public bool get_sysziduan_ishave_set(string model_id, string zd_name, string ziduan_id)
        {
            string Sql = "";
            DbParameter[] parms;
            // An empty ziduan_id means a new field (add_ziduan); a non-empty id excludes that
            // field itself (update_ziduan), so saving a field with its own binding is not a clash.
            // Rows bound to "ext_field" are never counted, because every extension field stores
            // that same marker.
            if (ziduan_id == "")
            {
                Sql = "Select * From " + Pre + "_c_model_ziduans_reg where sys_ziduan_reged_name=@zd_name and model_id=@model_id and sys_ziduan_reged_name<>'ext_field'";
                parms = new DbParameter[] { welvozaDbParameter.make("@zd_name", zd_name), welvozaDbParameter.make("@model_id", model_id) };
            }
            else
            {
                Sql = "Select * From " + Pre + "_c_model_ziduans_reg where sys_ziduan_reged_name=@zd_name and model_id=@model_id and ziduan_id<>@ziduan_id and sys_ziduan_reged_name<>'ext_field'";
                parms = new DbParameter[] { welvozaDbParameter.make("@zd_name", zd_name), welvozaDbParameter.make("@model_id", model_id), welvozaDbParameter.make("@ziduan_id", ziduan_id) };
            }
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql, parms);
            // Example: model M has field A bound to n_title. Adding field B bound to n_title
            // returns true; editing A with its own id returns false.
            if (dt.Rows.Count > 0)
            {
                return true;
            }
            else
                return false;
        }

        //获取模型主表名称
        public string get_model_table(string ID)
        {
            // The two user-field models are not looked up in the registry; their extension tables
            // are fixed names under Pre. Any other id with no registry row gives an empty string.
            if (ID == "sys_user_fields_model")
            {
                return Pre + "_User_userfields";
            }
            else if (ID == "sys_user_fields_model_gp")
            {
                return Pre + "_Usergroup_userfields";
            }
            else
            {
                string Sql = "Select model_dbtable From " + Pre + tbname + " where model_id=@ID";
                DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@Id", ID));
                if (dt.Rows.Count > 0)
                {
                    return dt.Rows[0]["model_dbtable"].ToString();
                }
                else
                    return "";
            }
        }

        //获取某模型名称
        public string get_modelname(string ID)
        {
            // Display name of a model from the registry, "" when the id is unknown.
            string Sql = "Select model_name From " + Pre + tbname + " where model_id=@ID";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@Id", ID));
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["model_name"].ToString();
            }
            else
                return "";
        }
        //获取某模型的项目单位名称
        public string get_model_xmname(string ID)
        {
            // Value of model_xiangmu_name, stored from add's dxm_name argument; "" when the id is
            // unknown.
            string Sql = "Select model_xiangmu_name From " + Pre + tbname + " where model_id=@ID";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@Id", ID));
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["model_xiangmu_name"].ToString();
            }
            else
                return "";
        }
        //获取某模型的是否需要记录模型信息栏目记录
        public string get_model_is_lanmu_data_needed(string ID)
        {
            // Raw is_lanmu_data_needed value, "" when the model is missing; add and doupdate store
            // "1" when the request carries no is_lanmu_data_needed value.
            string Sql = "Select is_lanmu_data_needed From " + Pre + tbname + " where model_id=@ID";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@Id", ID));
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["is_lanmu_data_needed"].ToString();
            }
            else
                return "";
        }


        //获取控件列表
        public DataTable get_ascx_list()
        {
            // All registered controls; no flag filters this list.
            string Sql = "Select * From " + Pre + "_c_admin_ascx_reg";
            return DbHelper.ExecuteTable(CommandType.Text, Sql);
        }

        //获取模型信息
        public DataTable get_info(string ID)
        {
            // Whole registry row of a model; add_ziduan, update_ziduan and ziduandel_finnaly read
            // model_dbtable from row 0.
            string Sql = "Select * From " + Pre + tbname + " where model_id=@ID";
            return DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@Id", ID));
        }

        //获取某投稿是否已通过的标识
        public string get_a_info_tougao_state_byid(string ID)
        {
            // Returns n_tougao_state as text: add_content writes 3 for a logged-in member
            // submission and 1 otherwise, update_info_tougao_ok writes 1 and update_info_tougao_to
            // 2. A missing item reports "1", which makes del_content_recl_by_no_lanmu_chk refuse
            // unknown ids.
            string Sql = "Select * From " + Pre + "_c_cont where n_cont_id=@ID";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@Id", ID));
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["n_tougao_state"].ToString(); 
            }
            else
                return "1";
        }

        //创建数据临时表
        public void make_table(string tbl)
        {

            string Sql;
            // Creates a model's data table with an int id and a 50-character info_id; extension
            // columns are added later by add_table_ziduan. The branch follows
            // WELVOZAConfig.isaccess_or_mssql: "1" declares id NOT NULL and info_id as nvarchar,
            // any other value leaves both nullable with info_id as varchar.
            if (WELVOZAConfig.isaccess_or_mssql == "1")
            {
                Sql = "CREATE TABLE [" + tbl + "]([id] int NOT NULL,[info_id]  nvarchar(50)  NULL)";
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql);
            }
            else
            {
                Sql = "CREATE TABLE " + tbl + " ([id] Int ,[info_id]   varchar(50) )";
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql);
            }
        }

        //修改字段信息
        public string update_ziduan_value_by_tablename(string ext_tb_name, string zd_name, string zd_name_value, string infoid)
        {
            // Updates one column of one row chosen by numeric id. The table name is bracketed but
            // the column name is not, so zd_name must be a plain column name. Always returns "1",
            // also when no row matched.
            string Sql = "update [" + ext_tb_name + "] set " + zd_name + "=@v where id=@id";
            DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@v", zd_name_value), welvozaDbParameter.make("@id", infoid));
            return "1";
        }

        //得到该值所在的行编号
        public string select_id_by_tablename(string ext_tb_name, string zd_name, string zd_name_value, string di_ji_hang)
        {
            // The column is cast to varchar(500), so numeric or date columns are matched by their
            // text form, and di_ji_hang picks the n-th matching row, counting from 1, in the order
            // the database returns them.
            string Sql = "Select id From " + ext_tb_name + " where cast([" + zd_name + "] as varchar(500)) =@zd_name_value";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@zd_name_value", zd_name_value));
            if (dt.Rows.Count > 0)
            {
                // Example: three rows match; di_ji_hang "2" returns the id of the second, "4"
                // returns "-1". A non-numeric value throws FormatException from int.Parse, and "0"
                // or a negative number gives a negative row index and throws.
                if (int.Parse(di_ji_hang) > dt.Rows.Count)
                {
                    return "-1";
                }
                else
                {
                    return dt.Rows[int.Parse(di_ji_hang) - 1]["id"].ToString();
                }
            }
            else
            {
                return "-1";
            }
        }

        //得到某行的特定字段的值
        public string select_cont_lie_by_tablename(string ext_tb_name, string zd_name, string id)
        {
            // The id must parse as a 32-bit integer; otherwise the Chinese message below is
            // returned in place of a cell value.
            try
            {
                int eeq = int.Parse(id);
            }
            catch
            {
                return "盒子里存的行编号值必须为数字";
            }

            // Column and table names go into the text without brackets here; a missing row returns
            // "-1".
            string Sql = "Select " + zd_name + " From " + ext_tb_name + " where  id=@id";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@id", id));
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0][zd_name].ToString();
            }
            else
            {
                return "-1";
            }
        }

        //增加一行内容
        public string add_cont_by_tablename(string ext_tb_name)
        {
            // Appends a row that holds only the next numeric id from
            // Public.getNumeId_by_quan_tbname, which receives the full table name, and returns
            // that id as text; it can then be passed as infoid to
            // update_ziduan_value_by_tablename.
            int info_row_id = Public.getNumeId_by_quan_tbname(ext_tb_name, "id");
            string Sql = "insert into [" + ext_tb_name + "](id) values(" + info_row_id.ToString() + ")";
            DbHelper.ExecuteNonQuery(CommandType.Text, Sql);
            return info_row_id.ToString();
        }

        //给表添加字段
        public void add_table_ziduan(string tbl, string zd_name, string zd_type)
        {
            // zd_type is appended to the ALTER statement as raw SQL, so it must match a type
            // pattern: a name starting with a letter, an optional size of (n), (max) or (n,m), and
            // an optional null or not null. "nvarchar(50)", "decimal(18, 2) not null" and "ntext"
            // pass; "int default 0" and null throw ArgumentException.
            if (zd_type == null || !Regex.IsMatch(zd_type, @"^\s*[A-Za-z][A-Za-z0-9_]*\s*(\(\s*(\d+|max)\s*(,\s*\d+\s*)?\))?(\s+(not\s+)?null)?\s*$", RegexOptions.IgnoreCase))
            {
                throw new ArgumentException("字段类型格式不正确", "zd_type");
            }
            // Table and column names go through quote_name; the type comes from a control's
            // needed_ziduan_data_formattype in add_ziduan, add_usermodel_ziduan and update_ziduan.
            string Sql = "alter table " + quote_name(tbl) + " add  " + quote_name(zd_name) + " " + zd_type;
            DbHelper.ExecuteNonQuery(CommandType.Text, Sql);
        }

        //删除表某个字段
        public void del_a_ziduan(string tbl, string zd_name)
        {
            // Both names are bracketed by quote_name. Dropping a missing column throws;
            // ziduandel_finnaly catches that, update_ziduan does not.
            string Sql = "alter table " + quote_name(tbl) + " drop COLUMN " + quote_name(zd_name) + " ";
            DbHelper.ExecuteNonQuery(CommandType.Text, Sql);
        }

        //为表名或字段名加上方括号
        private static string quote_name(string name)
        {
            // Wraps a name in square brackets and doubles any closing bracket inside it: "a]b"
            // becomes "[a]]b]", and null becomes "[]".
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        //删除表
        public void drop_table(string tbl, string model_id)
        {
            // Drops the model table, then deletes that model's _c_cont rows by n_model_typeid. If
            // the DROP throws, the method stops before the deletes run.
            string Sql = "DROP TABLE [" + tbl + "]";
            DbHelper.ExecuteNonQuery(CommandType.Text, Sql);

            Sql = "delete from " + Pre + "_c_cont where n_model_typeid=@model_id";
            DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@model_id", model_id));

            
            Sql = "delete from " + Pre + "_c_cont where n_model_typeid=@model_id";
            DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@model_id", model_id));
        }
        //指定的是否为系统内容字段
        public bool is_sys_ziduanming(string m)
        {
            // Names a new extension field may not take as its base column, because _c_cont or
            // every model table (id and info_id from make_table) already uses them. Matching is
            // exact and case-sensitive, so "N_title" is not reserved, and only the base name is
            // checked, not its "__k" variants.
            if (m == "n_title")
            {
                return true;
            }
            else if (m == "n_classid_list")
            {
                return true;
            }
            else if (m == "zhuanti_id_list")
            {
                return true;
            }
            else if (m == "n_smallpic")
            {
                return true;
            }
            else if (m == "n_daodu")
            {
                return true;
            }
            else if (m == "n_biaozhi_type")
            {
                return true;
            }
            else if (m == "n_writetime")
            {
                return true;
            }
            else if (m == "n_tags")
            {
                return true;
            }
            else if (m == "title_full")
            {
                return true;
            }
            else if (m == "n_cont_state")
            {
                return true;
            }
            else if (m == "n_show_template")
            {
                return true;
            }
            else if (m == "n_htmfile_name")
            {
                return true;
            }
            else if (m == "n_hits")
            {
                return true;
            }
            else if (m == "n_day_hits")
            {
                return true;
            }
            else if (m == "n_month_hits")
            {
                return true;
            }
            else if (m == "n_updatetime")
            {
                return true;
            }
            else if (m == "n_cont_id_in_model")
            {
                return true;
            }
            else if (m == "id")
            {
                return true;
            }
            else if (m == "info_id")
            {
                return true;
            }
            else if (m == "n_isrecyle")
            {
                return true;
            }
            else if (m == "n_is_htmled_update") //是否需要重新生成静态页面标识
            {
                return true;
            }
            else if (m == "n_ding_count") //顶
            {
                return true;
            }
            else if (m == "n_cai_count") //踩
            {
                return true;
            }
            else
                return false;


        }

        //根据字段ID,信息ID，附加控件特定数据项标识(只在非文本框字段控件才可用）,得到某模型某个字段的真实数据
        public string get_a_ziduan_value(string ziduan_id, string info_id, string ext_ziduan_varname)
        {
            //结果
            DataTable dt_zd = this.get_model_ziduans_info(ziduan_id);
            // Extension fields (sys_ziduan_reged_name "ext_field") live in the model's own table
            // keyed by info_id, or in the user and user-group extension tables keyed by userid or
            // usergpid. Bound fields are read from the bound system column in _c_cont by
            // n_cont_id, _User by UserNumid or _Usergroup by usergpid.
            if (dt_zd.Rows.Count > 0)
            {
                string zd_name = "";
                string model_biao = "";
                string wherezd = "";
                if (dt_zd.Rows[0]["sys_ziduan_reged_name"].ToString() == "ext_field")
                {
                    string model_id = dt_zd.Rows[0]["model_id"].ToString();
                    if (model_id == "sys_user_fields_model")
                    {
                        wherezd = "userid";
                    }
                    else if (model_id == "sys_user_fields_model_gp")
                    {
                        wherezd = "usergpid";
                    }
                    else
                    {
                        wherezd = "info_id";
                    }


                    // ext_ziduan_varname selects one of the field's extra columns through its
                    // typeid row, whose ziduan_typeid holds the control's variable name. An empty
                    // name, or a name without a typeid row, falls back to the base column
                    // db_zd_name; for field price, the variable of the second needed value
                    // resolves to price__2.
                    if (ext_ziduan_varname == "")
                    {
                        zd_name = dt_zd.Rows[0]["db_zd_name"].ToString();
                    }
                    else
                    {
                        string Sql1 = "Select ziduan_name From " + Pre + "_c_model_ziduans_typeids where model_ziduan_reged_id=@ID and ziduan_typeid=@can";
                        DataTable dt_zd2 = DbHelper.ExecuteTable(CommandType.Text, Sql1, welvozaDbParameter.make("@Id", ziduan_id), welvozaDbParameter.make("@can", ext_ziduan_varname));
                        if (dt_zd2.Rows.Count > 0)
                        {
                            zd_name = dt_zd2.Rows[0]["ziduan_name"].ToString();
                        }
                        else
                        {
                            zd_name = dt_zd.Rows[0]["db_zd_name"].ToString();
                        }
                    }


                    string model_id2 = dt_zd.Rows[0]["model_id"].ToString();
                    // get_model_table maps the two user models itself and looks every other model
                    // up in the registry.
                    model_biao = this.get_model_table(model_id2);
                }
                else
                {
                    // Bound fields: the column is the bound system column itself, so a field bound
                    // to n_title is read from _c_cont.n_title by n_cont_id.
                    string model_id = dt_zd.Rows[0]["model_id"].ToString();
                    if (model_id == "sys_user_fields_model")
                    {
                        zd_name = dt_zd.Rows[0]["sys_ziduan_reged_name"].ToString();
                        wherezd = "UserNumid";
                        model_biao = Pre + "_User";
                    }
                    else if (model_id == "sys_user_fields_model_gp")
                    {
                        zd_name = dt_zd.Rows[0]["sys_ziduan_reged_name"].ToString();
                        wherezd = "usergpid";
                        model_biao = Pre + "_Usergroup";
                    }
                    else
                    {
                        zd_name = dt_zd.Rows[0]["sys_ziduan_reged_name"].ToString();
                        wherezd = "n_cont_id";
                        model_biao = Pre + "_c_cont";
                    }
                }



                // Only the first row is used; no match, or an unknown ziduan_id, yields an empty
                // string.
                string Sql = "Select [" + zd_name + "] From " + model_biao + " where [" + wherezd + "]=@ID";
                DataTable dt_ex = DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@Id", info_id));
                if (dt_ex.Rows.Count > 0)
                {
                    return dt_ex.Rows[0][zd_name].ToString();

                }
            }
            return "";
        }
        //根据字段名称,信息ID，附加控件特定数据项标识(只在非文本框字段控件才可用）,得到某模型某个字段的真实数据
        public string get_a_ext_ziduan_value_by_zdname(string ziduan_name, string info_id, string ext_ziduan_varname)
        {
            // The item's model is read from _c_cont first, so only content items can be read this
            // way; an id without a _c_cont row returns "" at once.
            string Sql0 = "Select n_model_typeid From " + Pre + "_c_cont where n_cont_id=@info_id";
            DataTable dt0 = DbHelper.ExecuteTable(CommandType.Text, Sql0, welvozaDbParameter.make("@info_id", info_id));
            if (dt0.Rows.Count == 0)
            {
                return "";
            }
            //结果
            DataTable dt_zd = this.get_model_ziduans_info_b(ziduan_name, dt0.Rows[0]["n_model_typeid"].ToString());
            // The field is found by its column name inside that model, and the first row returned
            // is used.
            if (dt_zd.Rows.Count > 0)
            {
                string zd_name = "";
                string wherezd = "";
                string model_biao = "";
                if (dt_zd.Rows[0]["sys_ziduan_reged_name"].ToString() == "ext_field")
                {
                    // Unlike get_a_ziduan_value there is no user-model branch: extension values
                    // are always keyed by info_id and bound values by n_cont_id.
                    wherezd = "info_id";

                    if (ext_ziduan_varname == "")
                    {
                        zd_name = dt_zd.Rows[0]["db_zd_name"].ToString();
                    }
                    else
                    {
                        string Sql1 = "Select ziduan_name From " + Pre + "_c_model_ziduans_typeids where model_ziduan_reged_id=@ID and ziduan_typeid=@can";
                        DataTable dt_zd2 = DbHelper.ExecuteTable(CommandType.Text, Sql1, welvozaDbParameter.make("@Id", dt_zd.Rows[0]["ziduan_id"].ToString()), welvozaDbParameter.make("@can", ext_ziduan_varname));
                        if (dt_zd2.Rows.Count > 0)
                        {
                            zd_name = dt_zd2.Rows[0]["ziduan_name"].ToString();
                        }
                        else
                        {
                            zd_name = dt_zd.Rows[0]["db_zd_name"].ToString();
                        }
                    }


                    string model_id2 = dt_zd.Rows[0]["model_id"].ToString();
                    model_biao = this.get_model_table(model_id2);
                }
                else
                {
                    zd_name = dt_zd.Rows[0]["sys_ziduan_reged_name"].ToString();
                    wherezd = "n_cont_id";
                    model_biao = Pre + "_c_cont";
                }

                // Returns the first row's value, or "" when the record or the field is not found.
                string Sql = "Select [" + zd_name + "] From " + model_biao + " where [" + wherezd + "]=@ID";
                DataTable dt_ex = DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@Id", info_id));
                if (dt_ex.Rows.Count > 0)
                {
                    return dt_ex.Rows[0][zd_name].ToString();

                }
            }
            return "";
        }
        //保存指定字段信息(iZiduanDatatool.save里调用)
        public string save_a_ziduan_value(string ziduan_id, string info_id, string ext_ziduan_varname, string valuet)
        {

            // One-shot skip: when a caller on this thread has set the flag, this call clears it
            // and returns "0" without writing. update_content sets it around save_data calls whose
            // write must not happen, so a save that ends up here stores nothing, and clearing it
            // here means only that one write is skipped.
            if (is_ziduan_save_in_read_method == 1)
            {
                is_ziduan_save_in_read_method = 0;
                return "0";
            }

            // An empty field id also returns "0"; a skipped write gives "0", and any other
            // completed call gives "ok".
            if (ziduan_id == "")
            {
                return "0";
            }

            //结果

            DataTable dt_zd = this.get_model_ziduans_info(ziduan_id);
            // Same column resolution as get_a_ziduan_value, so a value written here is the one
            // that method reads back. An unknown ziduan_id writes nothing and still returns "ok".
            if (dt_zd.Rows.Count > 0)
            {
                string zd_name = "";
                string wherezd = "";
                string model_biao = "";
                if (dt_zd.Rows[0]["sys_ziduan_reged_name"].ToString() == "ext_field")
                {
                    string model_id = dt_zd.Rows[0]["model_id"].ToString();
                    if (model_id == "sys_user_fields_model")
                    {
                        wherezd = "userid";
                    }
                    else if (model_id == "sys_user_fields_model_gp")
                    {
                        wherezd = "usergpid";
                    }
                    else
                    {
                        wherezd = "info_id";
                    }


                    if (ext_ziduan_varname == "")
                    {
                        zd_name = dt_zd.Rows[0]["db_zd_name"].ToString();
                    }
                    else
                    {
                        string Sql1 = "Select ziduan_name From " + Pre + "_c_model_ziduans_typeids where model_ziduan_reged_id=@ID and ziduan_typeid=@can";
                        DataTable dt_zd2 = DbHelper.ExecuteTable(CommandType.Text, Sql1, welvozaDbParameter.make("@Id", ziduan_id), welvozaDbParameter.make("@can", ext_ziduan_varname));
                        if (dt_zd2.Rows.Count > 0)
                        {
                            zd_name = dt_zd2.Rows[0]["ziduan_name"].ToString();
                        }
                        else
                        {
                            zd_name = dt_zd.Rows[0]["db_zd_name"].ToString();
                        }
                    }


                    string model_id2 = dt_zd.Rows[0]["model_id"].ToString();
                    model_biao = this.get_model_table(model_id2);
                }
                else
                {
                    string model_id = dt_zd.Rows[0]["model_id"].ToString();
                    if (model_id == "sys_user_fields_model")
                    {
                        zd_name = dt_zd.Rows[0]["sys_ziduan_reged_name"].ToString();
                        wherezd = "UserNumid";
                        model_biao = Pre + "_User";
                    }
                    else if (model_id == "sys_user_fields_model_gp")
                    {
                        zd_name = dt_zd.Rows[0]["sys_ziduan_reged_name"].ToString();
                        wherezd = "usergpid";
                        model_biao = Pre + "_Usergroup";
                    }
                    else
                    {
                        zd_name = dt_zd.Rows[0]["sys_ziduan_reged_name"].ToString();
                        wherezd = "n_cont_id";
                        model_biao = Pre + "_c_cont";
                    }
                }






                // Only the table name is bracketed; the column and key names go in as plain text.
                // The value and key are parameters, so valuet is stored exactly as given.
                string Sql = "update  [" + model_biao + "] set " + zd_name + "=@zdvalue where " + wherezd + "=@ID";
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@zdvalue", valuet), welvozaDbParameter.make("@ID", info_id));

            }

            return "ok";


        }

        //读取指定字段的特殊设置值（附加控件所要的数据值）](这个主要用于提供内核辅助附加控件与附加控件之间的参数传递)
        public string get_a_ziduan_setting(string ziduan_id, string can_var_name)
        {
            // Stored settings value of a field for one variable name; a missing row and an empty
            // stored value both give "".
            string Sql = "Select ascx_settings_value From " + Pre + "_c_model_ziduans_settings where ziduan_reged_id=@ID and ziduan_admin_ascx_settings_varName=@can";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@Id", ziduan_id), welvozaDbParameter.make("@can", can_var_name));
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["ascx_settings_value"].ToString();
            }
            else
                return "";
        }

        //前台新增内容
         public string add_content_vip(string model_id, string ext_tb_name, Control pg)
        {

            //获取全模型字段列表
            DataTable dt = this.get_model_ziduans_list_by_model_id(model_id);

            //添加到_c_cont表里
            string cont_id = Public.getRndId("_c_cont", "n_cont_id");
            // The _c_cont row and the model-table row share the numeric id i1 and the random id
            // cont_id, which is written to n_cont_id, n_cont_id_in_model and the model row's
            // info_id. del_content and get_a_ziduan_value rely on these staying equal.
            int i1 = Public.getNumeId("_c_cont", "id");
            // The generated ids are placed in the text and model_id is a parameter; the new row
            // starts with n_is_htmled_update and n_isrecyle at 0 and with no class or state values
            // until fields are saved.
            string Sql = "insert into [" + Pre + "_c_cont](id,n_cont_id,n_model_typeid,n_cont_id_in_model,n_is_htmled_update,n_isrecyle) values(" + i1.ToString()
                + ",'" + cont_id + "',@model_id,'" + cont_id + "',0,0)";
            DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@model_id", model_id));

            //添加到主表
            Sql = "insert into [" + ext_tb_name + "](id,info_id) values(" + i1.ToString() + ",'" + cont_id + "')";
            DbHelper.ExecuteNonQuery(CommandType.Text, Sql);

            //循环字段列表，保存真实数据
            for (int i = 0; i < dt.Rows.Count; i++)
            {


                // Each enabled field is saved either from its control on the page, when
                // is_vipuser_add is "1", or through a freshly loaded copy of its registered
                // control.
                string ziduan_id = dt.Rows[i]["ziduan_id"].ToString();
                //编辑权限的才保存数据
                if (dt.Rows[i]["is_vipuser_add"].ToString() == "1")
                {
                    string zdvalue = "";
                    // The page control must have the id "setc_" + ziduan_id. The cast is outside
                    // the try, so a control that does not implement I_admin_ascx_method throws out
                    // of the method, while a missing control (null) fails inside the try and takes
                    // the request fallback.
                    I_admin_ascx_method obj =
                 (I_admin_ascx_method)pg.FindControl("setc_" + ziduan_id);
                    try
                    {
                        //保存字段信息
                        obj.save_data(ziduan_id, cont_id);
                    }
                    catch//这行是给字符串和数值类型的
                    {
                        //保持数值(获取字段值来源替换地方)
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["setvar_" + ziduan_id]))
                        {
                            // The fallback reads the posted value "setvar_" + ziduan_id; a missing
                            // or empty post saves an empty string.
                            zdvalue = HttpContext.Current.Request["setvar_" + ziduan_id];
                        }

                        // Saved through save_a_ziduan_value, so the value lands in the bound
                        // system column or the extension column as described there.
                        save_a_ziduan_value(ziduan_id, cont_id, "", zdvalue);

                    }
                }
                else
                {
                    //获取字段关联控件ID
                    DataTable dt_ascx_info = this.get_ascx_info(dt.Rows[i]["ziduan_admin_ascx_id"].ToString());
                    // Fields the member may not edit still go through their control: it is loaded
                    // from sys_vars.dir_set + ascx_path, initialised with mode 4 and asked to save
                    // for the new record. A field whose control id is not registered is skipped.
                    if (dt_ascx_info.Rows.Count > 0)
                    {
                        string ascx_relpath = dt_ascx_info.Rows[0]["ascx_path"].ToString();
                        string ascx_path = sys_vars.dir_set + ascx_relpath;
                        Control controlc = pg.Page.LoadControl(ascx_path);
                        ((I_admin_ascx_method)controlc).init_data(ziduan_id, "", "", 4);
                        ((I_admin_ascx_method)controlc).save_data(ziduan_id, cont_id);
                    }
                }



            }
            // No class or topic permission is checked on this path.
            return "ok";
        }

        //后台或者是前台投稿新增内容参数为添加类型(0表示vip投稿会员，1表示管理后台添加会员，2表示表单模型数据添加)
        public string add_content(string model_id, string ext_tb_name, Control pg, int is_chk_lanmu_needed, int is_vipadd_or_adminadd)
        {

           
            // The timeout is only checked when the class check is requested; callers passing 0 add
            // without it.
            if (is_chk_lanmu_needed == 1)
            {
                if (Current.IsTimeout())
                {
                    return "登录超时,请重新登录!";
                }
            }
  

            //获取全模型字段列表
            DataTable dt = this.get_model_ziduans_list_by_model_id(model_id);

            //添加到_c_cont表里
            string cont_id = Public.getRndId("_c_cont", "n_cont_id");
            int i1 = Public.getNumeId("_c_cont", "id");
            // The two user models keep their records in _User or _Usergroup, so both ids are drawn
            // from those tables instead of _c_cont.
            if (model_id == "sys_user_fields_model")
            {
                cont_id = Public.getRndId("_User", "UserNumid");
                i1 = Public.getNumeId("_User", "id");
            }
            if (model_id == "sys_user_fields_model_gp")
            {
                cont_id = Public.getRndId("_Usergroup", "usergpid");
                i1 = Public.getNumeId("_Usergroup", "id");
            }

            // When a session is available the new record's ids are kept in it for later code in
            // the same session; a missing session is ignored by the catch.
            try
            {
                HttpContext.Current.Session["last_info_infoid"] = cont_id;
                HttpContext.Current.Session["last_info_id"] = i1;
            }
            catch { }

            string Sql;
            if (model_id == "sys_user_fields_model")
            {
                // New users start unlocked, not admin, and with a fixed group number literal; the
                // user's extension row is keyed by userid = cont_id.
                Sql = "insert into [" + Pre + "_User](id,UserNumid,isAdmin,isLock,vipUserGroupNumber) values(" + i1.ToString()
                  + ",'" + cont_id + "',0,0,'xm_z3le5a6ac7')";
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql);




                Sql = "insert into [" + ext_tb_name + "](id,userid) values(" + i1.ToString() + ",'" + cont_id + "')";
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql);

            }
            else if (model_id == "sys_user_fields_model_gp")
            {
                // New groups start with issys 0; the extension row is keyed by usergpid = cont_id.
                Sql = "insert into [" + Pre + "_Usergroup](id,usergpid,issys) values(" + i1.ToString()
                  + ",'" + cont_id + "',0)";
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql);


                Sql = "insert into [" + ext_tb_name + "](id,usergpid) values(" + i1.ToString() + ",'" + cont_id + "')";
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql);

            }
            else
            {

                // A member submission (mode 0 with a logged-in user name) is stored with
                // n_tougao_state 3 and the author in n_user; every other add gets n_tougao_state
                // 1. Both start with n_cont_state 0 and the three n_liulan_ columns at 0.
                if (is_vipadd_or_adminadd == 0 && (Current.UserName != null && Current.UserName != ""))
                {
                                    Sql = "insert into [" + Pre + "_c_cont](id,n_cont_id,n_cont_state,n_model_typeid,n_cont_id_in_model,n_is_htmled_update,n_isrecyle,n_tougao_state,n_user,n_liulan_usergroup,n_liulan_jifen,n_liulan_kou_jifen) values(" + i1.ToString()
                        + ",'" + cont_id + "',0,@model_id,'" + cont_id + "',0,0,3,@n_user,0,0,0)";
                    DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@model_id", model_id), welvozaDbParameter.make("@n_user", Current.UserName));
                }
                else
                {
                    Sql = "insert into [" + Pre + "_c_cont](id,n_cont_id,n_cont_state,n_model_typeid,n_cont_id_in_model,n_is_htmled_update,n_isrecyle,n_tougao_state,n_liulan_usergroup,n_liulan_jifen,n_liulan_kou_jifen) values(" + i1.ToString()
                        + ",'" + cont_id + "',0,@model_id,'" + cont_id + "',0,0,1,0,0,0)";
                    DbHelper.ExecuteNonQuery(CommandType.Text, Sql, welvozaDbParameter.make("@model_id", model_id));
                }

               

                //添加到主表
                Sql = "insert into [" + ext_tb_name + "](id,info_id) values(" + i1.ToString() + ",'" + cont_id + "')";
                // Model-table row keyed by info_id = cont_id, the value del_content and
                // get_a_ziduan_value look for.
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql);

            }

            //循环字段列表，保存真实数据
            int can_chk_sv = 0;
            // Collected while saving: page_setvar_add holds the submitted class ids,
            // page_setvar_ed the topic ids, uname_chk the user name; can_chk_sv becomes 1 once a
            // non-empty class list is seen.
            string page_setvar_add = "";
            string page_setvar_ed = "";

            string uname_chk = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {


                string ziduan_id = dt.Rows[i]["ziduan_id"].ToString();

                //需要验证权限
                string str_is_vip_or_is_i_use = "";
                // The mode picks the permission column: 1 is_iadd, 0 is_vipuser_add, 2
                // is_biaodan_add. Any other mode leaves the name empty, and reading dt.Rows[i][""]
                // below throws ArgumentException.
                if (is_vipadd_or_adminadd == 1)
                {
                    str_is_vip_or_is_i_use = "is_iadd";
                }
                if (is_vipadd_or_adminadd == 0)
                {
                    str_is_vip_or_is_i_use = "is_vipuser_add";
                }
                if (is_vipadd_or_adminadd == 2)
                {
                    str_is_vip_or_is_i_use = "is_biaodan_add";
                }

                //验证权限
                if (dt.Rows[i][str_is_vip_or_is_i_use].ToString() == "1")
                {
                    string zdvalue = "";
                    I_admin_ascx_method obj =
                 (I_admin_ascx_method)pg.FindControl("setc_" + ziduan_id);
                    string tr1 = "";
                    // save_data returns the value it stored; for the class, topic and user-name
                    // fields that value is kept for the checks after the loop. A missing page
                    // control throws inside this try and takes the request fallback.
                    try
                    {
                        //保存字段信息
                        tr1 = obj.save_data(ziduan_id, cont_id);
                        //去掉会员名里的单引号特殊字符
                        if (model_id == "sys_user_fields_model")
                        {
                            // Single quotes are removed only from this local copy for the user
                            // model; what save_data already stored is unchanged.
                            tr1 = tr1.Replace("'", "");
                        }
                        if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "n_classid_list")
                        {
                            if (tr1 != "")
                            {
                                can_chk_sv = 1;
                                page_setvar_add = tr1;
                            }
                        }
                        // UserName is the bound system column of the user model; its value feeds
                        // the duplicate-name check after the loop.
                        if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "UserName")
                        {
                            if (tr1 != "")
                            {
                                uname_chk = tr1;
                            }
                        }
                        if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "zhuanti_id_list")
                        {
                            if (tr1 != "")
                            {
                                page_setvar_ed = tr1;
                            }
                        }

                    }
                    catch
                    {

                        //保持数值(获取字段值来源替换地方)
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["setvar_" + ziduan_id]))
                        {
                            // Fallback path: the posted "setvar_" value is used both for the
                            // class, topic and name capture and for the save, and a failing save
                            // is ignored.
                            zdvalue = HttpContext.Current.Request["setvar_" + ziduan_id];
                        }


                        //判断栏目是否有权限
                        if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "n_classid_list")
                        {
                            if (zdvalue != "")
                            {
                                can_chk_sv = 1;
                                page_setvar_add = zdvalue;
                            }
                        }
                        if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "UserName")
                        {
                            if (zdvalue != "")
                            {
                                uname_chk = zdvalue;
                            }
                        }

                        if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "zhuanti_id_list")
                        {
                            if (zdvalue != "")
                            {
                                page_setvar_ed = zdvalue;
                            }
                        }
                        try
                        {
                            save_a_ziduan_value(ziduan_id, cont_id, "", zdvalue);

                        }
                        catch
                        {

                        }
                    }
                }
                else
                {
                    //获取字段关联控件ID
                    DataTable dt_ascx_info = this.get_ascx_info(dt.Rows[i]["ziduan_admin_ascx_id"].ToString());
                    // Fields not editable in this mode are loaded from their registered control,
                    // initialised with mode 0 (add_content_vip passes 4) and saved for the new
                    // record; their returned values still count for the class, topic and user-name
                    // checks.
                    if (dt_ascx_info.Rows.Count > 0)
                    {
                        string ascx_relpath = dt_ascx_info.Rows[0]["ascx_path"].ToString();
                        string ascx_path = sys_vars.dir_set + ascx_relpath;
                        Control controlc = pg.Page.LoadControl(ascx_path);
                       ((I_admin_ascx_method)controlc).init_data(ziduan_id, "", "", 0);
                       string tr2= ((I_admin_ascx_method)controlc).save_data(ziduan_id, cont_id);
                       if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "n_classid_list")
                       {
                           if (tr2 != "")
                           {
                               can_chk_sv = 1;
                               page_setvar_add = tr2;
                           }
                       }
                       if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "zhuanti_id_list")
                       {
                           if (tr2 != "")
                           {
                               page_setvar_ed = tr2;

                           }
                       }
                       if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "UserName")
                       {
                           if (tr2 != "")
                           {
                               uname_chk = tr2;

                           }
                       }


                    }
                }



            }



            //验证数据正确性
            if (model_id == "sys_user_fields_model")
            {
              

                //验证用户名是否已存在
                if (uname_chk != "")
                {


                    // Duplicate user names are checked after all values are saved, excluding the
                    // new record itself; on a clash the _User row and the extension row are
                    // removed and the message is returned.
                    Sql = "Select * From " + Pre + "_User where [UserName]=@UserName and UserNumid<>'" + cont_id + "'";
                    DataTable dt_t = DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@UserName", uname_chk));
                    if (dt_t.Rows.Count > 0)
                    {
                        Sql = "delete from  " + Pre + "_User where UserNumid='" + cont_id + "'";
                        DbHelper.ExecuteNonQuery(CommandType.Text, Sql);

                        Sql = "delete from  " + ext_tb_name + " where userid='" + cont_id + "'";
                        DbHelper.ExecuteNonQuery(CommandType.Text, Sql);
                        return "用户名已被注册，请换一个用户名!";
                    }

                }
            }





            //如果无栏目可选择保存的修改权限
            if (is_chk_lanmu_needed == 1)
            {
                // With the check enabled, an item saved without any class is removed again from
                // _c_cont and the model table, and "nok" is returned.
                if (can_chk_sv == 0)
                {
                    Sql = "delete from  " + Pre + "_c_cont where n_cont_id='" + cont_id + "'";
                    DbHelper.ExecuteNonQuery(CommandType.Text, Sql);


                    Sql = "delete from  " + ext_tb_name + " where info_id='" + cont_id + "'";
                    DbHelper.ExecuteNonQuery(CommandType.Text, Sql);

                    return "nok";
                }

                // Add permission is flag index 1 of each ClassList entry. Example: classes "3,9"
                // with entries "3|1|0|0,9|0|1|1": class 3 passes, class 9 fails, so the item is
                // removed and the message names class 9.
                string aa = get_user_lanmus_quanxians(Current.UserName);

                string[] ssid = page_setvar_add.Split(',');
                string[] aaa = aa.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                //如果没有栏目对此项内容的修改权限
                int k0 = 1;
                string enn4 = "";


                for (int I = 0; I < ssid.Length; I++)
                {
                    int kk1 = 0;
                    // Entries need at least two '|' parts here, since only index 1 is read.
                    for (int J = 0; J < aaa.Length; J++)
                    {
                        string b1 = aaa[J].Split('|')[0];
                        string b4 = aaa[J].Split('|')[1];
                        if (b1 == ssid[I] && b4 == "1")
                        {
                            kk1 = 1;
                        }

                    }
                    if (kk1 == 0)
                    {
                        k0 = 0;
                        enn4 = ssid[I];
                        break;
                    }

                }

                if (k0 == 0)
                {
                    c_classTable cs_adname = new c_classTable();

                    // On refusal only the _c_cont row and the model-table row are deleted here.
                    Sql = "delete from  " + Pre + "_c_cont where n_cont_id='" + cont_id + "'";
                    DbHelper.ExecuteNonQuery(CommandType.Text, Sql);


                    Sql = "delete from  " + ext_tb_name + " where info_id='" + cont_id + "'";
                    DbHelper.ExecuteNonQuery(CommandType.Text, Sql);

                    return "您对栏目[" + cs_adname.get_classname(enn4) + "]没有添加内容的权限,请在所属栏目里去掉此栏目,或者联系系统管理员修改您的权限";
                }


                //--专题权限的验证
                string zt_list = get_user_zhuanti_quanxians(Current.UserName);

                // Topic add rights come from SpecialList with the same layout and flag index 1; an
                // empty submitted topic list skips the check.
                string[] zt_list2 = get_user_zhuanti_quanxians(Current.UserName).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] aa1 = page_setvar_ed.Split(',');
                //如果没有专题对此项内容的修改权限

                if (page_setvar_ed == "")
                {
                   
                }
                else
                {

                    int k0q = 1;
                    string enn4q = "";


                    for (int I = 0; I < aa1.Length; I++)
                    {
                        int kk1 = 0;
                        for (int J = 0; J < zt_list2.Length; J++)
                        {
                            string b1 = zt_list2[J].Split('|')[0];
                            string b4 = zt_list2[J].Split('|')[1];
                            if (b1 == aa1[I] && b4 == "1")
                            {
                                kk1 = 1;
                            }

                        }
                        if (kk1 == 0)
                        {
                            k0q = 0;
                            enn4q = aa1[I];
                            break;
                        }

                    }

                    if (k0q == 0)
                    {
                        d_zhuanti d_z_qx_sv = new d_zhuanti();


                        Sql = "delete from  " + Pre + "_c_cont where n_cont_id='" + cont_id + "'";
                        DbHelper.ExecuteNonQuery(CommandType.Text, Sql);


                        Sql = "delete from  " + ext_tb_name + " where info_id='" + cont_id + "'";
                        DbHelper.ExecuteNonQuery(CommandType.Text, Sql);

                        return "您对专题[" + d_z_qx_sv.get_zhuantiname(enn4q) + "]没有添加内容的权限,请在所属专题里去掉此专题,或者联系系统管理员修改您的权限";
                    }
                }
            }






            // Also returned for the user models when is_chk_lanmu_needed is 0, and whenever every
            // check passes.
            return "ok";


        }

        //获取用户栏目权限
        public string get_user_lanmus_quanxians(string username)
        {
            // The user's ClassList; a null name is sent as "" and an unknown user yields "", which
            // leaves the permission loops with no entries, so every class they check fails.
            string Sql = "Select * From " + Pre + "_User where UserName=@UserName";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@UserName", username ?? ""));
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["ClassList"].ToString();
            }
            else
                return "";


        }


        //获取用户专题权限
        public string get_user_zhuanti_quanxians(string username)
        {
            // The user's SpecialList with the same entry layout as ClassList; "" for an unknown
            // user.
            string Sql = "Select * From " + Pre + "_User where UserName=@UserName";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@UserName", username ?? ""));
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["SpecialList"].ToString();
            }
            else
                return "";


        }


        //获取某个系统附加设置的设置值
        public string get_setting_value(string datatype)
        {
            // setdata for a tag such as "{JW_syssets_webdir}"; "" when no row exists, and a null
            // tag is sent as "".
            string Sql = "Select * From " + Pre + "_c_config where datatype=@datatype";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@datatype", datatype ?? ""));
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0]["setdata"].ToString();
            }
            else
                return "";
        }

        //获取自定义设置项列表
        public DataTable get_setting_custom_list()
        {
            // Custom settings are the rows with is_custom = 1, the value add_custom_setting
            // writes; rows are ordered by id.
            string Sql = "Select * From " + Pre + "_c_config where is_custom=1 order by id asc";
            return DbHelper.ExecuteTable(CommandType.Text, Sql);
        }
        //更新系统附加设置
        public string update_sys_settings(Control pg, string set_group_id)
        {
            // The XML list holds every system setting: ChildNodes[0] is the tag, for example
            // "{JW_syssets_webdir}", and ChildNodes[2] is its group id. Only settings whose group
            // equals set_group_id are saved.
            XmlNodeList xmlnodelists = BaseConfig.Get_sys_settings_xml();
            for (int i = 0; i < xmlnodelists.Count; i++)
            {
                if (set_group_id == xmlnodelists[i].ChildNodes[2].InnerXml)
                {
                    string page_setvar = "";
                    string zdvalue = "";
                    // The control id is "setc_" plus the tag with $, { and } removed, so
                    // "{JW_syssets_webdir}" is read from setc_JW_syssets_webdir. When save_data
                    // throws, including for a missing control, the posted "setvar_" value of the
                    // same name is used.
                    I_admin_ascx_method obj =
                           (I_admin_ascx_method)pg.FindControl("setc_" + xmlnodelists[i].ChildNodes[0].InnerXml.Replace("$", "").Replace("{", "").Replace("}", ""));
                    try
                    {
                        //保存字段信息
                        zdvalue = obj.save_data("", "");
                    }
                    catch (Exception)
                    {
                        //保持数值(获取字段值来源替换地方)
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["setvar_" + xmlnodelists[i].ChildNodes[0].InnerXml.Replace("$", "").Replace("{", "").Replace("}", "")]))
                        {
                            zdvalue = HttpContext.Current.Request["setvar_" + xmlnodelists[i].ChildNodes[0].InnerXml.Replace("$", "").Replace("{", "").Replace("}", "")];
                        }
                    }
                    page_setvar = zdvalue;
                    string sign = xmlnodelists[i].ChildNodes[0].InnerXml;

                    // Upsert by tag: a new row gets the next id and is_custom 0, while an existing
                    // row only has its setdata replaced. The tag comes from the XML list and is
                    // placed into the SELECT text.
                    string Sql = "Select * From " + Pre + "_c_config where datatype='" + sign + "'";
                    DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql);
                    if (dt.Rows.Count == 0)
                    {
                        int i1 = Public.getNumeId("_c_config", "id");

                        // The setdata parameter's size is the value's length, so an empty value
                        // gives size 0.
                        DbParameter[] parms ={
														 welvozaDbParameter.make("@id",welvoza_dbtype.int_t,4),
														 welvozaDbParameter.make("@setdata",welvoza_dbtype.ntext, page_setvar.Length),
														 welvozaDbParameter.make("@datatype",welvoza_dbtype.NVarChar, 200)
														 };


                        parms[0].Value = i1;
                        parms[1].Value = page_setvar;
                        parms[2].Value = sign;

                        Sql = "Insert Into " + Pre + "_c_config" + "(id,setdata,datatype,is_custom) values(@id,@setdata,@datatype,0)";


                        DbHelper.ExecuteNonQuery(CommandType.Text, Sql, parms);
                    }
                    else
                    {


                        DbParameter[] parms ={														 
														 welvozaDbParameter.make("@setdata",welvoza_dbtype.ntext, page_setvar.Length),
														 welvozaDbParameter.make("@datatype",welvoza_dbtype.NVarChar, 200)
														 };

                        parms[0].Value = page_setvar;
                        parms[1].Value = sign;

                        Sql = "update  " + Pre + "_c_config" + " set setdata=@setdata where datatype=@datatype ";
                        DbHelper.ExecuteNonQuery(CommandType.Text, Sql, parms);
                    }
                }
            }
            // Always "ok"; a group id that matches no setting saves nothing.
            return "ok";
        }

        //根据系统设置项标识尝试获取某个系统设置项的设置值 
        public void update_sys_settings_by_setting_tag(string tag,string valuea)
        {
            // Same upsert as update_sys_settings for one tag and value passed in directly, with no
            // control or request involved; a null value throws at page_setvar.Length.
            string page_setvar = valuea;
            string sign = tag;

            string Sql = "Select * From " + Pre + "_c_config where datatype=@datatype";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql, welvozaDbParameter.make("@datatype", sign ?? ""));
            if (dt.Rows.Count == 0)
            {
                int i1 = Public.getNumeId("_c_config", "id");

                DbParameter[] parms ={
														 welvozaDbParameter.make("@id",welvoza_dbtype.int_t,4),
														 welvozaDbParameter.make("@setdata",welvoza_dbtype.ntext, page_setvar.Length),
														 welvozaDbParameter.make("@datatype",welvoza_dbtype.NVarChar, 200)
														 };


                parms[0].Value = i1;
                parms[1].Value = page_setvar;
                parms[2].Value = sign;

                Sql = "Insert Into " + Pre + "_c_config" + "(id,setdata,datatype,is_custom) values(@id,@setdata,@datatype,0)";


                DbHelper.ExecuteNonQuery(CommandType.Text, Sql, parms);
            }
            else
            {


                DbParameter[] parms ={														 
														 welvozaDbParameter.make("@setdata",welvoza_dbtype.ntext, page_setvar.Length),
														 welvozaDbParameter.make("@datatype",welvoza_dbtype.NVarChar, 200)
														 };

                parms[0].Value = page_setvar;
                parms[1].Value = sign;

                Sql = "update  " + Pre + "_c_config" + " set setdata=@setdata where datatype=@datatype ";
                DbHelper.ExecuteNonQuery(CommandType.Text, Sql, parms);
            }
        }
        //更新自定义设置
        public string update_sys_settings_custom(Control pg, string set_group_id)
        {
            // Each custom setting row maps to the control "setc_" + its tag without $, { and },
            // with the posted "setvar_" value as fallback, following update_sys_settings.
            DataTable dt_sett = this.get_setting_custom_list();
            for (int i = 0; i < dt_sett.Rows.Count; i++)
            {

                string page_setvar = "";
                string zdvalue = "";
                I_admin_ascx_method obj =
                     (I_admin_ascx_method)pg.FindControl("setc_" + dt_sett.Rows[i]["datatype"].ToString().Replace("$", "").Replace("{", "").Replace("}", ""));
                try
                {
                    //保存字段信息
                    zdvalue = obj.save_data("", "");
                }
                catch (Exception)
                {
                    //保持数值(获取字段值来源替换地方)
                    if (!string.IsNullOrEmpty(HttpContext.Current.Request["setvar_" + dt_sett.Rows[i]["datatype"].ToString().Replace("$", "").Replace("{", "").Replace("}", "")]))
                    {
                        zdvalue = HttpContext.Current.Request["setvar_" + dt_sett.Rows[i]["datatype"].ToString().Replace("$", "").Replace("{", "").Replace("}", "")];
                    }
                }
                page_setvar = zdvalue;
                string sign = dt_sett.Rows[i]["datatype"].ToString();

                // The tag was read from _c_config itself, so this lookup normally finds it and the
                // update branch runs; the insert branch would write is_custom 0.
                string Sql = "Select * From " + Pre + "_c_config where datatype='" + sign + "'";
                DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql);
                if (dt.Rows.Count == 0)
                {
                    int i1 = Public.getNumeId("_c_config", "id");

                    DbParameter[] parms ={
														 welvozaDbParameter.make("@id",welvoza_dbtype.int_t,4),
														 welvozaDbParameter.make("@setdata",welvoza_dbtype.ntext, page_setvar.Length),
														 welvozaDbParameter.make("@datatype",welvoza_dbtype.NVarChar, 200)
														 };


                    parms[0].Value = i1;
                    parms[1].Value = page_setvar;
                    parms[2].Value = sign;

                    Sql = "Insert Into " + Pre + "_c_config" + "(id,setdata,datatype,is_custom) values(@id,@setdata,@datatype,0)";


                    DbHelper.ExecuteNonQuery(CommandType.Text, Sql, parms);
                }
                else
                {


                    DbParameter[] parms ={														 
														 welvozaDbParameter.make("@setdata",welvoza_dbtype.ntext, page_setvar.Length),
														 welvozaDbParameter.make("@datatype",welvoza_dbtype.NVarChar, 200)
														 };

                    parms[0].Value = page_setvar;
                    parms[1].Value = sign;

                    Sql = "update  " + Pre + "_c_config" + " set setdata=@setdata where datatype=@datatype ";
                    DbHelper.ExecuteNonQuery(CommandType.Text, Sql, parms);
                }

            }
            return "ok";
        }
        //修改某内容
        public string update_content(string model_id, string ext_tb_name, Control pg, string info_id, int is_chk_lanmu_needed, int is_vipadd_or_adminadd)
        {
            // Same timeout rule as add_content: only checked when the class check is requested.
            if (is_chk_lanmu_needed == 1)
            {
                if (Current.IsTimeout())
                {
                    return "登录超时,请重新登录!";
                }
            }

            try
            {
                // Only the content id is stored in the session here; add_content also stores the
                // numeric id.
                HttpContext.Current.Session["last_info_infoid"] = info_id;

            }
            catch { }

            //修改内容权限验证

            DataTable dt = this.get_model_ziduans_list_by_model_id(model_id);


            //在修改字段内容前先获取是否属于用户新内容功能
            int can_chk_sv = 0;
            string td1 = "";
            string td2 = "";

            // Edit permission column by mode: the default and 1 use is_iedit, 0 is_vipuser_edit,
            // and 2 is_biaodan_add, so forms reuse their add flag for edits; any other mode keeps
            // is_iedit.
            string userchk = "is_iedit";
            if (is_vipadd_or_adminadd == 1)//adminnew.aspx
            {
                userchk = "is_iedit";
            }
            if (is_vipadd_or_adminadd == 0)//viptianjia.aspx
            {
                userchk = "is_vipuser_edit";
            }
            if (is_vipadd_or_adminadd == 2)//amodelformlist_addnew_du.aspx
            {
                userchk = "is_biaodan_add";
            }
            // Pre-pass, only with the class check: for the class and topic fields, save_data is
            // called with the thread-static flag set, so the submitted lists are obtained before
            // permissions are checked while a write through save_a_ziduan_value is skipped.
            if (is_chk_lanmu_needed == 1)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string ziduan_id = dt.Rows[i]["ziduan_id"].ToString();

                    if (dt.Rows[i][userchk].ToString() == "1")
                    {
                        string zdvalue = "";
                        I_admin_ascx_method obj =
                     (I_admin_ascx_method)pg.FindControl("setc_" + ziduan_id);
                        try
                        {
                            //保存字段信息
                            if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "n_classid_list")
                            {
                                is_ziduan_save_in_read_method = 1;
                                string tr1 = obj.save_data(ziduan_id, info_id);
                                if (tr1 != "")
                                {
                                    can_chk_sv = 1;
                                    td1 = tr1;
                                }
                                // Cleared again in case save_data returned without reaching
                                // save_a_ziduan_value, which would otherwise leave the flag set
                                // for the next save on this thread.
                                is_ziduan_save_in_read_method = 0;
                            }
                            if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "zhuanti_id_list")
                            {
                                is_ziduan_save_in_read_method = 1;
                                string tr2 = obj.save_data(ziduan_id, info_id);
                                if (tr2 != "")
                                {
                                    td2 = tr2;
                                }
                                is_ziduan_save_in_read_method = 0;
                            }

                        }
                        catch
                        {
                            // Cleared on failure too, for the same reason; the posted "setvar_"
                            // value then supplies the lists.
                            is_ziduan_save_in_read_method = 0;

                            //保持数值(获取字段值来源替换地方)
                            if (!string.IsNullOrEmpty(HttpContext.Current.Request["setvar_" + ziduan_id]))
                            {
                                zdvalue = HttpContext.Current.Request["setvar_" + ziduan_id];
                            }

                            //保存到栏目
                            if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "n_classid_list")
                            {
                                if (zdvalue != "")
                                {
                                    can_chk_sv = 1;
                                    td1 = zdvalue;
                                }
                            }
                            if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "zhuanti_id_list")
                            {
                                if (zdvalue != "")
                                {
                                    td2 = zdvalue;
                                }
                            }
                        }
                    }
                }


                // An edit that ends with no class is refused with "nok" before any value is
                // written.
                if (can_chk_sv == 0)
                {
                    return "nok";
                }


            }

            if (is_chk_lanmu_needed == 1)
            {
                c_classTable cls = new c_classTable();
                // First, every class the item currently has must carry the edit flag, index 2 of
                // each ClassList entry; the message names the first class that does not.
                string ssid = cls.get_classid_by_infoid(info_id);
                string[] ssids = ssid.Split(',');
                string aa = get_user_lanmus_quanxians(Current.UserName);
                string[] aaa = aa.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                int k0 = 1;
                string enn4 = "";

                //如果没有栏目对此项内容的修改权限
                if (cls.get_classid_by_infoid(info_id) == "")
                {

                }
                else
                {
                    k0 = 1;
                    enn4 = "";

                    for (int I = 0; I < ssids.Length; I++)
                    {
                        int kk1 = 0;
                        for (int J = 0; J < aaa.Length; J++)
                        {
                            string b1 = aaa[J].Split('|')[0];
                            string b4 = aaa[J].Split('|')[2];
                            // Example: item in "3,7" with entries "3|0|1|0,7|0|0|0": class 3
                            // passes, class 7 fails with edit flag "0".
                            if (b1 == ssids[I] && b4 == "1")
                            {
                                kk1 = 1;
                            }

                        }
                        if (kk1 == 0)
                        {
                            k0 = 0;
                            enn4 = ssids[I];
                            break;
                        }

                    }

                    if (k0 == 0)
                    {
                        c_classTable cs_adname = new c_classTable();

                        return "您对栏目[" + cs_adname.get_classname(enn4) + "]没有编辑内容的权限,请在所属栏目里去掉此栏目,或者联系系统管理员修改您的权限";
                    }
                }

                //--专题权限的验证
                d_zhuanti d_z = new d_zhuanti();
                // The item's current topics are checked the same way against SpecialList with edit
                // flag index 2.
                string zt_list = get_user_zhuanti_quanxians(Current.UserName);
                string[] zt_list2 = get_user_zhuanti_quanxians(Current.UserName).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string zt_list3 = d_z.get_zhuantiid_by_infoid(info_id);
                string[] ssidzt = zt_list3.Split(',');

                //如果没有专题对此项内容的修改权限

                if (d_z.get_zhuantiid_by_infoid(info_id) == "")
                {
 
                }
                else
                {
                    int k0zt = 1;
                    string enn4zt = "";

                    for (int I = 0; I < ssidzt.Length; I++)
                    {
                        int kk1 = 0;
                        for (int J = 0; J < zt_list2.Length; J++)
                        {
                            string b1 = zt_list2[J].Split('|')[0];
                            // Reads index 2, so each SpecialList entry needs at least three '|'
                            // parts.
                            string b4 = zt_list2[J].Split('|')[2];
                            if (b1 == ssidzt[I] && b4 == "1")
                            {
                                kk1 = 1;
                            }

                        }
                        if (kk1 == 0)
                        {
                            k0zt = 0;
                            enn4zt = ssidzt[I];
                            break;
                        }

                    }

                    if (k0zt == 0)
                    {
                        d_zhuanti d_z_qx_sv = new d_zhuanti();


                        return "您对专题[" + d_z_qx_sv.get_zhuantiname(enn4zt) + "]没有编辑内容的权限,请在所属专题里去掉此专题,或者联系系统管理员修改您的权限";
                    }
                }

                //--编辑后查询是否满足操作权限
                string[] ssids_t = td1.Split(',');
                // Next, the submitted class list td1: a class the item already has needs nothing
                // more, and a newly added class needs the add flag, index 1.
                string[] aaa_t = get_user_lanmus_quanxians(Current.UserName).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);



                //编辑后的所属栏目是否改变
                k0 = 1;
                enn4 = "";


                //如果没有栏目对此项内容的修改权限
                for (int I = 0; I < ssids_t.Length; I++)
                {
                    int kk_xin = 0;
                    int kk_yuan = 0;

                    //判断原栏目ID是否存在于需编辑的ids里，存在则不需要添加权限
                    string[] ids_yuan = cls.get_classid_by_infoid(info_id).Split(',');
                    for (int j = 0; j < ids_yuan.Length; j++)
                    {
                        if (ssids_t[I] == ids_yuan[j])
                        {
                            kk_yuan = 1;
                        }
                    }

                    // Example: stored "3,7", submitted "3,9", entries "3|0|1|0,9|1|0|0": 3 is
                    // already present, 9 is new and has add flag "1", so the edit passes.
                    // Submitting "3,11" with no entry for 11 fails and names class 11.
                    if (kk_yuan == 0)
                    {
                        for (int J = 0; J < aaa_t.Length; J++)
                        {
                            string b1_tt = aaa_t[J].Split('|')[0];
                            string b4_tt = aaa_t[J].Split('|')[1];

                            //先判断栏目权限
                            if (b1_tt == ssids_t[I] && b4_tt == "1")
                            {
                                kk_xin = 1;
                            }
                        }
                    }
                    else
                    {
                        kk_xin = 1;
                    }
                    if (kk_xin == 0)
                    {
                        k0 = 0;
                        enn4 = ssids_t[I];
                        break;
                    }

                }

                if (k0 == 0)
                {
                    c_classTable cls_m4 = new c_classTable();

                    return "您对栏目[" + cls_m4.get_classname(enn4) + "]没有添加内容的权限,请在所属栏目里去掉此栏目,或者联系系统管理员修改您的权限";
                }

                
                //--编辑后查询是否满足操作权限 专题
                
                string zt_list4 = get_user_zhuanti_quanxians(Current.UserName);

                // The same rule for topics in td2, skipped when no topic list was submitted.
                string[] zt_list4t = zt_list4.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] aa2 = td2.Split(',');
                //如果没有专题对此项内容的修改权限

                if (td2 == "")
                {

                }
                else
                {

                    k0 = 1;
                    enn4 = "";


                    for (int I = 0; I < aa2.Length; I++)
                    {
                        int kk1 = 0;
                        int kk2 = 0;

                        //判断原专题ID是否存在于需编辑的ids里，存在则不需要添加权限
                        string[] ztids_yuan = d_z.get_zhuantiid_by_infoid(info_id).Split(',');
                        for (int j = 0; j < ztids_yuan.Length; j++)
                        {
                            if (aa2[I] == ztids_yuan[j])
                            {
                                kk2 = 1;
                            }
                        }

                        if (kk2 == 0)
                        {
                            for (int J = 0; J < zt_list4t.Length; J++)
                            {
                                string b1 = zt_list4t[J].Split('|')[0];
                                string b4 = zt_list4t[J].Split('|')[1];

                                //新加内容的专题ID非原来专题ID时需该ID有添加权限
                                if (b1 == aa2[I] && b4 == "1")
                                {
                                    kk1 = 1;
                                }
                            }
                        }
                        else
                        {
                            kk1 = 1;
                        }

                        if (kk1 == 0)
                        {
                            k0 = 0;
                            enn4 = aa2[I];
                            break;
                        }
                    }

                    if (k0 == 0)
                    {

                        d_zhuanti d_z_qx_svt = new d_zhuanti();


                        return "您对专题[" + d_z_qx_svt.get_zhuantiname(enn4) + "]没有添加内容的权限,请在所属专题里去掉此专题,或者联系系统管理员修改您的权限";
                    }

                }
            }


            //验证通过后直接保存主表内容结果 
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string ziduan_id = dt.Rows[i]["ziduan_id"].ToString();

                // Second pass, after every check: each editable field is saved. For n_user the
                // flag is set, and the fallback never saves n_user, so a write of n_user through
                // save_a_ziduan_value is skipped on both paths.
                if (dt.Rows[i][userchk].ToString() == "1")
                {
                    string zdvalue = "";
                    I_admin_ascx_method obj =
                 (I_admin_ascx_method)pg.FindControl("setc_" + ziduan_id);
                    string save_ret = "";
                    try
                    {
                        //保存字段信息
                        if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "n_user")
                        {
                            is_ziduan_save_in_read_method = 1;
                        }
                        save_ret = obj.save_data(ziduan_id, info_id);
                        if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "n_user")
                        {
                            is_ziduan_save_in_read_method = 0;
                        }
                        if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "n_classid_list")
                        {
                            if (save_ret != "")
                            {
                                can_chk_sv = 1;
                                td1 = save_ret;

                            }
                        }

                    }
                    catch
                    {
                        is_ziduan_save_in_read_method = 0;

                        //保持数值(获取字段值来源替换地方)
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["setvar_" + ziduan_id]))
                        {
                            zdvalue = HttpContext.Current.Request["setvar_" + ziduan_id];
                        }
                        try
                        {
                            if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() != "n_user")//会员名不能保存
                            {
                                save_a_ziduan_value(ziduan_id, info_id, "", zdvalue);
                            }
                        }
                        catch
                        {

                        }

                        //判断栏目是否有权限             
                        if (dt.Rows[i]["sys_ziduan_reged_name"].ToString() == "n_classid_list")
                        {
                            if (zdvalue != "")
                            {
                                can_chk_sv = 1;
                                td1 = zdvalue;
                            }
                        }
                    }
                }




            }


            //修改时需要更新是否需要重新生成代码的标识

            try
            {
                // After saving, n_is_htmled_update goes back to 0 and n_updatetime gets the
                // server's current local time as text in the current culture's format; failures
                // here are ignored so the edit still reports "ok".
                save_ziduan_value_by_ziduan_name("n_is_htmled_update", model_id, info_id, "0");
                save_ziduan_value_by_ziduan_name("n_updatetime", model_id, info_id, DateTime.Now.ToString());
            }
            catch
            {

            }


            // Also returned when the class check is off; fields not editable in this mode keep
            // their stored values.
            return "ok";


        }

        //添加字段
        public string add_ziduan(string model_id, string bieming, string db_zd_name, string isvipuse_list,
            string isvipuse_add, string isvipuse_edit, string isuse_list, string isuse_add, string isuse_edit, string is_inser, string cixu,
            string is_bangding, string show_ascx_id, string dDescription,
            Control pg)
        {
            // The flags is_biaodan_add, is_caiji and is_caiji_cant_null are read straight from the
            // request and default to "0"; they go through int.Parse before the insert, so they
            // must be integers.
            string is_biaodan_add = "0";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["is_biaodan_add"]))
            {
                is_biaodan_add = HttpContext.Current.Request["is_biaodan_add"];
               
            }

            // The display name and the column name must both be non-blank.
            if (bieming.Trim() == "")
            {
                return sys_vars.strsv["obj", "ziduan_bieming"] + sys_vars.strsv["errs", "none_err"];
            }
            else if (db_zd_name.Trim() == "")
            {
                return sys_vars.strsv["obj", "ziduan"] + sys_vars.strsv["errs", "none_err"];
            }
            else
            {
                //是否采集开关
                string is_caiji = "0";
                if (!string.IsNullOrEmpty(HttpContext.Current.Request["is_caiji"]))
                {
                    is_caiji = HttpContext.Current.Request["is_caiji"];
                    
                }


                //为值是否支持采集必填栏目设置赋值
                string is_caiji_cant_null = "0";
                if (!string.IsNullOrEmpty(HttpContext.Current.Request["is_caiji_cant_null"]))
                {
                    is_caiji_cant_null = HttpContext.Current.Request["is_caiji_cant_null"];

                }


                retDB r = welvozaDB.getconn();
                DbConnection conn = r.dbconn;

                DbParameter Dp1 = welvozaDbParameter.make("@bieming", bieming.Trim());
                DbParameter Dp2 = welvozaDbParameter.make("@model_id", model_id);
                // The display name, stored in ziduan_name, must be unique within the model.
                string sql1 = "select ziduan_name from " + Pre + "_c_model_ziduans_reg where [ziduan_name]=@bieming and model_id=@model_id";
                DbParameter[] parms = { Dp1, Dp2 };
                IDataReader read = DbHelper.ExecuteReader(conn, CommandType.Text, sql1, parms);
                if (read.Read())
                {
                    return sys_vars.strsv["obj", "ziduan_bieming"] + sys_vars.strsv["errs", "name_cunzai"];
                }
                else
                {
                    read.Close();


                    DataTable dt_ascx_needs_now = this.get_ascx_ziduanneeds_info(show_ascx_id);//获取附加控件需要字段信息列表
                    DataTable dt_ziduans_typeids_now = this.get_ziduan_ziduanneeds_sets(model_id);//获取所有字段已设定的附加控件特殊字段项目
                    DataTable dt_info = this.get_info(model_id);
                    string model_biao = "";
                    if (dt_info.Rows.Count > 0)
                    {
                        model_biao = dt_info.Rows[0]["model_dbtable"].ToString();
                    }
                    // The two user models have no registry row, so their fixed extension tables
                    // replace the lookup result.
                    if (model_id == "sys_user_fields_model")
                    {
                        model_biao = Pre + "_User_userfields";
                    }
                    if (model_id == "sys_user_fields_model_gp")
                    {
                        model_biao = Pre + "_Usergroup_userfields";
                    }


                    string ziduan_id = Public.getRndId("_c_model_ziduans_reg", "ziduan_id");
                    int it1 = Public.getNumeId("_c_model_ziduans_reg", "id");



                    //验证是否绑定的系统内容字段
                    if (is_bangding != "ext_field")
                    {
                        // A bound field maps to an existing system column named by is_bangding and
                        // creates no columns of its own; it is refused when another field of the
                        // model already binds the same column.
                        if (this.get_sysziduan_ishave_set(model_id, is_bangding, ""))
                        {
                            return sys_vars.strsv["errs", "bangding_re"];
                        }

                    }
                    else
                    {
                        //验证是否为系统保留字段名称
                        if (this.is_sys_ziduanming(db_zd_name.Trim()))
                        {
                            // Extension fields may not take a reserved base name.
                            return sys_vars.strsv["errs", "syszd_re"];
                        }

                        //验证字段在对应的数据表中是否存在
                        int i1 = 0;
                        // Every column the control needs is checked before any is created, both in
                        // the physical table and among other fields' typeid rows, so a clash on
                        // any one of them stops the add before anything is created.
                        for (int ij = 0; ij < dt_ascx_needs_now.Rows.Count; ij++)
                        {
                            string zdtypeid3 = dt_ascx_needs_now.Rows[ij]["ascx_ziduans_needed_ascx_varname"].ToString();
                            string zdxishu3 = dt_ascx_needs_now.Rows[ij]["needed_ziduan_data_formattype"].ToString();
                            string zdname3 = "";
                            if (ij == 0)
                            {
                                zdname3 = db_zd_name.Trim();
                            }
                            else
                            {
                                int jj1 = ij + 1;
                                // Example: db_zd_name "price" and a control needing three values
                                // gives price, price__2 and price__3.
                                zdname3 = db_zd_name.Trim() + "__" + jj1;
                            }
                            //查询数据表中是否存在
                            if (rcomm.IsExist_ziduan(model_biao, zdname3))
                            {
                                i1 = 1;
                            }
                            //附加设置里是否存在
                            if (this.get_ziduan_ziduanneeds_ishave_set(model_id, zdname3))
                            {
                                i1 = 1;
                            }

                        }
                        if (i1 == 1)
                        {
                            return sys_vars.strsv["obj", "ziduan"] + sys_vars.strsv["errs", "name_cunzai"];
                        }




                        //否则继续创建
                        //先创建附加信息,需要的字段名称需要循环创建
                        for (int i = 0; i < dt_ascx_needs_now.Rows.Count; i++)
                        {
                            // For each needed value a typeid row links the field, the column name
                            // and the control variable (ziduan_typeid) with its format type, and
                            // the column is then added with that format type as its SQL type. A
                            // format type rejected by add_table_ziduan throws after its typeid row
                            // is already written.
                            string zdtypeid = dt_ascx_needs_now.Rows[i]["ascx_ziduans_needed_ascx_varname"].ToString();
                            string zdxishu = dt_ascx_needs_now.Rows[i]["needed_ziduan_data_formattype"].ToString();
                            string zdname = "";
                            if (i == 0)
                            {
                                zdname = db_zd_name.Trim();
                            }
                            else
                            {
                                int j1 = i + 1;
                                zdname = db_zd_name.Trim() + "__" + j1;
                            }

                            string zd_id = Public.getRndId("_c_model_ziduans_typeids", "typeid_id");
                            int it2 = Public.getNumeId("_c_model_ziduans_typeids", "id");



                            DbParameter[] parms2 ={
														 welvozaDbParameter.make("@typeid_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@model_ziduan_reged_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_name",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_typeid",welvoza_dbtype.NVarChar, 200),
                                                         welvozaDbParameter.make("@model_id",welvoza_dbtype.NVarChar, 200),
                                                         welvozaDbParameter.make("@fmt_type",welvoza_dbtype.NVarChar, 200)
														 };


                            parms2[0].Value = zd_id;
                            parms2[1].Value = ziduan_id;
                            parms2[2].Value = zdname;
                            parms2[3].Value = zdtypeid;
                            parms2[4].Value = model_id;
                            parms2[5].Value = zdxishu;

                            string Sql2 = "Insert Into " + Pre + "_c_model_ziduans_typeids" + "(id,typeid_id,model_ziduan_reged_id,ziduan_name,ziduan_typeid,model_id,fmt_type) values("
                                + it2.ToString() + ",@typeid_id,@model_ziduan_reged_id,@ziduan_name,@ziduan_typeid,@model_id,@fmt_type)";
                            DbHelper.ExecuteNonQuery(CommandType.Text, Sql2, parms2);


                            //增加模型主表字段
                            this.add_table_ziduan(model_biao, zdname, zdxishu);
                        }
                    }












                    // Registration row: is_sys 0 and is_using 1, flags parsed from the given
                    // strings; sys_ziduan_reged_name holds is_bangding, which is "ext_field" for
                    // extension fields.
                    DbParameter[] parms1 ={														 
														 welvozaDbParameter.make("@ziduan_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@model_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@is_sys",welvoza_dbtype.int_t,4),
														 welvozaDbParameter.make("@is_vipuser_list",welvoza_dbtype.int_t,4),
                                                         
                                                         welvozaDbParameter.make("@is_vipuser_add",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@is_vipuser_edit",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@is_ilist",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@is_iadd",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@is_iedit",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@is_isearch",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@ziduan_name",welvoza_dbtype.NVarChar, 200),
                                                         welvozaDbParameter.make("@ziduan_admin_ascx_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@sys_ziduan_reged_name",welvoza_dbtype.NVarChar, 200),
                                                         welvozaDbParameter.make("@is_using",welvoza_dbtype.int_t,4),
														 welvozaDbParameter.make("@ziduan_beizhu",welvoza_dbtype.ntext, dDescription.Trim().Length),
                            welvozaDbParameter.make("@cixu",welvoza_dbtype.int_t,4),
                            welvozaDbParameter.make("@db_zd_name",welvoza_dbtype.NVarChar, 200),
                            welvozaDbParameter.make("@is_caiji",welvoza_dbtype.int_t,4),
                            welvozaDbParameter.make("@is_caiji_cant_null",welvoza_dbtype.int_t,4),
                            welvozaDbParameter.make("@is_biaodan_add",welvoza_dbtype.int_t,4)
														 };


                    parms1[0].Value = ziduan_id;
                    parms1[1].Value = model_id;

                    parms1[2].Value = 0;


                    // int.Parse throws FormatException on an empty or non-numeric flag; by then
                    // the columns and typeid rows above already exist.
                    parms1[3].Value = int.Parse(isvipuse_list);

                    parms1[4].Value = int.Parse(isvipuse_add);
                    parms1[5].Value = int.Parse(isvipuse_edit);

                    parms1[6].Value = int.Parse(isuse_list);
                    parms1[7].Value = int.Parse(isuse_add);
                    parms1[8].Value = int.Parse(isuse_edit);
                    parms1[9].Value = int.Parse(is_inser);

                    parms1[10].Value = bieming;
                    parms1[11].Value = show_ascx_id;
                    parms1[12].Value = is_bangding;
                    parms1[13].Value = 1;//是否启用
                    parms1[14].Value = dDescription.Trim();

                    // cixu sets the field's position in get_model_ziduans_list_by_model_id.
                    parms1[15].Value = int.Parse(cixu.Trim()); ;

                    parms1[16].Value = db_zd_name.Trim();

                    parms1[17].Value = int.Parse(is_caiji);
                    parms1[18].Value = int.Parse(is_caiji_cant_null);
                    parms1[19].Value = int.Parse(is_biaodan_add);

                    string Sql = "Insert Into " + Pre + "_c_model_ziduans_reg" + "(id,ziduan_id,model_id,is_sys,is_vipuser_list,is_vipuser_add,is_vipuser_edit,is_ilist,is_iadd,is_iedit,is_isearch,ziduan_name,ziduan_admin_ascx_id,sys_ziduan_reged_name,is_using,ziduan_beizhu,cixu,db_zd_name,is_caiji,is_caiji_cant_null,is_biaodan_add) values("
                        + it1.ToString() + ",@ziduan_id,@model_id,@is_sys,@is_vipuser_list,@is_vipuser_add,@is_vipuser_edit,@is_ilist,@is_iadd,@is_iedit,@is_isearch,@ziduan_name,@ziduan_admin_ascx_id,@sys_ziduan_reged_name,@is_using,@ziduan_beizhu,@cixu,@db_zd_name,@is_caiji,@is_caiji_cant_null,@is_biaodan_add)";





                    DbHelper.ExecuteNonQuery(CommandType.Text, Sql, parms1);





                    //开始准备需要传递的变量数据
                    //获取当前选择的控件需要的传出数据字段
                    DataTable dt2 = this.get_ascx_cans_info(show_ascx_id);
                    // Settings for the chosen control: a setting without a source control takes
                    // the posted "setvar_" + name value, one with a source control reads it from
                    // "setvarc_" + name through save_data("", ""). A failing source control
                    // returns "error id=setvarc_..." at once; the rows and columns created above
                    // remain.
                    for (int i = 0; i < dt2.Rows.Count; i++)
                    {
                        string cvarname = dt2.Rows[i]["ascx_settings_varName"].ToString();
                        string cid = dt2.Rows[i]["ascx_settings_using_ascx_id"].ToString();
                        string tvaluec = "";

                        if (cid == "")
                        {
                            //保持数值(获取字段值来源替换地方)
                            if (!string.IsNullOrEmpty(HttpContext.Current.Request["setvar_" + cvarname]))
                            {
                                tvaluec = HttpContext.Current.Request["setvar_" + cvarname];
                            }
                        }
                        else
                        {
                            I_admin_ascx_method objc =
                 (I_admin_ascx_method)pg.FindControl("setvarc_" + cvarname);
                            try
                            {
                                //保存字段信息
                                tvaluec = objc.save_data("", "");

                            }
                            catch
                            {

                                return "error id=setvarc_" + cvarname;
                            }
                        }





                        string setid = Public.getRndId("_c_model_ziduans_settings", "set_id");
                        int its = Public.getNumeId("_c_model_ziduans_settings", "id");


                        DbParameter[] parms3 ={
														 welvozaDbParameter.make("@set_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_reged_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_admin_ascx_settings_varName",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_settings_value",welvoza_dbtype.ntext, tvaluec.Length)
														 };


                        parms3[0].Value = setid;
                        parms3[1].Value = ziduan_id;
                        parms3[2].Value = cvarname;
                        parms3[3].Value = tvaluec;

                        string Sql3 = "Insert Into " + Pre + "_c_model_ziduans_settings" + "(id,set_id,ziduan_reged_id,ziduan_admin_ascx_settings_varName,ascx_settings_value) values("
                            + its.ToString() + ",@set_id,@ziduan_reged_id,@ziduan_admin_ascx_settings_varName,@ascx_settings_value)";
                        DbHelper.ExecuteNonQuery(CommandType.Text, Sql3, parms3);



                    }
                    //关闭资源
                    try
                    {
                        conn.Close();
                    }
                    catch
                    {

                    }
                    return "ok";
                }

            }



        }

        //添加用户系统模型字段
        public string add_usermodel_ziduan(string model_id, string bieming,
            string db_zd_name, string isvipuse_list, string isvipuse_add, string isvipuse_edit,
            string isuse_list, string isuse_add, string isuse_edit,
            string is_inser, string cixu, string is_bangding, string show_ascx_id,
            string dDescription, Control pg)
        {
            // Variant of add_ziduan for the user model: model_id is replaced by
            // sys_user_fields_model and columns go to Pre + "_User_userfields"; is_caiji and
            // is_caiji_cant_null are stored as 0 and is_biaodan_add is not written.
            if (bieming.Trim() == "")
            {
                return sys_vars.strsv["obj", "ziduan_bieming"] + sys_vars.strsv["errs", "none_err"];
            }
            else if (db_zd_name.Trim() == "")
            {
                return sys_vars.strsv["obj", "ziduan"] + sys_vars.strsv["errs", "none_err"];
            }
            else
            {
                model_id = "sys_user_fields_model";
                retDB r = welvozaDB.getconn();
                DbConnection conn = r.dbconn;

                DbParameter Dp1 = welvozaDbParameter.make("@bieming", bieming.Trim());
                // The forced model id is placed into the duplicate-name query text; the display
                // name is a parameter.
                string sql1 = "select ziduan_name from " + Pre + "_c_model_ziduans_reg where [ziduan_name]=@bieming and model_id='" + model_id + "'";
                DbParameter[] parms = { Dp1 };
                IDataReader read = DbHelper.ExecuteReader(conn, CommandType.Text, sql1, parms);
                if (read.Read())
                {
                    return sys_vars.strsv["obj", "ziduan_bieming"] + sys_vars.strsv["errs", "name_cunzai"];
                }
                else
                {
                    read.Close();


                    DataTable dt_ascx_needs_now = this.get_ascx_ziduanneeds_info(show_ascx_id);//获取附加控件需要字段信息列表
                    DataTable dt_info = this.get_info(model_id);
                    // Fixed extension table of the user model, used for both the existence checks
                    // and the new columns.
                    string model_biao = Pre + "_User_userfields";



                    string ziduan_id = Public.getRndId("_c_model_ziduans_reg", "ziduan_id");
                    int it1 = Public.getNumeId("_c_model_ziduans_reg", "id");



                    //验证是否绑定的系统内容字段
                    if (is_bangding != "ext_field")
                    {
                        // Binding clashes are checked within the user model only.
                        if (this.get_sysziduan_ishave_set(model_id, is_bangding, ""))
                        {
                            return sys_vars.strsv["errs", "bangding_re"];
                        }

                    }
                    else
                    {
                        //验证是否为系统保留字段名称
                        if (this.is_sys_ziduanming(db_zd_name.Trim()))
                        {
                            return sys_vars.strsv["errs", "syszd_re"];
                        }

                        //验证字段在对应的数据表中是否存在
                        int i1 = 0;
                        // Same all-columns-first existence check as add_ziduan, with names price,
                        // price__2 and so on.
                        for (int ij = 0; ij < dt_ascx_needs_now.Rows.Count; ij++)
                        {
                            string zdtypeid3 = dt_ascx_needs_now.Rows[ij]["ascx_ziduans_needed_ascx_varname"].ToString();
                            string zdxishu3 = dt_ascx_needs_now.Rows[ij]["needed_ziduan_data_formattype"].ToString();
                            string zdname3 = "";
                            if (ij == 0)
                            {
                                zdname3 = db_zd_name.Trim();
                            }
                            else
                            {
                                int jj1 = ij + 1;
                                zdname3 = db_zd_name.Trim() + "__" + jj1;
                            }
                            //查询数据表中是否存在
                            if (rcomm.IsExist_ziduan(model_biao, zdname3))
                            {
                                i1 = 1;
                            }
                            //附加设置里是否存在
                            if (this.get_ziduan_ziduanneeds_ishave_set(model_id, zdname3))
                            {
                                i1 = 1;
                            }

                        }
                        if (i1 == 1)
                        {
                            return sys_vars.strsv["obj", "ziduan"] + sys_vars.strsv["errs", "name_cunzai"];
                        }




                        //否则继续创建
                        //先创建附加信息,需要的字段名称需要循环创建
                        for (int i = 0; i < dt_ascx_needs_now.Rows.Count; i++)
                        {
                            // Typeid rows and columns are created exactly as in add_ziduan, with
                            // the forced user model id.
                            string zdtypeid = dt_ascx_needs_now.Rows[i]["ascx_ziduans_needed_ascx_varname"].ToString();
                            string zdxishu = dt_ascx_needs_now.Rows[i]["needed_ziduan_data_formattype"].ToString();
                            string zdname = "";
                            if (i == 0)
                            {
                                zdname = db_zd_name.Trim();
                            }
                            else
                            {
                                int j1 = i + 1;
                                zdname = db_zd_name.Trim() + "__" + j1;
                            }

                            string zd_id = Public.getRndId("_c_model_ziduans_typeids", "typeid_id");
                            int it2 = Public.getNumeId("_c_model_ziduans_typeids", "id");



                            DbParameter[] parms2 ={
														 welvozaDbParameter.make("@typeid_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@model_ziduan_reged_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_name",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_typeid",welvoza_dbtype.NVarChar, 200),
                                                         welvozaDbParameter.make("@model_id",welvoza_dbtype.NVarChar, 200),
                                                         welvozaDbParameter.make("@fmt_type",welvoza_dbtype.NVarChar, 200)
														 };


                            parms2[0].Value = zd_id;
                            parms2[1].Value = ziduan_id;
                            parms2[2].Value = zdname;
                            parms2[3].Value = zdtypeid;
                            parms2[4].Value = model_id;
                            parms2[5].Value = zdxishu;

                            string Sql2 = "Insert Into " + Pre + "_c_model_ziduans_typeids" + "(id,typeid_id,model_ziduan_reged_id,ziduan_name,ziduan_typeid,model_id,fmt_type) values("
                                + it2.ToString() + ",@typeid_id,@model_ziduan_reged_id,@ziduan_name,@ziduan_typeid,@model_id,@fmt_type)";
                            DbHelper.ExecuteNonQuery(CommandType.Text, Sql2, parms2);


                            //增加模型主表字段
                            this.add_table_ziduan(model_biao, zdname, zdxishu);
                        }
                    }

                    // Same registration columns as add_ziduan except is_biaodan_add.
                    DbParameter[] parms1 ={														 
														 welvozaDbParameter.make("@ziduan_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@model_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@is_sys",welvoza_dbtype.int_t,4),
														 welvozaDbParameter.make("@is_vipuser_list",welvoza_dbtype.int_t,4),
                                                         
                                                         welvozaDbParameter.make("@is_vipuser_add",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@is_vipuser_edit",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@is_ilist",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@is_iadd",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@is_iedit",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@is_isearch",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@ziduan_name",welvoza_dbtype.NVarChar, 200),
                                                         welvozaDbParameter.make("@ziduan_admin_ascx_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@sys_ziduan_reged_name",welvoza_dbtype.NVarChar, 200),
                                                         welvozaDbParameter.make("@is_using",welvoza_dbtype.int_t,4),
														 welvozaDbParameter.make("@ziduan_beizhu",welvoza_dbtype.ntext, dDescription.Trim().Length),
                            welvozaDbParameter.make("@cixu",welvoza_dbtype.int_t,4),
                            welvozaDbParameter.make("@db_zd_name",welvoza_dbtype.NVarChar, 200),
                             welvozaDbParameter.make("@is_caiji",welvoza_dbtype.int_t,4),
                            welvozaDbParameter.make("@is_caiji_cant_null",welvoza_dbtype.int_t,4)
														 };


                    parms1[0].Value = ziduan_id;
                    parms1[1].Value = model_id;

                    parms1[2].Value = 0;


                    parms1[3].Value = int.Parse(isvipuse_list);

                    parms1[4].Value = int.Parse(isvipuse_add);
                    parms1[5].Value = int.Parse(isvipuse_edit);

                    parms1[6].Value = int.Parse(isuse_list);
                    parms1[7].Value = int.Parse(isuse_add);
                    parms1[8].Value = int.Parse(isuse_edit);
                    parms1[9].Value = int.Parse(is_inser);

                    parms1[10].Value = bieming;
                    parms1[11].Value = show_ascx_id;
                    parms1[12].Value = is_bangding;
                    parms1[13].Value = 1;//是否启用
                    parms1[14].Value = dDescription.Trim();

                    parms1[15].Value = int.Parse(cixu.Trim()); ;

                    parms1[16].Value = db_zd_name.Trim();

                    parms1[17].Value = 0;
                    parms1[18].Value = 0;

                    string Sql = "Insert Into " + Pre + "_c_model_ziduans_reg" + "(id,ziduan_id,model_id,is_sys,is_vipuser_list,is_vipuser_add,is_vipuser_edit,is_ilist,is_iadd,is_iedit,is_isearch,ziduan_name,ziduan_admin_ascx_id,sys_ziduan_reged_name,is_using,ziduan_beizhu,cixu,db_zd_name,is_caiji,is_caiji_cant_null) values("
                        + it1.ToString() + ",@ziduan_id,@model_id,@is_sys,@is_vipuser_list,@is_vipuser_add,@is_vipuser_edit,@is_ilist,@is_iadd,@is_iedit,@is_isearch,@ziduan_name,@ziduan_admin_ascx_id,@sys_ziduan_reged_name,@is_using,@ziduan_beizhu,@cixu,@db_zd_name,@is_caiji,@is_caiji_cant_null)";





                    DbHelper.ExecuteNonQuery(CommandType.Text, Sql, parms1);





                    //开始准备需要传递的变量数据
                    //获取当前选择的控件需要的传出数据字段
                    DataTable dt2 = this.get_ascx_cans_info(show_ascx_id);
                    // Settings values are collected and stored exactly as in add_ziduan, including
                    // the early "error id=setvarc_" return.
                    for (int i = 0; i < dt2.Rows.Count; i++)
                    {
                        string cvarname = dt2.Rows[i]["ascx_settings_varName"].ToString();
                        string cid = dt2.Rows[i]["ascx_settings_using_ascx_id"].ToString();
                        string tvaluec = "";

                        if (cid == "")
                        {
                            //保持数值(获取字段值来源替换地方)
                            if (!string.IsNullOrEmpty(HttpContext.Current.Request["setvar_" + cvarname]))
                            {
                                tvaluec = HttpContext.Current.Request["setvar_" + cvarname];
                            }
                        }
                        else
                        {
                            I_admin_ascx_method objc =
                 (I_admin_ascx_method)pg.FindControl("setvarc_" + cvarname);
                            try
                            {
                                //保存字段信息
                                tvaluec = objc.save_data("", "");

                            }
                            catch
                            {

                                return "error id=setvarc_" + cvarname;
                            }
                        }





                        string setid = Public.getRndId("_c_model_ziduans_settings", "set_id");
                        int its = Public.getNumeId("_c_model_ziduans_settings", "id");


                        DbParameter[] parms3 ={
														 welvozaDbParameter.make("@set_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_reged_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_admin_ascx_settings_varName",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_settings_value",welvoza_dbtype.ntext, tvaluec.Length)
														 };


                        parms3[0].Value = setid;
                        parms3[1].Value = ziduan_id;
                        parms3[2].Value = cvarname;
                        parms3[3].Value = tvaluec;

                        string Sql3 = "Insert Into " + Pre + "_c_model_ziduans_settings" + "(id,set_id,ziduan_reged_id,ziduan_admin_ascx_settings_varName,ascx_settings_value) values("
                            + its.ToString() + ",@set_id,@ziduan_reged_id,@ziduan_admin_ascx_settings_varName,@ascx_settings_value)";
                        DbHelper.ExecuteNonQuery(CommandType.Text, Sql3, parms3);



                    }
                    //关闭资源
                    try
                    {
                        conn.Close();
                    }
                    catch
                    {

                    }
                    return "ok";
                }

            }
        }


        //添加自定义设置项
        public string add_custom_setting(string custom_xiang_name, string show_ascx_id, Control pg, string shuoming)
        {




            // The name must contain "{JW_syssets_", end with "}" and match the pattern below. The
            // pattern allows no "{" inside the braces, so the tag has to start with
            // "{JW_syssets_".
            if (custom_xiang_name.Trim() == "")
            {
                return "自定义设置项标签名不能为空";
            }
            else if (custom_xiang_name.Trim().IndexOf("{JW_syssets_") == -1)
            {
                return "自定义设置项标签名必须以{JW_syssets_开头";
            }
            else if (custom_xiang_name.Trim().Length > 1 && custom_xiang_name.Trim().Substring(custom_xiang_name.Trim().Length - 1, 1) != "}")
            {
                return "自定义设置项标签名必须以}号结尾";
            }
            else
            {
                // Inside the braces: a letter and then 1 to 20 letters, digits or underscores, 2
                // to 21 characters in all. "JW_syssets_" already takes 11, leaving at most 10:
                // "{JW_syssets_logo}" passes, "{JW_syssets_footertext1}" with 22 inside fails.
                string pattern = "^\\{[a-zA-Z][a-zA-Z0-9_]{1,20}\\}$";
                Regex R1 = new Regex(pattern, RegexOptions.Compiled);
                if (!R1.IsMatch(custom_xiang_name.Trim()))
                {
                    return "自定义设置项标签名{}内部的字符串必须只为数字和字母组合";
                }




                //判断自定义设置项
                string Sql = "Select * From " + Pre + "_c_config where datatype='" + custom_xiang_name + "'";
                // Tag uniqueness is checked over every _c_config row, system settings included;
                // the tag has passed the pattern, so only braces, letters, digits and underscores
                // reach this query text.
                DataTable dt = DbHelper.ExecuteTable(CommandType.Text, Sql);
                if (dt.Rows.Count > 0)
                {
                    return "系统已存在一个同样标签名的自定义设置项，请更换一个自定义设置项标签名";
                }


                //获取当前选择的控件需要的传出数据字段
                DataTable dt2 = this.get_ascx_cans_info(show_ascx_id);
                // Each control setting is stored under ziduan_reged_id "xm_cst_seetings_" + tag,
                // the key del_a_custom_setting deletes; a row that already exists for that key and
                // variable is updated instead of duplicated.
                for (int i = 0; i < dt2.Rows.Count; i++)
                {
                    string cvarname = dt2.Rows[i]["ascx_settings_varName"].ToString();
                    string cid = dt2.Rows[i]["ascx_settings_using_ascx_id"].ToString();
                    string tvaluec = "";

                    if (cid == "")
                    {
                        //保持数值(获取字段值来源替换地方)
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["setvar_" + cvarname]))
                        {
                            tvaluec = HttpContext.Current.Request["setvar_" + cvarname];
                        }
                    }
                    else
                    {
                        I_admin_ascx_method objc =
             (I_admin_ascx_method)pg.FindControl("setvarc_" + cvarname);
                        try
                        {
                            //保存字段信息
                            tvaluec = objc.save_data("", "");

                        }
                        catch
                        {

                            return "error id=setvarc_" + cvarname;
                        }
                    }



                    // cvarname comes from the control's registered settings and is placed into the
                    // query text together with the tag.
                    Sql = "Select * From " + Pre + "_c_model_ziduans_settings where ziduan_reged_id='xm_cst_seetings_" + custom_xiang_name + "' and  ziduan_admin_ascx_settings_varName='" + cvarname + "'";
                    DataTable dt4 = DbHelper.ExecuteTable(CommandType.Text, Sql);
                    if (dt4.Rows.Count == 0)
                    {


                        string setid = Public.getRndId("_c_model_ziduans_settings", "set_id");
                        int its = Public.getNumeId("_c_model_ziduans_settings", "id");



                        DbParameter[] parms ={
														 welvozaDbParameter.make("@set_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_reged_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_admin_ascx_settings_varName",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_settings_value",welvoza_dbtype.ntext, tvaluec.Length)
														 };


                        parms[0].Value = setid;
                        parms[1].Value = "xm_cst_seetings_" + custom_xiang_name;
                        parms[2].Value = cvarname;
                        parms[3].Value = tvaluec;

                        string Sql1 = "Insert Into " + Pre + "_c_model_ziduans_settings" + "(id,set_id,ziduan_reged_id,ziduan_admin_ascx_settings_varName,ascx_settings_value) values("
                            + its.ToString() + ",@set_id,@ziduan_reged_id,@ziduan_admin_ascx_settings_varName,@ascx_settings_value)";
                        DbHelper.ExecuteNonQuery(CommandType.Text, Sql1, parms);
                    }
                    else//更新
                    {
                        DbParameter[] parms ={
														
														 welvozaDbParameter.make("@ascx_settings_value",welvoza_dbtype.ntext, tvaluec.Length),
														 welvozaDbParameter.make("@ziduan_reged_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_admin_ascx_settings_varName",welvoza_dbtype.NVarChar, 200)
														 };




                        parms[0].Value = tvaluec;
                        parms[1].Value = "xm_cst_seetings_" + custom_xiang_name;
                        parms[2].Value = cvarname;


                        Sql = "update " + Pre + "_c_model_ziduans_settings" + " set ascx_settings_value=@ascx_settings_value where  ziduan_reged_id=@ziduan_reged_id and ziduan_admin_ascx_settings_varName=@ziduan_admin_ascx_settings_varName";
                        DbHelper.ExecuteNonQuery(CommandType.Text, Sql, parms);
                    }
                }



                //添加到信息设置列表
                int it1 = Public.getNumeId("_c_config", "id");

                // The config row starts with empty setdata and is_custom 1, so it appears in
                // get_setting_custom_list; its value is saved later by update_sys_settings_custom.
                DbParameter[] parms2 ={
														 welvozaDbParameter.make("@id",welvoza_dbtype.int_t,4),
														 welvozaDbParameter.make("@setdata",welvoza_dbtype.ntext, 0),
														 welvozaDbParameter.make("@datatype",welvoza_dbtype.NVarChar, 200),
                                                         welvozaDbParameter.make("@custom_set_shuoming",welvoza_dbtype.ntext, shuoming.Length),
                                                         welvozaDbParameter.make("@show_ascx_id",welvoza_dbtype.NVarChar, 200)
														 };


                parms2[0].Value = it1;
                parms2[1].Value = "";
                parms2[2].Value = custom_xiang_name;
                parms2[3].Value = shuoming;
                parms2[4].Value = show_ascx_id;

                string Sql2 = "Insert Into " + Pre + "_c_config" + "(id,setdata,datatype,is_custom,custom_set_shuoming,show_ascx_id) values(@id,@setdata,@datatype,1,@custom_set_shuoming,@show_ascx_id)";


                DbHelper.ExecuteNonQuery(CommandType.Text, Sql2, parms2);
                return "ok";
            }


        }
        //编辑指定字段
        public string update_ziduan(string model_id, string ziduan_id, string bieming,
            string db_zd_name, string isvipuse_list, string isvipuse_add, string isvipuse_edit,
            string isuse_list, string isuse_add, string isuse_edit, string is_inser,
            string cixu, string is_bangding, string show_ascx_id,
            string dDescription, Control pg)
        {
            // Same request flags and defaults as add_ziduan.
            string is_biaodan_add = "0";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["is_biaodan_add"]))
            {
                is_biaodan_add = HttpContext.Current.Request["is_biaodan_add"];
                
            }

            if (bieming.Trim() == "")
            {
                return sys_vars.strsv["obj", "ziduan_bieming"] + sys_vars.strsv["errs", "none_err"];
            }
            else if (db_zd_name.Trim() == "")
            {
                return sys_vars.strsv["obj", "ziduan"] + sys_vars.strsv["errs", "none_err"];
            }
            else
            {
                //是否采集开关
                string is_caiji = "0";
                if (!string.IsNullOrEmpty(HttpContext.Current.Request["is_caiji"]))
                {
                    is_caiji = HttpContext.Current.Request["is_caiji"];
                }

                //为值是否支持采集必填栏目设置赋值
                string is_caiji_cant_null = "0";
                if (!string.IsNullOrEmpty(HttpContext.Current.Request["is_caiji_cant_null"]))
                {
                    is_caiji_cant_null = HttpContext.Current.Request["is_caiji_cant_null"];

                }
                retDB r = welvozaDB.getconn();
                DbConnection conn = r.dbconn;

                DbParameter Dp1 = welvozaDbParameter.make("@bieming", bieming.Trim());
                DbParameter Dp2 = welvozaDbParameter.make("@ziduan_id", ziduan_id);
                DbParameter Dp4 = welvozaDbParameter.make("@model_id", model_id);
                // The display name must be unique among the model's other fields.
                string sql1 = "select ziduan_name from " + Pre + "_c_model_ziduans_reg where [ziduan_name]=@bieming and ziduan_id<>@ziduan_id and model_id=@model_id";
                DbParameter[] parms = { Dp1, Dp2, Dp4 };
                IDataReader read = DbHelper.ExecuteReader(conn, CommandType.Text, sql1, parms);
                if (read.Read())
                {
                    return sys_vars.strsv["obj", "ziduan_bieming"] + sys_vars.strsv["errs", "name_cunzai"];
                }
                else
                {
                    read.Close();

                    DataTable dt_ascx_needs_now = this.get_ascx_ziduanneeds_info(show_ascx_id);//获取附加控件需要字段信息列表
                    DataTable dt_ziduans_typeids_now = this.get_ziduan_ziduanneeds_sets(model_id);//获取所有字段已设定的附加控件特殊字段项目
                    DataTable dt_info = this.get_info(model_id);
                    string model_biao = "";
                    if (dt_info.Rows.Count > 0)
                    {
                        model_biao = dt_info.Rows[0]["model_dbtable"].ToString();
                    }
                    if (model_id == "sys_user_fields_model")
                    {
                        model_biao = Pre + "_User_userfields";
                    }
                    if (model_id == "sys_user_fields_model_gp")
                    {
                        model_biao = Pre + "_Usergroup_userfields";
                    }


                    //验证是否绑定的系统内容字段
                    if (is_bangding != "ext_field")
                    {
                        // Binding a system column: the field's own binding is excluded from the
                        // clash check, and every extension column it owned is dropped with its
                        // typeid row, since a bound field stores no columns of its own; values in
                        // those columns are lost.
                        if (this.get_sysziduan_ishave_set(model_id, is_bangding, ziduan_id))
                        {
                            return sys_vars.strsv["errs", "bangding_re"];
                        }

                        //删除该字段已定义的附加设置信息
                        DataTable dt_ziduans_typeids_oldf = this.get_ziduan_ziduanneeds_sets_f(ziduan_id);
                        for (int i = 0; i < dt_ziduans_typeids_oldf.Rows.Count; i++)
                        {
                            string zd_id_oldf = dt_ziduans_typeids_oldf.Rows[i]["ziduan_name"].ToString();
                            string zd_xishu_typeid_oldf = dt_ziduans_typeids_oldf.Rows[i]["ziduan_typeid"].ToString();

                            //删除原有表结构
                            this.del_a_ziduan(model_biao, zd_id_oldf);

                            //删除原有信息记录

                            string Sql1 = "delete from " + Pre + "_c_model_ziduans_typeids where model_ziduan_reged_id=@ziduan_id and ziduan_typeid=@ziduan_typeid";
                            // Typeid rows are deleted per variable after their column is dropped;
                            // a missing column throws out of the method before its row is deleted.
                            DbHelper.ExecuteNonQuery(CommandType.Text, Sql1, welvozaDbParameter.make("@ziduan_id", ziduan_id), welvozaDbParameter.make("@ziduan_typeid", zd_xishu_typeid_oldf));
                        }
                    }
                    else
                    {
                        //验证是否为系统保留字段名称
                        if (this.is_sys_ziduanming(db_zd_name.Trim()))
                        {
                            return sys_vars.strsv["errs", "syszd_re"];
                        }
                        //验证字段在对应的数据表中是否存在(本字段原有的除外)
                        DataTable dt_zd_self = this.get_model_ziduans_info(ziduan_id);
                        // A rename is rejected only when the new base name already exists in the
                        // table; keeping the same name skips the test, and the "__k" names are not
                        // checked here.
                        int i1 = dt_zd_self.Rows.Count > 0 && dt_zd_self.Rows[0]["db_zd_name"].ToString() != db_zd_name.Trim() && rcomm.IsExist_ziduan(model_biao, db_zd_name.Trim()) ? 1 : 0;
                        if (i1 == 1)
                        {
                            return sys_vars.strsv["obj", "ziduan"] + sys_vars.strsv["errs", "name_cunzai"];
                        }
                        //修改时先把移除的字段给移除掉
                        //（1）从已存的字段附加内容的表中列出此字段原有的所有设置的字段信息
                        DataTable dt_ziduans_typeids_old = this.get_ziduan_ziduanneeds_sets_f(ziduan_id);

                        //（2）移除该字段已定义的附加设置信息
                        for (int i = 0; i < dt_ziduans_typeids_old.Rows.Count; i++)
                        {
                            // Columns whose control variable the chosen control no longer needs
                            // are dropped with their typeid rows; matching is by variable name
                            // (ziduan_typeid), not by column name.
                            string zd_id_old = dt_ziduans_typeids_old.Rows[i]["ziduan_name"].ToString();
                            string zd_xishu_typeid_old = dt_ziduans_typeids_old.Rows[i]["ziduan_typeid"].ToString();
                            //检查修改后还在不在，如果不在需要删除
                            int isok_del = 0;
                            for (int j = 0; j < dt_ascx_needs_now.Rows.Count; j++)
                            {
                                string zdtypeid = dt_ascx_needs_now.Rows[j]["ascx_ziduans_needed_ascx_varname"].ToString();
                                string zdxishu = dt_ascx_needs_now.Rows[j]["needed_ziduan_data_formattype"].ToString();
                                if (zd_xishu_typeid_old == zdtypeid)
                                {

                                    isok_del = 1;
                                }

                            }
                            if (isok_del == 0)
                            {
                                //删除原有表结构
                                this.del_a_ziduan(model_biao, zd_id_old);

                                //删除原有信息记录

                                string Sql1 = "delete from " + Pre + "_c_model_ziduans_typeids where model_ziduan_reged_id=@ziduan_id and ziduan_typeid=@ziduan_typeid";
                                DbHelper.ExecuteNonQuery(CommandType.Text, Sql1, welvozaDbParameter.make("@ziduan_id", ziduan_id), welvozaDbParameter.make("@ziduan_typeid", zd_xishu_typeid_old));
                            }


                        }






                        //（3）添加附加设置新值信息列表

                        for (int i = 0; i < dt_ascx_needs_now.Rows.Count; i++)
                        {
                            string zdtypeid = dt_ascx_needs_now.Rows[i]["ascx_ziduans_needed_ascx_varname"].ToString();
                            string zdxishu = dt_ascx_needs_now.Rows[i]["needed_ziduan_data_formattype"].ToString();
                            string zdname = "";
                            if (i == 0)
                            {
                                zdname = db_zd_name.Trim();
                            }
                            else
                            {
                                int j1 = i + 1;
                                zdname = db_zd_name.Trim() + "__" + j1;
                            }

                            //获取不同类型直接ID是否已存在
                            DbParameter Dp_zdtypeid = welvozaDbParameter.make("@zdtypeid", zdtypeid.Trim());
                            // For each needed variable, the field's existing typeid row for it
                            // decides between migrating an existing column and adding a new one.
                            DbParameter Dp_ziduan_id = welvozaDbParameter.make("@ziduan_id", ziduan_id);

                            string sql2 = "select ziduan_name,fmt_type from " + Pre + "_c_model_ziduans_typeids where [ziduan_typeid]=@zdtypeid and model_ziduan_reged_id=@ziduan_id";
                            DbParameter[] parms1b = { Dp_zdtypeid, Dp_ziduan_id };
                            IDataReader read1 = DbHelper.ExecuteReader(conn, CommandType.Text, sql2, parms1b);
                            string zdname2 = "";
                            string zdxishu2 = "";
                            int iscunzai2 = 0;
                            while (read1.Read())
                            {
                                zdxishu2 = read1["fmt_type"].ToString();
                                zdname2 = read1["ziduan_name"].ToString();
                                iscunzai2 = 1;
                                break;
                            }
                            read1.Close();
                            // An existing column is migrated only when its name or format type
                            // changed; otherwise it is left with its data.
                            if (iscunzai2 == 1)
                            {
                                //更新原有信息表
                                if (zdname2 != zdname || zdxishu2 != zdxishu)
                                {
                                    DbParameter[] parms2 ={
														 welvozaDbParameter.make("@ziduan_name",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@fmt_type",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@model_ziduan_reged_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_typeid",welvoza_dbtype.NVarChar, 200)
														 };


                                    parms2[0].Value = zdname;
                                    parms2[1].Value = zdxishu;
                                    parms2[2].Value = ziduan_id;
                                    parms2[3].Value = zdtypeid;

                                    string Sql2 = "update " + Pre + "_c_model_ziduans_typeids"
                                        + " set ziduan_name=@ziduan_name,fmt_type=@fmt_type where model_ziduan_reged_id=@model_ziduan_reged_id and ziduan_typeid=@ziduan_typeid";
                                    DbHelper.ExecuteNonQuery(CommandType.Text, Sql2, parms2);






                                    //修改对应模型的主表字段名称或类型: 值移到新字段(同名时经临时字段), 再删除原有的
                                    string zdname_t = zdname == zdname2 ? zdname + "__tmp" : zdname;
                                    this.add_table_ziduan(model_biao, zdname_t, zdxishu);
                                    DbHelper.ExecuteNonQuery(CommandType.Text, "update " + quote_name(model_biao) + " set " + quote_name(zdname_t) + "=" + quote_name(zdname2));
                                    this.del_a_ziduan(model_biao, zdname2);//删除原有的
                                    if (zdname_t != zdname)
                                    {
                                        this.add_table_ziduan(model_biao, zdname, zdxishu);
                                        DbHelper.ExecuteNonQuery(CommandType.Text, "update " + quote_name(model_biao) + " set " + quote_name(zdname) + "=" + quote_name(zdname_t));
                                        this.del_a_ziduan(model_biao, zdname_t);
                                    }




                                }

                            }
                            else
                            {

                                //添加新记录
                                string zd_id = Public.getRndId("_c_model_ziduans_typeids", "typeid_id");
                                // No typeid row for this variable yet: the row and the column are
                                // created as add_ziduan does.
                                int it2 = Public.getNumeId("_c_model_ziduans_typeids", "id");



                                DbParameter[] parms2 ={
														 welvozaDbParameter.make("@typeid_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@model_ziduan_reged_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_name",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_typeid",welvoza_dbtype.NVarChar, 200),
                                                         welvozaDbParameter.make("@model_id",welvoza_dbtype.NVarChar, 200),
                                                         welvozaDbParameter.make("@fmt_type",welvoza_dbtype.NVarChar, 200)
														 };


                                parms2[0].Value = zd_id;
                                parms2[1].Value = ziduan_id;
                                parms2[2].Value = zdname;
                                parms2[3].Value = zdtypeid;
                                parms2[4].Value = model_id;
                                parms2[5].Value = zdxishu;

                                string Sql2 = "Insert Into " + Pre + "_c_model_ziduans_typeids" + "(id,typeid_id,model_ziduan_reged_id,ziduan_name,ziduan_typeid,model_id,fmt_type) values("
                                    + it2.ToString() + ",@typeid_id,@model_ziduan_reged_id,@ziduan_name,@ziduan_typeid,@model_id,@fmt_type)";
                                DbHelper.ExecuteNonQuery(CommandType.Text, Sql2, parms2);


                                //添加/修改对应模型的主表字段

                                this.add_table_ziduan(model_biao, zdname, zdxishu);//添加


                            }

                        }
                    }



                    //更改后
                    //全局设置
                    DbParameter[] parms1 ={														 
														 welvozaDbParameter.make("@is_vipuser_list",welvoza_dbtype.int_t,4),
														 welvozaDbParameter.make("@is_vipuser_add",welvoza_dbtype.int_t,4),
														 welvozaDbParameter.make("@is_vipuser_edit",welvoza_dbtype.int_t,4),

                                                         welvozaDbParameter.make("@is_ilist",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@is_iadd",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@is_iedit",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@is_isearch",welvoza_dbtype.int_t,4),

                                                         welvozaDbParameter.make("@ziduan_name",welvoza_dbtype.NVarChar, 200),
                                                         welvozaDbParameter.make("@ziduan_admin_ascx_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@sys_ziduan_reged_name",welvoza_dbtype.NVarChar, 200),

														 welvozaDbParameter.make("@ziduan_beizhu",welvoza_dbtype.ntext, dDescription.Trim().Length),
                            welvozaDbParameter.make("@cixu",welvoza_dbtype.int_t,4),
                            welvozaDbParameter.make("@db_zd_name",welvoza_dbtype.NVarChar, 200),
                            welvozaDbParameter.make("@is_caiji",welvoza_dbtype.int_t,4),
                            welvozaDbParameter.make("@is_caiji_cant_null",welvoza_dbtype.int_t,4),
                            welvozaDbParameter.make("@is_biaodan_add",welvoza_dbtype.int_t,4),
                            welvozaDbParameter.make("@ziduan_id",welvoza_dbtype.NVarChar, 200)
														 };


                    // The update leaves is_sys and is_using unchanged, so a disabled field stays
                    // disabled.
                    parms1[0].Value = int.Parse(isvipuse_list);

                    parms1[1].Value = int.Parse(isvipuse_add);
                    parms1[2].Value = int.Parse(isvipuse_edit);

                    parms1[3].Value = int.Parse(isuse_list);
                    parms1[4].Value = int.Parse(isuse_add);
                    parms1[5].Value = int.Parse(isuse_edit);
                    parms1[6].Value = int.Parse(is_inser);

                    parms1[7].Value = bieming;
                    parms1[8].Value = show_ascx_id;
                    parms1[9].Value = is_bangding;

                    parms1[10].Value = dDescription.Trim();

                    parms1[11].Value = int.Parse(cixu.Trim()); ;

                    parms1[12].Value = db_zd_name.Trim();

                    parms1[13].Value = int.Parse(is_caiji);
                    parms1[14].Value = int.Parse(is_caiji_cant_null);
                    parms1[15].Value = int.Parse(is_biaodan_add);

                    parms1[16].Value = ziduan_id;

                    string Sql = "update " + Pre + "_c_model_ziduans_reg" + " set is_vipuser_list=@is_vipuser_list,is_vipuser_add=@is_vipuser_add,is_vipuser_edit=@is_vipuser_edit,is_ilist=@is_ilist,is_iadd=@is_iadd,is_iedit=@is_iedit,is_isearch=@is_isearch,ziduan_name=@ziduan_name,ziduan_admin_ascx_id=@ziduan_admin_ascx_id,sys_ziduan_reged_name=@sys_ziduan_reged_name,ziduan_beizhu=@ziduan_beizhu,cixu=@cixu,db_zd_name=@db_zd_name,is_caiji=@is_caiji,is_caiji_cant_null=@is_caiji_cant_null,is_biaodan_add=@is_biaodan_add where ziduan_id=@ziduan_id";


                    DbHelper.ExecuteNonQuery(CommandType.Text, Sql, parms1);



                    //附加设置初始化
                    //获取附加设置要用的控件数据
                    DataTable dt2 = this.get_ascx_cans_info(show_ascx_id);
                    //先移除不要的附加项组合信息
                    DataTable dt_c_s_a = this.get_ziduan_ziduans_settings_fa(ziduan_id);
                    // Settings rows whose variable the chosen control no longer declares are
                    // deleted first.
                    for (int j = 0; j < dt_c_s_a.Rows.Count; j++)
                    {
                        string cvarname_c_f = dt_c_s_a.Rows[j]["ziduan_admin_ascx_settings_varName"].ToString();
                        int isok_del = 0;
                        for (int j1 = 0; j1 < dt2.Rows.Count; j1++)
                        {
                            if (dt2.Rows[j1]["ascx_settings_varName"].ToString() == cvarname_c_f)
                            {
                                isok_del = 1;
                            }
                        }
                        if (isok_del == 0)
                        {
                            string Sql5 = "delete from " + Pre + "_c_model_ziduans_settings where ziduan_reged_id=@ziduan_id and ziduan_admin_ascx_settings_varName=@varName";
                            DbHelper.ExecuteNonQuery(CommandType.Text, Sql5, welvozaDbParameter.make("@ziduan_id", ziduan_id), welvozaDbParameter.make("@varName", cvarname_c_f));
                        }
                    }


                    //获取当前选择的控件需要的传出数据字段
                    for (int i = 0; i < dt2.Rows.Count; i++)
                    {
                        // Then each declared setting is filled as in add_ziduan and written as an
                        // update or an insert keyed by field id and variable name.
                        string cvarname = dt2.Rows[i]["ascx_settings_varName"].ToString();
                        string cid = dt2.Rows[i]["ascx_settings_using_ascx_id"].ToString();
                        string tvaluec = "";

                        if (cid == "")
                        {
                            //保持数值(获取字段值来源替换地方)
                            if (!string.IsNullOrEmpty(HttpContext.Current.Request["setvar_" + cvarname]))
                            {
                                tvaluec = HttpContext.Current.Request["setvar_" + cvarname];
                            }
                        }
                        else
                        {
                            I_admin_ascx_method objc =
                 (I_admin_ascx_method)pg.FindControl("setvarc_" + cvarname);
                            try
                            {
                                //保存字段信息
                                tvaluec = objc.save_data("", "");

                            }
                            catch
                            {

                                return "error id=setvarc_" + cvarname;
                            }
                        }
                        //获取设置原有的值是否存在
                        DbParameter Dp3 = welvozaDbParameter.make("@cvarName", cvarname.Trim());
                        DbParameter Dp3b = welvozaDbParameter.make("@ziduan_id", ziduan_id);
                        string sql3 = "select ziduan_admin_ascx_settings_varName from " + Pre + "_c_model_ziduans_settings where [ziduan_admin_ascx_settings_varName]=@cvarName and ziduan_reged_id=@ziduan_id";

                        DbParameter[] parms3 = { Dp3, Dp3b };
                        IDataReader read3 = DbHelper.ExecuteReader(conn, CommandType.Text, sql3, parms3);

                        int iscunzai3 = 0;
                        while (read3.Read())
                        {
                            iscunzai3 = 1;
                            break;
                        }
                        read3.Close();

                        if (iscunzai3 == 1)
                        {
                            //更新
                            DbParameter[] parms8 ={														 
														
														 welvozaDbParameter.make("@ascx_settings_value",welvoza_dbtype.ntext, tvaluec.Length),
														 welvozaDbParameter.make("@ziduan_reged_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_admin_ascx_settings_varName",welvoza_dbtype.NVarChar, 200)
														 };


                            parms8[0].Value = tvaluec;
                            parms8[1].Value = ziduan_id;
                            parms8[2].Value = cvarname;


                            string Sql11 = "update  " + Pre + "_c_model_ziduans_settings"
                                + " set ascx_settings_value=@ascx_settings_value where ziduan_reged_id=@ziduan_reged_id and ziduan_admin_ascx_settings_varName=@ziduan_admin_ascx_settings_varName";
                            DbHelper.ExecuteNonQuery(CommandType.Text, Sql11, parms8);
                        }
                        else
                        {
                            //添加原有设置的值
                            string setid = Public.getRndId("_c_model_ziduans_settings", "set_id");
                            int its = Public.getNumeId("_c_model_ziduans_settings", "id");


                            DbParameter[] parms9 ={
														 welvozaDbParameter.make("@set_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_reged_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ziduan_admin_ascx_settings_varName",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_settings_value",welvoza_dbtype.ntext, tvaluec.Length)
														 };


                            parms9[0].Value = setid;
                            parms9[1].Value = ziduan_id;
                            parms9[2].Value = cvarname;
                            parms9[3].Value = tvaluec;

                            string Sql6 = "Insert Into " + Pre + "_c_model_ziduans_settings" + "(id,set_id,ziduan_reged_id,ziduan_admin_ascx_settings_varName,ascx_settings_value) values("
                                + its.ToString() + ",@set_id,@ziduan_reged_id,@ziduan_admin_ascx_settings_varName,@ascx_settings_value)";
                            DbHelper.ExecuteNonQuery(CommandType.Text, Sql6, parms9);
                        }

                    }
                   
                    //关闭资源
                    try
                    {
                        conn.Close();
                    }
                    catch
                    {

                    }
                    return "ok";
                }
            }



        }
        //添加控件
        public string addascx(string ascx_Name, string path, string dinit_method, string dsave_method, string issetuse, string dDescription, string ascx_myid_ziduan_needs, string ascx_myid_cans)
        {
            // Validates and registers an editor control, then its needed data columns and its
            // settings from posted form rows.
            if (ascx_Name.Trim() == "")
            {
                return sys_vars.strsv["obj", "ziduan"] + sys_vars.strsv["errs", "none_err"];
            }
            else if (path.Trim() == "")
            {
                return sys_vars.strsv["obj", "path"] + sys_vars.strsv["errs", "none_err"];
            }
            else
            {
                // issetuse is normalized so that only "1" stays, anything else becomes "0" before
                // int.Parse.
                if (issetuse.Trim() != "1")
                {
                    issetuse = "0";
                }

                // Backslashes become slashes; the path must then be relative to the application
                // root, since a leading "/" is refused and the file must exist under
                // HttpRuntime.AppDomainAppPath.
                path = path.Replace("\\", "/");

                if (path.Substring(0, 1) == "/")
                {
                    return sys_vars.strsv["errs", "onlyuse_rootpath"];
                }
                if (!System.IO.File.Exists(HttpRuntime.AppDomainAppPath + path))
                {
                    return sys_vars.strsv["errs", "sys_ascx_patherr"];
                }
                retDB r = welvozaDB.getconn();
                DbConnection conn = r.dbconn;

                DbParameter Dp1 = welvozaDbParameter.make("@ascx_name", ascx_Name.Trim());
                string sql1 = "select ascx_name from " + Pre + "_c_admin_ascx_reg where [ascx_name]=@ascx_name";
                DbParameter[] parms = { Dp1 };
                IDataReader read = DbHelper.ExecuteReader(conn, CommandType.Text, sql1, parms);
                if (read.Read())
                {
                    return sys_vars.strsv["obj", "ascx_name"] + sys_vars.strsv["errs", "name_cunzai"];
                }
                else
                {
                    read.Close();

                    string ascx_id = Public.getRndId("_c_admin_ascx_reg", "ascx_id");
                    int i1 = Public.getNumeId("_c_admin_ascx_reg", "id");


                    DbParameter[] parms2 ={
														 welvozaDbParameter.make("@ascx_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_name",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_beizhu",welvoza_dbtype.ntext, dDescription.Trim().Length),
														 welvozaDbParameter.make("@ascx_path",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_method_for_input_params_init",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_method_for_save_ziduans",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@is_can_use_for_ascx_settings",welvoza_dbtype.int_t,4),
														 welvozaDbParameter.make("@is_sys",welvoza_dbtype.int_t,4)
														 };


                    parms2[0].Value = ascx_id;
                    parms2[1].Value = ascx_Name.Trim();
                    parms2[2].Value = dDescription.Trim();
                    parms2[3].Value = path.Trim();
                    parms2[4].Value = dinit_method.Trim();
                    parms2[5].Value = dsave_method.Trim();
                    parms2[6].Value = int.Parse(issetuse);
                    parms2[7].Value = 0;

                    string Sql = "Insert Into " + Pre + "_c_admin_ascx_reg" + "(id,ascx_id,ascx_name,ascx_beizhu,ascx_path,ascx_method_for_input_params_init,ascx_method_for_save_ziduans,is_can_use_for_ascx_settings,is_sys) values("
                            + i1.ToString() + ",@ascx_id,@ascx_name,@ascx_beizhu,@ascx_path,@ascx_method_for_input_params_init,@ascx_method_for_save_ziduans,@is_can_use_for_ascx_settings,0)";
                    DbHelper.ExecuteNonQuery(CommandType.Text, Sql, parms2);

                    // Row counts come from the posted "params_len_" + prefix values, and rows are
                    // numbered from 1. A needed-column row requires a name (zdc) and a format type
                    // (fmt), its description (zdsm) is optional, and rows missing a required part
                    // are skipped.
                    int len1 = 0;
                    int len2 = 0;
                    if (!string.IsNullOrEmpty(HttpContext.Current.Request["params_len_" + ascx_myid_ziduan_needs]))
                    {
                        len1 = int.Parse(HttpContext.Current.Request["params_len_" + ascx_myid_ziduan_needs]);
                    }

                    if (!string.IsNullOrEmpty(HttpContext.Current.Request["params_len_" + ascx_myid_cans]))
                    {
                        len2 = int.Parse(HttpContext.Current.Request["params_len_" + ascx_myid_cans]);
                    }


                    //循环需要的字段列表信息
                    for (int i = 1; i <= len1; i++)
                    {
                        string str_bl = "";
                        string str_sm = "";
                        string str_ge = "";
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["zdc" + ascx_myid_ziduan_needs + i.ToString()]))
                        {
                            str_bl = HttpContext.Current.Request["zdc" + ascx_myid_ziduan_needs + i.ToString()];
                        }
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["zdsm" + ascx_myid_ziduan_needs + i.ToString()]))
                        {
                            str_sm = HttpContext.Current.Request["zdsm" + ascx_myid_ziduan_needs + i.ToString()];
                        }
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["fmt" + ascx_myid_ziduan_needs + i.ToString()]))
                        {
                            str_ge = HttpContext.Current.Request["fmt" + ascx_myid_ziduan_needs + i.ToString()];
                        }
                        if (str_bl.Trim() != "" & str_ge != "")
                        {
                            int i2 = Public.getNumeId("_c_admin_ascx_ziduans_needed", "id");

                            DbParameter[] parms4 ={
														 welvozaDbParameter.make("@ascx_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_ziduans_needed_ascx_varname",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@needed_ziduan_shuoming",welvoza_dbtype.ntext, str_sm.Trim().Length),
														 welvozaDbParameter.make("@needed_ziduan_data_formattype",welvoza_dbtype.NVarChar, 200)
														 };


                            parms4[0].Value = ascx_id;
                            parms4[1].Value = str_bl.Trim();
                            parms4[2].Value = str_sm.Trim();
                            parms4[3].Value = str_ge.Trim();

                            string Sql4 = "Insert Into " + Pre + "_c_admin_ascx_ziduans_needed" + "(id,ascx_id,ascx_ziduans_needed_ascx_varname,needed_ziduan_shuoming,needed_ziduan_data_formattype) values("
                                + i2.ToString() + ",@ascx_id,@ascx_ziduans_needed_ascx_varname,@needed_ziduan_shuoming,@needed_ziduan_data_formattype)";
                            DbHelper.ExecuteNonQuery(CommandType.Text, Sql4, parms4);
                        }
                    }



                    //循环需要传入数据的参数信息
                    for (int i = 1; i <= len2; i++)
                    {
                        // Settings rows read name "c", description "sc" and source control "szp",
                        // each followed by the prefix and row number; with prefix "x", row 2 reads
                        // cx2, scx2 and szpx2. Only the name is required.
                        string str_bl = "";
                        string str_sm = "";
                        string str_c = "";
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["c" + ascx_myid_cans + i.ToString()]))
                        {
                            str_bl = HttpContext.Current.Request["c" + ascx_myid_cans + i.ToString()];
                        }
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["sc" + ascx_myid_cans + i.ToString()]))
                        {
                            str_sm = HttpContext.Current.Request["sc" + ascx_myid_cans + i.ToString()];
                        }
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["szp" + ascx_myid_cans + i.ToString()]))
                        {
                            str_c = HttpContext.Current.Request["szp" + ascx_myid_cans + i.ToString()];
                        }

                        if (str_bl.Trim() != "")
                        {
                            int i2 = Public.getNumeId("_c_admin_ascx_settings_reg", "id");

                            DbParameter[] parms4 ={
														 welvozaDbParameter.make("@ascx_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_settings_varName",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_settings_shuomings",welvoza_dbtype.ntext, str_sm.Trim().Length),
														 welvozaDbParameter.make("@ascx_settings_using_ascx_id",welvoza_dbtype.NVarChar, 200)
														 };


                            parms4[0].Value = ascx_id;
                            parms4[1].Value = str_bl.Trim();
                            parms4[2].Value = str_sm.Trim();
                            parms4[3].Value = str_c.Trim();

                            string Sql4 = "Insert Into " + Pre + "_c_admin_ascx_settings_reg" + "(id,ascx_id,ascx_settings_varName,ascx_settings_shuomings,ascx_settings_using_ascx_id) values("
                                + i2.ToString() + ",@ascx_id,@ascx_settings_varName,@ascx_settings_shuomings,@ascx_settings_using_ascx_id)";
                            DbHelper.ExecuteNonQuery(CommandType.Text, Sql4, parms4);
                        }
                    }
                    try
                    {
                        conn.Close();
                    }
                    catch
                    {

                    }
                    return "ok";
                }
            }
        }
        //更新控件
        public string updateascx(string ascx_id, string ascx_Name, string path, string dinit_method, string dsave_method, string issetuse, string dDescription, string ascx_myid_ziduan_needs, string ascx_myid_cans)
        {
            // Same validation as addascx, excluding the control itself from the name check; then
            // the needed columns and settings are matched against the posted rows.
            if (ascx_Name.Trim() == "")
            {
                return sys_vars.strsv["obj", "ziduan"] + sys_vars.strsv["errs", "none_err"];
            }
            else if (path.Trim() == "")
            {
                return sys_vars.strsv["obj", "path"] + sys_vars.strsv["errs", "none_err"];
            }
            else
            {
                if (issetuse.Trim() != "1")
                {
                    issetuse = "0";
                }

                path = path.Replace("\\", "/");

                if (path.Substring(0, 1) == "/")
                {
                    return sys_vars.strsv["errs", "onlyuse_rootpath"];
                }
                if (!System.IO.File.Exists(HttpRuntime.AppDomainAppPath + path))
                {
                    return sys_vars.strsv["errs", "sys_ascx_patherr"];
                }
                retDB r = welvozaDB.getconn();
                DbConnection conn = r.dbconn;

                DbParameter Dp1 = welvozaDbParameter.make("@ascx_name", ascx_Name.Trim());
                DbParameter Dp2 = welvozaDbParameter.make("@ascx_id", ascx_id);
                string sql1 = "select ascx_name from " + Pre + "_c_admin_ascx_reg where [ascx_name]=@ascx_name and ascx_id<>@ascx_id";
                DbParameter[] parms = { Dp1, Dp2 };
                IDataReader read = DbHelper.ExecuteReader(conn, CommandType.Text, sql1, parms);
                if (read.Read())
                {
                    return sys_vars.strsv["obj", "ascx_name"] + sys_vars.strsv["errs", "name_cunzai"];
                }
                else
                {
                    read.Close();




                    DbParameter[] parms2 ={
														 
														
														 welvozaDbParameter.make("@ascx_name",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_beizhu",welvoza_dbtype.ntext, dDescription.Trim().Length),
														 welvozaDbParameter.make("@ascx_path",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_method_for_input_params_init",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_method_for_save_ziduans",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@is_can_use_for_ascx_settings",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@ascx_id",welvoza_dbtype.NVarChar, 200)
														 };


                    
                    parms2[0].Value = ascx_Name.Trim();
                    parms2[1].Value = dDescription.Trim();
                    parms2[2].Value = path.Trim();
                    parms2[3].Value = dinit_method.Trim();
                    parms2[4].Value = dsave_method.Trim();
                    parms2[5].Value = int.Parse(issetuse);
                    parms2[6].Value = ascx_id;

                    string Sql = "update " + Pre + "_c_admin_ascx_reg" + " set ascx_name=@ascx_name,ascx_beizhu=@ascx_beizhu,ascx_path=@ascx_path,ascx_method_for_input_params_init=@ascx_method_for_input_params_init,ascx_method_for_save_ziduans=@ascx_method_for_save_ziduans,is_can_use_for_ascx_settings=@is_can_use_for_ascx_settings where ascx_id=@ascx_id";


                    DbHelper.ExecuteNonQuery(CommandType.Text, Sql, parms2);

                    //循环删除所有不包含指定ID的需要字段
                    int len1 = 0;
                    int len2 = 0;
                    if (!string.IsNullOrEmpty(HttpContext.Current.Request["params_len_" + ascx_myid_ziduan_needs]))
                    {
                        len1 = int.Parse(HttpContext.Current.Request["params_len_" + ascx_myid_ziduan_needs]);
                    }

                    if (!string.IsNullOrEmpty(HttpContext.Current.Request["params_len_" + ascx_myid_cans]))
                    {
                        len2 = int.Parse(HttpContext.Current.Request["params_len_" + ascx_myid_cans]);
                    }


                    //获取所有的ID
                    DataTable dt_v1 = this.get_ascx_ziduanneeds_info(ascx_id);
                    // Step 1 for needed columns: a stored row survives only if some posted row
                    // carries its id in "idset" and still has a name and format type; all others
                    // are deleted. Example: rows 4 and 5 exist, posted row 1 has idset 4 and row 2
                    // none, so 5 is deleted, 4 updated and row 2 inserted.
                    for (int k = 0; k < dt_v1.Rows.Count; k++)
                    {

                        string kid = dt_v1.Rows[k]["id"].ToString();
                        int istempk = 0;
                        for (int i = 1; i <= len1; i++)
                        {
                            string str_bl = "";
                            string str_sm = "";
                            string str_ge = "";
                            string str_id = "";


                            if (!string.IsNullOrEmpty(HttpContext.Current.Request["idset" + ascx_myid_ziduan_needs + i.ToString()]))
                            {
                                str_id = HttpContext.Current.Request["idset" + ascx_myid_ziduan_needs + i.ToString()];
                            }
                            if (!string.IsNullOrEmpty(HttpContext.Current.Request["zdc" + ascx_myid_ziduan_needs + i.ToString()]))
                            {
                                str_bl = HttpContext.Current.Request["zdc" + ascx_myid_ziduan_needs + i.ToString()];
                            }
                            if (!string.IsNullOrEmpty(HttpContext.Current.Request["zdsm" + ascx_myid_ziduan_needs + i.ToString()]))
                            {
                                str_sm = HttpContext.Current.Request["zdsm" + ascx_myid_ziduan_needs + i.ToString()];
                            }
                            if (!string.IsNullOrEmpty(HttpContext.Current.Request["fmt" + ascx_myid_ziduan_needs + i.ToString()]))
                            {
                                str_ge = HttpContext.Current.Request["fmt" + ascx_myid_ziduan_needs + i.ToString()];
                            }

                            if (str_id == kid && str_bl.Trim() != "" & str_ge != "")
                            {
                                istempk = 1;

                            }


                        }
                        if (istempk == 0)
                        {
                            string Sql4 = "";
                            // kid is the id read from the stored row and is placed into the delete
                            // text.
                            Sql4 = "delete from  " + Pre + "_c_admin_ascx_ziduans_needed where id=" + kid + "";
                            DbHelper.ExecuteNonQuery(CommandType.Text, Sql4);
                        }

                    }

                    //开始更新或插入
                    for (int i = 1; i <= len1; i++)
                    {
                        string str_bl = "";
                        string str_sm = "";
                        string str_ge = "";
                        string str_id = "";

                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["zdc" + ascx_myid_ziduan_needs + i.ToString()]))
                        {
                            str_bl = HttpContext.Current.Request["zdc" + ascx_myid_ziduan_needs + i.ToString()];
                        }
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["zdsm" + ascx_myid_ziduan_needs + i.ToString()]))
                        {
                            str_sm = HttpContext.Current.Request["zdsm" + ascx_myid_ziduan_needs + i.ToString()];
                        }
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["fmt" + ascx_myid_ziduan_needs + i.ToString()]))
                        {
                            str_ge = HttpContext.Current.Request["fmt" + ascx_myid_ziduan_needs + i.ToString()];
                        }
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["idset" + ascx_myid_ziduan_needs + i.ToString()]))
                        {
                            str_id = HttpContext.Current.Request["idset" + ascx_myid_ziduan_needs + i.ToString()];
                        }

                        //插入
                        if (str_bl.Trim() != "" & str_ge != "" && str_id == "")
                        {
                            // Step 2: a posted row without an idset becomes a new row for this
                            // control.
                            int i2 = Public.getNumeId("_c_admin_ascx_ziduans_needed", "id");

                            DbParameter[] parms4 ={
														 welvozaDbParameter.make("@ascx_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_ziduans_needed_ascx_varname",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@needed_ziduan_shuoming",welvoza_dbtype.ntext, str_sm.Trim().Length),
														 welvozaDbParameter.make("@needed_ziduan_data_formattype",welvoza_dbtype.NVarChar, 200)
														 };


                            parms4[0].Value = ascx_id;
                            parms4[1].Value = str_bl.Trim();
                            parms4[2].Value = str_sm.Trim();
                            parms4[3].Value = str_ge.Trim();

                            string Sql4 = "Insert Into " + Pre + "_c_admin_ascx_ziduans_needed" + "(id,ascx_id,ascx_ziduans_needed_ascx_varname,needed_ziduan_shuoming,needed_ziduan_data_formattype) values("
                                + i2.ToString() + ",@ascx_id,@ascx_ziduans_needed_ascx_varname,@needed_ziduan_shuoming,@needed_ziduan_data_formattype)";
                            DbHelper.ExecuteNonQuery(CommandType.Text, Sql4, parms4);
                        }
                        //更新
                        if (str_bl.Trim() != "" & str_ge != "" && str_id != "")
                        {


                            // A posted row with an idset updates that row by id; a non-numeric
                            // idset throws FormatException, and the update is matched by id alone,
                            // not by ascx_id.
                            DbParameter[] parms4 ={
														 
														 welvozaDbParameter.make("@ascx_ziduans_needed_ascx_varname",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@needed_ziduan_shuoming",welvoza_dbtype.ntext, str_sm.Trim().Length),
														 welvozaDbParameter.make("@needed_ziduan_data_formattype",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@id", int.Parse(str_id))
														 };


                            
                            parms4[0].Value = str_bl.Trim();
                            parms4[1].Value = str_sm.Trim();
                            parms4[2].Value = str_ge.Trim();

                            string Sql4 = "update " + Pre + "_c_admin_ascx_ziduans_needed" + " set ascx_ziduans_needed_ascx_varname=@ascx_ziduans_needed_ascx_varname,needed_ziduan_shuoming=@needed_ziduan_shuoming,needed_ziduan_data_formattype=@needed_ziduan_data_formattype where id=@id";
                            DbHelper.ExecuteNonQuery(CommandType.Text, Sql4, parms4);
                        }
                    }

                    //循环删除所有不包含指定ID的传出常量

                    DataTable dt_v2 = this.get_ascx_cans_info(ascx_id);
                    // The same two steps for settings, where only the name ("c") is needed to keep
                    // or write a row.
                    for (int k = 0; k < dt_v2.Rows.Count; k++)
                    {

                        string kid = dt_v2.Rows[k]["id"].ToString();
                        int istempk = 0;
                        for (int i = 1; i <= len2; i++)
                        {
                            string str_bl = "";
                            string str_sm = "";
                            string str_c = "";
                            string str_id = "";

                            if (!string.IsNullOrEmpty(HttpContext.Current.Request["idset" + ascx_myid_cans + i.ToString()]))
                            {
                                str_id = HttpContext.Current.Request["idset" + ascx_myid_cans + i.ToString()];
                            }
                            if (!string.IsNullOrEmpty(HttpContext.Current.Request["c" + ascx_myid_cans + i.ToString()]))
                            {
                                str_bl = HttpContext.Current.Request["c" + ascx_myid_cans + i.ToString()];
                            }
                            if (!string.IsNullOrEmpty(HttpContext.Current.Request["sc" + ascx_myid_cans + i.ToString()]))
                            {
                                str_sm = HttpContext.Current.Request["sc" + ascx_myid_cans + i.ToString()];
                            }
                            if (!string.IsNullOrEmpty(HttpContext.Current.Request["szp" + ascx_myid_cans + i.ToString()]))
                            {
                                str_c = HttpContext.Current.Request["szp" + ascx_myid_cans + i.ToString()];
                            }

                            if (str_id == kid && str_bl.Trim() != "")
                            {
                                istempk = 1;

                            }


                        }
                        if (istempk == 0)
                        {
                            string Sql4 = "";
                            Sql4 = "delete from  " + Pre + "_c_admin_ascx_settings_reg where id=" + kid + "";
                            DbHelper.ExecuteNonQuery(CommandType.Text, Sql4);
                        }

                    }

                    //开始更新或插入
                    for (int i = 1; i <= len2; i++)
                    {
                        string str_bl = "";
                        string str_sm = "";
                        string str_c = "";
                        string str_id = "";

                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["c" + ascx_myid_cans + i.ToString()]))
                        {
                            str_bl = HttpContext.Current.Request["c" + ascx_myid_cans + i.ToString()];
                        }
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["sc" + ascx_myid_cans + i.ToString()]))
                        {
                            str_sm = HttpContext.Current.Request["sc" + ascx_myid_cans + i.ToString()];
                        }
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["szp" + ascx_myid_cans + i.ToString()]))
                        {
                            str_c = HttpContext.Current.Request["szp" + ascx_myid_cans + i.ToString()];
                        }
                        if (!string.IsNullOrEmpty(HttpContext.Current.Request["idset" + ascx_myid_cans + i.ToString()]))
                        {
                            str_id = HttpContext.Current.Request["idset" + ascx_myid_cans + i.ToString()];
                        }

                        //插入
                        if (str_bl.Trim() != "" && str_id == "")
                        {
                            int i2 = Public.getNumeId("_c_admin_ascx_settings_reg", "id");

                            DbParameter[] parms4 ={
														 welvozaDbParameter.make("@ascx_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_settings_varName",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_settings_shuomings",welvoza_dbtype.ntext, str_sm.Trim().Length),
														 welvozaDbParameter.make("@ascx_settings_using_ascx_id",welvoza_dbtype.NVarChar, 200)
														 };


                            parms4[0].Value = ascx_id;
                            parms4[1].Value = str_bl.Trim();
                            parms4[2].Value = str_sm.Trim();
                            parms4[3].Value = str_c.Trim();

                            string Sql4 = "Insert Into " + Pre + "_c_admin_ascx_settings_reg" + "(id,ascx_id,ascx_settings_varName,ascx_settings_shuomings,ascx_settings_using_ascx_id) values("
                                + i2.ToString() + ",@ascx_id,@ascx_settings_varName,@ascx_settings_shuomings,@ascx_settings_using_ascx_id)";
                            DbHelper.ExecuteNonQuery(CommandType.Text, Sql4, parms4);
                        }
                        //更新
                        if (str_bl.Trim() != "" && str_id != "")
                        {

                            DbParameter[] parms4 ={
														 
														 welvozaDbParameter.make("@ascx_settings_varName",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@ascx_settings_shuomings",welvoza_dbtype.ntext, str_sm.Trim().Length),
														 welvozaDbParameter.make("@ascx_settings_using_ascx_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@id", int.Parse(str_id))
														 };


                            parms4[0].Value = str_bl.Trim();
                            parms4[1].Value = str_sm.Trim();
                            parms4[2].Value = str_c.Trim();

                            string Sql4 = "update " + Pre + "_c_admin_ascx_settings_reg" + " set ascx_settings_varName=@ascx_settings_varName,ascx_settings_shuomings=@ascx_settings_shuomings,ascx_settings_using_ascx_id=@ascx_settings_using_ascx_id where id=@id";
                            DbHelper.ExecuteNonQuery(CommandType.Text, Sql4, parms4);
                        }
                    }


                    try
                    {
                        conn.Close();
                    }
                    catch
                    {

                    }
                    return "ok";
                }
            }
        }
        //添加模型
       public string add(string model_Name, string mulua, string dtablea, string dxm_name, string dxm_danwei, string dDescription, string is_vipusermodel)
        {
            // is_lanmu_data_needed defaults to "1" when the request has no value;
            // get_model_is_lanmu_data_needed returns it later.
            string is_lanmu_data_needed = "1";
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["is_lanmu_data_needed"]))
            {
                is_lanmu_data_needed = HttpContext.Current.Request["is_lanmu_data_needed"];
                
            }

            if (model_Name.Trim() == "")
            {
                return sys_vars.strsv["obj", "model"] + sys_vars.strsv["errs", "none_err"];
            }
            else if (mulua.Trim() == "")
            {
                return sys_vars.strsv["obj", "mulu"] + sys_vars.strsv["errs", "none_err"];
            }
            else if (dtablea.Trim() == "")
            {
                return sys_vars.strsv["obj", "data_table"] + sys_vars.strsv["errs", "none_err"];
            }
            else if (dxm_name.Trim() == "")
            {
                return sys_vars.strsv["obj", "xm_name"] + sys_vars.strsv["errs", "none_err"];
            }
            else if (dxm_danwei.Trim() == "")
            {
                return sys_vars.strsv["obj", "xm_danwei"] + sys_vars.strsv["errs", "none_err"];
            }
            else
            {
                retDB r = welvozaDB.getconn();
                DbConnection conn = r.dbconn;

                DbParameter Dp1 = welvozaDbParameter.make("@model_name", model_Name.Trim());
                string sql1 = "select model_name from " + Pre + tbname + " where [model_name]=@model_name";
                DbParameter[] parms = { Dp1 };
                IDataReader read = DbHelper.ExecuteReader(conn, CommandType.Text, sql1, parms);
                if (read.Read())
                {
                    return sys_vars.strsv["obj", "model"] + sys_vars.strsv["errs", "name_cunzai"];
                }
                else
                {
                    read.Close();
                    //判断表是否存在
                    string newname = Pre + "_U_" + dtablea.Trim();


                    // The data table is named Pre + "_U_" + the given name, so "news" gives Pre +
                    // "_U_news"; the name must be unused both in the registry and in the database.
                    Dp1 = welvozaDbParameter.make("@dbt_name", newname.Trim());
                    sql1 = "select model_name from " + Pre + tbname + " where [model_dbtable]=@dbt_name";
                    DbParameter[] parms1 = { Dp1 };
                    read = DbHelper.ExecuteReader(conn, CommandType.Text, sql1, parms1);
                    if (read.Read())
                    {
                        return sys_vars.strsv["obj", "data_table"] + sys_vars.strsv["errs", "cunzai"];
                    }
                    else
                    {
                        read.Close();
                        if (rcomm.IsExist_table(newname))
                        {
                            return sys_vars.strsv["obj", "data_table"] + sys_vars.strsv["errs", "cunzai"];
                        }
                        else
                        {
                            // tbname without Pre is passed to the id helpers, while the insert
                            // uses Pre + tbname.
                            string model_id = Public.getRndId(tbname, "model_id");
                            int i1 = Public.getNumeId(tbname, "id");


                            DbParameter[] parms2 ={
														 welvozaDbParameter.make("@model_id",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@model_name",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@model_folder",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@model_is_list_cont_or_danPageSettings",welvoza_dbtype.int_t,4),
														 welvozaDbParameter.make("@model_dbtable",welvoza_dbtype.NVarChar, 200),
                                                         welvozaDbParameter.make("@model_xiangmu_name",welvoza_dbtype.NVarChar, 200),
                                                         welvozaDbParameter.make("@model_danwei",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@beizhu",welvoza_dbtype.ntext, dDescription.Trim().Length),
                                welvozaDbParameter.make("@is_vipusermodel",welvoza_dbtype.int_t,4),
                                welvozaDbParameter.make("@is_using",welvoza_dbtype.int_t,4),
                                welvozaDbParameter.make("@is_lanmu_data_needed",welvoza_dbtype.int_t,4)
														 };


                            parms2[0].Value = model_id;
                            parms2[1].Value = model_Name.Trim();
                            parms2[2].Value = mulua.Trim();
                            // model_is_list_cont_or_danPageSettings is 0 for models added here;
                            // is_sys is written as 0 and is_using as 1.
                            parms2[3].Value = 0;
                            parms2[4].Value = newname;
                            parms2[5].Value = dxm_name.Trim();
                            parms2[6].Value = dxm_danwei.Trim();
                            parms2[7].Value = dDescription.Trim();
                            parms2[8].Value = int.Parse(is_vipusermodel);
                            parms2[9].Value = 1;
                            parms2[10].Value = int.Parse(is_lanmu_data_needed);

                            string Sql = "Insert Into " + Pre + tbname + "(id,model_id,model_name,model_folder,model_is_list_cont_or_danPageSettings,model_dbtable,model_xiangmu_name,model_danwei,is_sys,beizhu,"+
                                   " is_vipusermodel,is_using,is_lanmu_data_needed) values("
                                + i1.ToString() + ",@model_id,@model_name,@model_folder,@model_is_list_cont_or_danPageSettings,@model_dbtable,@model_xiangmu_name,@model_danwei,0,@beizhu,@is_vipusermodel,@is_using,@is_lanmu_data_needed)";

                            

                            // The registry row is written before make_table creates the table, so
                            // a failing CREATE leaves the row in place.
                            DbHelper.ExecuteNonQuery(CommandType.Text, Sql, parms2);

                            //创建内容表
                            this.make_table(newname);

                            //关闭资源
                            try
                            {
                                conn.Close();
                            }
                            catch
                            {
                                
                            }
                            return "ok";
                        }
                    }
                }
            }


        }
       //更新模型
       public string doupdate(string model_id, string model_Name, string mulua, string dtablea, string dxm_name, string dxm_danwei, string dDescription, string is_vipusermodel)
       {
           // Updates only the descriptive registry columns; dtablea is checked for being
           // non-blank, but the model's table and fields are not changed here.
           string is_lanmu_data_needed = "1";
           if (!string.IsNullOrEmpty(HttpContext.Current.Request["is_lanmu_data_needed"]))
           {
               is_lanmu_data_needed = HttpContext.Current.Request["is_lanmu_data_needed"];

           }
           if (model_Name.Trim() == "")
           {
               return sys_vars.strsv["obj", "model"] + sys_vars.strsv["errs", "none_err"];
           }
           else if (mulua.Trim() == "")
           {
               return sys_vars.strsv["obj", "mulu"] + sys_vars.strsv["errs", "none_err"];
           }
           else if (dtablea.Trim() == "")
           {
               return sys_vars.strsv["obj", "data_table"] + sys_vars.strsv["errs", "none_err"];
           }
           else if (dxm_name.Trim() == "")
           {
               return sys_vars.strsv["obj", "xm_name"] + sys_vars.strsv["errs", "none_err"];
           }
           else if (dxm_danwei.Trim() == "")
           {
               return sys_vars.strsv["obj", "xm_danwei"] + sys_vars.strsv["errs", "none_err"];
           }
           else
           {
               retDB r = welvozaDB.getconn();
               DbConnection conn = r.dbconn;


               DbParameter[] parms2 ={
														 welvozaDbParameter.make("@model_name",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@model_folder",welvoza_dbtype.NVarChar, 200),
														
                                                         welvozaDbParameter.make("@model_xiangmu_name",welvoza_dbtype.NVarChar, 200),
                                                         welvozaDbParameter.make("@model_danwei",welvoza_dbtype.NVarChar, 200),
														 welvozaDbParameter.make("@beizhu",welvoza_dbtype.ntext, dDescription.Trim().Length),
                           welvozaDbParameter.make("@is_vipusermodel",welvoza_dbtype.int_t,4),
                           welvozaDbParameter.make("@is_lanmu_data_needed",welvoza_dbtype.int_t,4),
                                                         welvozaDbParameter.make("@model_id",welvoza_dbtype.NVarChar, 200)
														 };


               parms2[0].Value = model_Name.Trim();
               parms2[1].Value = mulua.Trim();

               parms2[2].Value = dxm_name.Trim();
               parms2[3].Value = dxm_danwei.Trim();
               parms2[4].Value = dDescription.Trim();
               parms2[5].Value = int.Parse(is_vipusermodel);
               parms2[6].Value = int.Parse(is_lanmu_data_needed);
               parms2[7].Value = model_id;

               string Sql = "update  " + Pre + tbname + " set model_name=@model_name,model_folder=@model_folder,model_xiangmu_name=@model_xiangmu_name,model_danwei=@model_danwei,beizhu=@beizhu,is_vipusermodel=@is_vipusermodel,is_lanmu_data_needed=@is_lanmu_data_needed where model_id=@model_id";



               DbHelper.ExecuteNonQuery(CommandType.Text, Sql, parms2);

           

               //关闭资源
               try
               {
                   conn.Close();
               }
               catch
               {

               }
               return "ok";
           }
       }

        //各请求线程各自的标志
        [ThreadStatic]
        public static int is_ziduan_save_in_read_method;
    }
}
