using System;
using System.Data;
using System.Web;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactory;
using WELVOZA.lib.dalFactoryDb;

namespace WELVOZA.lib.dalFactoryData
{
    /// <summary>
    /// 用户登录与管理员权限, 由 DataAccess.CreateUserLogin 创建
    /// </summary>
    public class UserLogin : DbBase, IUserLogin
    {
        private DataRow get_user(string UserName, string PassWord, int isAdmin)
        {
            string sql = "select * from " + Pre + "_User where UserName=@UserName and UserPwd=@UserPwd and isAdmin=@isAdmin and isLock=0";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, welvozaDbParameter.make("@UserName", UserName), welvozaDbParameter.make("@UserPwd", Input.MD5(PassWord)), welvozaDbParameter.make("@isAdmin", isAdmin));
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        private EnumLoginState login(string UserName, string PassWord, int isAdmin, out GlobalUserInfo info)
        {
            info = null;
            DataRow dr = get_user(UserName, PassWord, isAdmin);
            if (dr == null)
            {
                return EnumLoginState.Err_UserNameOrPwd;
            }
            info = new GlobalUserInfo();
            info.UserName = dr["UserName"].ToString();
            info.adminGroupid = dr["UserGroupNumber"].ToString();
            HttpContext.Current.Session[Current.SessionKey] = info.UserName;
            return EnumLoginState.Succeed;
        }

        public EnumLoginState AdminLogin(string UserName, string PassWord, out GlobalUserInfo info)
        {
            return login(UserName, PassWord, 1, out info);
        }

        public EnumLoginState PersonLogin(string UserName, string PassWord, out GlobalUserInfo info)
        {
            return login(UserName, PassWord, 0, out info);
        }

        public EnumLoginState CheckUserLogin(string UserNum, bool IsCert)
        {
            return Current.UserName == UserNum ? EnumLoginState.Succeed : EnumLoginState.Err_TimeOut;
        }

        public EnumLoginState CheckAdminLogin(string UserNum)
        {
            return CheckUserLogin(UserNum, false);
        }

        /// <summary>
        /// 管理员所在组的权限列表(逗号分隔)含 PopCode 时通过
        /// </summary>
        public EnumLoginState CheckAdminAuthority(string PopCode, string ClassID, string SpecialID, string SiteID)
        {
            if (Current.IsTimeout())
            {
                return EnumLoginState.Err_TimeOut;
            }
            string sql = "select g.t_auth_List from " + Pre + "_User u," + Pre + "_admingroup g where u.UserGroupNumber=g.adminGroupid and u.UserName=@UserName";
            DataTable dt = DbHelper.ExecuteTable(CommandType.Text, sql, welvozaDbParameter.make("@UserName", Current.UserName));
            if (dt.Rows.Count > 0 && Array.IndexOf(dt.Rows[0][0].ToString().Split(','), PopCode) >= 0)
            {
                return EnumLoginState.Succeed;
            }
            return EnumLoginState.Err_NoAuthority;
        }

        /// <summary>
        /// 激活/密码找回码有效时长(分钟)
        /// </summary>
        public int GetLoginSpan()
        {
            return HttpContext.Current.Session.Timeout;
        }
    }
}
