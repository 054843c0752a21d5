using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactoryDb;
using WELVOZA.lib.searcher;
using Xunit;

namespace Tests
{
    [Collection("site")]
    public class SearchTests
    {
        const string HitKey = "江南旅游";

        static string Get(string key, string page = null, string more = "")
        {
            string q = key == null ? "" : "?key=" + HttpUtility.UrlEncode(key) + (page == null ? "" : "&page=" + page) + more;
            return new WebClient { Encoding = Encoding.UTF8 }.DownloadString(Site.Current.Url("search.aspx" + q));
        }

        static int[] Ids(string html)
        {
            return Regex.Matches(html, "id=\"item_(\\d+)\"").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        }

        [Fact]
        public void Key_of_several_words_finds_the_items_ranked_over_two_pages()
        {
            // 春季/旅游/攻略 in the title or in the body; ranked by the sum of the words' positions in the title, highest first
            string p1 = Get("春季旅游攻略");
            Assert.Contains("找到相关结果 14 个", p1);
            Assert.Equal(new[] { 71, 70, 69, 68, 67, 66, 65, 64, 63, 62 }, Ids(p1));
            Assert.Contains("href=\"search.aspx?key=" + HttpUtility.UrlEncode("春季旅游攻略") + "&amp;page=2\"", p1);
            Assert.Equal(new[] { 61, 72, 73, 74 }, Ids(Get("春季旅游攻略", "2")));
            // the ajax place request (mode 1) of an item answers the count, with no list
            string ajax = Get("春季旅游攻略", null, "&isajax=1&isyou=0&company_id=61");
            Assert.Contains("找到相关结果 14 个", ajax);
            Assert.Empty(Ids(ajax));
        }

        [Fact]
        public void Hit_is_counted_in_skeyword_on_the_first_page()
        {
            Get(HitKey);
            Get(HitKey);
            Get(HitKey, "2");
            Site.Run(typeof(SearchTests), nameof(Hit_in_site));
        }

        public static void Hit_in_site()
        {
            Web.Request();
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, "select ClickNumber from jw_skeyword where keyword=@k", welvozaDbParameter.make("@k", HitKey));
            Assert.Equal("2", dt.Rows[0][0].ToString());
        }

        [Fact]
        public void Empty_key_gives_the_empty_result()
        {
            string html = Get(null);
            Assert.Contains("关键字不能为空", html);
            Assert.Empty(Ids(html));
        }

