-- Database schema of the site (T-SQL as for SQL Server), with the seed rows the jobs need.
-- Table prefix "jw" = web.config appSettings dataTb_before. Ids are given by the application
-- (Public.getNumeId = max+1), so id columns are plain int; only tables whose insert names no id
-- get an IDENTITY id. Flags are int: the code compares their text with "0"/"1".
-- Model content tables jw_U_<name> are made by c_Model.make_table; jw_U_news is the seeded model's.
-- Admin login: admin / admin888 (UserPwd = Input.MD5, lowercase hex MD5 of the UTF-8 bytes).

-- settings: datatype is the tag ({JW_syssets_...}), setdata its value
CREATE TABLE jw_c_config (
  id int NOT NULL,
  datatype nvarchar(200) NOT NULL,
  setdata nvarchar(max) NULL,
  is_custom int NOT NULL DEFAULT 0,
  custom_set_shuoming nvarchar(max) NULL,
  show_ascx_id nvarchar(200) NULL
);

CREATE TABLE jw_c_sites (
  id int NOT NULL,
  site_id nvarchar(50) NOT NULL,
  site_name nvarchar(255) NULL,
  site_folder nvarchar(255) NOT NULL DEFAULT '',
  site_indexpage_template nvarchar(255) NULL,
  indexpage_htmlex nvarchar(50) NOT NULL DEFAULT '.html',
  parentid nvarchar(50) NOT NULL DEFAULT '0',
  deepth int NOT NULL DEFAULT 0,
  isroot int NOT NULL DEFAULT 0,
  is_htmled int NOT NULL DEFAULT 1,
  isRecyle int NOT NULL DEFAULT 0,
  webadminurl nvarchar(500) NULL
);

-- classes (栏目); zz_* columns are the ALTALIX gathering state of a class
CREATE TABLE jw_c_class (
  id int NOT NULL,
  classid nvarchar(50) NOT NULL,
  class_name nvarchar(255) NULL,
  SiteID nvarchar(50) NULL,
  ParentID nvarchar(50) NOT NULL DEFAULT '0',
  deepth int NOT NULL DEFAULT 0,
  OrderID int NOT NULL DEFAULT 0,
  beizhu nvarchar(max) NULL,
  isRecyle int NOT NULL DEFAULT 0,
  is_show_in_main_menu int NOT NULL DEFAULT 1,
  is_sysclass_or_link_or_danPage nvarchar(50) NOT NULL DEFAULT 'lanmu',
  is_htmled int NOT NULL DEFAULT 0,
  class_folder nvarchar(255) NOT NULL DEFAULT '',
  class_htmlfileex nvarchar(255) NULL,
  classpage_template nvarchar(255) NULL,
  cont_template_sets nvarchar(max) NULL,
  model_typeid_list nvarchar(500) NOT NULL DEFAULT '',
  danPage_path nvarchar(255) NULL,
  danPage_moban nvarchar(255) NULL,
  danPagehtml nvarchar(max) NULL,
  outlink nvarchar(500) NULL,
  meta_keywords nvarchar(500) NULL,
  meta_descript nvarchar(max) NULL,
  zz_isopen_caiji int NOT NULL DEFAULT 0,
  zz_keywords nvarchar(max) NOT NULL DEFAULT '',
  zz_get_keys_err_count int NOT NULL DEFAULT 0,
  zz_last_keyindex int NOT NULL DEFAULT 0,
  zz_day_geted_num int NOT NULL DEFAULT 0,
  zz_last_get_time datetime NULL
);

-- content: one row per item; model fields bound to system columns live here, the rest in jw_U_<name>
CREATE TABLE jw_c_cont (
  id int NOT NULL,
  n_cont_id nvarchar(50) NOT NULL,
  n_routfrom_cont_id nvarchar(50) NOT NULL DEFAULT '',
  n_model_typeid nvarchar(50) NULL,
  n_cont_id_in_model nvarchar(50) NULL,
  n_classid_list nvarchar(500) NOT NULL DEFAULT '',
  zhuanti_id_list nvarchar(500) NOT NULL DEFAULT '',
  n_title nvarchar(500) NOT NULL DEFAULT '',
  title_full nvarchar(500) NOT NULL DEFAULT '',
  title_fu nvarchar(500) NOT NULL DEFAULT '',
  n_cont nvarchar(max) NULL,
  n_daodu nvarchar(max) NOT NULL DEFAULT '',
  n_smallpic nvarchar(500) NOT NULL DEFAULT '',
  n_biaozhi_type nvarchar(255) NOT NULL DEFAULT '',
  n_tags nvarchar(500) NOT NULL DEFAULT '',
  n_writetime datetime NULL DEFAULT getdate(),
  n_updatetime datetime NULL DEFAULT getdate(),
  n_cont_state int NOT NULL DEFAULT 0,
  n_tougao_state int NOT NULL DEFAULT 0,
  n_isrecyle int NOT NULL DEFAULT 0,
  n_is_htmled_update int NOT NULL DEFAULT 0,
  n_htmfile_name nvarchar(255) NOT NULL DEFAULT '',
  n_show_template nvarchar(255) NOT NULL DEFAULT '',
  n_hits int NOT NULL DEFAULT 0,
  n_day_hits int NOT NULL DEFAULT 0,
  n_month_hits int NOT NULL DEFAULT 0,
  n_ding_count int NOT NULL DEFAULT 0,
  n_cai_count int NOT NULL DEFAULT 0,
  n_user nvarchar(255) NOT NULL DEFAULT '',
  n_liulan_usergroup nvarchar(500) NOT NULL DEFAULT '',
  n_liulan_jifen int NOT NULL DEFAULT 0,
  n_liulan_kou_jifen int NOT NULL DEFAULT 0,
  get_from_url nvarchar(500) NOT NULL DEFAULT ''
);

