/*
 * Runs a per-site-type script. It scans every file in the post_scripts_Lib folder under the
 * application root and takes the first file whose [$websystype] section matches cmstype. It pulls
 * that file's [$code] section and inlines any $=file$ references to the [$code] sections of other
 * files. It compiles the result once per type into a static cache, then calls the requested
 * function. get_txtinfo_by_tagname does all the section reading, treating each [$name] marker as
 * the start of a section.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace ALTALIX.neibu.zhanquan.lib
{
    [Serializable]
    public class zhanquan
    {
        /// <summary>
        /// Cache of compiled engines keyed by the trimmed websystype value, shared by every
        /// instance and request in the application domain.
        /// </summary>
        public static Hashtable ai_script_mgr_arr = new Hashtable();
        /// <summary>
        /// Setting this to 1 makes the next call recompile, whatever type it asks for, and that
        /// call resets it to 0.
        /// </summary>
        static public int is_reload = 0;
        /// <summary>
        /// 执行自定义扩展方法
        /// </summary>
        public object zz_exe_post_fun(string cmstype, string funname, params Object[] pm)
        {
            string susercode = "";
            string scriptlib_dir = "post_scripts_Lib";

            string[] aryfile = Directory.GetFiles(HttpRuntime.AppDomainAppPath + scriptlib_dir);
            WELVOZA.lib.comm.file_rw frw = new WELVOZA.lib.comm.file_rw();
            string mgrkey = "";
            for (int k = 0; k < aryfile.Length; k++)
            {
                string fcont = frw.read_a_file(aryfile[k]);
                // Only the first matching file in the order GetFiles returns is used, because the
                // loop breaks after it.
                if (get_txtinfo_by_tagname("websystype", fcont).Trim() == cmstype)
                {
                    susercode = get_txtinfo_by_tagname("code", fcont);

                    // Because .* is greedy and stops at line ends, each match runs to the last $
                    // on its line, so one reference per line keeps file names intact.
                    Regex reg1 = new Regex(@"\$=(.*)\$", RegexOptions.IgnoreCase);
                    MatchCollection matc = reg1.Matches(susercode);
                    foreach (Match ma in matc)
                    {
                        string fp = ma.Groups[1].Value;
                        // Expansion is one level deep: the matches were collected before
                        // replacing, so $= references inside an inlined snippet stay as they are.
                        susercode = susercode.Replace(ma.Value, get_txtinfo_by_tagname("code", frw.read_a_file(HttpRuntime.AppDomainAppPath + scriptlib_dir + "\\" + fp)));
                    }

                    mgrkey = get_txtinfo_by_tagname("websystype", fcont).Trim();
                    break;
                }
            }

            ScriptEngineT aSEM_T;
            // One request at a time looks up, compiles and stores an engine.
            lock (ai_script_mgr_arr.SyncRoot)
            if (!ai_script_mgr_arr.ContainsKey(mgrkey) || is_reload == 1)
            {
                is_reload = 0;
                aSEM_T = new ScriptEngineT();
                aSEM_T.References("System.Drawing.dll");
                aSEM_T.References("System.Windows.Forms.dll");
                aSEM_T.References("System.Web.dll");
                aSEM_T.References("System.Xml.dll");
                aSEM_T.Using("System");
                aSEM_T.Using("System.Drawing");
                aSEM_T.Using("System.Windows");
                aSEM_T.Using("System.Windows.Forms");
                aSEM_T.Using("System.Text.RegularExpressions");
                aSEM_T.Using("System.Collections.Generic");
                aSEM_T.Using("System.Collections");
                aSEM_T.Using("ALTALIX.neibu.zhanquan.lib");
                aSEM_T.Using("System.Web");
                aSEM_T.Using("System.Text");
                aSEM_T.Using("System.Xml");
                aSEM_T.SetCode(susercode, "");
                try
                {
                    // On compile failure the errors are logged, but the engine is still stored
                    // below, so later calls reuse it without recompiling until is_reload is set.
                    aSEM_T.Compile();
                }
                catch (ScriptEngineT.ScriptingContextException compEx)
                {
                    StringBuilder sb = new StringBuilder();
                    List<ScriptEngineT.ScriptingContextException.CompileError> errs = compEx.errors;
                    sb.AppendLine("There were errors:");
                    foreach (ScriptEngineT.ScriptingContextException.CompileError err in errs)
                    {
                        sb.AppendLine(
                        "Error  " + err.errNumber + " at line " + err.line + "  col   " + err.column + " :  \"" + err.text + "\"");
                        sb.AppendLine("code: " + err.codeSnippet);
                        sb.AppendLine();
                    }
                    ExecItem.wtlog("Compile errors:" + sb);
                }
                ai_script_mgr_arr[mgrkey] = aSEM_T; 
            }
            else {
                aSEM_T = (ScriptEngineT)ai_script_mgr_arr[mgrkey];
            }
      
           
            // The function name and arguments pass straight to the cached engine, whether it was
            // just built or reused.
            return aSEM_T.Execute(funname, pm);
      
        }
        /// <summary>
        /// 取出txt文件里的tag值
        /// tagname[不区分大小写]
        /// txt[公文本]
        /// </summary>
        /// <param name="tagname"></param>
        /// <param name="txt"></param>
        /// <returns></returns>
        public static string get_txtinfo_by_tagname(string tagname, string txt)
        {
            // Lazy match, so each [$...] marker is found separately, not one span from the first [
            // to the last ].
            Regex r = new Regex(@"\[\$.*?\]");
            MatchCollection mc = r.Matches(txt, 0); /*[$code] [$webado]从为a文本里匹配[$xx]形式的值返回*/
            for (int i = 0; i < mc.Count; i++)
            {
                // Tag comparison ignores case because both sides are lowered.
                if (mc[i].Value.ToLower() == "[$" + tagname.ToLower() + "]")
                {
                    // For "[$a]xy[$b]z" and tag "a": the marker is at 0 with length 4, so s=4; the
                    // next marker is at 6, so k=5, and the section returned is "xy".
                    int s = mc[i].Index + ("[$" + tagname.ToLower() + "]").Length; /*[$w]索引[0=$,1=w,2=],s=3*/
                    int k = 0;
                    if (!(i + 1 > mc.Count - 1))
                    {
                        k = mc[i + 1].Index - 1;/*[$w]索引[0=$,1=w,2=]k=2,从s由0->2*/

                    }
                    else
                    {
                        // The last marker's section runs to the end of the text.
                        k = txt.Length - 1;
                    }
                    return txt.Substring(s, k - s + 1);
                }
            }
            // A missing tag yields an empty result rather than null.
            return "";
        }
    }

}