        [Fact]
        public void Key_with_no_match_gives_the_no_result_state()
        {
            string html = Get("火星殖民");
            Assert.Contains("找到相关结果 0 个", html);
            Assert.Contains("没有找到与 [火星殖民] 相关的网页", html);
            Assert.Empty(Ids(html));
            // the key is shown as text
            Assert.Contains("没有找到与 [&lt;b&gt;火星殖民&lt;/b&gt;] 相关的网页", Get("<b>火星殖民</b>"));
        }
    }

    public class RuanSysTests
    {
        [Fact]
        public void Snippets_take_each_words_first_place_with_context_narrowing_as_words_grow()
        {
            int flg;
            string one = new string('X', 70) + "旅游" + new string('y', 80);
            Assert.Equal(".." + new string('x', 60) + "旅游" + new string('y', 60) + "..", ruan_sys.jiqu_key_str(one, "旅游", 1, out flg));
            Assert.Equal(1, flg);
            string three = "春季" + new string('a', 30) + "旅游" + new string('b', 30) + "攻略cc";
            string a20 = new string('a', 20), b20 = new string('b', 20);
            Assert.Equal("..春季" + a20 + "...." + a20 + "旅游" + b20 + "...." + b20 + "攻略cc..", ruan_sys.jiqu_key_str(three, "春季旅游攻略", 1, out flg));
        }

        [Fact]
        public void Snippet_without_a_match_is_the_cut_text_or_nothing()
        {
            int flg;
            Assert.Equal("abcdefghijklmnopqrstuvwx...", ruan_sys.jiqu_key_str("abcdefghijklmnopqrstuvwxyzABCD", "火星", 1, out flg));
            Assert.Equal(1, flg);
            Assert.Equal("  ...", ruan_sys.jiqu_key_str("  ", "火星", 1, out flg));
            Assert.Equal(0, flg);
            Assert.Equal("", ruan_sys.jiqu_key_str("abc", "火星", 0, out flg));
            Assert.Equal(1, flg);
        }

        [Fact]
        public void Pager_is_empty_blank_or_an_error_outside_many_pages()
        {
            Assert.Equal("", ruan_sys.Pagerlist(0, "1", 10, 10, "s.aspx?key=a"));
            Assert.Equal(" ", ruan_sys.Pagerlist(5, "1", 10, 10, "s.aspx?key=a"));
            Assert.Equal("<ul><li>页码有误！！</li></ul>", ruan_sys.Pagerlist(25, "4", 10, 10, "s.aspx?key=a"));
            Assert.Equal("<ul><li>页码有误！！</li></ul>", ruan_sys.Pagerlist(25, "0", 10, 10, "s.aspx?key=a"));
        }

        [Fact]
        public void Pager_links_the_other_pages_of_the_block()
        {
            Assert.Equal("<font color=#0000ff>[<a href=\"s.aspx?key=a&amp;page=1\" title=\"第1页\"><font color=#0000ff>1</font></a>]</font> <2>"
                + "<font color=#0000ff>[<a href=\"s.aspx?key=a&amp;page=3\" title=\"第3页\"><font color=#0000ff>3</font></a>]</font> ",
                ruan_sys.Pagerlist(25, "2", 10, 10, "s.aspx?key=a"));
            Assert.StartsWith("<1><font", ruan_sys.Pagerlist(25, "x", 10, 10, "s.aspx?key=a"));
            // page 15 of 25: block 11-21, previous and next; a page= in the link is replaced
            string html = ruan_sys.Pagerlist(250, "15", 10, 10, "s.aspx?key=a&page=3");
            Assert.StartsWith("<font color=#0000ff><a href=\"s.aspx?key=a&amp;page=14\" title=\"上一页\">", html);
            Assert.Contains("<15>", html);
            Assert.Contains("page=11\"", html);
            Assert.Contains("page=21\"", html);
            Assert.DoesNotContain("page=10\"", html);
            Assert.DoesNotContain("page=22\"", html);
            Assert.EndsWith("<a href=\"s.aspx?key=a&amp;page=16\" title=\"下一页\"><font color=#0000ff>[下一页]</font></a></font> ", html);
            Assert.DoesNotContain("下一页", ruan_sys.Pagerlist(250, "25", 10, 10, "s.aspx?key=a"));
            // a link with no query string takes the page as its first field
            Assert.StartsWith("<font color=#0000ff>[<a href=\"s.aspx?page=1\"", ruan_sys.Pagerlist(25, "2", 10, 10, "s.aspx"));
        }

        [Fact]
        public void Reader_rows_are_copied_with_their_types_and_nulls()
        {
            DataTable src = new DataTable();
            src.Columns.Add("id", typeof(int));
            src.Columns.Add("d", typeof(DateTime));
            src.Columns.Add("t", typeof(string));
            src.Rows.Add(7, new DateTime(2024, 3, 5), "a");
            src.Rows.Add(DBNull.Value, DBNull.Value, DBNull.Value);
            DataTable dt = ruan_sys.Convertdrtodt(src.CreateDataReader());
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal(7, dt.Rows[0]["id"]);
            Assert.Equal(new DateTime(2024, 3, 5), dt.Rows[0]["d"]);
            Assert.Equal("a", dt.Rows[0]["t"]);
            Assert.True(dt.Rows[1].IsNull("id") && dt.Rows[1].IsNull("d") && dt.Rows[1].IsNull("t"));
        }

        [Fact]
        public void Int_parsing_takes_whole_ints_only()
        {
            Assert.True(ruan_sys.IsInt("12"));
            Assert.True(ruan_sys.IsInt("-3"));
            Assert.False(ruan_sys.IsInt("abc"));
            Assert.False(ruan_sys.IsInt(""));
            Assert.False(ruan_sys.IsInt(null));
            Assert.False(ruan_sys.IsInt("1.5"));
            Assert.False(ruan_sys.IsInt("3000000000"));
        }
    }
}