-- the seeded system model's content table, in the form c_Model.make_table creates
CREATE TABLE jw_U_news (
  id int NOT NULL,
  info_id nvarchar(50) NULL,
  laiyuan nvarchar(max) NULL
);

CREATE TABLE jw_c_zhuanti (
  id int NOT NULL,
  zt_id nvarchar(50) NOT NULL,
  zt_name nvarchar(255) NULL,
  zt_urlpath nvarchar(255) NULL,
  zt_moban nvarchar(255) NULL,
  SiteID nvarchar(50) NULL,
  is_htmled int NOT NULL DEFAULT 0,
  isRecyle int NOT NULL DEFAULT 0
);

CREATE TABLE jw_c_freelabel (
  id int NOT NULL,
  zt_id nvarchar(50) NOT NULL,
  zt_name nvarchar(255) NULL,
  zt_shuoming nvarchar(max) NULL,
  zt_cont nvarchar(max) NULL,
  zt_cont2 nvarchar(max) NULL,
  zt_sql nvarchar(max) NULL,
  zt_sql2 nvarchar(max) NULL,
  zt_type int NOT NULL DEFAULT 1,
  SiteID nvarchar(50) NULL,
  isRecyle int NOT NULL DEFAULT 0
);

CREATE TABLE jw_c_syslabel (
  id int NOT NULL,
  zt_id nvarchar(50) NOT NULL,
  zt_name nvarchar(255) NULL,
  zt_shuoming nvarchar(max) NULL,
  zt_cont nvarchar(max) NULL,
  SiteID nvarchar(50) NULL,
  isRecyle int NOT NULL DEFAULT 0
);

CREATE TABLE jw_c_biaozi (
  id int NOT NULL,
  zt_id nvarchar(50) NOT NULL,
  zt_name nvarchar(255) NULL,
  zt_label nvarchar(255) NULL,
  SiteID nvarchar(50) NULL,
  issys int NOT NULL DEFAULT 0,
  isRecyle int NOT NULL DEFAULT 0
);

-- content models and their fields
CREATE TABLE jw_c_model_reg (
  id int NOT NULL,
  model_id nvarchar(200) NOT NULL,
  model_name nvarchar(200) NULL,
  model_folder nvarchar(200) NULL,
  model_is_list_cont_or_danPageSettings int NOT NULL DEFAULT 0,
  model_dbtable nvarchar(200) NULL,
  model_xiangmu_name nvarchar(200) NULL,
  model_danwei nvarchar(200) NULL,
  is_sys int NOT NULL DEFAULT 0,
  beizhu nvarchar(max) NULL,
  is_vipusermodel int NOT NULL DEFAULT 0,
  is_using int NOT NULL DEFAULT 1,
  is_lanmu_data_needed int NOT NULL DEFAULT 1
);

CREATE TABLE jw_c_model_ziduans_reg (
  id int NOT NULL,
  ziduan_id nvarchar(200) NOT NULL,
  model_id nvarchar(200) NULL,
  is_sys int NOT NULL DEFAULT 0,
  is_vipuser_list int NOT NULL DEFAULT 0,
  is_vipuser_add int NOT NULL DEFAULT 0,
  is_vipuser_edit int NOT NULL DEFAULT 0,
  is_ilist int NOT NULL DEFAULT 0,
  is_iadd int NOT NULL DEFAULT 0,
  is_iedit int NOT NULL DEFAULT 0,
  is_isearch int NOT NULL DEFAULT 0,
  ziduan_name nvarchar(200) NULL,
  ziduan_admin_ascx_id nvarchar(200) NULL,
  sys_ziduan_reged_name nvarchar(200) NULL,
  is_using int NOT NULL DEFAULT 1,
  ziduan_beizhu nvarchar(max) NULL,
  cixu int NOT NULL DEFAULT 0,
  db_zd_name nvarchar(200) NULL,
  is_caiji int NOT NULL DEFAULT 0,
  is_caiji_cant_null int NOT NULL DEFAULT 0,
  is_biaodan_add int NOT NULL DEFAULT 0
);

CREATE TABLE jw_c_model_ziduans_typeids (
  id int NOT NULL,
  typeid_id nvarchar(200) NULL,
  model_ziduan_reged_id nvarchar(200) NULL,
  ziduan_name nvarchar(200) NULL,
  ziduan_typeid nvarchar(200) NULL,
  model_id nvarchar(200) NULL,
  fmt_type nvarchar(200) NULL
);

CREATE TABLE jw_c_model_ziduans_settings (
  id int NOT NULL,
  set_id nvarchar(200) NULL,
  ziduan_reged_id nvarchar(200) NULL,
  ziduan_admin_ascx_settings_varName nvarchar(200) NULL,
  ascx_settings_value nvarchar(max) NULL
);

CREATE TABLE jw_c_admin_ascx_reg (
  id int NOT NULL,
  ascx_id nvarchar(200) NOT NULL,
  ascx_name nvarchar(200) NULL,
  ascx_beizhu nvarchar(max) NULL,
  ascx_path nvarchar(200) NULL,
  ascx_method_for_input_params_init nvarchar(200) NULL,
  ascx_method_for_save_ziduans nvarchar(200) NULL,
  is_can_use_for_ascx_settings int NOT NULL DEFAULT 0,
  is_sys int NOT NULL DEFAULT 0
);

