using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactoryCont;
using WELVOZA.lib.dalFactoryDb;
using WELVOZA.lib.model;
using Xunit;
using eprog_class = WELVOZA.lib.dalFactoryData.eprog_class;
using Pagination = WELVOZA.lib.dalFactoryCont.Pagination;

namespace Tests
{
    [Collection("site")]
    public class ModelTests
    {
        // Web.Request's context, on a worker request that maps paths (Page.LoadControl needs it)
        static void Req(string query = "", string admin = "admin")
        {
            Web.Request(query, admin);
            HttpContext c = new HttpContext(new SimpleWorkerRequest("x.aspx", query, new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(c, SessionStateUtility.GetHttpSessionStateFromContext(HttpContext.Current));
            HttpContext.Current = c;
        }

        static string U() { return Guid.NewGuid().ToString("N").Substring(0, 8); }

        static string Cell(string sql)
        {
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql);
            return dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : null;
        }

        static string Err(string obj, string err) { return (obj == null ? "" : sys_vars.strsv["obj", obj]) + sys_vars.strsv["errs", err]; }

        // the admin content page: a field control setc_<field id> per field, holding its text
        static Page Form(params string[] fieldsAndTexts)
        {
            Page pg = new Page();
            pg.AppRelativeVirtualPath = "~/admin/model/Gcontent_edit.aspx";
            sys_vars.dir_set = "../../";
            for (int i = 0; i < fieldsAndTexts.Length; i += 2)
            {
                Control c = pg.LoadControl("~/admin/model/ascx/textbox.ascx");
                c.ID = "setc_" + fieldsAndTexts[i];
                ((TextBox)c.FindControl("txt")).Text = fieldsAndTexts[i + 1];
                pg.Controls.Add(c);
            }
            return pg;
        }

        static string Model(c_model m, string u)
        {
            Assert.Equal("ok", m.add("模型" + u, "m" + u, "t" + u, "文章", "篇", "", "0"));
            return Cell("select model_id from jw_c_model_reg where model_name='模型" + u + "'");
        }

        // a field shown by the text control; admins fill it when iadd is 1
        static string Field(c_model m, string mid, string alias, string db, string bind, string iadd, string expect = "ok")
        {
            Assert.Equal(expect, m.add_ziduan(mid, alias, db, "0", "0", "0", "1", iadd, iadd, "0", "1", bind, "ascx_textbox", "", new Page()));
            return Cell("select ziduan_id from jw_c_model_ziduans_reg where model_id='" + mid + "' and ziduan_name='" + alias + "'");
        }

        [Fact]
        public void Model_fields_content() { Site.Run(typeof(ModelTests), nameof(Model_fields_content_in_site)); }
        public static void Model_fields_content_in_site()
        {
            Req();
            c_model m = new c_model();
            string u = U(), tb = "jw_U_t" + u, mid = Model(m, u);
            Assert.Equal(tb, m.get_model_table(mid));
            Assert.True(rcomm.IsExist_table(tb));

            string author = Field(m, mid, "作者", "zuozhe", "ext_field", "1");
            string cls = Field(m, mid, "栏目", "lanmu", "n_classid_list", "1");
            Field(m, mid, "备注", "memo", "ext_field", "0");
            Assert.True(rcomm.IsExist_ziduan(tb, "zuozhe") && rcomm.IsExist_ziduan(tb, "memo"));
            Assert.False(rcomm.IsExist_ziduan(tb, "lanmu"));
            // renaming the column drops it and adds the new one
            Assert.Equal("ok", m.update_ziduan(mid, author, "作者", "author", "0", "0", "0", "1", "1", "1", "0", "1", "ext_field", "ascx_textbox", "", new Page()));
            Assert.False(rcomm.IsExist_ziduan(tb, "zuozhe"));
            Assert.True(rcomm.IsExist_ziduan(tb, "author"));

            // the admin fills author and class; the memo control is loaded and saved by c_Model itself
            Assert.Equal("ok", m.add_content(mid, tb, Form(author, "张三", cls, "cls_news"), 1, 1));
            string info = Cell("select n_cont_id from jw_c_cont where n_model_typeid='" + mid + "'");
            Assert.Equal("cls_news", Cell("select n_classid_list from jw_c_cont where n_cont_id='" + info + "'"));
            Assert.Equal("张三", Cell("select author from " + tb + " where info_id='" + info + "'"));
            Assert.Equal("1", Cell("select count(*) from " + tb + " where memo='' and info_id='" + info + "'"));

            // listed paged, newest first
            Assert.Equal("ok", m.add_content(mid, tb, Form(author, "李四", cls, "cls_tech"), 1, 1));
            Func<int, int, DataTable> list = (page, recycled) =>
            {
                int rc, pc;
                DataTable dt = Pagination.GetPage("c_content.aspx", page, 1, out rc, out pc, new DbParameter[] { welvozaDbParameter.make("@tb_ext", tb), welvozaDbParameter.make("@model_id", mid) }, "", recycled);
                Assert.Equal(rc, pc);
                return dt;
            };
            Assert.Equal("李四", list(1, 0).Rows[0]["author"]);
            Assert.Equal(info, list(2, 0).Rows[0]["n_cont_id"]);
            Assert.Equal(0, list(3, 0).Rows.Count);

            Assert.Equal("ok", m.update_content(mid, tb, Form(author, "王五", cls, "cls_news"), info, 1, 1));
            Assert.Equal("王五", m.get_a_ziduan_value(author, info, ""));
            // a field whose column is renamed, or takes another control's format, keeps its stored values
            Assert.Equal("ok", m.update_ziduan(mid, author, "作者", "author2", "0", "0", "0", "1", "1", "1", "0", "1", "ext_field", "ascx_textbox", "", new Page()));
            Assert.Equal("王五", m.get_a_ziduan_value(author, info, ""));
            Req("params_len_n=1&zdcn1=txt&fmtn1=ntext&params_len_c=1&cc1=size&scc1=x");
            Assert.Equal("ok", m.addascx("控件" + u, "admin/model/ascx/textbox.ascx", "", "", "0", "", "n", "c"));
            string ascx = Cell("select ascx_id from jw_c_admin_ascx_reg where ascx_name='控件" + u + "'");
            Assert.Equal("ok", m.update_ziduan(mid, author, "作者", "author2", "0", "0", "0", "1", "1", "1", "0", "1", "ext_field", ascx, "", new Page()));
            Assert.Equal("王五", m.get_a_ziduan_value(author, info, ""));
            Assert.Equal("ntext", Cell("select fmt_type from jw_c_model_ziduans_typeids where model_ziduan_reged_id='" + author + "'"));

            // a field control missing from the form sends its value as setvar_<field>; the other fields still save
            Req("setvar_" + cls + "=cls_news");
            Assert.Equal("ok", m.update_content(mid, tb, Form(author, "赵六"), info, 1, 1));
            Assert.Equal("赵六", m.get_a_ziduan_value(author, info, ""));
            // a request between its class check and its control's save leaves another request's saves alone
            Thread other = new Thread(() => WELVOZA.lib.dalFactoryData.c_Model.is_ziduan_save_in_read_method = 1);
            other.Start();
            other.Join();
            Assert.Equal("ok", m.update_content(mid, tb, Form(author, "钱七", cls, "cls_news"), info, 0, 1));
            Assert.Equal("钱七", m.get_a_ziduan_value(author, info, ""));
            Assert.Equal(1, m.del_content_recl(info));
            Assert.Equal(info, list(1, 1).Rows[0]["n_cont_id"]);
            Assert.Equal(1, m.reok_content_recl(info));
            Assert.Equal(0, list(1, 1).Rows.Count);
            Assert.Equal("ok", m.del_content(info, tb));
            Assert.Null(Cell("select id from jw_c_cont where n_cont_id='" + info + "'"));
            Assert.Null(Cell("select id from " + tb + " where info_id='" + info + "'"));

            Assert.Equal("ok", m.del_finnaly(mid));
            Assert.Equal("ok", m.acdel_finnaly(ascx));
            Assert.False(rcomm.IsExist_table(tb));
            Assert.Null(Cell("select id from jw_c_model_ziduans_reg where model_id='" + mid + "'"));
            Assert.Null(Cell("select id from jw_c_cont where n_model_typeid='" + mid + "'"));
        }

        [Fact]
        public void Every_admin_list_page() { Site.Run(typeof(ModelTests), nameof(Every_admin_list_page_in_site)); }
        public static void Every_admin_list_page_in_site()
        {
            Req();
            new c_model();
            string[] ps = { "@tb_ext", "jw_U_news", "@model_id", "xm_hk3yccrglx", "@siteid", "site_root", "@data", "新", "@usera", "admin", "@u", "admin" };
            DbParameter[] parms = new DbParameter[ps.Length / 2];
            for (int i = 0; i < parms.Length; i++) parms[i] = welvozaDbParameter.make(ps[2 * i], ps[2 * i + 1]);
            foreach (FieldInfo f in typeof(WELVOZA.lib.dalFactoryData.Pagination).GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                int rc, pc;
                DataTable dt = Pagination.GetPage(f.Name + ".aspx", 2, 1, out rc, out pc, parms, "", 0);
                Assert.Equal(rc > 1 ? 1 : 0, dt.Rows.Count);
            }
            int n, m;
            Assert.Equal(10, Pagination.GetPage("c_content", 1, 10, out n, out m, parms, "k", 0).Rows.Count);
            Assert.Equal((n + 9) / 10, m);
            Exception e = Assert.ThrowsAny<Exception>(() => Pagination.GetPage("c_none.aspx", 1, 10, out n, out m, parms, "", 0));
            Assert.Equal("用于分页的SQL语句无效:没有找到SQL", e.Message);
        }

        [Fact]
        public void Model_and_field_rules() { Site.Run(typeof(ModelTests), nameof(Model_and_field_rules_in_site)); }
        public static void Model_and_field_rules_in_site()
        {
            Req();
            c_model m = new c_model();
            string u = U(), mid = Model(m, u);
            Assert.Equal(Err("model", "none_err"), m.add(" ", "m", "t", "a", "b", "", "0"));
            Assert.Equal(Err("model", "name_cunzai"), m.add("文章", "m", "t" + U(), "a", "b", "", "0"));
            Assert.Equal(Err("data_table", "cunzai"), m.add("模型" + U(), "m", "news", "a", "b", "", "0"));
            // system model, field and control
            Assert.Equal(Err(null, "sysmodelnodel"), m.del_finnaly("xm_hk3yccrglx"));
            Assert.Equal(Err(null, "sys_ziduan_nodel"), m.ziduandel_finnaly("zd_n_title"));
            Assert.Equal(Err(null, "sys_ascx_nodel"), m.acdel_finnaly("ascx_textbox"));
            Assert.Equal("文章", m.get_modelname("xm_hk3yccrglx"));
            Assert.Equal(1, m.get_model_ziduans_info("zd_n_title").Rows.Count);

            Field(m, mid, "作者", "zuozhe", "ext_field", "1");
            Field(m, mid, "栏目", "lanmu", "n_classid_list", "1");
            Field(m, mid, "标题", "n_title", "ext_field", "1", Err(null, "syszd_re"));
            Field(m, mid, " ", "x", "ext_field", "1", Err("ziduan_bieming", "none_err"));
            Field(m, mid, "作者", "x", "ext_field", "1", Err("ziduan_bieming", "name_cunzai"));
            Field(m, mid, "栏目2", "lanmu2", "n_classid_list", "1", Err(null, "bangding_re"));
            string other = Field(m, mid, "作者2", "zuozhe", "ext_field", "1", Err("ziduan", "name_cunzai"));
            Assert.Null(other);

            // switched off, a field leaves the field list and a model the model list
            string f = Cell("select ziduan_id from jw_c_model_ziduans_reg where model_id='" + mid + "' and ziduan_name='作者'");
            Assert.Equal("ok", m.qiyong_or_jin(f));
            Assert.Equal(1, m.get_model_ziduans_list_by_model_id(mid).Rows.Count);
            Assert.Equal("ok", m.qiyong_or_jin_model(mid));
            Assert.Empty(m.get_models_list().Select("model_id='" + mid + "'"));
            Assert.Equal("ok", m.qiyong_or_jin_model(mid));
            Assert.Single(m.get_models_list().Select("model_id='" + mid + "'"));

            // field controls: registered from the request's rows, path checked
            string q = "params_len_n=1&zdcn1=txt&fmtn1=ntext&params_len_c=1&cc1=size&scc1=x";
            Req(q);
            Assert.Equal(Err(null, "onlyuse_rootpath"), m.addascx("控件" + u, "/admin/model/ascx/textbox.ascx", "", "", "0", "", "n", "c"));
            Assert.Equal(Err(null, "sys_ascx_patherr"), m.addascx("控件" + u, "admin/none.ascx", "", "", "0", "", "n", "c"));
            Assert.Equal("ok", m.addascx("控件" + u, "admin\\model\\ascx\\textbox.ascx", "", "", "0", "", "n", "c"));
            Assert.Equal(Err("ascx_name", "name_cunzai"), m.addascx("控件" + u, "admin/model/ascx/textbox.ascx", "", "", "0", "", "n", "c"));
            string ascx = Cell("select ascx_id from jw_c_admin_ascx_reg where ascx_name='控件" + u + "'");
            Assert.Equal("ntext", m.get_ascx_ziduanneeds_info(ascx).Rows[0]["needed_ziduan_data_formattype"]);
            Assert.Equal("size", m.get_ascx_cans_info(ascx).Rows[0]["ascx_settings_varName"]);
            Assert.Equal("ok", m.acdel_finnaly(ascx));
            Assert.Empty(m.get_ascx_info(ascx).Rows);
        }

        [Fact]
        public void Content_permissions() { Site.Run(typeof(ModelTests), nameof(Content_permissions_in_site)); }
        public static void Content_permissions_in_site()
        {
            Req();
            c_model m = new c_model();
            string u = U(), tb = "jw_U_t" + u, mid = Model(m, u);
            string author = Field(m, mid, "作者", "zuozhe", "ext_field", "1");
            string cls = Field(m, mid, "栏目", "lanmu", "n_classid_list", "1");
            Func<string> items = () => Cell("select count(*) from jw_c_cont where n_model_typeid='" + mid + "'") + Cell("select count(*) from " + tb);

            Assert.Equal("nok", m.add_content(mid, tb, Form(author, "a", cls, ""), 1, 1));
            Assert.StartsWith("您对栏目[]没有添加内容的权限", m.add_content(mid, tb, Form(author, "a", cls, "cls_none"), 1, 1));
            Assert.Equal("00", items());
            Assert.Equal("ok", m.add_content(mid, tb, Form(author, "a", cls, "cls_news"), 1, 1));
            string info = Cell("select n_cont_id from jw_c_cont where n_model_typeid='" + mid + "'");
            Assert.Equal("nok", m.update_content(mid, tb, Form(author, "b", cls, ""), info, 1, 1));
            Assert.StartsWith("您对栏目[]没有添加内容的权限", m.update_content(mid, tb, Form(author, "b", cls, "cls_news,cls_none"), info, 1, 1));
            Assert.Equal("a", m.get_a_ziduan_value(author, info, ""));

            // an editor who may add and edit in cls_news but not delete
            DbHelper.ExecuteNonQuery(CommandType.Text, "insert into jw_User(id,UserNumid,UserName,isAdmin,ClassList,SpecialList) values(" + Public.getNumeId("_User", "id") + ",'u" + u + "','ed" + u + "',1,'cls_news|1|1|0','')");
            Req("", "ed" + u);
            Assert.Equal("ok", m.update_content(mid, tb, Form(author, "c", cls, "cls_news"), info, 1, 1));
            Assert.Equal("c", m.get_a_ziduan_value(author, info, ""));
            Assert.Contains("没有删除内容的权限", Assert.ThrowsAny<Exception>(() => m.del_content_recl(info)).Message);

            // an editor with empty permission lists gets the permission messages
            DbHelper.ExecuteNonQuery(CommandType.Text, "insert into jw_User(id,UserNumid,UserName,isAdmin,ClassList,SpecialList) values(" + Public.getNumeId("_User", "id") + ",'n" + u + "','no" + u + "',1,'','')");
            Req("", "no" + u);
            Assert.StartsWith("您对栏目[新闻]没有添加内容的权限", m.add_content(mid, tb, Form(author, "e", cls, "cls_news"), 1, 1));
            Assert.StartsWith("您对栏目[新闻]没有编辑内容的权限", m.update_content(mid, tb, Form(author, "e", cls, "cls_news"), info, 1, 1));
            Assert.StartsWith("您对栏目[新闻]没有删除内容的权限", Assert.ThrowsAny<Exception>(() => m.del_content_recl(info)).Message);

            Req("", null);
            Assert.Equal("登录超时,请重新登录!", m.add_content(mid, tb, Form(author, "d", cls, "cls_news"), 1, 1));
            Assert.Equal("登录超时,请重新登录!", m.update_content(mid, tb, Form(author, "d", cls, "cls_news"), info, 1, 1));
            Assert.Equal("登录超时,请重新登录!", Assert.ThrowsAny<Exception>(() => m.del_content_recl(info)).Message);
            Assert.Equal("11", items());
            Assert.Equal("ok", m.del_finnaly(mid));
        }

        [Fact]
        public void Class_tree() { Site.Run(typeof(ModelTests), nameof(Class_tree_in_site)); }
        public static void Class_tree_in_site()
        {
            string u = U(), site = "site_" + u;
            Req("psiteID=" + site);
            c_class c = new c_class();
            Assert.Equal(1, c.add_aClass("根" + u, "0", ""));
            string root = Cell("select classid from jw_c_class where class_name='根" + u + "'");
            Req();
            Assert.Equal(1, c.add_aClass("子" + u, root, "b"));
            Assert.Equal(site + site, Cell("select SiteID from jw_c_class where class_name='根" + u + "'") + Cell("select SiteID from jw_c_class where class_name='子" + u + "'"));
            Assert.Equal(0, c.add_aClass("孤" + u, "cls_none", ""));
            DataRow kid = c.get_childclass_list(root).Rows[0];
            string child = kid["classid"].ToString();
            Assert.Equal("1", kid["deepth"].ToString());
            Assert.Equal(1, c.update_aClass(child, "子2" + u, root, "b"));
            Assert.Equal("子2" + u, c.get_class_info(child).Rows[0]["class_name"]);
            Assert.Contains("子2" + u, c.get_words_auto_list("子2" + u.Substring(0, 4), 10, "_c_class", "class_name"));
            Assert.Equal(1, c.del_ascxClass(child));
            Assert.Empty(c.get_childclass_list(root).Rows);
            Assert.Equal(1, c.reok(child));
            Assert.Single(c.get_childclass_list(root).Rows);
            Assert.Equal(0, c.del_ascxClass_finnaly(root));
            Assert.Equal(1, c.del_ascxClass_finnaly(child));
            Assert.Equal(1, c.del_ascxClass_finnaly(root));
            Assert.Empty(c.get_class_info(root).Rows);
        }

        [Fact]
        public void User_table() { Site.Run(typeof(ModelTests), nameof(User_table_in_site)); }
        public static void User_table_in_site()
        {
            Req();
            ascx_class a = new ascx_class();
            string u = U();
            Assert.Equal(1, a.add_aClass("表" + u, "0", ""));
            DataRow t = DbHelper.ExecuteTable(CommandType.Text, "select Id,classid from jw_ascx_class where class_name='表" + u + "'").Rows[0];
            string id = t["Id"].ToString();
            Assert.Equal(1, a.add_aClass("子表" + u, t["classid"].ToString(), ""));
            Assert.Equal(0, a.sel_defineClass("表" + u, int.Parse(id)));
            Assert.Equal(1, a.sel_defineClass("表" + u, 0));
            Assert.Equal(1, a.update_defineClass("表2" + u, id));
            Assert.Equal("表2" + u, a.get_class_info(t["classid"].ToString()).Rows[0]["class_name"]);

            Assert.Equal(1, a.Add("text", "姓名", "name" + u, int.Parse(id), 0, "", "说明", "无名", 1));
            Assert.Equal(1, a.Add("text", "电话", "tel" + u, int.Parse(id), 1, "", "", "", 1));
            Assert.Equal(1, a.sel_defEname("name" + u));
            Assert.Equal(0, a.sel_defCname("无此" + u));
            int rc, pc;
            DataTable page = a.GetPage(id, 2, 1, out rc, out pc);
            Assert.Equal("2,2", rc + "," + pc);
            Assert.Equal("姓名", page.Rows[0]["DefineCname"]);
            DataTable found = a.GetPage(id, 1, 10, out rc, out pc, new SQLConditionInfo("DefineCname", "电") { blur = true });
            Assert.Equal("tel" + u, found.Rows[0]["DefineEname"]);
            int tel = Convert.ToInt32(found.Rows[0]["DefID"]);
            Assert.Equal(1, a.Update("select", "电话", "phone" + u, id, 1, "a,b", "", tel, "a", 1));
            Assert.Equal("phone" + u, a.Str_Start_Sql(tel).Rows[0]["DefineEname"]);

            int type = new Random().Next(100, int.MaxValue);
            Assert.Equal(1, a.AddUpdateDefine(0, "c_0001", "phone" + u, "jw_c_cont", type, "123", "", "site_root", 0));
            int row = Convert.ToInt32(a.getDefineUser(type).Rows[0]["Id"]);
            Assert.Equal(1, a.AddUpdateDefine(row, "c_0001", "phone" + u, "jw_c_cont", type, "456", "", "site_root", 1));
            Assert.Equal("456", a.getDefineUser(type).Rows[0]["DsContent"]);

            Assert.Equal(1, a.del_defineStr(tel + ","));
            a.del_ascxClass(id + ",0", 1);
            Assert.Equal("00", Cell("select count(*) from jw_ascx_class where class_name like '%表%" + u + "'") + Cell("select count(*) from jw_DefineTable where DefineType=" + id));
        }

        [Fact]
        public void Eprog_page() { Site.Run(typeof(ModelTests), nameof(Eprog_page_in_site)); }
        public static void Eprog_page_in_site()
        {
            Req();
            eprog_class e = new eprog_class();
            string u = U(), tid = e.add_eprog("ascx", "页" + u, 1);
            Assert.Contains("<t_id data=\"" + tid + "\">", e.get_ascx_tm_list());
            Assert.Equal("1", e.save_a_ascx_all_eprog_html(tid, "<ul id='m'></ul>", "<div>ui</div>"));
            Assert.Equal("1", e.save_it(tid, "页" + u, "p" + u, "{JW_ep_" + u + "}"));
            Assert.Equal("<eprog_html><![CDATA[<ul id='m'></ul>]]></eprog_html><ui_html><![CDATA[<div>ui</div>]]></ui_html><tid data=\"" + tid + "\">" + tid
                + "</tid><pathout><![CDATA[p" + u + "]]></pathout><labelout><![CDATA[{JW_ep_" + u + "}]]></labelout>", e.eprog_ascxLoad(tid));
            int rc, pc;
            DataTable mine = Pagination.GetPage("c_eprogps", 1, 100, out rc, out pc, new DbParameter[] { welvozaDbParameter.make("@u", "admin") }, "k", 0);
            Assert.Single(mine.Select("t_id='" + tid + "'"));

            // a second page may not take a published page's path or label, and a refused page keeps its own
            string t2 = e.add_eprog("ascx", "x", 1);
            Func<string, string> outs = t => Cell("select pathout from jw_ep_pagesAscxCodelib where t_id='" + t + "'") + "|" + Cell("select labelout from jw_ep_pagesAscxCodelib where t_id='" + t + "'");
            Assert.Equal("2", e.save_it(t2, "x", "p" + u + ".page", "y" + u));
            Assert.Equal("3", e.save_it(t2, "x", "q" + u, "{JW_ep_" + u + "}"));
            Assert.Equal("|", outs(t2));
            Assert.Equal("1", e.save_it(t2, "x", "q" + u, "y" + u));
            // nor may a published page take another's
            Assert.Equal("2", e.save_it(tid, "页" + u, "q" + u, "{JW_ep_" + u + "}"));
            Assert.Equal("3", e.save_it(tid, "页" + u, "p" + u, "y" + u));
            Assert.Equal("p" + u + ".page|{JW_ep_" + u + "}", outs(tid));
            Assert.Equal("1", e.save_it(tid, "页" + u, "p" + u, "{JW_ep_" + u + "}"));

            // another user's page keeps its row, code lines, sub-blocks and file; its owner deletes them
            Req("", "o" + u);
            string t3 = e.add_eprog("ascx", "o" + u, 1);
            Assert.Equal("1", e.save_it(t3, "o" + u, "o" + u, "{JW_ep_o" + u + "}"));
            e.add_eprog_sub(t3, "s" + u, "0", "0", "0", "0", "0", "line_struct", "sub");
            DbHelper.ExecuteNonQuery(CommandType.Text, "insert into jw_ep_code_lines(id,code_line_id,parent_page_id) values(" + Public.getNumeId("_ep_code_lines", "id") + ",'c" + u + "','" + t3 + "')");
            new file_rw().write_a_file("o" + u + ".page", "x");
            e.save_cs_filename(t3, "o" + u);
            Func<string> left = () => Cell("select count(*) from jw_ep_pagesAscxCodelib where t_id='" + t3 + "'") + Cell("select count(*) from jw_ep_code_lines where parent_page_id='" + t3 + "'")
                + Cell("select count(*) from jw_ep_subs where parent_page_id='" + t3 + "'") + File.Exists(HttpRuntime.AppDomainAppPath + "o" + u + ".page");
            Req();
            e.del_a_ascx_tm(t3);
            e.del_page(t3);
            Assert.Equal("111True", left());
            Req("", "o" + u);
            e.del_page(t3);
            Assert.Equal("000False", left());
            Req();

            e.del_page(tid);
            Assert.Equal("", e.eprog_ascxLoad(tid));
            DbHelper.ExecuteNonQuery(CommandType.Text, "update jw_ep_pagesAscxCodelib set issys=1 where t_id='" + t2 + "'");
            Assert.Equal("系统拖拽编程标签 无法删除!", Assert.ThrowsAny<Exception>(() => e.del_page(t2)).Message);
        }
    }
}
