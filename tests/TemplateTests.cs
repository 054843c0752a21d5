using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactoryData;
using WELVOZA.lib.dalFactoryDb;
using WELVOZA.lib.Process_Templet;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Static HTML generation (admin/tplabel/Ghtml_maker.aspx), the class page jw_list.aspx, and the label rules they rest on.
    /// </summary>
    [Collection("site")]
    public class TemplateTests
    {
        private readonly CookieContainer jar = new CookieContainer();

        public TemplateTests()
        {
            Match m = Regex.Match(Http("admin/login.aspx"), "name=\"__VIEWSTATE\" id=\"__VIEWSTATE\" value=\"([^\"]*)\"");
            Http("admin/login.aspx", "__VIEWSTATE=" + HttpUtility.UrlEncode(m.Groups[1].Value) + "&UserName=admin&PassWord=admin888");
        }

        [Fact]
        public void Make_index()
        {
            Assert.Contains("<option value=\"site_root\">示例站点</option>", Http("admin/tplabel/Ghtml_maker.aspx"));
            string text = Maker("b_index", "");
            Assert.Contains("写入 ->index.html生成完毕", text);
            string html = File.ReadAllText(Site.Current.Root + "index.html");
            Assert.Contains("<title>示例站点</title>", html);
            Assert.Contains("<ul class=\"nav_class_page\"><li><a href=\"/news/jw_list_cls_news_1.html\">新闻</a></li></ul>", html);
            string newest = Db("select top 1 n_title from jw_c_cont where n_isrecyle=0 and n_cont_state=1 order by n_writetime desc, id desc").Rows[0][0].ToString();
            Assert.Contains(newest + "</a></li>", html);
            Assert.DoesNotContain("{JW_", html);
        }

        [Fact]
        public void Make_class_page_by_page()
        {
            int pages = Convert.ToInt32(Db("select count(*) from jw_c_cont where n_isrecyle=0 and n_classid_list like '%cls_news%'").Rows[0][0]);
            string text = Maker("b_class", "&classi=cls_news");
            Assert.EndsWith("生成html完成!,<a href=Ghtml_maker.aspx>返回</a>", text);
            for (int p = 1; p <= pages; p++)
            {
                Assert.Contains("写入 ->news/jw_list_cls_news_" + p + ".html", text);
                string html = File.ReadAllText(Site.Current.Root + "news/jw_list_cls_news_" + p + ".html");
                Assert.Contains("&lt;" + p + "&gt;</a>", html);
                Assert.Contains("[尾页]</a> 共" + pages + "记录", html);
            }
            Assert.DoesNotContain("jw_list_cls_news_" + (pages + 1), text);
        }

        [Fact]
        public void Make_view_builds_every_item_and_marks_it()
        {
            Db("update jw_c_cont set n_is_htmled_update=0 where n_cont_id in ('c_0001','c_0002')");
            File.Delete(Site.Current.Root + "news/view_1.html");
            Maker("b_view", "&classi2=cls_news&classi2=cls_tech");
            Assert.Contains("<h1>示例新闻一</h1><p>这是第一条示例新闻的正文。</p><p>新闻</p>", File.ReadAllText(Site.Current.Root + "news/view_1.html"));
            Assert.Contains("<h1>示例新闻二</h1>", File.ReadAllText(Site.Current.Root + "news/view_2.html"));
            Assert.Equal(2, Db("select count(*) from jw_c_cont where n_is_htmled_update=1 and n_cont_id in ('c_0001','c_0002')").Rows[0][0]);
        }

        [Fact]
        public void Make_view_wei_builds_only_unbuilt_items()
        {
            Db("update jw_c_cont set n_is_htmled_update=1 where n_cont_id='c_0002'");
            File.Delete(Site.Current.Root + "news/view_2.html");
            int id = Item("未生成的内容", "");
            Maker("b_view_wei", "&classi2=cls_news");
            Assert.Contains("<h1>未生成的内容</h1>", File.ReadAllText(Site.Current.Root + "news/view_" + id + ".html"));
            Assert.Equal(1, Db("select n_is_htmled_update from jw_c_cont where id=@p0", id).Rows[0][0]);
            Assert.False(File.Exists(Site.Current.Root + "news/view_2.html"));
        }

        [Fact]
        public void Missing_template_writes_the_error_text()
        {
            int id = Item("无模板的内容", "Templates/default/none.html");
            Maker("b_view_wei", "&classi2=cls_news");
            Assert.Equal("error!<hr width=500 align=left>内容[无模板的内容](ID=t" + id + ")没有内容页模板或者设置的模板找不到或 添加了未添加对应模型到栏目的其他模型的内容,设置的模板路径= Templates/default/none.html ,请在分类管理里设置",
                File.ReadAllText(Site.Current.Root + "news/view_" + id + ".html").TrimStart('\uFEFF'));
            Assert.Equal(0, Db("select n_is_htmled_update from jw_c_cont where id=@p0", id).Rows[0][0]);
        }

        [Theory]
        [InlineData("b_class")]
        [InlineData("b_view")]
        [InlineData("b_view_wei")]
        public void Nothing_selected_gives_the_alert(string button)
        {
            Assert.StartsWith("<script>alert('请至少选择一个栏目分类');</script><html>", Maker(button, ""));
        }

        [Fact]
        public void Class_page_answers_with_the_licence_refusal()
        {
            Assert.Equal("当前域名的访问未被授权!,您的商业版绑定的域名不是当前域名", Http("jw_list.aspx?siteid=site_root&cid=cls_tech"));
        }

        // ---- label rules, in the site's domain, through Ghtml_maker's evaluators

        [Fact]
        public void Loop_counts_and_columns() { Site.Run(typeof(TemplateTests), nameof(Loop_counts_and_columns_in_site)); }
        public static void Loop_counts_and_columns_in_site()
        {
            Rules();
            string sql = "select * from jw_c_cont where n_classid_list='tt_rules' order by id";
            string t = Class(Label("{JW_Free_tt_cols3}", 1, "[JW:Loop,JW:Number=3,JW:Cols=2]{#JW:ziduan=n_title}[/JW:Loop]", sql));
            Assert.Equal(2, Regex.Matches(t, "<tr>").Count);
            Assert.Equal(4, Regex.Matches(t, "<td").Count);
            Assert.Contains("r3", t);
            Assert.DoesNotContain("r4", t);
            t = Class(Label("{JW_Free_tt_cols4}", 1, "[JW:Loop,JW:Number=4,JW:Cols=2]{#JW:ziduan=n_title}[/JW:Loop]", sql));
            Assert.Equal(2, Regex.Matches(t, "<tr>").Count);
            Assert.StartsWith("<table", t);
            Assert.EndsWith("</tr>\r\n</table>\r\n", t);
            t = Class(Label("{JW_Free_tt_span}", 1, "[JW:Loop,JW:Number=2,JW:isDiv=true,JW:ColbgCSS=a|b,JW:ShowNavi=2]{#JW:ziduan=n_title}[/JW:Loop]", sql));
            Assert.Equal("\r\n<span class=\"a\">A r1</span><span class=\"b\">B r2</span>\r\n", t);
            t = Class(Label("{JW_Free_tt_none}", 1, "<p>[JW:unLoop,JW:Number=9,JW:isDiv=none,JW:ShowNavi=1]{#JW:ziduan=n_title};[/JW:unLoop]</p>", sql));
            Assert.Equal("<p>1  r1;2  r2;3  r3;4  r4;</p>", t);
        }

        [Fact]
        public void Field_and_sql_placeholders() { Site.Run(typeof(TemplateTests), nameof(Field_and_sql_placeholders_in_site)); }
        public static void Field_and_sql_placeholders_in_site()
        {
            Rules();
            Web.Request("q=r2");
            // a free label name in any case, as d_freelabel takes it
            string sql = "select * from jw_c_cont where n_classid_list='tt_rules' and n_title='{#url_q}' and '{#classid}'='cls_news' and '{#siteid}'='site_root'";
            string t = Class(Label("{JW_free_tt_fields}", 1,
                "[JW:Loop,JW:Number=1,JW:isDiv=none]{#JW:ziduan=n_title,1}|{#JW:ziduan=n_cont}|{#NOHTML:ziduan=n_cont,3}|{#JW:ziduan_no_vbcftr=n_daodu}|{#JW:ziduan=nofield}|jwfun_get_classname(cls_news)[/JW:Loop]",
                sql));
            Assert.Equal("  r|<p>body r2</p>|bod|say hi|nofield字段不属于指定表(在JW_free_tt_fields自由标签里)|新闻", t);
            // a request value in an unquoted position of the SQL is a value, paged or not; a length cuts its own placeholder alone
            Web.Request("q=r2&h=13");
            sql = "select * from jw_c_cont where n_classid_list='tt_rules' and '{#url_q,1}'='r' and (n_title={#url_q} or n_hits={#url_h}) order by id";
            Assert.Equal("\r\n r2; r3;\r\n", Class(Label("{JW_Free_tt_unquoted}", 1, "[JW:Loop,JW:Number=9,JW:isDiv=true]{#JW:ziduan=n_title};[/JW:Loop]", sql)));
            Assert.StartsWith("\r\n r2;\r\n<a href=", Class(Label("{JW_Free_tt_unquotedpage}", 1, "[JW:Loop,JW:Number=1,JW:isDiv=true,JW:UsePage=true]{#JW:ziduan=n_title};[/JW:Loop]", sql)));
            // label names with a regex character are taken literally
            t = new Ghtml_maker().ReplaceLabels(Label("{JW_Free_tt_c++}", 1, "[JW:Loop,JW:Number=1,JW:isDiv=true]{#JW:ziduan=n_title}[/JW:Loop]", "select * from jw_c_cont where n_title='r1'") + "|", "site_root");
            Assert.Equal("\r\n r1\r\n|", t);
        }

        [Fact]
        public void Paging() { Site.Run(typeof(TemplateTests), nameof(Paging_in_site)); }
        public static void Paging_in_site()
        {
            Rules();
            Label("{JW_Free_tt_page}", 1, "[JW:Loop,JW:Number=3,JW:isDiv=true,JW:UsePage=true]{#JW:ziduan=n_title};[/JW:Loop]", "select * from jw_c_cont where n_classid_list='tt_rules' order by id");
            Ghtml_maker.c_pagecount = 0;
            string t = Class("{JW_Free_tt_page}", 2);
            Assert.Equal(2, Ghtml_maker.c_pagecount);
            Assert.Equal("\r\n r4;\r\n<a href=\"/news/jw_list_cls_news_1.html\">[首页]</a><a href=\"/news/jw_list_cls_news_1.html\">  [上一页] </a>"
                + "<a href=\"/news/jw_list_cls_news_1.html\">[1]</a><a href=\"/news/jw_list_cls_news_2.html\">&lt;2&gt;</a><a href=\"/news/jw_list_cls_news_2.html\">[尾页]</a> 共4记录", t);
            Web.Request("page=1");
            Process_theTemplet.c_cid = "cls_tech";
            t = new Process_theTemplet().rep_per_match_class(Regex.Match("{JW_Free_tt_page}", ".+"));
            Assert.StartsWith("\r\n r1; r2; r3;\r\n<a href=\"/jw_list.aspx?siteid=site_root&cid=cls_tech&page=1\">[首页]</a>", t);
            Assert.Contains("<a href=\"/jw_list.aspx?siteid=site_root&cid=cls_tech&page=2\">  [下一页] </a>", t);
            t = new Ghtml_maker().ReplaceLabels("{JW_Free_tt_page}", "site_root");
            Assert.StartsWith("\r\n r1; r2; r3;\r\n<a href=\"/jw_index.aspx?siteid=site_root&page=1\">[首页]</a><a href=\"/jw_index.aspx?siteid=site_root&page=1\">&lt;1&gt;</a>", t);
            Assert.EndsWith("<a href=\"/jw_index.aspx?siteid=site_root&page=2\">  [下一页] </a><a href=\"/jw_index.aspx?siteid=site_root&page=2\">[尾页]</a> 共4记录", t);
        }

        [Fact]
        public void Nested_lists() { Site.Run(typeof(TemplateTests), nameof(Nested_lists_in_site)); }
        public static void Nested_lists_in_site()
        {
            Rules();
            string sql = "select * from jw_c_cont where n_classid_list='tt_rules' order by id";
            string t = Class(Label("{JW_Free_tt_nest}", 2, "[JW:Loop,JW:Number=3,JW:isDiv=true]{#JW:ziduan=n_title}({#innerText})[/JW:Loop]", sql,
                "[JW:Loop,JW:Number=5,JW:isDiv=true]{#JW:ziduan=n_hits}[/JW:Loop]", "select * from jw_c_cont where n_title like '{#pre_n_title,1}%' and n_cont_id='{#pre_n_cont_id}'"));
            Assert.Equal("\r\n r1(\r\n 11\r\n) r2(\r\n 12\r\n) r3(\r\n 13\r\n)\r\n", t);
            t = Class(Label("{JW_Free_tt_nestpage}", 2, "[JW:Loop,JW:Number=1,JW:isDiv=true]({#innerText})[/JW:Loop]", sql,
                "[JW:Loop,JW:Number=5,JW:UsePage=true]{#JW:ziduan=n_hits}[/JW:Loop]", sql));
            Assert.Equal("\r\n (自由标签JW_Free_tt_nestpage的第2层循环体正文代码里不支持再分页!)\r\n", t);
        }

        [Fact]
        public void Settings_system_and_other_labels() { Site.Run(typeof(TemplateTests), nameof(Settings_system_and_other_labels_in_site)); }
        public static void Settings_system_and_other_labels_in_site()
        {
            Web.Request("q=a%22b%26c");
            string t = new Ghtml_maker().ReplaceLabels("{JW_syssets_sitename}|{JW_syssets_none}|{JW_SYS_requestv_no_vbcftr=q}|{JW_SYS_userlogin}|{JW_SYS_tmpdir}|{JW_nolabel}", "site_root");
            Assert.Equal("示例站点||ab&amp;c|admin|/Templates/|拖拽编程编译生成的代码文件不存在或被删除，请在拖拽编程管理里重新保存并编译", t);
            // a request value that reads like a label stays text
            Web.Request("q=" + HttpUtility.UrlEncode("{JW_SYS_tmp_include=Templates/default/view.html}"));
            Assert.Equal("&#123;JW_SYS_tmp_include=Templates/default/view.html&#125;", new Ghtml_maker().ReplaceLabels("{JW_SYS_requestv_no_vbcftr=q}", "site_root"));
            // a class by its id
            PubClassInfo c = new LabelMass("", "", "", "", "site_root", 0, 0, 0).GetClassById("cls_tech");
            Assert.Equal("科技|cls_news|lanmu", c.ClassCName + "|" + c.ParentID + "|" + c.IsURL);
        }

        [Fact]
        public void Concurrent_renders() { Site.Run(typeof(TemplateTests), nameof(Concurrent_renders_in_site)); }
        public static void Concurrent_renders_in_site()
        {
            // two renders at once, each of its own settings, code, free labels and site
            Rules();
            string[] got = new string[2];
            Thread[] threads = new Thread[2];
            for (int i = 0; i < 2; i++)
            {
                int n = i;
                File.WriteAllText(HttpRuntime.AppDomainAppPath + "App_Data/tt_eprog" + n + ".txt", "e" + n);
                DbHelper.ExecuteNonQuery(CommandType.Text, "insert into jw_ep_pagesAscxCodelib (id, t_id, pathout, labelout) values (@id, @t, @p, @l)",
                    welvozaDbParameter.make("@id", Public.getNumeId("_ep_pagesAscxCodelib", "id")), welvozaDbParameter.make("@t", "tt" + n),
                    welvozaDbParameter.make("@p", "App_Data/tt_eprog" + n + ".txt"), welvozaDbParameter.make("@l", "{JW_tt_eprog" + n + "}"));
                DbHelper.ExecuteNonQuery(CommandType.Text, "insert into jw_c_config (id, datatype, setdata, is_custom) values (@id, @d, @s, 1)",
                    welvozaDbParameter.make("@id", Public.getNumeId("_c_config", "id")), welvozaDbParameter.make("@d", "{JW_syssets_tt" + n + "}"), welvozaDbParameter.make("@s", "s" + n));
                Label("{JW_Free_tt_conc" + n + "}", 1, "[JW:Loop,JW:Number=1,JW:isDiv=none]{#JW:ziduan=n_title}[/JW:Loop]", "select * from jw_c_cont where n_title='r" + (n + 1) + "'");
                threads[n] = new Thread(() =>
                {
                    Web.Request();
                    string want = "s" + n + "|e" + n + "|  r" + (n + 1) + "|  r" + (n + 3);
                    for (int k = 0; k < 300 && got[n] == null; k++)
                    {
                        string t;
                        try
                        {
                            t = new Ghtml_maker().ReplaceLabels("{JW_syssets_tt" + n + "}|{JW_tt_eprog" + n + "}|{JW_Free_tt_conc" + n + "}|{JW_Free_tt_site}", "r" + (n + 3));
                        }
                        catch (Exception e)
                        {
                            t = e.ToString();
                        }
                        if (t != want)
                        {
                            got[n] = t;
                        }
                    }
                });
            }
            Label("{JW_Free_tt_site}", 1, "[JW:Loop,JW:Number=1,JW:isDiv=none]{#JW:ziduan=n_title}[/JW:Loop]", "select * from jw_c_cont where n_title='{#siteid}'");
            threads[0].Start();
            threads[1].Start();
            threads[0].Join();
            threads[1].Join();
            Assert.Null(got[0]);
            Assert.Null(got[1]);
        }

        // ---- helpers

        private static string Class(string label, int page = 1)
        {
            Ghtml_maker.c_siteid = "site_root";
            Ghtml_maker.c_cid = "cls_news";
            Ghtml_maker.c_pageindex = page;
            return new Ghtml_maker().rep_per_match_class(Regex.Match(label, ".+"));
        }

        /// <summary>
        /// Four items of class tt_rules, r1..r4 (in-site).
        /// </summary>
        private static void Rules()
        {
            Web.Request();
            if (DbHelper.ExecuteTable(CommandType.Text, "select id from jw_c_cont where n_classid_list='tt_rules'").Rows.Count > 0)
            {
                return;
            }
            for (int i = 1; i <= 4; i++)
            {
                int id = Public.getNumeId("_c_cont", "id");
                DbHelper.ExecuteNonQuery(CommandType.Text, "insert into jw_c_cont (id, n_cont_id, n_classid_list, n_title, n_cont, n_daodu, n_hits) values (@id, @cid, 'tt_rules', @t, @c, @d, @h)",
                    welvozaDbParameter.make("@id", id), welvozaDbParameter.make("@cid", "tt" + id), welvozaDbParameter.make("@t", "r" + i),
                    welvozaDbParameter.make("@c", "<p>body r" + i + "</p>"), welvozaDbParameter.make("@d", "say \"hi\"\r\n"), welvozaDbParameter.make("@h", 10 + i));
            }
        }

        /// <summary>
        /// Adds a free label (in-site); returns its name.
        /// </summary>
        private static string Label(string name, int type, string cont, string sql, string cont2 = "", string sql2 = "")
        {
            DbHelper.ExecuteNonQuery(CommandType.Text, "insert into jw_c_freelabel (id, zt_id, zt_name, zt_cont, zt_cont2, zt_sql, zt_sql2, zt_type, isRecyle) values (@id, @n, @n, @c, @c2, @s, @s2, @t, 0)",
                welvozaDbParameter.make("@id", Public.getNumeId("_c_freelabel", "id")), welvozaDbParameter.make("@n", name), welvozaDbParameter.make("@c", cont),
                welvozaDbParameter.make("@c2", cont2), welvozaDbParameter.make("@s", sql), welvozaDbParameter.make("@s2", sql2), welvozaDbParameter.make("@t", type));
            return name;
        }

        /// <summary>
        /// Adds an unbuilt item of class cls_news; returns its id.
        /// </summary>
        private int Item(string title, string template)
        {
            int id = Convert.ToInt32(Db("select max(id)+1 from jw_c_cont").Rows[0][0]);
            Db("insert into jw_c_cont (id, n_cont_id, n_model_typeid, n_classid_list, n_title, n_cont, n_cont_state, n_show_template) values (@p0, @p1, 'xm_hk3yccrglx', 'cls_news', @p2, '', 1, @p3)",
                id, "t" + id, title, template);
            return id;
        }

        /// <summary>
        /// Presses a button of Ghtml_maker.aspx with the form fields given, and follows the page's script redirects; returns all the text.
        /// </summary>
        private string Maker(string button, string fields)
        {
            string form = "";
            foreach (Match m in Regex.Matches(Http("admin/tplabel/Ghtml_maker.aspx"), "name=\"(__\\w+)\" id=\"__\\w+\" value=\"([^\"]*)\""))
            {
                form += m.Groups[1].Value + "=" + HttpUtility.UrlEncode(m.Groups[2].Value) + "&";
            }
            string text = Http("admin/tplabel/Ghtml_maker.aspx", form + button + "=x" + fields);
            string all = text;
            for (Match go = Regex.Match(text, "self.location='([^']*)'"); go.Success; go = Regex.Match(text, "self.location='([^']*)'"))
            {
                text = Http("admin/tplabel/" + go.Groups[1].Value);
                all += text;
            }
            return all;
        }

        private string Http(string path, string form = null)
        {
            HttpWebRequest r = (HttpWebRequest)WebRequest.Create(Site.Current.Url(path));
            r.CookieContainer = jar;
            r.AllowAutoRedirect = false;
            r.Timeout = 120000;
            if (form != null)
            {
                r.Method = "POST";
                r.ContentType = "application/x-www-form-urlencoded";
                byte[] b = Encoding.UTF8.GetBytes(form);
                using (Stream s = r.GetRequestStream())
                {
                    s.Write(b, 0, b.Length);
                }
            }
            using (WebResponse resp = r.GetResponse())
            using (StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
            {
                return sr.ReadToEnd();
            }
        }

        private static DataTable Db(string sql, params object[] args)
        {
            using (SqlConnection c = new SqlConnection("Data Source=127.0.0.1," + Site.Current.TdsPort + ";Initial Catalog=cms;User ID=sa;Password=x"))
            {
                SqlCommand cmd = new SqlCommand(sql, c);
                for (int i = 0; i < args.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, args[i]);
                }
                DataTable dt = new DataTable();
                new SqlDataAdapter(cmd).Fill(dt);
                return dt;
            }
        }
    }
}
