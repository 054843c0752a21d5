/*
 * Holds process-wide static settings: directory paths, a debug flag, version strings and text that
 * is written into page output. Static initializers run in textual order, so sys_ver must stay
 * above the name fields that read it.
 */
using WELVOZA.strs_t;
using System.Web.UI;

namespace WELVOZA.lib.model
{
    public static class sys_vars
    {
        /// <summary>
        /// 自定义文本扩展用的数组----自定义变量
        /// </summary>
        public static WELVOZA.strs_t.strs<string> strsv = new WELVOZA.strs_t.strs<string>();
        public static string editor_file_dir_set = "";
        public static string dir_set="";
        public static string dir_set_ajax = "";
        public static int is_debug=0;
        /// <summary>
        /// 版本;
        /// </summary>
        public static string sys_ver = "4.2";
        /// <summary>
        /// The name joins a text entry looked up in strsv by two keys with the version, so strsv
        /// must be initialized before this line.
        /// </summary>
        public static string sys_name = strsv["sys","ver"]+sys_ver;
        public static string sys_name_b = strsv["sys","verb"] + sys_ver;
        public static string sys_name_bc = "COPYRIGHT "+ sys_name_b;
        public static string my_welvoza_urlhost = "cms.vendor.example";
        public static string my_welvoza_trace_count = "<iframe src=http://cms.vendor.example/trace_count/index.aspx width=0 height=0></iframe>";
        public static string last_err = "";

        public static string my_welvoza_update_url = "http://cms.vendor.example/update_center/index.aspx";
    }
}