CREATE TABLE jw_c_admin_ascx_settings_reg (
  id int NOT NULL,
  ascx_id nvarchar(200) NULL,
  ascx_settings_varName nvarchar(200) NULL,
  ascx_settings_shuomings nvarchar(max) NULL,
  ascx_settings_using_ascx_id nvarchar(200) NULL
);

CREATE TABLE jw_c_admin_ascx_ziduans_needed (
  id int NOT NULL,
  ascx_id nvarchar(200) NULL,
  ascx_ziduans_needed_ascx_varname nvarchar(200) NULL,
  needed_ziduan_shuoming nvarchar(max) NULL,
  needed_ziduan_data_formattype nvarchar(200) NULL
);

-- user-defined tables (ascx_classTable): classes, the fields of a class (DefineType = class id), their data
CREATE TABLE jw_ascx_class (
  id int NOT NULL,
  classid nvarchar(50) NOT NULL,
  class_name nvarchar(255) NULL,
  parentid nvarchar(50) NOT NULL DEFAULT '0',
  deepth int NOT NULL DEFAULT 0,
  beizhu nvarchar(max) NULL,
  SiteID nvarchar(50) NULL,
  OrderID int NOT NULL DEFAULT 0,
  isRecyle int NOT NULL DEFAULT 0
);

CREATE TABLE jw_DefineTable (
  DefID int NOT NULL,
  DefineType int NOT NULL DEFAULT 0,
  DefineCname nvarchar(200) NULL,
  DefineEname nvarchar(200) NULL,
  ColumnsType nvarchar(50) NULL,
  DefIsNull int NOT NULL DEFAULT 0,
  DefineColumns nvarchar(max) NULL,
  DefineExpr nvarchar(max) NULL,
  DefinedValue nvarchar(max) NULL,
  DtType int NOT NULL DEFAULT 0
);

CREATE TABLE jw_DefineData (
  Id int NOT NULL,
  DsNewsID nvarchar(50) NULL,
  DsEName nvarchar(200) NULL,
  DsNewsTable nvarchar(200) NULL,
  DsType int NOT NULL DEFAULT 0,
  DsContent nvarchar(max) NULL,
  DsApiID nvarchar(200) NULL,
  SiteID nvarchar(50) NULL
);

-- gathering (采集): projects, field rules, timer (one row, updated without WHERE)
CREATE TABLE jw_c_spider (
  id int NOT NULL,
  caiji_id nvarchar(50) NOT NULL,
  xm_name nvarchar(200) NULL,
  xm_classid_list nvarchar(max) NULL,
  xm_modelid nvarchar(200) NULL,
  WebEncode nvarchar(200) NULL,
  StartUrl nvarchar(max) NULL,
  ListArea nvarchar(max) NULL,
  PageUrl nvarchar(max) NULL,
  NextListUrl nvarchar(max) NULL,
  NextPageUrl nvarchar(max) NULL,
  Filter nvarchar(max) NULL,
  IsOK int NOT NULL DEFAULT 0,
  DownImg int NOT NULL DEFAULT 0,
  isDesc int NOT NULL DEFAULT 0,
  GatherNum int NOT NULL DEFAULT 0,
  Script_Iframe int NOT NULL DEFAULT 0,
  Script_Object int NOT NULL DEFAULT 0,
  Script_Script int NOT NULL DEFAULT 0,
  Script_Div int NOT NULL DEFAULT 0,
  Script_Table int NOT NULL DEFAULT 0,
  Script_Span int NOT NULL DEFAULT 0,
  Script_Img int NOT NULL DEFAULT 0,
  Script_Font int NOT NULL DEFAULT 0,
  Script_A int NOT NULL DEFAULT 0,
  Script_Html int NOT NULL DEFAULT 0,
  isAutoShenhe int NOT NULL DEFAULT 0,
  isweiyc int NOT NULL DEFAULT 0,
  last_caiji_time datetime NULL
);

CREATE TABLE jw_c_spider_ziduans_regex (
  id int NOT NULL,
  set_id nvarchar(50) NULL,
  spider_id nvarchar(50) NULL,
  ziduan_id nvarchar(50) NULL,
  ziduan_regex nvarchar(max) NULL
);

CREATE TABLE jw_c_spider_timer (
  id int NOT NULL,
  isopen_timer int NOT NULL DEFAULT 0,
  timer_mode int NOT NULL DEFAULT 1,
  timer_hour int NOT NULL DEFAULT 0,
  timer_perlong int NOT NULL DEFAULT 2,
  caiji_xiangmus nvarchar(max) NOT NULL DEFAULT '',
  lanmus_tohtml nvarchar(max) NOT NULL DEFAULT '',
  last_caiji_time datetime NULL,
  now_id nvarchar(50) NOT NULL DEFAULT '',
  now_ListUrl nvarchar(max) NOT NULL DEFAULT '',
  now_PageListNum nvarchar(50) NOT NULL DEFAULT '-2',
  msg nvarchar(max) NULL
);

-- admins, members and groups
CREATE TABLE jw_admingroup (
  id int NOT NULL,
  adminGroupid nvarchar(50) NOT NULL,
  GroupName nvarchar(200) NULL,
  CreatTime datetime NULL DEFAULT getdate(),
  t_auth_List nvarchar(max) NULL,
  zt_id nvarchar(50) NULL,
  zt_name nvarchar(200) NULL,
  zt_label nvarchar(200) NULL,
  SiteID nvarchar(50) NULL,
  issys int NOT NULL DEFAULT 0,
  isRecyle int NOT NULL DEFAULT 0
);

