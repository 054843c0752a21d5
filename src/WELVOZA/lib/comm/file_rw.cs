using System.IO;
using System.Text;
using System.Web;
using ALTALIX.neibu.zhanquan.lib;

namespace WELVOZA.lib.comm
{
    /// <summary>
    /// 文件读写, 路径相对于网站根目录
    /// </summary>
    public class file_rw : file_rwT
    {
        public string read_a_file_utf8(string path)
        {
            return File.ReadAllText(HttpRuntime.AppDomainAppPath + path, Encoding.UTF8);
        }

        public new bool write_a_file(string path, string cont)
        {
            return base.write_a_file(HttpRuntime.AppDomainAppPath + path, cont);
        }
    }
}
