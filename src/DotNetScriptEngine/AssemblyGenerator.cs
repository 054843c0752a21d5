/*
 * Compiles C# script text or a CodeDom graph with CSharpCodeProvider. The result is either a
 * library loaded for running or, in mode 2, an executable built under a web-mapped directory. Each
 * constructor wraps its input in a Script, and CreateAssembly reads that Script's source, extra
 * references and settings. When compilation fails, the errors go into the out message, the Errors
 * field and trace events, and the method returns null.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Web;
using Microsoft.CSharp;
using WELVOZA.lib.comm;

namespace DotNetScriptEngine
{
    /// <summary>
    /// 将脚本编译为程序集
    /// </summary>
    internal class AssemblyGenerator : ATrace
    {
        /// <summary>
        /// Built by both constructors. It supplies SourceCode, References, EntryPoint and
        /// WaitForUserAction to this class and to Engine.
        /// </summary>
        internal Script script;
        /// <summary>
        /// Set only by the CodeDom constructor, and read only when CreateAssembly is called with
        /// mode 1.
        /// </summary>
        private CodeCompileUnit unit_g = null;
        /// <summary>
        /// Stays null unless a compile reports errors, in which case it holds the whole error
        /// collection.
        /// </summary>
        internal CompilerErrorCollection Errors = null;

        internal AssemblyGenerator(string sourceCode)
        {
            script = new Script(sourceCode);
            // Relays the Script's trace messages through this generator's own Trace event, which
            // Engine in turn relays.
            script.Trace += new TraceEventHandler(TraceException);
        }

        internal AssemblyGenerator(CodeCompileUnit unit)
        {
            unit_g = unit;
            // An empty-source Script is still created so that References and the entry-point
            // settings exist for the CodeDom path.
            script = new Script("");
            script.Trace += new TraceEventHandler(TraceException);
        }

        /// <summary>
        /// 编译程序集
        /// </summary>
        /// <param name="is_unit">0 源代码  1 CodeDom  2 生成可执行文件</param>
        /// <param name="fpath1">生成可执行文件的虚拟目录</param>
        /// <param name="complier_msg">编译出错信息</param>
        /// <returns></returns>
        internal Assembly CreateAssembly(int is_unit, string fpath1, out string complier_msg)
        {
            complier_msg = "";
            // Only mode 0 rejects empty source here. Mode 2 proceeds with whatever text it has;
            // Engine filters out null or empty text before calling.
            if (is_unit == 0 && script.SourceCode.Length == 0)
            {
                OnTrace("Error: There was no CS script code to compile\r\n", null);
                return null;
            }

            Dictionary<string, string> providerOptions = new Dictionary<string, string>();
            // Asks the CodeDom provider for the .NET 4 C# compiler.
            providerOptions.Add("CompilerVersion", "v4.0");
            CodeDomProvider provider = new CSharpCodeProvider(providerOptions);
            CompilerParameters parameters = new CompilerParameters();

            if (is_unit == 2)
            {
                // MapPath turns the virtual fpath1 into a physical path. This needs
                // HttpContext.Current, so it works only while an ASP.NET request is being handled.
                string outputDir = HttpContext.Current.Server.MapPath(fpath1);
                try
                {
                    if (!Directory.Exists(outputDir))
                    {
                        Directory.CreateDirectory(outputDir);
                    }
                }
                catch (Exception ex)
                {
                    complier_msg = "Error: The output directory could not be created\r\n";
                    OnTrace(complier_msg, ex);
                    return null;
                }
                // The executable name is fixed, so every build into the same directory writes the
                // same file name.
                parameters.OutputAssembly = outputDir + "\\点我运行.exe";
                file_rw writer = new file_rw();
                // Passes the source text to file_rw.write_a_file with a path built from the
                // virtual fpath1, not from the mapped outputDir.
                writer.write_a_file(fpath1 + "//main.cs", script.SourceCode);

                bool isWinForm = false;
                string[] lines = script.SourceCode.Split('\n');
                foreach (string line in lines)
                {
                    // Treats any line containing "Form", ":" and "class" as a WinForms class
                    // declaration. For example, "public class MainForm : Form" selects
                    // /target:winexe, and the first such line ends the scan.
                    if (line.IndexOf("Form") != -1 && line.IndexOf(":") != -1 && line.IndexOf("class") != -1)
                    {
                        isWinForm = true;
                        break;
                    }
                }
                if (isWinForm)
                {
                    parameters.CompilerOptions = "/target:winexe /platform:x86 /optimize+";
                }
                else
                {
                    parameters.CompilerOptions = "/target:exe /platform:x86 /optimize+";
                }
                parameters.GenerateExecutable = true;
                parameters.IncludeDebugInformation = false;
            }
            else
            {
                // Library modes reference this engine's own assembly, so scripts can use its
                // public types.
                parameters.CompilerOptions = "/target:library /optimize";
                parameters.IncludeDebugInformation = false;
                parameters.GenerateExecutable = false;
                parameters.ReferencedAssemblies.Add(typeof(AssemblyGenerator).Assembly.Location);
            }
            // Set for every mode, including the executable build.
            parameters.GenerateInMemory = true;
            parameters.ReferencedAssemblies.Add("mscorlib.dll");
            parameters.ReferencedAssemblies.Add("System.dll");
            parameters.ReferencedAssemblies.Add("System.Core.dll");
            parameters.ReferencedAssemblies.Add("System.Windows.Forms.dll");
            parameters.ReferencedAssemblies.Add("System.Xml.dll");
            parameters.ReferencedAssemblies.Add("System.Web.dll");
            parameters.ReferencedAssemblies.Add("System.Data.dll");
            parameters.ReferencedAssemblies.Add("System.Drawing.dll");
            parameters.ReferencedAssemblies.Add("System.Deployment.dll");
            // Appends any extra references the Script holds after the fixed framework set.
            foreach (string reference in script.References)
            {
                parameters.ReferencedAssemblies.Add(reference);
            }

            CompilerResults results = null;
            // Modes 0 and 2 compile source text and mode 1 compiles the CodeDom unit.
            if (is_unit == 0 || is_unit == 2)
            {
                results = provider.CompileAssemblyFromSource(parameters, script.SourceCode);
            }
            else if (is_unit == 1)
            {
                if (unit_g != null)
                {
                    results = provider.CompileAssemblyFromDom(parameters, unit_g);
                }
            }

            // On errors, each one becomes a line with its text and line number, the lines are
            // concatenated into complier_msg, and null is returned instead of an assembly.
            if (results.Errors.HasErrors)
            {
                Errors = results.Errors;
                foreach (CompilerError error in results.Errors)
                {
                    string message = "编译出错: " + error.ErrorText + " 在第" + error.Line.ToString() + "行代码附近 \r\n";
                    complier_msg += message;
                    OnTrace(message, null);
                }
                return null;
            }
            // In mode 2 Engine discards this return value and uses only complier_msg.
            return results.CompiledAssembly;
        }

        private void TraceException(object sender, TraceEventArgs e)
        {
            OnTrace(e.Trace, e.Ex);
        }
    }
}
