using System;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using ALTALIX.neibu.zhanquan.lib;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactoryData;
using WELVOZA.lib.dalFactoryDb;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Plays the search engine and the article sites on 127.0.0.1: /s?wd=K links the searches Ka and Kb and the
    /// articles /a/K/1..3.html; requests are counted by path.
    /// </summary>
    public class SearchServer : IDisposable
    {
        public readonly int Port = Site.FreePort();
        public readonly ConcurrentDictionary<string, int> Hits = new ConcurrentDictionary<string, int>();
        readonly HttpListener listener = new HttpListener();

        public SearchServer()
        {
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static string Title(string k, int n) { return k + "的第" + n + "篇文章"; }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = listener.GetContext(); } catch { return; }
                string path = c.Request.Url.AbsolutePath, wd = HttpUtility.ParseQueryString(c.Request.Url.Query)["wd"];
                Hits.AddOrUpdate(path, 1, (p, n) => n + 1);
                string html;
                if (path == "/s")
                {
                    html = string.Format("<title>{0}</title><a href=\"/s?wd={0}a\">{0}a</a> <a href='/s?wd={0}b'>{0}b</a>", wd);
                    for (int n = 1; n <= 3; n++) html += string.Format(" <a href=\"/a/{0}/{1}.html\" target=_blank><b>{2}</b></a>", wd, n, Title(wd, n));
                }
                else
                {
                    string k = path.Split('/')[2], para = "<p>" + k + "这篇文章讲的是坏词和禁词以外的事情，段落里有足够多的文字，好让正文抽取把它认作文章的正文部分。</p>";
                    html = "<title>" + Title(k, int.Parse(path.Substring(path.Length - 6, 1))) + "</title><body><div><a href=\"/\">首页</a></div><article>"
                        + para + para + para + para + "</article></body>";
                }
                byte[] b = Encoding.UTF8.GetBytes("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">" + html + "</html>");
                c.Response.ContentLength64 = b.Length;
                c.Response.OutputStream.Write(b, 0, b.Length);
                c.Response.Close();
            }
        }

        public void Dispose() { listener.Stop(); }
    }

    /// <summary>
    /// An ASP.NET application domain on a second root (see OtherRoot).
    /// </summary>
    public class Dom : MarshalByRefObject
    {
        public AppDomain Domain() { return AppDomain.CurrentDomain; }

        public string Call(string method)
        {
            try { typeof(TickJobTests).GetMethod(method).Invoke(null, null); return null; }
            catch (TargetInvocationException e) { return e.InnerException.ToString(); }
        }

        public override object InitializeLifetimeService() { return null; }
    }

    [Serializable]
    public class FailingJob : resume_able_thread_base_class
    {
        public override string main_thread_by_tick_method() { throw new Exception("boom"); }
    }

    /// <summary>
    /// With tick set, brings on the timer's next tick (DoBkExec on another thread) while it runs; else notes whether
    /// such a tick ran it.
    /// </summary>
    [Serializable]
    public class TickingJob : resume_able_thread_base_class
    {
        public static bool ticking;
        public static bool? ranInTick;
        public bool tick;

        public override string main_thread_by_tick_method()
        {
            if (!tick)
            {
                ranInTick = ticking;
                return "del_me";
            }
            ticking = true;
            Thread t = new Thread(() => BkExecManager.Execer.DoBkExec(null));
            t.Start();
            t.Join();
            ticking = false;
            return "del_me";
        }
    }

    [Collection("site")]
    public class TickJobTests : IClassFixture<SearchServer>
    {
        const string Feifaci = "坏词 好词\n禁词\n";
        readonly SearchServer server;

        public TickJobTests(SearchServer server)
        {
            this.server = server;
            Environment.SetEnvironmentVariable("TICK_TEST_PORT", server.Port.ToString());
        }

        [Fact]
        public void Timer_started_by_Application_Start_counts_ticks_in_the_log()
        {
            new WebClient().DownloadString(Site.Current.Url("admin/login.aspx"));
            int first = 0, last = 0;
            for (int i = 0; i < 150 && (first == 0 || last == first); i++)
            {
                Thread.Sleep(200);
                MatchCollection m = Regex.Matches(ReadShared(Site.Current.Root + "log.txt"), @"cur_tick: (\d+)");
                last = m.Count == 0 ? 0 : int.Parse(m[m.Count - 1].Groups[1].Value);
                first = first == 0 ? last : first;
            }
            Assert.True(first > 0 && last > first, "ticks " + first + " then " + last);
        }

        [Fact]
        public void Saved_job_resumes_after_a_restart_past_a_damaged_file_and_a_failing_job_is_logged_once_and_dropped()
        {
            string root = OtherRoot();
            InDomain(root, nameof(Save_jobs_in_site));
            InDomain(root, nameof(Restart_in_site));
            string log = File.ReadAllText(root + "log.txt");
            Assert.Contains("cur_tick: 42", log);
            Assert.Contains("fail error:boom", log);
            Assert.Contains("错误信息:boom<BR>", log);
            Assert.DoesNotContain("错误信息:0<BR>", log);
            Assert.False(File.Exists(root + "App_Data/BkItem/runtime_dat_fail__1.bin"));
            Assert.True(File.Exists(root + "App_Data/BkItem/runtime_dat_zhunquan_thread__1.bin"));
        }

        public static void Save_jobs_in_site()
        {
            // the timer's tick during the drain that goes on after a failing job starts no second drain
            BkExecManager.Execer.AddBkExecItem(new ExecItem(new FailingJob { mythreadname = "fail" }, "_1", null, "fail", "", true));
            BkExecManager.Execer.AddBkExecItem(new ExecItem(new TickingJob { mythreadname = "ticking", tick = true }, "_1", null, "ticking", "", true));
            BkExecManager.Execer.AddBkExecItem(new ExecItem(new TickingJob { mythreadname = "later" }, "_1", null, "later", "", true));
            BkExecManager.Execer.DoBkExec(null);
            Assert.Equal(false, TickingJob.ranInTick);
            // a job whose parameter cannot be serialized, then the job saved again under its name
            Assert.Throws<SerializationException>(() => new ExecItem(new FailingJob { mythreadname = "fail" }, "_1", new object[] { new GetRemoteObj() }, "fail", "", true));
            new ExecItem(new resume_able_thread_tick_show { mythreadname = "zhunquan_thread", cur_tick = 41 }, "_1", null, "tick", "", true);
            new ExecItem(new FailingJob { mythreadname = "fail" }, "_1", null, "fail", "", true);
            // a job file cut short
            byte[] job = File.ReadAllBytes(BkExecManager.DataPath + "runtime_dat_zhunquan_thread__1.bin");
            File.WriteAllBytes(BkExecManager.DataPath + "runtime_dat_damaged__1.bin", job.Take(job.Length / 2).ToArray());
        }

        public static void Restart_in_site()
        {
            resume_able_thread.add_sys_tick_task();
            string saved = BkExecManager.DataPath + "runtime_dat_zhunquan_thread__1.bin";
            Assert.Equal(41, ((resume_able_thread_tick_show)ExecItem.GetObject(saved).ExecItemClass).cur_tick);
            BkExecManager.Execer.DoBkExec(null);
            new ExecItem(new resume_able_thread_tick_show { mythreadname = "damaged" }, "_1", null, "tick", "", true);
        }

        [Fact]
        public void Keyword_gathering_for_a_class_starts_afresh_after_a_failed_step()
        {
            string root = OtherRoot();
            int port = Site.FreePort();
            File.WriteAllText(root + "web.config", File.ReadAllText(root + "web.config").Replace("127.0.0.1," + Site.Current.TdsPort, "127.0.0.1," + port));
            // a database of its own, apart from the one whose classes the site's jobs gather keywords for
            Process db = Process.Start(new ProcessStartInfo("dotnet", string.Format("\"{0}/stubs/TdsServer/bin/Release/net10.0/TdsServer.dll\" --port {1} --db \"{2}App_Data/cms.sqlite\" --init \"{3}App_Data/schema.sql\"",
                Site.Repo, port, root, Site.Current.Root)) { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                Site.WaitPort(port);
                InDomain(root, nameof(Failed_step_in_site));
            }
            finally
            {
                db.Kill();
                db.WaitForExit();
            }
        }

        public static void Failed_step_in_site()
        {
            string cls = OpenClass(""), maxcount = "update jw_zz_webs_settings set set_value=@q where webid=@p and set_type='words_caiji_maxcount'";
            ruan_api_caiji_more_keys_by_ticks_class job = new ruan_api_caiji_more_keys_by_ticks_class { mythreadname = "t", per_do_ticks_num = 1 };
            // the class's first step; the next fails, as the site's keyword count is emptied (and then set again)
            job.main_thread_by_tick_method();
            Sql(maxcount, "s_" + cls, "");
            job.per_do_ticks_num = 1;
            job.main_thread_by_tick_method();
            Sql(maxcount, "s_" + cls, "20");
            job.per_do_ticks_num = 10;
            job.main_thread_by_tick_method();
            Assert.Equal(string.Format("{0}a\n{0}b\n{0}aa\n{0}ab\n{0}ba\n{0}bb\n", cls), Sql("select zz_keywords from jw_c_class where classid=@p", cls).Rows[0][0]);
        }

        [Fact]
        public void Jobs_started_by_the_site_store_every_related_keyword_and_their_articles_in_time()
        {
            new WebClient().DownloadString(Site.Current.Url("admin/login.aspx"));
            Site.Run(typeof(TickJobTests), nameof(Open_in_site));
            string cls = Environment.GetEnvironmentVariable("TICK_TEST_CLASS"), keys = "";
            DataTable articles = null;
            try
            {
                for (int i = 0; i < 150 && (articles == null || articles.Rows.Count < 3); i++)
                {
                    Thread.Sleep(200);
                    keys = GatherTests.Query("select zz_keywords from jw_c_class where classid=@p0", cls).Rows[0][0].ToString();
                    articles = GatherTests.Query("select n_title from jw_c_cont where n_classid_list=@p0 and n_title like @p1", cls, cls + "%");
                }
            }
            finally
            {
                GatherTests.Query("update jw_c_class set zz_isopen_caiji=0 where classid=@p0", cls);
            }
            Assert.Equal(string.Format("{0}a\n{0}b\n{0}aa\n{0}ab\n{0}ba\n{0}bb\n", cls), keys);
            Assert.True(articles.Rows.Count >= 3, articles.Rows.Count + " articles");
            foreach (DataRow r in articles.Rows)
            {
                Assert.Matches("^" + cls + "(a|b|aa|ab|ba|bb)的第[123]篇文章$", (string)r[0]);
            }
        }

        public static void Open_in_site()
        {
            Environment.SetEnvironmentVariable("TICK_TEST_CLASS", OpenClass(""));
        }

        [Fact]
        public void Article_gathering_saves_new_articles_of_a_keyword_with_forbidden_words_replaced()
        {
            string key = "art" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Environment.SetEnvironmentVariable("TICK_TEST_KEY", key);
            Site.Run(typeof(TickJobTests), nameof(Articles_in_site));
            Assert.False(server.Hits.ContainsKey("/a/" + key + "/1.html"));
            Assert.True(server.Hits.ContainsKey("/a/" + key + "/2.html"));
        }

        public static void Articles_in_site()
        {
            string key = Environment.GetEnvironmentVariable("TICK_TEST_KEY"), url = "http://127.0.0.1:" + Environment.GetEnvironmentVariable("TICK_TEST_PORT") + "/a/" + key + "/";
            new cj_data().zz_update_setting("feifaci", Feifaci);
            Sql("insert into jw_c_cont (id, n_cont_id, n_classid_list, get_from_url) values (" + Public.getNumeId("_c_cont", "id") + ", @p, 'x', @p)", url + "1.html");
            string cls = OpenClass(key + "\n");
            Assert.Equal("redo_it", new ruan_api_caiji_artc_by_ticks_class { mythreadname = "t" }.main_thread_by_tick_method());
            Sql("update jw_c_class set zz_isopen_caiji=0 where classid=@p", cls);
            Assert.Equal(1, Sql("select id from jw_c_cont where get_from_url=@p", url + "1.html").Rows.Count);
            for (int n = 2; n <= 3; n++)
            {
                DataTable dt = Sql("select n_title, n_cont, n_classid_list from jw_c_cont where get_from_url=@p", url + n + ".html");
                Assert.NotEqual(0, dt.Rows.Count);
                Assert.Equal(SearchServer.Title(key, n), dt.Rows[0]["n_title"].ToString());
                Assert.Equal(cls, dt.Rows[0]["n_classid_list"].ToString());
                Assert.Contains(key + "这篇文章讲的是好词和***以外的事情", dt.Rows[0]["n_cont"].ToString());
            }
        }

        [Fact]
        public void Job_whose_script_function_is_missing_logs_the_call_error_and_goes_on()
        {
            string root = OtherRoot(), script = root + "post_scripts_Lib/sys_get_xiangguan.txt";
            string code = File.ReadAllText(script);
            File.WriteAllText(script, code.Substring(0, code.IndexOf("public string[][] get_artc")));
            InDomain(root, nameof(Missing_in_site));
            Assert.Matches("ruan_api_caiji_artc_by_ticks_class error:.*get_artc", File.ReadAllText(root + "log.txt"));
        }

        public static void Missing_in_site()
        {
            string cls = OpenClass("missing\n");
            ruan_api_caiji_artc_by_ticks_class job = new ruan_api_caiji_artc_by_ticks_class { mythreadname = "t" };
            Assert.Equal("redo_it", job.main_thread_by_tick_method());
            Sql("update jw_c_class set zz_isopen_caiji=0 where classid=@p", cls);
        }

        [Fact]
        public void Script_sections_are_read_by_tag_name()
        {
            string txt = "[$websystype]\nsys_a\n[$CODE]int x;[$more]m";
            Assert.Equal("\nsys_a\n", zhanquan.get_txtinfo_by_tagname("WebSysType", txt));
            Assert.Equal("int x;", zhanquan.get_txtinfo_by_tagname("code", txt));
            Assert.Equal("m", zhanquan.get_txtinfo_by_tagname("more", txt));
            Assert.Equal("", zhanquan.get_txtinfo_by_tagname("none", txt));
        }

        [Fact]
        public void Links_are_made_absolute_against_the_page_address()
        {
            GetRemoteObj g = new GetRemoteObj();
            string page = "http://h.cn:81/d/e/p.html";
            Assert.Equal("http://x.org/a.html", g.DefiniteUrl("http://x.org/a.html", page));
            Assert.Equal("http://h.cn:81/a/b.html", g.DefiniteUrl("/a/b.html", page));
            Assert.Equal("http://h.cn:81/d/e/b.html", g.DefiniteUrl("./b.html", page));
            Assert.Equal("http://h.cn:81/d/b.html", g.DefiniteUrl("../b.html", page));
            Assert.Equal("http://h.cn:81/d/e/b.html", g.DefiniteUrl("b.html", page));
            Assert.Equal("http://h.cn:81/s/sub/", g.DefiniteUrl("sub", "h.cn:81/s"));
            Assert.Equal("http://www.x.com/a/b.html", g.DefiniteUrl("www.x.com/a/b.html", page));
        }

        [Fact]
        public void Link_extraction_gives_each_address_with_its_inner_text()
        {
            string[][] links = new GetRemoteObj().zzj_GetHref_and_hreftext(
                "<A HREF=\"/a.html\" class=x>A <b>1</b></A> <a href='b.html'>B</a> <a href=c.html>C</a> <a name=n>N</a>");
            Assert.Equal(3, links.Length);
            Assert.Equal(new[] { "/a.html", "A <b>1</b>" }, links[0]);
            Assert.Equal(new[] { "b.html", "B" }, links[1]);
            Assert.Equal(new[] { "c.html", "C" }, links[2]);
        }

        [Fact]
        public void Forbidden_words_and_synonyms_are_replaced()
        {
            string root = OtherRoot();
            Environment.SetEnvironmentVariable("TICK_TEST_PINYIN", Site.Current.Root + "App_Data/wordsplit/PinYinHanZi.xml");
            InDomain(root, nameof(Replacements_in_site));
        }

        public static void Replacements_in_site()
        {
            new cj_data().zz_update_setting("feifaci", Feifaci);
            Assert.Equal("好词、***、好词", new GetRemoteObj().rep_feifa_keys("坏词、禁词、坏词"));
            new cj_data().zz_update_setting("feifaci", "甲　乙\n\n丙 丁 戊");
            Assert.Equal("乙丁", new GetRemoteObj().rep_feifa_keys("甲丙"));
            new cj_data().zz_update_setting("feifaci", Feifaci);
            Assert.Equal("漂亮的花迅速开放", new d_weiyuanchuang().make_wei_yuanchuang("美丽的花快速开放"));
            Assert.ThrowsAny<Exception>(() => new d_weiyuanchuang().make_wei_yuanchuang_tongyin("新文"));
            Directory.CreateDirectory(HttpRuntime.AppDomainAppPath + "App_Data/wordsplit");
            File.Copy(Environment.GetEnvironmentVariable("TICK_TEST_PINYIN"), HttpRuntime.AppDomainAppPath + "App_Data/wordsplit/PinYinHanZi.xml");
            Assert.Equal("心问", new d_weiyuanchuang().make_wei_yuanchuang_tongyin("新文"));
        }

        /// <summary>
        /// Points the search settings at the test's server and adds an open top class whose keywords are given.
        /// </summary>
        static string OpenClass(string keywords)
        {
            new cj_data();
            foreach (DataRow r in Sql("select set_type, set_value from zz_settings").Rows)
            {
                Sql("update zz_settings set set_value=@p where set_type=@q", Regex.Replace(r[1].ToString(), @"127\.0\.0\.1:\d+",
                    "127.0.0.1:" + Environment.GetEnvironmentVariable("TICK_TEST_PORT")), r[0].ToString());
            }
            string cls = "kw" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Sql("insert into jw_c_class (id, classid, class_name, SiteID, ParentID, isRecyle, is_sysclass_or_link_or_danPage, zz_isopen_caiji, zz_keywords) values ("
                + Public.getNumeId("_c_class", "id") + ", @p, @p, 's_' + @p, '0', 0, 'lanmu', 1, @q)", cls, keywords);
            return cls;
        }

        static DataTable Sql(string sql, string p, string q = null)
        {
            return DbHelper.ExecuteTable(CommandType.Text, sql, welvozaDbParameter.make("@p", p), welvozaDbParameter.make("@q", q));
        }

        static DataTable Sql(string sql)
        {
            return DbHelper.ExecuteTable(CommandType.Text, sql);
        }

        /// <summary>
        /// A second root on the same database (in the run folder the harness deletes), so that its job files, log and
        /// scripts stay apart from the served site's, whose timer runs its jobs; it has its own synonym
        /// dictionary (wei_yc_Db).
        /// </summary>
        static string OtherRoot()
        {
            string root = Site.Current.Root.TrimEnd('/') + "-run/" + Guid.NewGuid().ToString("N") + "/";
            Site.CopyDir(Site.Current.Root + "bin", root + "bin");
            Site.CopyDir(Site.Current.Root + "post_scripts_Lib", root + "post_scripts_Lib");
            Directory.CreateDirectory(root + "App_Data/BkItem");
            File.WriteAllText(root + "App_Data/wei_yc.txt", "美丽→漂亮\n快速→迅速\n");
            File.Copy(Site.Current.Root + "web.config", root + "web.config");
            return root;
        }

        static void InDomain(string root, string method)
        {
            Dom d = (Dom)ApplicationHost.CreateApplicationHost(typeof(Dom), "/", root);
            AppDomain domain = d.Domain();
            try
            {
                string err = d.Call(method);
                Assert.True(err == null, err);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        static string ReadShared(string path)
        {
            if (!File.Exists(path)) return "";
            using (StreamReader r = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
            {
                return r.ReadToEnd();
            }
        }
    }
}
