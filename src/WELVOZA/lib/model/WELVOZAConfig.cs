using System.Configuration;

namespace WELVOZA.lib.model
{
    /// <summary>
    /// 系统配置,读取 web.config 的 appSettings
    /// </summary>
    public static class WELVOZAConfig
    {
        /// <summary>
        /// "1" 为 mssql, 其他为 access
        /// </summary>
        public static string isaccess_or_mssql;
        /// <summary>
        /// 数据表前缀
        /// </summary>
        public static string dataTb_before;
        /// <summary>
        /// 数据访问层程序集名
        /// </summary>
        public static string WELVOZA_dll_DAL;
        /// <summary>
        /// 数据访问层类所在命名空间
        /// </summary>
        public static string WELVOZA_class_DAL;

        static WELVOZAConfig()
        {
            WELVOZAConfig_init();
        }

        public static void WELVOZAConfig_init()
        {
            isaccess_or_mssql = ConfigurationManager.AppSettings["isaccess_or_mssql"];
            dataTb_before = ConfigurationManager.AppSettings["dataTb_before"];
            WELVOZA_dll_DAL = ConfigurationManager.AppSettings["WELVOZA_dll_DAL"];
            WELVOZA_class_DAL = ConfigurationManager.AppSettings["WELVOZA_class_DAL"];
        }
    }

    public static class DBConfig
    {
        /// <summary>
        /// 数据表前缀, 与 WELVOZAConfig.dataTb_before 为同一值
        /// </summary>
        public static string TableNamePrefix
        {
            get { return WELVOZAConfig.dataTb_before; }
        }
    }
}
