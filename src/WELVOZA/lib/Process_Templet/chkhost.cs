namespace WELVOZA.lib.Process_Templet
{
    /// <summary>
    /// 商业版域名授权检查
    /// </summary>
    public class chkhost
    {
        /// <summary>
        /// 当前访问的域名是否为商业版授权绑定的域名. 授权随商业版发放, 本程序未带授权, 故不通过.
        /// </summary>
        public bool is_my_webhost()
        {
            return false;
        }
    }
}
