using System;
using System.Data;
using System.Web.UI.WebControls;
using WELVOZA.lib.searcher;

namespace WELVOZA
{
    /// <summary>
    /// 站内搜索: 内容表的标题与正文
    /// </summary>
    public class search : do_searcher
    {
        protected Repeater main, pic, xiangguan;
        protected string fenye_html;

        protected void Page_Load(object sender, EventArgs e)
        {
            sfilename = "search.aspx";
            DataTable dt_main, dt_pic, dt_xiangguan;
            do_fenci_search("id", "n_title,n_cont", "n_title", "_c_cont", "id,n_title,n_cont", out dt_main, out dt_pic, out dt_xiangguan, out fenye_html);
            main.DataSource = dt_main;
            pic.DataSource = dt_pic;
            xiangguan.DataSource = dt_xiangguan;
            DataBind();
        }
    }
}
