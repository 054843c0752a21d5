using System;
using WELVOZA.lib.Process_Templet;

namespace WELVOZA
{
    /// <summary>
    /// 动态栏目页
    /// </summary>
    public class jw_list : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Write(new Process_theTemplet_ext().Process_classpage(new Process_theTemplet()));
        }
    }
}
