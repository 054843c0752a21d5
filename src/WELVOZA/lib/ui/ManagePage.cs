using System.Web;
using WELVOZA.lib.dalFactory;
using WELVOZA.lib.dalFactoryData;

namespace WELVOZA.lib.ui
{
    /// <summary>
    /// 后台管理页面基类: 未登录时转到登录页, 按权限编码检查管理员权限
    /// </summary>
    public class ManagePage : System.Web.UI.Page
    {
        /// <summary>
        /// 权限模块编码, 如 lm000p
        /// </summary>
        public string Authority_Code = "";

        /// <summary>
        /// 可在构造函数中调用, 此时还没有 Request
        /// </summary>
        public void ruan_base_init()
        {
            WELVOZA.lib.model.WELVOZAConfig.WELVOZAConfig_init();
            new DbBase();
        }

        /// <summary>
        /// 未登录则转到登录页
        /// </summary>
        public void init_managepage()
        {
            if (WELVOZA.lib.comm.Current.IsTimeout())
            {
                Response.Redirect(VirtualPathUtility.ToAbsolute("~/admin/login.aspx"), true);
            }
        }

        public bool CheckAuthority()
        {
            return DataAccess.CreateUserLogin().CheckAdminAuthority(Authority_Code, "", "", "") == EnumLoginState.Succeed;
        }
    }
}
