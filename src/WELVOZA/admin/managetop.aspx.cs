/*
 * Renders the admin top frame: the constructor sets the base directory and runs the configuration
 * and base initialisation, then Page_Load fills navi_index from getMenu, sets debugmsg when
 * debugging, and calls getVer. getMenu asks checkPr once per module, and checkPr stores each code
 * in Authority_Code before calling CheckAuthority, so the checks run strictly one after another.
 * getVer probes the update address from the server and fills checkveriframe with an iframe,
 * nothing, or a fallback notice.
 */
using System;
using System.Net;
using System.Drawing.Imaging;
using System.IO;
using WELVOZA.lib.model;

namespace WELVOZA.admin
{
	public class manageTop : WELVOZA.lib.ui.ManagePage
	{
        protected System.Web.UI.HtmlControls.HtmlContainerControl navi_index;

		public  string debugmsg="";
        protected System.Web.UI.HtmlControls.HtmlContainerControl checkveriframe;
        /// <summary>
        /// Static, so one value is shared by all requests in the application domain.
        /// </summary>
        public static int is_developing = 0;
		public manageTop()
		{
			WELVOZA.lib.model.sys_vars.dir_set="../";
            WELVOZA.lib.model.WELVOZAConfig.WELVOZAConfig_init();
			ruan_base_init();
		}
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
            init_managepage();

            navi_index.InnerHtml = getMenu();

            // Either flag equal to 1 is enough; otherwise debugmsg keeps its empty initial value.
            if (sys_vars.is_debug == 1 || is_developing == 1)
            {
                debugmsg = "<font size=5>调式模式,且dll未加密</font>";
            }

            getVer();
		}
        /// <summary>
        /// 菜单
        /// </summary>
        /// <returns></returns>
        protected string getMenu()
        {
            // Each permitted module adds one cell to a single row, in the fixed order below; an
            // administrator allowed only the model and settings modules gets the spacer cell plus
            // two buttons.
            string rt = "<table border=\"0\" cellpadding=\"0\" cellspacing=\"0\" align=\"left\">\r";
            rt += "<tr align=\"left\"><td width=\"6\" height=\"38\"></td>";

            rt += checkPr("lm000p", "lanmu_sites", "channel/Gclass_list.aspx", "核心管理");
            rt += checkPr("md000p", "model", "model/Gmodel_list.aspx", "内容模型");
            rt += checkPr("tpl000p", "tpl", "tplabel/Gtpl_list.aspx", "模板标签");
            rt += checkPr("htm000p", "html", "tplabel/Ghtml_maker.aspx", "生成html");
            rt += checkPr("admins000p", "admins", "auth/Gadmin_list.aspx", "管理/会员");
            rt += checkPr("sets000p", "sets", "settings/Gsets.aspx", "系统设置");
            rt += checkPr("eprog000p", "eprog", "eprog/Gvisual_ascx_admin.aspx", "拖拽式编程");
            rt += checkPr("caiji000p", "caiji", "spider/Gcaijilist.aspx", "采集");
            rt += "</td>";

            return rt+"<td></td></tr></table>";
        }
        public string checkPr(string code,string ID, string href,string Name)
        {
            this.Authority_Code=code;
            string lm_cc=String.Empty;
            // When the check fails, the empty string is returned, so that module drops out of the
            // menu without leaving a placeholder cell.
            if (CheckAuthority())
            {
                if (code == "B001")
                {
                    lm_cc = lm_cc + "<td class=\"button_down\" style=\"width:82px;padding-left:14px;background-repeat:no-repeat;text-align:left;cursor:pointer;\"><a href=\"menu.aspx?Type=" + ID + "\" target=\"menu\" onmouseover=\"javascript:top.menu.setshorcutmenu('block');\" onmouseout=\"//javascript:top.menu.setshorcutmenu('none');\" onclick=\"javascript:loactionURLtm('" + href + "')\" >"+Name+"</a></td>";
                }
                else
                {
                    if (code=="B006")
                    {
                        lm_cc = lm_cc + "<td class=\"button_down\" style=\"width:82px;padding-left:14px;background-repeat:no-repeat;text-align:left;cursor:pointer;\"><a href=\"menu.aspx?Type=" + ID + "\" target=\"menu\" onmouseover=\"javascript:top.menu.setshorcutmenu('none');\" onclick=\"j \">"+Name+"</a></td>";

                    }
                    else
                    {
                        lm_cc = lm_cc + "<td class=\"button_down\" style=\"width:82px;padding-left:14px;background-repeat:no-repeat;text-align:left;cursor:pointer;\"><a href=\"menu/menu.aspx?Type=" + ID + "\" target=\"menu\" onmouseover=\"javascript:top.menu.setshorcutmenu('none');\" onclick=\"javascript:loactionURL('" + href + "')\">"+Name+"</a></td>";

                    }
                }
                
            }
            return lm_cc;
        }

        public void getVer() {
            // Runs on every page load, so each view of the top frame makes one server-side request
            // to the update address.
            System.Net.HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(sys_vars.my_welvoza_update_url);
            try {
                    httpWebRequest.Method = "GET"; //使用哪种方式访问网页
                    httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                    // With redirects off, a redirect comes back with its own status instead of
                    // being followed, so it fails the OK test and leaves the frame empty.
                    httpWebRequest.AllowAutoRedirect = false; //是否允许302跳转
                    // Caps the wait at 1.5 seconds; a timeout throws into the catch, which shows
                    // the fallback notice instead of stalling the page.
                    httpWebRequest.Timeout = 1500; //事件豪秒
                    // Error statuses such as 404 or 500 make GetResponse throw a WebException, so
                    // they reach the catch, not the status test.
                    System.Net.HttpWebResponse MyHttpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();


                    if (MyHttpWebResponse.StatusCode.ToString() != "OK")
                    {
                        checkveriframe.InnerHtml = "";
                    }
                    else{
                        // The browser fetches the same address again inside the iframe; the server
                        // request only decides whether to show it.
                        checkveriframe.InnerHtml = "<iframe style=\"width:98%;height:15px;\" frameborder=\"no\" border=\"0\" marginwidth=\"0\" marginheight=\"0\" scrolling=\"no\" src=\"" + sys_vars.my_welvoza_update_url + "\"></iframe>";
                    }
                    MyHttpWebResponse.Close();
                }
                catch {
                    checkveriframe.InnerHtml = "<span style=\"padding-top:8px;height:15px;\" class=\"reshow\">访问官方站失败!,<a href=\"http://cms.example\" target=\"_blank\" class=\"reshow\">点击这里获取最新信息.</a></span>";
                }
        }

    }
}