CREATE TABLE jw_User (
  id int NOT NULL,
  UserNumid nvarchar(50) NOT NULL,
  UserName nvarchar(200) NULL,
  UserPwd nvarchar(200) NULL,
  isAdmin int NOT NULL DEFAULT 0,
  UserGroupNumber nvarchar(50) NULL,
  vipUserGroupNumber nvarchar(50) NULL,
  isLock int NOT NULL DEFAULT 0,
  RegTime datetime NULL DEFAULT getdate(),
  OnlineTime int NOT NULL DEFAULT 0,
  OnlineTF int NOT NULL DEFAULT 0,
  LoginNumber int NOT NULL DEFAULT 0,
  ClassList nvarchar(max) NULL,
  SpecialList nvarchar(max) NULL
);

CREATE TABLE jw_User_userfields (
  id int NOT NULL,
  userid nvarchar(50) NULL
);

CREATE TABLE jw_Usergroup (
  id int NOT NULL,
  usergpid nvarchar(50) NOT NULL,
  usergp_name nvarchar(200) NULL,
  quanxian_hao int NOT NULL DEFAULT 0,
  issys int NOT NULL DEFAULT 0
);

CREATE TABLE jw_Usergroup_userfields (
  id int NOT NULL,
  usergpid nvarchar(50) NULL
);

-- visual programming (eprog_class)
CREATE TABLE jw_ep_pagesAscxCodelib (
  id int NOT NULL,
  t_id nvarchar(50) NOT NULL,
  page_type nvarchar(200) NULL,
  page_or_ascx_or_codelib_name nvarchar(200) NULL,
  is_temp_for_edit int NOT NULL DEFAULT 1,
  addtime datetime NULL,
  last_change_time datetime NULL,
  uid nvarchar(255) NULL,
  issys int NOT NULL DEFAULT 0,
  pathout nvarchar(255) NULL,
  labelout nvarchar(200) NULL,
  cs_filename nvarchar(255) NULL,
  editting_eprog_html nvarchar(max) NULL,
  editting_ui_html nvarchar(max) NULL
);

CREATE TABLE jw_ep_code_lines (
  id int NOT NULL,
  code_line_id nvarchar(200) NOT NULL,
  code_type nvarchar(200) NULL,
  code_struct_sub_mainid nvarchar(200) NULL,
  code_struct_sub_if_true_id nvarchar(200) NULL,
  code_struct_sub_if_false_id nvarchar(200) NULL,
  parent_page_id nvarchar(200) NULL,
  pre_code_line_id nvarchar(200) NULL,
  next_code_line_id nvarchar(200) NULL,
  p_sub nvarchar(200) NULL,
  p_sub_list nvarchar(max) NULL,
  p_line nvarchar(200) NULL,
  p_line_list nvarchar(max) NULL,
  cdeepth int NOT NULL DEFAULT 0,
  code_func nvarchar(200) NULL,
  code_func_params nvarchar(max) NULL
);

CREATE TABLE jw_ep_subs (
  id int NOT NULL,
  sub_id nvarchar(200) NOT NULL,
  sub_name nvarchar(200) NULL,
  parent_page_id nvarchar(200) NULL,
  sub_type nvarchar(max) NULL,
  parent_ul nvarchar(max) NULL,
  parent_codeline_id nvarchar(200) NULL,
  parent_codeline_list nvarchar(max) NULL,
  parent_ul_id nvarchar(200) NULL,
  deepth int NOT NULL DEFAULT 0
);

-- only ever emptied (eprog_class.cls_tmp_rnd_id); its columns are not named in the code
CREATE TABLE jw_ep_tmp_rnd_id (
  id int NOT NULL,
  rnd_id nvarchar(50) NULL
);

-- web parts personalisation store (insert names no id)
CREATE TABLE jw_webparts (
  id int IDENTITY(1,1) PRIMARY KEY,
  webparts_id nvarchar(50) NULL,
  path_var nvarchar(255) NULL,
  webparts_data image NULL
);

-- search keywords (do_searcher)
CREATE TABLE jw_skeyword (
  id int NOT NULL,
  keyword nvarchar(255) NOT NULL,
  ClickNumber int NOT NULL DEFAULT 0
);

-- ALTALIX jobs: per-site settings (insert names no id) and global settings (no prefix in cj_data)
CREATE TABLE jw_zz_webs_settings (
  id int IDENTITY(1,1) PRIMARY KEY,
  webid nvarchar(50) NULL,
  set_type nvarchar(200) NULL,
  set_value nvarchar(max) NULL,
  setid nvarchar(50) NULL
);

CREATE TABLE zz_settings (
  set_type nvarchar(200) NOT NULL,
  set_value nvarchar(max) NULL
);

-- ---------------------------------------------------------------- seed rows

INSERT INTO jw_c_config (id, datatype, setdata, is_custom) VALUES (1, '{JW_syssets_webdir}', '/', 0);
INSERT INTO jw_c_config (id, datatype, setdata, is_custom) VALUES (2, '{JW_syssets_ismakehtmlafter}', '1', 0);
INSERT INTO jw_c_config (id, datatype, setdata, is_custom, custom_set_shuoming) VALUES (3, '{JW_syssets_sitename}', N'示例站点', 1, N'站点名称');

