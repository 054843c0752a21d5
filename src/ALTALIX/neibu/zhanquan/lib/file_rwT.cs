/*
 * Reads, writes and deletes text files. Reading takes a physical path and decodes with the system
 * default encoding. Writing takes a physical path and encodes as UTF-8. Deleting takes a path that
 * is mapped through the current web request.
 */
using System.IO;
using System.Text;
using System.Web;
using System.Data.Common;
using System.Data.SqlClient;
using WELVOZA.lib.model;
using WELVOZA.lib;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactoryDb;
using ALTALIX.neibu.zhanquan.lib;
namespace ALTALIX.neibu.zhanquan.lib {
    /// <summary>
    /// file_rw 的摘要说明.
    /// </summary>
    public class file_rwT {
        public string read_a_file(string path) {
            StreamReader sr = new StreamReader(File.OpenRead(path), System.Text.Encoding.Default);
            string aa = "";
            aa = sr.ReadToEnd();
            sr.Close();

            return aa;
        }



        /// <summary>
        /// FileMode.Create makes a new file or truncates an existing one. Any exception, such as a
        /// missing folder, returns false.
        /// </summary>
        public bool write_a_file(string path, string cont) {
            try {

                // The file is closed also when writing fails partway.
                using (Stream sw = new FileStream(path, System.IO.FileMode.Create)) {
                    StreamWriter myfile;
                    myfile = new StreamWriter(sw, System.Text.Encoding.GetEncoding("utf-8"));

                    myfile.Write(cont);
                    myfile.Close();
                }

                return true;
            } catch {
                return false;

            }

        }
        public bool delete_a_file(string path) {
            try {
                // MapPath needs a current request, and without one the exception is caught and
                // false is returned. A file that does not exist also gives true.
                if (File.Exists(HttpContext.Current.Server.MapPath(path)))
                {
                    File.Delete(HttpContext.Current.Server.MapPath(path));
                }
                return true;
            } catch {
                return false;

            }

        }
    }
}
