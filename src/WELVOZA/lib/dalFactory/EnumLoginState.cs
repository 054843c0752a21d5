namespace WELVOZA.lib.dalFactory
{
    /// <summary>
    /// 登录状态
    /// </summary>
    public enum EnumLoginState
    {
        Succeed,
        Err_UserNameOrPwd,
        Err_NoAuthority,
        Err_TimeOut
    }

    /// <summary>
    /// 登录用户信息
    /// </summary>
    public class GlobalUserInfo
    {
        public string UserName;
        public string adminGroupid;
    }
}
