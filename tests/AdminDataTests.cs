using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactory;
using WELVOZA.lib.dalFactoryData;
using WELVOZA.lib.dalFactoryDb;
using WELVOZA.lib.model;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Admin data classes (admin groups and users, attributes, topics, labels, gather projects, settings
    /// groups, cookie lists, web-parts store) run in the site with the request fields their pages send.
    /// </summary>
    [Collection("site")]
    public class AdminDataTests
    {
        // a theory's row reaches the site's domain through the process environment
        static void In(string method, params string[] args)
        {
            Environment.SetEnvironmentVariable("ADMINDATA_ARGS", string.Join("\n", args));
            Site.Run(typeof(AdminDataTests), method);
        }
        static string[] Args() { return Environment.GetEnvironmentVariable("ADMINDATA_ARGS").Split('\n'); }
        static string Uniq(string s) { return s.Replace("*", Guid.NewGuid().ToString("N").Substring(0, 8)); }
        static object Call(object o, string m, params object[] a) { return o.GetType().GetMethod(m).Invoke(o, a); }
        static object New(string cls) { return Activator.CreateInstance(typeof(DbBase).Assembly.GetType("WELVOZA.lib.dalFactoryData." + cls)); }
        static DataRow Find(DataTable dt, string col, string v)
        {
            foreach (DataRow r in dt.Rows) { if (r[col].ToString() == v) return r; }
            return null;
        }
        static string Alert(string msg) { return "<script>alert('" + msg + "');</script>"; }
        static Exception Refusal(Action a)
        {
            Exception e = Assert.ThrowsAny<Exception>(a);
            return e is System.Reflection.TargetInvocationException ? e.InnerException : e;
        }

        // one purpose a row: add, list, edit, soft-delete, restore, purge
        [Theory]
        [InlineData("d_biaozi", "dName=属性*&mululm=lb*", "dName=属性*改&mululm=lb*")]
        [InlineData("d_zhuanti", "dName=专题*&mululm=zt/*/&listmbpath=Templates/default/list.html&psiteID=site_root&is_htmled=1", "dName=专题*改&mululm=zt/x/&listmbpath=a.html")]
        [InlineData("d_freelabel", "dName={jw_free_*}&lmtypea=2&zt_cont=x&sql1=select 1", "dName={JW_Free_*a}&lmtypea=1&zt_cont=y")]
        [InlineData("d_syslabel", "dName={JW_t*}&zt_shuoming=s&zt_cont=x", "dName={JW_t*a}&zt_cont=y")]
        public void Recycle_cycle(string cls, string add, string edit) { In(nameof(Recycle_cycle_in_site), cls, Uniq(add), Uniq(edit)); }
        public static void Recycle_cycle_in_site()
        {
            string[] a = Args();
            string name = HttpUtility.ParseQueryString(a[1])["dName"], name2 = HttpUtility.ParseQueryString(a[2])["dName"];
            Web.Request(a[1]);
            object d = New(a[0]);
            Assert.Equal(1, Call(d, "update_a_zhuanti", ""));
            string id = Find((DataTable)Call(d, "get_zhuanti_list"), "zt_name", name)["zt_id"].ToString();
            Web.Request(a[2]);
            Assert.Equal(1, Call(d, "update_a_zhuanti", id));
            Func<DataRow> row = () => { DataTable t = (DataTable)Call(d, "get_a_zhuanti", id); return t.Rows.Count > 0 ? t.Rows[0] : null; };
            Assert.Equal(name2, row()["zt_name"].ToString());
            Assert.Equal(1, Call(d, "del_a_zhuanti", id));
            Assert.Equal("1", row()["isRecyle"].ToString());
            Assert.Equal(1, Call(d, "reok", id));
            Assert.Equal("0", row()["isRecyle"].ToString());
            Assert.Equal(1, Call(d, "del_a_zhuanti_finnaly", id));
            Assert.Null(row());
        }

        [Fact]
        public void Admin_groups_and_users() { Site.Run(typeof(AdminDataTests), nameof(Admin_groups_and_users_in_site)); }
        public static void Admin_groups_and_users_in_site()
        {
            string g = Uniq("组*"), n = Uniq("u*");
            d_admingroup d = new d_admingroup();
            Web.Request("dName=" + g + "&quanxianids=caiji000p,tpl000p");
            Assert.Equal(1, d.update_a_zhuanti(""));
            Assert.Equal(2, d.update_a_zhuanti(""));
            string gid = Find(d.get_zhuanti_list(), "GroupName", g)["adminGroupid"].ToString();
            Web.Request("dName=" + g + "x&quanxianids=caiji000p");
            Assert.Equal(1, d.update_a_zhuanti(gid));
            Assert.Equal("caiji000p", d.get_a_zhuanti(gid).Rows[0]["t_auth_List"].ToString());

            Web.Request("dName=" + n + "&pwd=pw1&isadmin=1&usergp=" + gid, null);
            Assert.Equal(1, d.update_a_zhuanti_user("", "cls_news", "zt_default"));
            Assert.Equal(2, d.update_a_zhuanti_user("", "cls_news", "zt_default"));
            IUserLogin login = new UserLogin();
            GlobalUserInfo info;
            Assert.Equal(EnumLoginState.Succeed, login.AdminLogin(n, "pw1", out info));
            Assert.Equal(EnumLoginState.Succeed, login.CheckAdminAuthority("caiji000p", "", "", ""));
            Assert.Equal(EnumLoginState.Err_NoAuthority, login.CheckAdminAuthority("tpl000p", "", "", ""));
            string uid = DbHelper.ExecuteTable(CommandType.Text, "select UserNumid from jw_User where UserName=@n", welvozaDbParameter.make("@n", n)).Rows[0][0].ToString();
            Web.Request("dName=" + n + "&isadmin=1&usergp=" + gid);
            Assert.Equal(1, d.update_a_zhuanti_user(uid, "cls_news", ""));
            Assert.Equal(EnumLoginState.Succeed, login.AdminLogin(n, "pw1", out info));
            Web.Request("dName=" + n + "&pwd=pw2&usergp=" + gid);
            Assert.Equal(1, d.update_a_zhuanti_user(uid, "cls_news", ""));
            Assert.Equal(Input.MD5("pw2"), d.get_a_zhuanti_user(uid).Rows[0]["UserPwd"].ToString());
            Assert.Equal(EnumLoginState.Err_UserNameOrPwd, login.AdminLogin(n, "pw2", out info));
            Assert.Equal(EnumLoginState.Succeed, login.PersonLogin(n, "pw2", out info));

            Assert.Equal(1, d.del_a_zhuanti_u(uid));
            Assert.Equal(0, d.get_a_zhuanti_user(uid).Rows.Count);
            Assert.Equal(1, d.del_a_zhuanti(gid));
            Assert.Null(Find(d.get_zhuanti_list(), "adminGroupid", gid));
        }

        // permission lists built from the lmadd_/lmedit_/lmdel_ and ztadd_/ztedit_/ztdel_ fields
        [Theory]
        [InlineData("cls_news,cls_tech", "lmadd_cls_news=1&lmdel_cls_news=1&lmedit_cls_tech=1", "cls_news|1|0|1,cls_tech|0|1|0")]
        [InlineData("zt_default", "ztdel_zt_default=1&ztadd_other=1", "zt_default|0|0|1")]
        [InlineData("cls_news", "isadmin=2&lk=1", "cls_news|0|0|0")]
        public void Permission_lists(string ids, string fields, string list) { In(nameof(Permission_lists_in_site), ids, fields, list); }
        public static void Permission_lists_in_site()
        {
            string[] a = Args();
            string n = Uniq("p*");
            d_admingroup d = new d_admingroup();
            Web.Request("dName=" + n + "&pwd=x&" + a[1]);
            bool lm = a[0].StartsWith("cls");
            d.update_a_zhuanti_user("", lm ? a[0] : "", lm ? "" : a[0]);
            DataRow r = DbHelper.ExecuteTable(CommandType.Text, "select * from jw_User where UserName=@n", welvozaDbParameter.make("@n", n)).Rows[0];
            Assert.Equal(a[2], r[lm ? "ClassList" : "SpecialList"].ToString());
            Assert.Equal(a[1].Contains("lk=1") ? "1" : "0", r["isLock"].ToString());
            Assert.Equal("0", r["isAdmin"].ToString());
            d.del_a_zhuanti_u(r["UserNumid"].ToString());
        }

        // the form checks and return codes of the add/edit methods
        [Theory]
        [InlineData("d_admingroup", "quanxianids=x", "0", "请输入用户组名称")]
        [InlineData("d_biaozi", "mululm=a", "0", "请输入文档属性名称")]
        [InlineData("d_biaozi", "dName=*", "0", "请输入文档属性标签名")]
        [InlineData("d_biaozi", "dName=*&mululm=a,b", "0", "文档属性标签名不能含,号")]
        [InlineData("d_biaozi", "dName=头条&mululm=*", "2", "")]
        [InlineData("d_biaozi", "dName=*&mululm=top", "3", "")]
        [InlineData("d_zhuanti", "mululm=a&listmbpath=b", "0", "请输入专题名")]
        [InlineData("d_zhuanti", "dName=*&mululm=a", "0", "请选择专题模板")]
        [InlineData("d_zhuanti", "dName=*&listmbpath=b", "0", "请输入专题网页输出路径")]
        [InlineData("d_zhuanti", "dName=默认专题&mululm=a&listmbpath=b", "2", "")]
        [InlineData("d_syslabel", "zt_cont=x", "0", "请输入标签名")]
        [InlineData("d_syslabel", "dName={JW}", "0", "标签名必须以{JW_开头")]
        [InlineData("d_syslabel", "dName={jw_a*}", "0", "标签名必须以{JW_开头")]
        [InlineData("d_syslabel", "dName={JW_a*", "0", "标签名必须以}号结尾")]
        [InlineData("d_syslabel", "dName={JW_Free*}", "0", "标签名不能含free")]
        [InlineData("d_syslabel", "dName={JW_Sys*}", "0", "标签名不能含sys")]
        [InlineData("d_syslabel", "dName={JW_copyright}", "2", "")]
        [InlineData("d_freelabel", "lmtypea=1", "0", "请输入标签名")]
        [InlineData("d_freelabel", "dName={JW_Free}&lmtypea=1", "0", "标签名必须以{JW_Free_开头")]
        [InlineData("d_freelabel", "dName={JW_news_*}&lmtypea=1", "0", "标签名必须以{JW_Free_开头")]
        [InlineData("d_freelabel", "dName={JW_Free_*&lmtypea=1", "0", "标签名必须以}号结尾")]
        [InlineData("d_freelabel", "dName={JW_Free_sys*}&lmtypea=1", "0", "标签名不能含sys")]
        [InlineData("d_freelabel", "dName={JW_Free_news}&lmtypea=1", "2", "")]
        [InlineData("d_caijis", "StartUrl=http://127.0.0.1/", "请输入采集项目名", "")]
        [InlineData("d_caijis", "xm_name=*&StartUrl=ftp://127.0.0.1/", "列表开始地址需要http://开头", "")]
        [InlineData("d_caijis", "xm_name=*&StartUrl=http:", "列表开始地址需要http://开头", "")]
        public void Form_checks(string cls, string query, string code, string alert) { In(nameof(Form_checks_in_site), cls, Uniq(query), code, alert); }
        public static void Form_checks_in_site()
        {
            string[] a = Args();
            StringWriter w = Web.Request(a[1]);
            object d = New(a[0]);
            object r = a[0] == "d_caijis" ? Call(d, "update_a_zhuanti", "", "cls_news", "xm_hk3yccrglx") : Call(d, "update_a_zhuanti", "");
            Assert.Equal(a[2], r.ToString());
            Assert.Equal(a[3] == "" ? "" : Alert(a[3]), w.ToString());
        }

        // system rows are refused, and stay
        [Theory]
        [InlineData("d_biaozi", "del_a_zhuanti", "bz_top", "系统文档属性禁止删除!", "select count(*) from jw_c_biaozi where zt_id='bz_top' and isRecyle=0")]
        [InlineData("d_admingroup", "del_a_zhuanti_u", "u_admin", "admin为根管理员,禁止删除!", "select count(*) from jw_User where UserNumid='u_admin'")]
        [InlineData("d_admingroup", "del_a_zhuanti_u_gp", "xm_dxeb2mia0q", "系统会员组禁止删除!", "select count(*) from jw_Usergroup where usergpid='xm_dxeb2mia0q'")]
        public void System_rows(string cls, string method, string id, string msg, string left) { In(nameof(System_rows_in_site), cls, method, id, msg, left); }
        public static void System_rows_in_site()
        {
            string[] a = Args();
            Web.Request();
            Assert.Equal(a[3], Refusal(() => Call(New(a[0]), a[1], a[2])).Message);
            Assert.Equal("1", DbHelper.ExecuteTable(CommandType.Text, a[4]).Rows[0][0].ToString());
        }

        // the user and member-group deletes give their connection back, refused or not: the stand-in sees
        // no more sessions after many calls (a leaked one stays open in the pool, up to its 100)
        [Fact]
        public void Deletes_return_their_connections()
        {
            Func<int> sessions = () => System.Linq.Enumerable.Count(File.ReadAllLines("/proc/net/tcp"), l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1].EndsWith(":" + Site.Current.TdsPort.ToString("X4")));
            int before = sessions();
            Site.Run(typeof(AdminDataTests), nameof(Deletes_return_their_connections_in_site));
            Assert.True(sessions() <= before + 5, "sessions left open");
        }
        public static void Deletes_return_their_connections_in_site()
        {
            Web.Request();
            d_admingroup d = new d_admingroup();
            for (int i = 0; i < 120; i++)
            {
                Assert.Equal(1, d.del_a_zhuanti_u("u_none"));
                Assert.Equal(1, d.del_a_zhuanti_u_gp("gp_none"));
                Assert.Equal("admin为根管理员,禁止删除!", Refusal(() => d.del_a_zhuanti_u("u_admin")).Message);
                Assert.Equal("系统会员组禁止删除!", Refusal(() => d.del_a_zhuanti_u_gp("xm_dxeb2mia0q")).Message);
            }
        }

        [Fact]
        public void Topics_keep_one() { Site.Run(typeof(AdminDataTests), nameof(Topics_keep_one_in_site)); }
        public static void Topics_keep_one_in_site()
        {
            Web.Request();
            d_zhuanti d = new d_zhuanti();
            Assert.Equal("默认专题", d.get_zhuantiname("zt_default"));
            Assert.Equal("示例站点", d.get_zhuanti_sitename_by_ztid("zt_default"));
            Assert.Equal("site_root", d.get_zhuanti_siteid_by_ztid("zt_default"));
            List<string> others = new List<string>();
            foreach (DataRow r in d.get_zhuanti_list_exist().Rows)
            {
                if (r["zt_id"].ToString() != "zt_default") { others.Add(r["zt_id"].ToString()); d.del_a_zhuanti(r["zt_id"].ToString()); }
            }
            Assert.Equal("由于系统需求，至少需要保留一个专题", Assert.ThrowsAny<Exception>(() => d.del_a_zhuanti("zt_default")).Message);
            Assert.Equal(1, d.get_zhuanti_list_exist().Rows.Count);
            foreach (string id in others) { d.reok(id); }
        }

        [Fact]
        public void Gather_projects() { Site.Run(typeof(AdminDataTests), nameof(Gather_projects_in_site)); }
        public static void Gather_projects_in_site()
        {
            string n = Uniq("采集*"), url = Uniq("http://127.0.0.1/*/list.html");
            string rules = "&cj_setvar_zd_n_title=<h1>(?<title>.*)</h1>&cj_setvar_zd_n_cont=<div>(?<cont>.*)</div>&cj_setvar_zd_laiyuan=";
            d_caijis d = new d_caijis();
            Web.Request("xm_name=" + n + "&StartUrl=" + url + "&WebEncode=1&GatherNum=5&DownImg=1&isDesc=2&ChkScript=1" + rules);
            Assert.Equal("1", d.update_a_zhuanti("", "cls_news", "xm_hk3yccrglx"));
            Assert.Equal("2", d.update_a_zhuanti("", "cls_news", "xm_hk3yccrglx"));
            DataRow r = Find(d.get_caiji_xiangmus(), "xm_name", n);
            string id = r["caiji_id"].ToString();
            Assert.Equal(new object[] { "5", "1", "0", "1", "0" }, new object[] { r["GatherNum"].ToString(), r["DownImg"].ToString(), r["isDesc"].ToString(), r["Script_Script"].ToString(), r["Script_Div"].ToString() });
            Assert.Equal("<h1>(?<title>.*)</h1>", d.get_caiji_ziduans_regex(id, "zd_n_title"));
            Assert.Equal(n, d.get_caijixm_name(id));
            Assert.Equal("xm_hk3yccrglx", d.get_models_list_by_cid("cls_news,cls_tech").Rows[0]["model_id"].ToString());

            Web.Request("xm_name=" + n + "b&StartUrl=" + url + rules);
            Assert.Equal("3", d.update_a_zhuanti("", "cls_news", "xm_hk3yccrglx"));
            Web.Request("xm_name=" + n + "改&StartUrl=" + url + "&GatherNum=7&ChkDiv=1&cj_setvar_zd_n_title=<h2>(.*)</h2>&cj_setvar_zd_n_cont=x&cj_setvar_zd_laiyuan=");
            Assert.Equal("1", d.update_a_zhuanti(id, "cls_tech", "xm_hk3yccrglx"));
            r = d.get_a_zhuanti(id).Rows[0];
            Assert.Equal(new object[] { n + "改", "cls_tech", "7", "0", "1" }, new object[] { r["xm_name"].ToString(), r["xm_classid_list"].ToString(), r["GatherNum"].ToString(), r["Script_Script"].ToString(), r["Script_Div"].ToString() });
            Assert.Equal("<h2>(.*)</h2>", d.get_caiji_ziduans_regex(id, "zd_n_title"));
            Assert.Equal(1, d.del_a_zhuanti(id));
            Assert.Equal(0, d.get_a_zhuanti(id).Rows.Count);
            Assert.Equal("", d.get_caiji_ziduans_regex(id, "zd_n_title"));
        }

        [Fact]
        public void Gather_timer() { Site.Run(typeof(AdminDataTests), nameof(Gather_timer_in_site)); }
        public static void Gather_timer_in_site()
        {
            d_caijis d = new d_caijis();
            Web.Request();
            DataRow old = d.get_cj_timer_set().Rows[0];
            Web.Request("optm=1&tmode=2&xm_time=3&xm_timer=0");
            Assert.Equal("1", d.update_a_cj_timer_set("", "cj_a,cj_b", "cls_news"));
            DataRow r = d.get_cj_timer_set().Rows[0];
            Assert.Equal(new object[] { "1", "2", "3", "1", "cj_a,cj_b" }, new object[] { r["isopen_timer"].ToString(), r["timer_mode"].ToString(), r["timer_hour"].ToString(), r["timer_perlong"].ToString(), d.get_caiji_sets_param("caiji_xiangmus") });
            Web.Request("optm=" + old["isopen_timer"] + "&tmode=" + old["timer_mode"] + "&xm_time=" + old["timer_hour"] + "&xm_timer=" + old["timer_perlong"]);
            d.update_a_cj_timer_set("", old["caiji_xiangmus"].ToString(), old["lanmus_tohtml"].ToString());
            Assert.Equal(1, d.get_cj_timer_set().Rows.Count);
        }

        [Fact]
        public void Settings_groups() { Site.Run(typeof(AdminDataTests), nameof(Settings_groups_in_site)); }
        public static void Settings_groups_in_site()
        {
            Web.Request("setvar_JW_syssets_webdir=/other/&setvar_JW_syssets_ismakehtmlafter=0");
            Assert.Equal("<a href='Gsets.aspx?g=1'>基本设置</a>&nbsp;|&nbsp;<a href='Gsets.aspx?g=2'>生成设置</a>&nbsp;|&nbsp;", BaseConfig.Get_settings_group_str());
            c_Model m = new c_Model();
            Assert.Equal("ok", m.update_sys_settings(new System.Web.UI.Page(), "2"));
            Assert.Equal("0", m.get_setting_value("{JW_syssets_ismakehtmlafter}"));
            Assert.Equal("/", m.get_setting_value("{JW_syssets_webdir}"));
            Web.Request("setvar_JW_syssets_ismakehtmlafter=1");
            m.update_sys_settings(new System.Web.UI.Page(), "2");
            Assert.Equal("1", m.get_setting_value("{JW_syssets_ismakehtmlafter}"));
        }

        [Fact]
        public void Cookie_list() { Site.Run(typeof(AdminDataTests), nameof(Cookie_list_in_site)); }
        public static void Cookie_list_in_site()
        {
            ObjectListCookie c = new ObjectListCookie();
            Web.Request();
            Assert.Null(c.GetObjectListFromCookie("seen", typeof(List<string>)));
            c.AddCookieItem("seen", new List<string> { "c_0001", "新闻" }, 10);
            HttpCookie sent = HttpContext.Current.Response.Cookies["seen"];
            Assert.Equal(DateTime.MaxValue, sent.Expires);

            Web.Request();
            HttpContext.Current.Request.Cookies.Add(new HttpCookie("seen", sent.Value));
            Assert.Equal(new List<string> { "c_0001", "新闻" }, c.GetObjectListFromCookie("seen", typeof(List<string>)));
            c.AddCookieItem("seen", new List<string> { "c_0002" }, 10);
            Assert.Equal(new List<string> { "c_0002" }, ObjectStrConvert.Base64StrToObject(HttpContext.Current.Response.Cookies["seen"].Value, typeof(List<string>)));
            c.ClearCookieItems("seen");
            Assert.Equal("", HttpContext.Current.Response.Cookies["seen"].Value);
            Assert.Null(c.GetObjectListFromCookie("seen", typeof(List<string>)));
        }

        // the keys are those welvoza_webparts_Provider builds: "wp_" + path, "wp_" + user + "_" + path, with / ~ . as _
        [Fact]
        public void Web_parts_store() { Site.Run(typeof(AdminDataTests), nameof(Web_parts_store_in_site)); }
        public static void Web_parts_store_in_site()
        {
            string page = Uniq("__admin_p*_aspx");
            Web.Request();
            Iwebparts_data s = new webparts_data();
            Assert.Null(s.get_webparts_data("wp_" + page));
            s.write_webparts_data("wp_" + page, new byte[] { 1, 2, 0, 255 });
            s.write_webparts_data("wp_admin_" + page, new byte[] { 7 });
            s.write_webparts_data("wp_admin_" + page, new byte[] { 8, 9 });
            Assert.Equal(new byte[] { 1, 2, 0, 255 }, s.get_webparts_data("wp_" + page));
            Assert.Equal(new byte[] { 8, 9 }, s.get_webparts_data("wp_admin_" + page));
            Assert.Equal("1", DbHelper.ExecuteTable(CommandType.Text, "select count(*) from jw_webparts where path_var=@p", welvozaDbParameter.make("@p", "wp_admin_" + page)).Rows[0][0].ToString());
            // each save and load gives its connections back, while other requests hold all but two of the pool's
            int max = new System.Data.SqlClient.SqlConnectionStringBuilder(System.Configuration.ConfigurationManager.ConnectionStrings["SqlConn"].ConnectionString).MaxPoolSize;
            List<System.Data.Common.DbConnection> held = new List<System.Data.Common.DbConnection>();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            try
            {
                for (int i = 2; i < max; i++)
                {
                    held.Add(welvozaDB.getconn().dbconn);
                    held[held.Count - 1].Open();
                }
                s.write_webparts_data("wp_admin_" + page, new byte[] { 3 });
                s.write_webparts_data("wp_admin_" + page, new byte[] { 4 });
                Assert.Equal(new byte[] { 4 }, s.get_webparts_data("wp_admin_" + page));
                Assert.Equal(new byte[] { 4 }, s.get_webparts_data("wp_admin_" + page));
                Assert.Equal(new byte[] { 4 }, s.get_webparts_data("wp_admin_" + page));
            }
            finally
            {
                foreach (System.Data.Common.DbConnection c in held) { c.Close(); }
            }
        }
    }
}