INSERT INTO jw_c_spider_timer (id, isopen_timer, timer_mode, timer_hour, timer_perlong, caiji_xiangmus, lanmus_tohtml, last_caiji_time, now_id, now_ListUrl, now_PageListNum, msg)
  VALUES (1, 0, 1, 0, 2, '', 'cls_news', NULL, '', '', '-2', '');

INSERT INTO zz_settings (set_type, set_value) VALUES ('feifaci', '');
-- the search engine the tick jobs ask through post_scripts_Lib/sys_get_xiangguan ($1 keyword, $2 result offset) for
-- the top classes whose zz_isopen_caiji is 1; for a try, a server on 127.0.0.1:18090 (tests point the rows at their
-- own): related words are the texts of links matching xiangguan_url_regex; articles are the links matching
-- artc_oked_url_regex and not artc_fei_url_regex
INSERT INTO zz_settings (set_type, set_value) VALUES ('ser_org_url', 'http://127.0.0.1:18090/s');
INSERT INTO zz_settings (set_type, set_value) VALUES ('xiangguan_ser_url', 'http://127.0.0.1:18090/s?wd=$1');
INSERT INTO zz_settings (set_type, set_value) VALUES ('xiangguan_url_regex', '/s\?wd=');
INSERT INTO zz_settings (set_type, set_value) VALUES ('xiangguan_fei_text_regex', '^$');
INSERT INTO zz_settings (set_type, set_value) VALUES ('artc_ser_url', 'http://127.0.0.1:18090/s?wd=$1&pn=$2');
INSERT INTO zz_settings (set_type, set_value) VALUES ('artc_per_page_pn_add', '10');
INSERT INTO zz_settings (set_type, set_value) VALUES ('artc_oked_url_regex', '\.html$');
INSERT INTO zz_settings (set_type, set_value) VALUES ('artc_fei_url_regex', '/s\?');
INSERT INTO zz_settings (set_type, set_value) VALUES ('artc_post_encode', 'utf-8');

-- admin group holding every module code of admin/managetop.aspx.cs, and the admin in it
INSERT INTO jw_admingroup (id, adminGroupid, GroupName, CreatTime, t_auth_List, issys, isRecyle)
  VALUES (1, 'ag_root', N'超级管理员', '2024-01-01 00:00:00', 'lm000p,md000p,tpl000p,htm000p,admins000p,sets000p,eprog000p,caiji000p', 1, 0);
INSERT INTO jw_User (id, UserNumid, UserName, UserPwd, isAdmin, UserGroupNumber, isLock, RegTime, OnlineTime, OnlineTF, LoginNumber, ClassList, SpecialList)
  VALUES (1, 'u_admin', 'admin', '7fef6171469e80d32c0559f88b377245', 1, 'ag_root', 0, '2024-01-01 00:00:00', 0, 0, 0, 'cls_news|1|1|1,cls_tech|1|1|1', '');
-- the guest group (quanxian_hao 0) gathered items are opened to
INSERT INTO jw_Usergroup (id, usergpid, usergp_name, quanxian_hao, issys) VALUES (1, 'xm_dxeb2mia0q', N'游客', 0, 1);

-- one root site, a static class and its dynamic child class
INSERT INTO jw_c_sites (id, site_id, site_name, site_folder, site_indexpage_template, indexpage_htmlex, parentid, deepth, isroot, is_htmled, isRecyle, webadminurl)
  VALUES (1, 'site_root', N'示例站点', '', 'Templates/default/index.html', '.html', '0', 0, 1, 1, 0, 'http://127.0.0.1:18080/');
INSERT INTO jw_c_class (id, classid, class_name, SiteID, ParentID, deepth, OrderID, beizhu, isRecyle, is_show_in_main_menu, is_sysclass_or_link_or_danPage, is_htmled, class_folder, class_htmlfileex, classpage_template, cont_template_sets, model_typeid_list, meta_keywords, meta_descript, zz_last_get_time)
  VALUES (1, 'cls_news', N'新闻', 'site_root', '0', 0, 1, '', 0, 1, 'lanmu', 1, 'news/', 'view_{$id}.html', 'Templates/default/list.html', 'xm_hk3yccrglx_|_Templates/default/view.html', 'xm_hk3yccrglx', N'新闻', N'新闻栏目', '2024-01-01 00:00:00');
INSERT INTO jw_c_class (id, classid, class_name, SiteID, ParentID, deepth, OrderID, beizhu, isRecyle, is_show_in_main_menu, is_sysclass_or_link_or_danPage, is_htmled, class_folder, class_htmlfileex, classpage_template, cont_template_sets, model_typeid_list, meta_keywords, meta_descript, zz_last_get_time)
  VALUES (2, 'cls_tech', N'科技', 'site_root', 'cls_news', 1, 2, '', 0, 0, 'lanmu', 0, '', 'view_{$id}.html', 'Templates/default/list.html', 'xm_hk3yccrglx_|_Templates/default/view.html', 'xm_hk3yccrglx', N'科技', N'科技栏目', '2024-01-01 00:00:00');

-- the system article model (the id save_artc falls back to) with its title and body fields
INSERT INTO jw_c_model_reg (id, model_id, model_name, model_folder, model_is_list_cont_or_danPageSettings, model_dbtable, model_xiangmu_name, model_danwei, is_sys, beizhu, is_vipusermodel, is_using, is_lanmu_data_needed)
  VALUES (1, 'xm_hk3yccrglx', N'文章', 'news', 0, 'jw_U_news', N'文章', N'篇', 1, '', 0, 1, 1);
