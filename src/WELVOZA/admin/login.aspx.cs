using System;
using WELVOZA.lib.dalFactory;
using WELVOZA.lib.model;

namespace WELVOZA.admin
{
    /// <summary>
    /// 管理员登录
    /// </summary>
    public class login : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlContainerControl msg;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                return;
            }
            string name = Request["UserName"];
            string pwd = Request["PassWord"];
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(pwd))
            {
                msg.InnerHtml = sys_vars.strsv["msg", "pwderr"];
                return;
            }
            GlobalUserInfo info;
            if (DataAccess.CreateUserLogin().AdminLogin(name, pwd, out info) != EnumLoginState.Succeed)
            {
                msg.InnerHtml = sys_vars.strsv["msg", "pwderrb"];
                return;
            }
            Response.Redirect("managetop.aspx");
        }
    }
}
