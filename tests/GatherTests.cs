using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using WELVOZA.lib.dalFactoryData;
using WELVOZA.lib.spider;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Gathering: the run page admin/spider/DeleteGatherKW.aspx (class Gather) over HTTP, the timer
    /// (spider_bytimer) in the site's domain, and BK's helpers. The pages gathered come from a server
    /// of this class on 127.0.0.1: /&lt;tag&gt;/list.html links a1, a2 and list2.html (which links a3; for tags
    /// cycle*, list2.html links back to list.html and a1's second page back to a1).
    /// </summary>
    [Collection("site")]
    public class GatherTests
    {
        private static HttpListener pages;
        private static int port;
        private static readonly byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC");

        public GatherTests()
        {
            lock (png)
            {
                if (pages != null)
                {
                    return;
                }
                port = Site.FreePort();
                pages = new HttpListener();
                pages.Prefixes.Add("http://127.0.0.1:" + port + "/");
                pages.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }
        }

        private static void Serve()
        {
            while (true)
            {
                HttpListenerContext c = pages.GetContext();
                string[] p = c.Request.Url.AbsolutePath.Trim('/').Split('/');
                string tag = p[0], f = p[p.Length - 1], html = null;
                byte[] b = null;
                if (f.EndsWith(".png"))
                {
                    b = png;
                }
                else if (f == "list.html")
                {
                    html = tag.StartsWith("nolist") ? "<p>改版了</p>" : "<ul class=\"list\"><li><a href=\"a1.html\">1</a></li><li><a href=\"a2.html\">2</a></li></ul><a class=\"next\" href=\"list2.html\">下一页</a>";
                }
                else if (f == "list2.html")
                {
                    html = "<ul class=\"list\"><li><a href=\"a3.html\">3</a></li></ul>" + (tag.StartsWith("cycle") ? "<a class=\"next\" href=\"list.html\">1</a>" : "");
                }
                else if (f == "a1_2.html")
                {
                    html = "<div class=\"body\"><p>第二页</p></div>" + (tag.StartsWith("cycle") ? "<a class=\"pnext\" href=\"a1.html\">1</a>" : "");
                }
                else if (f.StartsWith("a"))
                {
                    string n = f.Substring(1, 1);
                    html = "<h1>" + tag + " 美丽的标题" + n + "</h1><div class=\"body\"><p>It's 居民 " + n + "</p><p class=\"ad\">广告</p><script>x()</script>"
                        + "<img src=\"" + (n == "2" ? "pic(2).png" : "pic.png") + "\"></div><span class=\"src\">来源" + n + "</span>"
                        + (n == "1" ? "<a class=\"pnext\" href=\"a1_2.html\">2</a>" : "");
                }
                b = b ?? Encoding.UTF8.GetBytes("<html><body>" + html + "</body></html>");
                c.Response.StatusCode = html == null && b != png ? 404 : 200;
                c.Response.ContentLength64 = b.Length;
                c.Response.OutputStream.Write(b, 0, b.Length);
                c.Response.Close();
            }
        }

        internal static DataTable Query(string sql, params object[] args)
        {
            using (SqlConnection cn = new SqlConnection("Data Source=127.0.0.1," + Site.Current.TdsPort + ";Initial Catalog=cms;User ID=sa;Password=x;Pooling=false"))
            {
                SqlCommand cmd = new SqlCommand(sql, cn);
                for (int i = 0; i < args.Length; i++)
                {
                    cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
                }
                DataTable t = new DataTable();
                new SqlDataAdapter(cmd).Fill(t);
                return t;
            }
        }

        /// <summary>
        /// Copies the seeded project cj_demo and its field rules as cj_&lt;tag&gt; (start URL on this server), with column changes.
        /// </summary>
        private static string Project(string tag, string column = null, object value = null)
        {
            string id = "cj_" + tag;
            Copy("jw_c_spider", "caiji_id", new Dictionary<string, object> { { "caiji_id", id }, { "xm_name", id }, { "StartUrl", "http://127.0.0.1:" + port + "/" + tag + "/list.html" }, { column ?? "IsOK", value ?? 1 } });
            Copy("jw_c_spider_ziduans_regex", "spider_id", new Dictionary<string, object> { { "spider_id", id } });
            return id;
        }

        private static void Copy(string table, string key, Dictionary<string, object> set)
        {
            foreach (DataRow r in Query("select * from " + table + " where " + key + "='cj_demo'").Rows)
            {
                set["id"] = (int)Query("select max(id)+1 from " + table).Rows[0][0];
                List<string> cols = new List<string>(), ps = new List<string>();
                List<object> vals = new List<object>();
                foreach (DataColumn c in r.Table.Columns)
                {
                    cols.Add(c.ColumnName);
                    ps.Add("@p" + vals.Count);
                    vals.Add(set.ContainsKey(c.ColumnName) ? set[c.ColumnName] : r[c]);
                }
                Query("insert into " + table + "(" + string.Join(",", cols) + ") values(" + string.Join(",", ps) + ")", vals.ToArray());
            }
        }

        private static DataTable Items(string tag)
        {
            return Query("select n_title,n_cont,n_classid_list,n_cont_state,n_smallpic,laiyuan from jw_c_cont c join jw_U_news u on u.info_id=c.n_cont_id where n_title like @p0 order by n_title", tag + " %");
        }

        private static string Run(string ids)
        {
            return new Http().SignIn().Get("admin/spider/DeleteGatherKW.aspx?id=" + ids);
        }

        [Fact]
        public void Gathers_a_project_with_title_body_and_model_fields_and_a_second_run_adds_no_duplicates()
        {
            string id = Project("plain");
            string page = Run(id);
            Assert.Contains("项目采集全部完成", page);
            DataTable t = Items("plain");
            Assert.Equal(3, t.Rows.Count);
            DataRow r = t.Rows[0];
            Assert.Equal("plain 美丽的标题1", r["n_title"]);
            Assert.Equal("来源1", r["laiyuan"]);
            Assert.Equal("cls_news", r["n_classid_list"]);
            Assert.Equal(1, r["n_cont_state"]);
            string body = (string)r["n_cont"];
            Assert.Contains("<p>It's 居民 1</p>", body);
            Assert.Contains("<p>第二页</p>", body);
            Assert.Contains("src=\"http://127.0.0.1:" + port + "/plain/pic.png\"", body);
            Assert.DoesNotContain("广告", body);
            Assert.DoesNotContain("<script>", body);
            Assert.Contains("src=\"http://127.0.0.1:" + port + "/plain/pic(2).png\"", (string)t.Rows[1]["n_cont"]);
            Assert.Contains("内容已经存在", Run(id));
            Assert.Equal(3, Items("plain").Rows.Count);
        }

        [Fact]
        public void DownImg_stores_the_images_under_upload_and_points_the_body_at_them()
        {
            Run(Project("img", "DownImg", 1));
            DataTable t = Items("img");
            string dir = "/upload/spiderdownpic/" + DateTime.Now.ToString("yyyyMMdd") + "/";
            foreach (DataRow r in t.Rows)
            {
                string src = System.Text.RegularExpressions.Regex.Match((string)r["n_cont"], "src=\"([^\"]*)\"").Groups[1].Value;
                Assert.StartsWith(dir, src);
                Assert.True(File.Exists(Site.Current.Root + src));
                Assert.Equal(src, r["n_smallpic"]);
            }
            Assert.Equal(3, t.Rows.Count);
        }

        [Fact]
        public void Isweiyc_rewrites_title_and_body_with_the_dictionary()
        {
            Run(Project("weiyc", "isweiyc", 1));
            DataRow r = Items("weiyc").Rows[0];
            Assert.Equal("weiyc 漂亮的标题1", r["n_title"]);
            Assert.Contains("It's 市民 1", (string)r["n_cont"]);
        }

        [Fact]
        public void Preview_shows_the_first_item_and_saves_nothing()
        {
            string page = new Http().SignIn().Get("admin/spider/DeleteGatherKW.aspx?is_ts=1&id=" + Project("preview"));
            Assert.Contains("preview 美丽的标题1", page);
            Assert.Contains(HttpUtility.HtmlEncode("<p>It's 居民 1</p>"), page);
            Assert.Contains("测试成功,此采集项目正常", page);
            Assert.DoesNotContain("preview 美丽的标题2", page);
            Assert.Equal(0, Items("preview").Rows.Count);
            page = new Http().SignIn().Get("admin/spider/DeleteGatherKW.aspx?is_ts=1&id=" + Project("previewjs", "Script_Script", 0));
            Assert.Contains(HttpUtility.HtmlEncode("<script>x()</script>"), page);
            Assert.DoesNotContain("<script>", page);
        }

        [Fact]
        public void A_list_page_without_the_list_area_stops_with_the_project_message()
        {
            string page = Run(Project("nolist"));
            Assert.Contains("项目:cj_nolist 获取列表内容时失败，请修改列表范围匹配规则", page);
            Assert.Equal(0, Query("select count(*) from jw_c_cont where n_title like 'nolist %'").Rows[0][0]);
        }

        [Fact]
        public void Two_projects_in_one_list_run_one_after_the_other()
        {
            string page = Run(Project("twoa") + "," + Project("twob"));
            int a0 = page.IndexOf("【项目:cj_twoa开始采集"), a1 = page.IndexOf("项目:cj_twoa采集完成"), b0 = page.IndexOf("【项目:cj_twob开始采集");
            Assert.True(0 <= a0 && a0 < a1 && a1 < b0);
            Assert.Equal(3, Items("twoa").Rows.Count);
            Assert.Equal(3, Items("twob").Rows.Count);
        }

        [Fact]
        public void Next_links_back_to_pages_already_read_end_the_run()
        {
            string page = Run(Project("cycle"));
            Assert.Contains("项目采集全部完成", page);
            DataTable t = Items("cycle");
            Assert.Equal(3, t.Rows.Count);
            string body = (string)t.Rows[0]["n_cont"];
            Assert.Equal(body.IndexOf("第二页"), body.LastIndexOf("第二页"));
            Assert.Contains("<p>It's 居民 1</p>", body);
        }

        private static void SetTimer(int open, int mode, int hour, int perlong, object last, string ids = "")
        {
            Query("update jw_c_spider_timer set isopen_timer=@p0,timer_mode=@p1,timer_hour=@p2,timer_perlong=@p3,last_caiji_time=@p4,caiji_xiangmus=@p5", open, mode, hour, perlong, last, ids);
        }

        /// <summary>
        /// Sets the timer row, ticks once in the site's domain, closes the timer again; true when the tick stamped a run.
        /// </summary>
        private static bool Tick(int open, int mode, int hour, int perlong, object last, string ids = "")
        {
            SetTimer(open, mode, hour, perlong, last, ids);
            Site.Run(typeof(GatherTests), nameof(Tick_in_site));
            object stamp = Query("select last_caiji_time from jw_c_spider_timer").Rows[0][0];
            SetTimer(0, 1, 0, 2, null);
            return stamp is DateTime && (last == null || Math.Abs(((DateTime)stamp - (DateTime)last).TotalSeconds) > 1);
        }

        public static void Tick_in_site()
        {
            HttpContext.Current = null;
            new spider_bytimer().timer_thread();
        }

        [Fact]
        public void A_due_timer_tick_gathers_and_stamps_the_run_and_one_not_due_does_nothing()
        {
            Assert.True(Tick(1, 2, 0, 2, DateTime.Now.AddHours(-3), Project("timer")));
            Assert.Equal(3, Items("timer").Rows.Count);
            Assert.False(Tick(1, 2, 0, 2, DateTime.Now.AddHours(-1), Project("timerno")));
            Assert.Equal(0, Items("timerno").Rows.Count);
        }

        [Fact]
        public void Schedule_rules()
        {
            int h = DateTime.Now.Hour;
            Assert.True(Tick(1, 2, 0, 2, null));
            Assert.False(Tick(0, 2, 0, 2, null));
            Assert.True(Tick(1, 1, h, 2, null));
            Assert.True(Tick(1, 1, h, 2, DateTime.Today.AddDays(-1)));
            Assert.False(Tick(1, 1, h, 2, DateTime.Today));
            Assert.False(Tick(1, 1, (h + 1) % 24, 2, null));
        }

        [Fact]
        public void BK_makes_urls_absolute()
        {
            BK bk = new BK();
            string b = "http://h.test/a/b/list.html";
            Assert.Equal("http://h.test/a/b/x.html", bk.FormatUrl(b, "x.html"));
            Assert.Equal("http://h.test/a/b/x.html", bk.FormatUrl(b, "./x.html"));
            Assert.Equal("http://h.test/x.html", bk.FormatUrl(b, "/x.html"));
            Assert.Equal("http://h.test/a/x.html", bk.FormatUrl(b, "../x.html"));
            Assert.Equal("http://o.test/x.html", bk.FormatUrl(b, "http://o.test/x.html"));
            Assert.Equal("http://h.test/a/b/Pics/X.html", bk.FormatUrl(b, "Pics/X.html"));
            Assert.Equal("HTTP://o.test/X.html", bk.FormatUrl(b, "HTTP://o.test/X.html"));
            Assert.Equal("http://h.test/x.html", bk.FormatUrl("http://h.test", "x.html"));
            Assert.Equal("http://h.test/x.html", bk.FormatUrl("http://h.test", "/x.html"));
            Assert.Equal("http://h.test/a/p.gif", bk.DefiniteUrl("../p.gif", b));
            Assert.Equal("p.gif", bk.DefiniteUrl("p.gif", "no url"));
            Assert.Equal("<img src=\"http://h.test/a/b/p.gif\"> <a href=\"q.html\">", bk.GetUrl(b, "<img src=\"p.gif\"> <a href=\"q.html\">",
                "<[\\S\\s][^>]*(\\ssrc=|\\svalue=|\\shref=)('|\")?([^>\"'\\s]*\\.(gif|jpg))('|\")?[\\S\\s][^>]*>"));
            Assert.Equal("$UrlIsFalse", bk.GetHttpPageCode("http://x", Encoding.UTF8));
            Assert.Equal("$GetFalse", bk.GetHttpPageCode("http://127.0.0.1:" + Site.FreePort() + "/", Encoding.UTF8));
        }

        [Fact]
        public void BK_fetches_a_page_and_keeps_the_session()
        {
            Environment.SetEnvironmentVariable("GATHER_TEST_PORT", port.ToString());
            Site.Run(typeof(GatherTests), nameof(BK_in_site));
        }

        public static void BK_in_site()
        {
            string url = "http://127.0.0.1:" + Environment.GetEnvironmentVariable("GATHER_TEST_PORT") + "/bk/a3.html";
            Web.Request();
            HttpSessionStateContainer session = (HttpSessionStateContainer)SessionStateUtility.GetHttpSessionStateFromContext(HttpContext.Current);
            Assert.Contains("bk 美丽的标题3", new BK().GetHttp(url));
            Assert.False(session.IsAbandoned);
            HttpContext.Current = null;
            Assert.Contains("bk 美丽的标题3", new BK().GetHttp(url));
        }

        [Fact]
        public void BK_cuts_filters_and_strips_by_regex()
        {
            BK bk = new BK();
            Assert.Equal(new[] { "1", "2" }, bk.CutStr("<b>1</b><b>2</b>", "<b>(.*?)</b>"));
            Assert.Equal(new[] { "" }, bk.CutStr("none", "<b>(.*?)</b>"));
            Assert.Equal("ac", bk.BKFilter("a<i>x</i>c", "<i>\n</i>\nx"));
            Assert.Equal("ac", bk.BKFilter("a<i>x</i>c", "<i>\r\n</i>\r\nx"));
            Assert.Equal("a b", bk.ScriptHtml("a<iframe src=x> b", "Iframe", 1));
            Assert.Equal("a b", bk.ScriptHtml("a<script>x</script> b", "Script", 2));
            Assert.Equal("a x b", bk.ScriptHtml("a <div class=d>x</DIV> b", "Div", 3));
            Assert.Equal("a x b", bk.HtmlScript("a <p>x</p> b"));
        }
    }
}