INSERT INTO jw_c_model_ziduans_reg (id, ziduan_id, model_id, is_sys, is_vipuser_list, is_vipuser_add, is_vipuser_edit, is_ilist, is_iadd, is_iedit, is_isearch, ziduan_name, ziduan_admin_ascx_id, sys_ziduan_reged_name, is_using, ziduan_beizhu, cixu, db_zd_name, is_caiji, is_caiji_cant_null, is_biaodan_add)
  VALUES (1, 'zd_n_title', 'xm_hk3yccrglx', 1, 1, 1, 1, 1, 1, 1, 1, N'标题', '', 'n_title', 1, '', 1, 'n_title', 1, 1, 1);
INSERT INTO jw_c_model_ziduans_reg (id, ziduan_id, model_id, is_sys, is_vipuser_list, is_vipuser_add, is_vipuser_edit, is_ilist, is_iadd, is_iedit, is_isearch, ziduan_name, ziduan_admin_ascx_id, sys_ziduan_reged_name, is_using, ziduan_beizhu, cixu, db_zd_name, is_caiji, is_caiji_cant_null, is_biaodan_add)
  VALUES (2, 'zd_n_cont', 'xm_hk3yccrglx', 1, 0, 1, 1, 0, 1, 1, 0, N'内容', '', 'n_cont', 1, '', 2, 'n_cont', 1, 1, 1);
INSERT INTO jw_c_model_ziduans_reg (id, ziduan_id, model_id, is_sys, is_vipuser_list, is_vipuser_add, is_vipuser_edit, is_ilist, is_iadd, is_iedit, is_isearch, ziduan_name, ziduan_admin_ascx_id, sys_ziduan_reged_name, is_using, ziduan_beizhu, cixu, db_zd_name, is_caiji, is_caiji_cant_null, is_biaodan_add)
  VALUES (3, 'zd_laiyuan', 'xm_hk3yccrglx', 0, 0, 1, 1, 0, 1, 1, 0, N'来源', '', 'ext_field', 1, '', 3, 'laiyuan', 1, 0, 1);

-- a gather project for a try: StartUrl is a list page (next list page linked by class "next") whose links
-- open item pages (title in h1, body in div.body, source in span.src); admin/spider/DeleteGatherKW.aspx?id=cj_demo runs it
INSERT INTO jw_c_spider (id, caiji_id, xm_name, xm_classid_list, xm_modelid, WebEncode, StartUrl, ListArea, PageUrl, NextListUrl, NextPageUrl, Filter, IsOK, DownImg, isDesc, GatherNum, Script_Script, isAutoShenhe, isweiyc)
  VALUES (1, 'cj_demo', N'示例采集', 'cls_news', 'xm_hk3yccrglx', '2', 'http://127.0.0.1:8081/news/list.html', '<ul class="list">\[yiwangrepcont]</ul>', '<a href="\[yiwangrepcont]"',
  '<a class="next" href="\[yiwangrepcont]"', '<a class="pnext" href="\[yiwangrepcont]"', '<p class="ad">[^<]*</p>', 1, 0, 1, 0, 1, 1, 0);
INSERT INTO jw_c_spider_ziduans_regex (id, set_id, spider_id, ziduan_id, ziduan_regex) VALUES (1, 'sr_demo1', 'cj_demo', 'zd_n_title', '<h1>\[yiwangrepcont]</h1>');
INSERT INTO jw_c_spider_ziduans_regex (id, set_id, spider_id, ziduan_id, ziduan_regex) VALUES (2, 'sr_demo2', 'cj_demo', 'zd_n_cont', '<div class="body">\[yiwangrepcont]</div>');
INSERT INTO jw_c_spider_ziduans_regex (id, set_id, spider_id, ziduan_id, ziduan_regex) VALUES (3, 'sr_demo3', 'cj_demo', 'zd_laiyuan', '<span class="src">\[yiwangrepcont]</span>');

-- the single-line text field control (admin/model/ascx/textbox.ascx), needing one column
INSERT INTO jw_c_admin_ascx_reg (id, ascx_id, ascx_name, ascx_beizhu, ascx_path, ascx_method_for_input_params_init, ascx_method_for_save_ziduans, is_can_use_for_ascx_settings, is_sys)
  VALUES (1, 'ascx_textbox', N'单行文本', '', 'admin/model/ascx/textbox.ascx', 'init_data', 'save_data', 1, 1);
INSERT INTO jw_c_admin_ascx_ziduans_needed (id, ascx_id, ascx_ziduans_needed_ascx_varname, needed_ziduan_shuoming, needed_ziduan_data_formattype)
  VALUES (1, 'ascx_textbox', 'txt', N'文本', 'nvarchar(255)');

-- items
INSERT INTO jw_c_cont (id, n_cont_id, n_model_typeid, n_cont_id_in_model, n_classid_list, n_title, n_cont, n_daodu, n_tags, n_writetime, n_updatetime, n_cont_state, n_tougao_state, n_isrecyle, n_is_htmled_update, n_hits, n_user, n_liulan_usergroup)
  VALUES (1, 'c_0001', 'xm_hk3yccrglx', 'c_0001', 'cls_news', N'示例新闻一', N'<p>这是第一条示例新闻的正文。</p>', N'第一条示例新闻', N'新闻', '2024-01-01 09:00:00', '2024-01-01 09:00:00', 1, 1, 0, 0, 5, 'admin', 'xm_dxeb2mia0q');
