using System.Web;

namespace WELVOZA.lib.comm
{
    /// <summary>
    /// 当前登录的管理员 (保存在会话中)
    /// </summary>
    public static class Current
    {
        public const string SessionKey = "welvoza_admin";

        public static string UserName
        {
            get
            {
                HttpContext c = HttpContext.Current;
                if (c == null || c.Session == null)
                {
                    return null;
                }
                return c.Session[SessionKey] as string;
            }
        }

        public static bool IsTimeout()
        {
            return string.IsNullOrEmpty(UserName);
        }
    }
}
