/*
 * Builds paged query results from a fixed set of named SQL templates held as protected
 * string-array fields. A caller passes a page name, and GetSqlSentence finds the matching field by
 * reflection and fills in the recycle-bin flag. GetPage then pastes each supplied parameter's
 * escaped value into the FROM/WHERE text. It hands the key, select list, clause, order and paging
 * numbers to DbHelper.ExecutePage. Every template has the same layout: key column, select list,
 * table plus WHERE clause with @-placeholders, and ORDER BY. Field names must match the page names
 * callers use, ignoring case, because nothing else maps one to the other.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

namespace WELVOZA.lib.dalFactoryData
{
    /// <summary>
    /// 数据访问类:Pagination
    /// </summary>
    public class Pagination : DbBase,lib.dalFactory.IPagination
    {

        /// <summary>
        /// Element 0 is the key column, element 1 the select list, element 2 the table (prefixed by
        /// WELVOZAConfig.dataTb_before) plus WHERE clause, and element 3 the ORDER BY.
        /// GetSqlSentence returns them in this order, so every template must keep exactly this
        /// four-slot shape. The _rep_isRecyle_show token becomes 0 or 1 at query time.
        /// </summary>
        protected string[] admin_eprog_gvisual_ascx_class_admin = new string[] {
            "Id",
            "Id,deepth,classid,class_name,parentid,beizhu"
            ,lib.model.WELVOZAConfig.dataTb_before+"_ascx_class where  isRecyle=_rep_isRecyle_show",
            "order by Id desc"
        };

          protected string[] ascx_class_ser = new string[] {
            "Id",
            "Id,classid,deepth,class_name,parentid,beizhu"
            ,lib.model.WELVOZAConfig.dataTb_before+"_ascx_class where class_name like '%@data%'  and isRecyle=_rep_isRecyle_show",
            "order by Id desc"
        };
        
                  
        protected string[] c_class_ser = new string[] {
            "Id",
            "Id,classid,deepth,class_name,parentid,beizhu,SiteID"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_class where class_name like '%@data%'  and isRecyle=_rep_isRecyle_show and SiteID='@siteid'",
            "order by orderID asc,Id desc"
        };

          protected string[] c_class = new string[] {
            "Id",
            "Id,deepth,classid,class_name,parentid,beizhu,SiteID"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_class where  isRecyle=_rep_isRecyle_show  and (deepth=0 or _rep_isRecyle_show=1) and SiteID='@siteid'",
            "order by orderID asc,Id desc"
        };
        
        protected string[] c_model = new string[] {
            "Id",
            "Id,model_id,model_name,model_is_list_cont_or_danPageSettings,model_dbtable,model_xiangmu_name,model_danwei,is_sys,is_using"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_model_reg "
            , "order by Id desc"
        };
        
         protected string[] c_model_ascx = new string[] {
            "Id",
            "Id,ascx_id,ascx_name,ascx_beizhu,ascx_path,ascx_method_for_input_params_init,ascx_method_for_save_ziduans,is_can_use_for_ascx_settings,is_sys"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_admin_ascx_reg "
            , "order by Id desc"
        };
        
         protected string[] c_model_field = new string[] {
            "Id",
            "Id,ziduan_id,model_id,is_sys,is_vipuser_list,is_vipuser_add,is_vipuser_edit,is_ilist,is_iadd,is_iedit,is_isearch,ziduan_name,ziduan_admin_ascx_id,sys_ziduan_reged_name,is_using,ziduan_beizhu,db_zd_name,is_caiji"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_model_ziduans_reg where model_id='@model_id'",
            "order by Id desc"
        };
        
         protected string[] c_content = new string[] {
            "t_table_a.Id",
            "t_table_a.Id,n_cont_id,*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_cont t_table_a inner join @tb_ext t_table_b on t_table_a.n_cont_id_in_model=t_table_b.info_id where  n_isrecyle=_rep_isRecyle_show and n_model_typeid='@model_id'",
            "order by t_table_a.Id desc"
        };
        
           protected string[] c_content_ser = new string[] {
            "t_table_a.Id",
            "t_table_a.Id,n_cont_id,*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_cont t_table_a inner join @tb_ext t_table_b on t_table_a.n_cont_id_in_model=t_table_b.info_id where  n_isrecyle=_rep_isRecyle_show and n_model_typeid='@model_id' and t_table_a.n_title like '%@data%'  ",
            "order by t_table_a.Id desc"
        };
        
        protected string[] c_zhuanti = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_zhuanti   where isRecyle=_rep_isRecyle_show  and SiteID='@siteid'",
            "order by Id desc"
        };
        
        protected string[] c_zhuanti_ser = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_zhuanti where zt_name like '%@data%'   and SiteID='@siteid'  and isRecyle=_rep_isRecyle_show",
            "order by Id desc"
        };
        
            protected string[] c_site_ser = new string[] {
            "Id",
            "Id,site_id,deepth,site_name,parentid,isroot"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_sites where site_name like '%@data%'     and isRecyle=_rep_isRecyle_show",
            "order by Id desc"
        };
        
           protected string[] c_site = new string[] {
            "Id",
            "Id,deepth,site_id,site_name,parentid,isroot"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_sites where  isRecyle=_rep_isRecyle_show  and (deepth=0 or _rep_isRecyle_show=1)  ",
            "order by Id desc"
        };
        
         protected string[] c_biaozi = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_biaozi   where isRecyle=_rep_isRecyle_show ",
            "order by Id desc"
        };
        
         protected string[] c_syslabel = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_syslabel   where isRecyle=_rep_isRecyle_show ",
            "order by Id desc"
        };
        
         protected string[] c_syslabel_ser = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_syslabel where zt_name like '%@data%'   and isRecyle=_rep_isRecyle_show",
            "order by Id desc"
        };
        
         protected string[] c_freelabel = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_freelabel   where isRecyle=_rep_isRecyle_show ",
            "order by Id desc"
        };
        
         protected string[] c_freelabel_ser = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_freelabel where zt_name like '%@data%'   and isRecyle=_rep_isRecyle_show",
            "order by Id desc"
        };
        
        protected string[] c_admins = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_user where isAdmin=1",
            "order by Id desc"
        };
        
        protected string[] c_admins_ser = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_user where isAdmin=1 and UserName like '%@data%'",
            "order by Id desc"
        };
        
         protected string[] c_admingroup = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_admingroup"
            ,"order by Id desc"
        };
        
        protected string[] c_caijis = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_spider"
            ,"order by Id desc"
        };
        
        protected string[] c_caijis_ser = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_spider where xm_name like '%@data%'"
            ,"order by Id desc"
        };
        
             

        protected string[] c_tusers = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_user",
            "order by Id desc"
        };
        
         protected string[] c_tusers_ser = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_user where UserName like '%@data%'",
            "order by Id desc"
        };
          
        /// <summary>
        /// The model id is fixed in the text, so this template needs no parameters; c_user_field_gp
        /// differs only in that id.
        /// </summary>
        protected string[] c_user_field = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_model_ziduans_reg where model_id='sys_user_fields_model'",
            "order by Id desc"
        };
        
         protected string[] c_user_field_gp = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_model_ziduans_reg where model_id='sys_user_fields_model_gp'",
            "order by Id desc"
        };
        
       protected string[] c_tusersgp = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_Usergroup",
            "order by Id desc"
        };
        
        protected string[] c_tusersgp_ser = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_Usergroup where usergp_name like '%@data%'",
            "order by Id desc"
        };
                 
        protected string[] c_ucontent = new string[] {
            "t_table_a.Id",
            "t_table_a.Id,n_cont_id,*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_cont t_table_a inner join @tb_ext t_table_b on t_table_a.n_cont_id_in_model=t_table_b.info_id where  t_table_a.n_user='@usera' and n_isrecyle=_rep_isRecyle_show and n_model_typeid='@model_id'",
            "order by t_table_a.Id desc"
        };
        
           protected string[] c_ucontent_ser = new string[] {
            "t_table_a.Id",
            "t_table_a.Id,n_cont_id,*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_c_cont t_table_a inner join @tb_ext t_table_b on t_table_a.n_cont_id_in_model=t_table_b.info_id where   t_table_a.n_user='@usera' and n_isrecyle=_rep_isRecyle_show and n_model_typeid='@model_id' and t_table_a.n_title like '%@data%'  ",
            "order by t_table_a.Id desc"
        };
        
           protected string[] c_eprogps = new string[] {
            "Id",
            "*"
            ,lib.model.WELVOZAConfig.dataTb_before+"_ep_pagesAscxCodelib where is_temp_for_edit=0 and uid='@u'",
            "order by Id desc"
        };
        
        

        /// <summary>
        /// Resolves a page name to its template and returns a new four-element array with the
        /// recycle flag filled in, leaving the field itself unchanged for later calls.
        /// </summary>
        protected string[] GetSqlSentence(string PageName,string k,int _isRecyle_show)
        {
            string Sqlkey = string.Empty;
            // With an empty k the last five characters are dropped, e.g. "c_site.aspx" (11 chars)
            // becomes "c_site", and a name shorter than five characters makes Substring throw. Any
            // other k, including null, uses PageName as the field name directly.
            if (k == "")
            {
                Sqlkey = PageName.Substring(0, PageName.Length - 5);
            }
            else { Sqlkey = PageName; }
            // The lookup ignores case and searches the non-public instance fields of the runtime
            // type, so "C_CLASS" also finds c_class.
            FieldInfo finfo = this.GetType().GetField(Sqlkey, BindingFlags.NonPublic | BindingFlags.IgnoreCase |
                BindingFlags.Instance);
            if (finfo == null)
            {
                throw new Exception("没有找到SQL");
            }
            // The cast throws if the field found is not a string array, and each template must
            // hold at least four elements.
            string[] tmp = (string[])finfo.GetValue(this);
          
            // Only the clause slot gets the flag; the key, select list and order are copied as
            // they are.
            string[] _return = new string[]{tmp[0],
                tmp[1], tmp[2].Replace("_rep_isRecyle_show",  _isRecyle_show.ToString()),tmp[3]};

            return _return;

        }

        private static string ToSqlText(System.Data.Common.DbParameter p)
        {
            string value = p.Value.ToString();
            if (string.Equals(p.ParameterName, "@tb_ext", StringComparison.Ordinal))
            {
                return "[" + value.Replace("]", "]]") + "]";
            }
            return value.Replace("'", "''");
        }


        #region IPagination 成员
        /// <summary>
        /// Fills the template named by PageName (see GetSqlSentence for k) and returns one page of
        /// rows, with RecordCount and PageCount set by DbHelper.ExecutePage.
        /// </summary>
        public DataTable GetPage(string PageName, int PageIndex, int PageSize, out int RecordCount, out int PageCount, System.Data.Common.DbParameter[] SqlCondition, string k, int _isRecyle_show)
        {
            DataTable _return = null;
            try
            {
                string[] tmp = GetSqlSentence(PageName,k, _isRecyle_show);
                string PK = tmp[0];
                string FieldShow = tmp[1];
                string TableName = tmp[2];
                string OrderType = tmp[3];
                System.Collections.Generic.List<System.Data.Common.DbParameter> _mm = new System.Collections.Generic.List<System.Data.Common.DbParameter>();
                if (SqlCondition != null)
                {

                    int len = SqlCondition.Length;
                    if (len > 0)
                    {
                        for (int i = 0; i < len; i++)
                        {
                            // Placeholders are replaced as plain substrings, one parameter at a
                            // time in array order, and every occurrence is replaced. A parameter
                            // whose name does not appear in the clause changes nothing but is
                            // still passed on.
                            TableName = TableName.Replace(SqlCondition[i].ParameterName, ToSqlText(SqlCondition[i]));
                            _mm.Add(SqlCondition[i]);


                        }
                    }

                }

                // The parameter objects also go to ExecutePage along with the already-filled
                // clause.
                _return = lib.dalFactoryDb.DbHelper.ExecutePage(FieldShow, TableName, PK, OrderType, PageIndex, PageSize, out RecordCount, out PageCount, _mm.ToArray());
            }
            catch (SqlException SqlEx)
            {

                // Database errors pass through as SqlException. Any other failure, such as an
                // unknown page name or a bad cast, is wrapped below with a fixed message prefix.
                throw SqlEx;
            }
            catch (Exception ex)
            {
                throw new Exception("用于分页的SQL语句无效:" + ex.Message);
            }


            return _return;

        }


        /// <summary>
        /// Builds and runs the query by the same steps as the overload above, including placeholder
        /// replacement and exception wrapping.
        /// </summary>
        public DataTable GetPage(string PageName, int PageIndex, int PageSize, out int RecordCount, out int PageCount, bool blur, System.Data.Common.DbParameter[] SqlCondition, string k, int _isRecyle_show)
        {
            DataTable _return = null;
            try
            {
                string[] tmp = GetSqlSentence(PageName, k, _isRecyle_show);
                string PK = tmp[0];
                string FieldShow = tmp[1];
                string TableName = tmp[2];
                string OrderType = tmp[3];
                System.Collections.Generic.List<System.Data.Common.DbParameter> _mm = new System.Collections.Generic.List<System.Data.Common.DbParameter>();
                if (SqlCondition != null)
                {

                    int len = SqlCondition.Length;
                    if (len > 0)
                    {
                        for (int i = 0; i < len; i++)
                        {
                            // Same substring replacement as above, so the ordering rule for
                            // overlapping names such as '@u' and '@usera' applies here too.
                            TableName = TableName.Replace(SqlCondition[i].ParameterName, ToSqlText(SqlCondition[i]));
                            _mm.Add(SqlCondition[i]);


                        }
                    }

                }

                _return = lib.dalFactoryDb.DbHelper.ExecutePage(FieldShow, TableName, PK, OrderType, PageIndex, PageSize, out RecordCount, out PageCount, _mm.ToArray());
            }
            catch (SqlException SqlEx)
            {

                throw SqlEx;
            }
            catch (Exception ex)
            {
                throw new Exception("用于分页的SQL语句无效:" + ex.Message);
            }


            return _return;

        }
        #endregion

    }
}