INSERT INTO jw_c_cont (id, n_cont_id, n_model_typeid, n_cont_id_in_model, n_classid_list, n_title, n_cont, n_daodu, n_tags, n_writetime, n_updatetime, n_cont_state, n_tougao_state, n_isrecyle, n_is_htmled_update, n_hits, n_user, n_liulan_usergroup)
  VALUES (2, 'c_0002', 'xm_hk3yccrglx', 'c_0002', 'cls_news', N'示例新闻二', N'<p>这是第二条示例新闻的正文。</p>', '', N'新闻', '2024-01-02 09:00:00', '2024-01-02 09:00:00', 1, 1, 0, 0, 2, 'admin', 'xm_dxeb2mia0q');
INSERT INTO jw_c_cont (id, n_cont_id, n_model_typeid, n_cont_id_in_model, n_classid_list, n_title, n_cont, n_daodu, n_tags, n_writetime, n_updatetime, n_cont_state, n_tougao_state, n_isrecyle, n_is_htmled_update, n_hits, n_user, n_liulan_usergroup)
  VALUES (3, 'c_0003', 'xm_hk3yccrglx', 'c_0003', 'cls_tech', N'科技动态', N'<p>科技栏目的一条示例内容。</p>', '', N'科技', '2024-01-03 09:00:00', '2024-01-03 09:00:00', 1, 1, 0, 0, 9, 'admin', 'xm_dxeb2mia0q');
INSERT INTO jw_U_news (id, info_id) VALUES (1, 'c_0001');
INSERT INTO jw_U_news (id, info_id) VALUES (2, 'c_0002');
INSERT INTO jw_U_news (id, info_id) VALUES (3, 'c_0003');

-- items for the search page (search.aspx); older than the items above, in the dynamic class
INSERT INTO jw_c_cont (id, n_cont_id, n_model_typeid, n_cont_id_in_model, n_classid_list, n_title, n_cont, n_writetime, n_updatetime, n_cont_state, n_tougao_state, n_user, n_liulan_usergroup) VALUES
  (61, 'c_0061', 'xm_hk3yccrglx', 'c_0061', 'cls_tech', N'春季旅游攻略：赏花去哪里', N'三月到五月是赏花的好时节，本文整理了各地花期与交通。', '2023-03-01 09:00:00', '2023-03-01 09:00:00', 1, 1, 'admin', 'xm_dxeb2mia0q'),
  (62, 'c_0062', 'xm_hk3yccrglx', 'c_0062', 'cls_tech', N'《春季旅游攻略》出版发行', N'这本小册子收录了全国一百个春游目的地。', '2023-03-02 09:00:00', '2023-03-02 09:00:00', 1, 1, 'admin', 'xm_dxeb2mia0q'),
  (63, 'c_0063', 'xm_hk3yccrglx', 'c_0063', 'cls_tech', N'江南春季旅游攻略', N'乌镇、西塘、周庄，水乡古镇一次看遍。', '2023-03-03 09:00:00', '2023-03-03 09:00:00', 1, 1, 'admin', 'xm_dxeb2mia0q'),
  (64, 'c_0064', 'xm_hk3yccrglx', 'c_0064', 'cls_tech', N'桂林的春季旅游攻略', N'漓江竹筏与阳朔骑行路线推荐。', '2023-03-04 09:00:00', '2023-03-04 09:00:00', 1, 1, 'admin', 'xm_dxeb2mia0q'),
  (65, 'c_0065', 'xm_hk3yccrglx', 'c_0065', 'cls_tech', N'云南大理春季旅游攻略', N'洱海环湖骑行，苍山徒步。', '2023-03-05 09:00:00', '2023-03-05 09:00:00', 1, 1, 'admin', 'xm_dxeb2mia0q'),
  (66, 'c_0066', 'xm_hk3yccrglx', 'c_0066', 'cls_tech', N'北京周边游春季旅游攻略', N'长城、古北水镇两日游行程。', '2023-03-06 09:00:00', '2023-03-06 09:00:00', 1, 1, 'admin', 'xm_dxeb2mia0q'),
  (67, 'c_0067', 'xm_hk3yccrglx', 'c_0067', 'cls_tech', N'带孩子出行的春季旅游攻略', N'亲子出行要注意的几件事。', '2023-03-07 09:00:00', '2023-03-07 09:00:00', 1, 1, 'admin', 'xm_dxeb2mia0q'),
  (68, 'c_0068', 'xm_hk3yccrglx', 'c_0068', 'cls_tech', N'自驾爱好者必看春季旅游攻略', N'川西自驾线路与加油站分布。', '2023-03-08 09:00:00', '2023-03-08 09:00:00', 1, 1, 'admin', 'xm_dxeb2mia0q'),
  (69, 'c_0069', 'xm_hk3yccrglx', 'c_0069', 'cls_tech', N'二〇二四年最新版春季旅游攻略', N'热门景区预约方式汇总。', '2023-03-09 09:00:00', '2023-03-09 09:00:00', 1, 1, 'admin', 'xm_dxeb2mia0q'),
  (70, 'c_0070', 'xm_hk3yccrglx', 'c_0070', 'cls_tech', N'一家三口出游必备的春季旅游攻略', N'行李清单与预算规划。', '2023-03-10 09:00:00', '2023-03-10 09:00:00', 1, 1, 'admin', 'xm_dxeb2mia0q'),
  (71, 'c_0071', 'xm_hk3yccrglx', 'c_0071', 'cls_tech', N'写给第一次出国游客的春季旅游攻略', N'签证、换汇与保险办理。', '2023-03-11 09:00:00', '2023-03-11 09:00:00', 1, 1, 'admin', 'xm_dxeb2mia0q'),
  (72, 'c_0072', 'xm_hk3yccrglx', 'c_0072', 'cls_tech', N'三月赏樱指南', N'这是一份春季赏樱的旅游攻略，武汉大学与鼋头渚樱花最盛。', '2023-03-12 09:00:00', '2023-03-12 09:00:00', 1, 1, 'admin', 'xm_dxeb2mia0q'),
  (73, 'c_0073', 'xm_hk3yccrglx', 'c_0073', 'cls_tech', N'踏青好去处', N'天气转暖，春季出门踏青，不妨先看看这篇旅游攻略。', '2023-03-13 09:00:00', '2023-03-13 09:00:00', 1, 1, 'admin', 'xm_dxeb2mia0q'),
  (74, 'c_0074', 'xm_hk3yccrglx', 'c_0074', 'cls_tech', N'清明假期出行提示', N'清明前后是春季旅游高峰，出发前请先查好攻略。', '2023-03-14 09:00:00', '2023-03-14 09:00:00', 1, 1, 'admin', 'xm_dxeb2mia0q'),
  (75, 'c_0075', 'xm_hk3yccrglx', 'c_0075', 'cls_tech', N'春季养生小常识', N'春季气候多变，早晚注意保暖。', '2023-03-15 09:00:00', '2023-03-15 09:00:00', 1, 1, 'admin', 'xm_dxeb2mia0q'),
  (76, 'c_0076', 'xm_hk3yccrglx', 'c_0076', 'cls_tech', N'夏季旅游攻略：海边避暑', N'青岛、厦门、北海的海滨浴场推荐。', '2023-03-16 09:00:00', '2023-03-16 09:00:00', 1, 1, 'admin', 'xm_dxeb2mia0q');
