using WELVOZA.lib.model;
using WELVOZA.lib.dalFactory;
namespace WELVOZA.lib.dalFactory
{
    /// <summary>
    /// 用户登录
    /// </summary>
    public interface IUserLogin
    {

        /// <summary>
        /// 判断用户是否登录成功
        /// </summary>
        /// <param name="UserNum"></param>
        /// <param name="IsCert"></param>
        /// <returns></returns>
        EnumLoginState CheckUserLogin(string UserNum, bool IsCert);

        /// <summary>
        /// 判断管理员是否登录成功
        /// </summary>
        /// <param name="UserNum"></param>
        /// <returns></returns>
        EnumLoginState CheckAdminLogin(string UserNum);
        /// <summary>
        /// 检查管理员的权限
        /// </summary>
        /// <param name="PopCode">权限模块编码</param>
        /// <param name="ClassID">权限栏目编码</param>
        /// <param name="SpecialID">权限专题编码</param>
        /// <param name="SiteID">权限站点编码</param>
        /// <returns></returns>
        EnumLoginState CheckAdminAuthority(string PopCode, string ClassID, string SpecialID, string SiteID);


        /// <summary>
        /// 管理员登录
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="PassWord"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        EnumLoginState AdminLogin(string UserName, string PassWord, out GlobalUserInfo info);

        /// <summary>
        /// 注册用户登录
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="PassWord"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        EnumLoginState PersonLogin(string UserName, string PassWord, out GlobalUserInfo info);

        /// <summary>
        /// 获取激活/密码找回码有效时长
        /// </summary>
        /// <returns></returns>
        int GetLoginSpan();
    }
}