INSERT INTO jw_U_news (id, info_id) VALUES (61, 'c_0061'), (62, 'c_0062'), (63, 'c_0063'), (64, 'c_0064'), (65, 'c_0065'), (66, 'c_0066'), (67, 'c_0067'), (68, 'c_0068'), (69, 'c_0069'), (70, 'c_0070'), (71, 'c_0071'), (72, 'c_0072'), (73, 'c_0073'), (74, 'c_0074'), (75, 'c_0075'), (76, 'c_0076');

-- free labels: the newest items (home page), a class's items one a page (class page), the item itself (item page)
INSERT INTO jw_c_freelabel (id, zt_id, zt_name, zt_shuoming, zt_cont, zt_cont2, zt_sql, zt_sql2, zt_type, SiteID, isRecyle)
  VALUES (1, 'fl_news', '{JW_Free_news}', N'最新内容列表',
  '<ul>[JW:Loop,JW:Number=10,JW:isDiv=true]<li><a href="jwfun_get_newsurl({#JW:ziduan=n_cont_id};{#JW:ziduan=n_classid_list})">{#JW:ziduan=n_title}</a></li>[/JW:Loop]</ul>',
  '', 'select * from jw_c_cont where n_isrecyle=0 and n_cont_state=1 order by n_writetime desc, id desc', '', 1, 'site_root', 0);
INSERT INTO jw_c_freelabel (id, zt_id, zt_name, zt_shuoming, zt_cont, zt_cont2, zt_sql, zt_sql2, zt_type, SiteID, isRecyle)
  VALUES (2, 'fl_classlist', '{JW_Free_classlist}', N'栏目内容列表(分页)',
  '<ul>[JW:Loop,JW:Number=1,JW:isDiv=true,JW:UsePage=true]<li><a href="jwfun_get_newsurl({#JW:ziduan=n_cont_id};{#JW:ziduan=n_classid_list})">{#JW:ziduan=n_title}</a></li>[/JW:Loop]</ul>',
  '', 'select * from jw_c_cont where n_isrecyle=0 and n_classid_list like ''%{#classid}%'' order by id desc', '', 1, 'site_root', 0);
INSERT INTO jw_c_freelabel (id, zt_id, zt_name, zt_shuoming, zt_cont, zt_cont2, zt_sql, zt_sql2, zt_type, SiteID, isRecyle)
  VALUES (3, 'fl_view', '{JW_Free_view}', N'内容页正文',
  '[JW:Loop,JW:Number=1,JW:isDiv=none]<h1>{#JW:ziduan=n_title}</h1>{#JW:ziduan=n_cont}<p>jwfun_get_classname({#JW:ziduan=n_classid_list})</p>[/JW:Loop]',
  '', 'select * from jw_c_cont where n_cont_id=''{#viewid}''', '', 1, 'site_root', 0);

INSERT INTO jw_skeyword (id, keyword, ClickNumber) VALUES (1, N'新闻', 3);
INSERT INTO jw_skeyword (id, keyword, ClickNumber) VALUES (2, N'科技', 1);

-- a topic (one active topic must always remain), a system document attribute, a custom label
INSERT INTO jw_c_zhuanti (id, zt_id, zt_name, zt_urlpath, zt_moban, SiteID, is_htmled, isRecyle)
  VALUES (1, 'zt_default', N'默认专题', 'zt/default/', 'Templates/default/list.html', 'site_root', 0, 0);
INSERT INTO jw_c_biaozi (id, zt_id, zt_name, zt_label, SiteID, issys, isRecyle) VALUES (1, 'bz_top', N'头条', 'top', 'site_root', 1, 0);
INSERT INTO jw_c_syslabel (id, zt_id, zt_name, zt_shuoming, zt_cont, SiteID, isRecyle)
  VALUES (1, 'sl_copyright', '{JW_copyright}', N'版权信息', N'<p>版权所有</p>', 'site_root', 0);
