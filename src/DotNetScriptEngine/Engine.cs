/*
 * Public entry point that compiles a C# script from text, a file or a CodeDom unit through
 * AssemblyGenerator, then runs it by reflection, or builds an executable without running it. Each
 * call creates a fresh generator and relays its trace messages through this engine's Trace event.
 * Exceptions during compiling and running are caught and reported as trace messages, and -1 is
 * returned. RunScript looks up the entry method by name among the types of the assembly's first
 * module and returns its int result when it has one.
 */
using System;
using System.CodeDom;
using System.IO;
using System.Reflection;
using System.Text;

namespace DotNetScriptEngine
{
    /// <summary>
    /// 脚本引擎：编译并运行C#脚本
    /// </summary>
    public class Engine : ATrace
    {
        /// <summary>
        /// Returned both on failure and when the entry method does not return int, so callers
        /// cannot tell those cases apart.
        /// </summary>
        private const int NoOrErrorRetValue = -1;

        public Engine()
        {
        }

        /// <summary>
        /// 编译并运行脚本源代码
        /// </summary>
        /// <param name="Scripts"></param>
        /// <returns></returns>
        public int RunText(string Scripts)
        {
            // Remains -1 unless RunScript returns a value from the script.
            int retValue = NoOrErrorRetValue;
            try
            {
                // Null or empty text skips compiling and returns -1 without any trace message.
                if (Scripts != null && Scripts != "")
                {
                    try
                    {
                        AssemblyGenerator generator = new AssemblyGenerator(Scripts);
                        generator.Trace += new TraceEventHandler(TraceException);
                        string compilerMessage;
                        // The compiler message is discarded here. On compile errors the assembly
                        // is null, so RunScript returns -1.
                        Assembly assembly = generator.CreateAssembly(0, "", out compilerMessage);
                        // Script's constructor sets EntryPoint to "Main".
                        retValue = RunScript(assembly, generator.script.EntryPoint);
                        // Script's constructor sets this to false.
                        if (generator.script.WaitForUserAction)
                        {
                            OnTrace("Waiting for user action.", null);
                            // Blocks until a line is read from standard input.
                            Console.ReadLine();
                        }
                    }
                    catch (Exception ex)
                    {
                        OnTrace("Error: An exception occurred while compiling the script", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                OnTrace("Error: An exception occurred while running the script file", ex);
            }
            return retValue;
        }

        /// <summary>
        /// 编译并运行CodeDom
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public int RunText(CodeCompileUnit unit)
        {
            int retValue = NoOrErrorRetValue;
            try
            {
                try
                {
                    AssemblyGenerator generator = new AssemblyGenerator(unit);
                    generator.Trace += new TraceEventHandler(TraceException);
                    string compilerMessage;
                    // Mode 1 compiles the CodeDom unit given to the generator's constructor.
                    Assembly assembly = generator.CreateAssembly(1, "", out compilerMessage);
                    retValue = RunScript(assembly, generator.script.EntryPoint);
                    if (generator.script.WaitForUserAction)
                    {
                        OnTrace("Waiting for user action.", null);
                        Console.ReadLine();
                    }
                }
                catch (Exception ex)
                {
                    OnTrace("Error: An exception occurred while compiling the script", ex);
                }
            }
            catch (Exception ex)
            {
                OnTrace("Error: An exception occurred while running the script file", ex);
            }
            return retValue;
        }

        /// <summary>
        /// 将脚本源代码编译为可执行文件
        /// </summary>
        /// <param name="Scripts"></param>
        /// <param name="fpath"></param>
        /// <param name="msg1"></param>
        /// <returns></returns>
        public int RunText_makeExe(string Scripts, string fpath, out string msg1)
        {
            // Never reassigned, so this method always returns -1. The outcome is reported through
            // msg1, which stays empty when compiling succeeds.
            int retValue = NoOrErrorRetValue;
            msg1 = "";
            try
            {
                if (Scripts != null && Scripts != "")
                {
                    try
                    {
                        AssemblyGenerator generator = new AssemblyGenerator(Scripts);
                        generator.Trace += new TraceEventHandler(TraceException);
                        // The returned assembly is ignored; only the built executable and the
                        // message matter here.
                        generator.CreateAssembly(2, fpath, out msg1);
                    }
                    catch (Exception ex)
                    {
                        OnTrace("Error: An exception occurred while compiling the script", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                OnTrace("Error: An exception occurred while running the script file", ex);
            }
            return retValue;
        }

        public int RunFile_make_exe(string Filecont, string fpath, out string msg1)
        {
            msg1 = "";
            // Filecont is passed straight through as script text, not read from disk. Empty text
            // returns -1 without any trace message.
            if (Filecont.Length > 0)
                return RunText_makeExe(Filecont, fpath, out msg1);
            else
                return NoOrErrorRetValue;
        }

        public int RunFile(CodeCompileUnit unit)
        {
            return RunText(unit);
        }

        public int RunFile(string FileName)
        {
            // An unreadable, missing or empty file yields "", so -1 is returned after a trace
            // message.
            string Filecont = GetFileContent(FileName);
            if (Filecont.Length > 0)
                return RunText(Filecont);
            else
                return NoOrErrorRetValue;
        }

        private string GetFileContent(string FileName)
        {
            // An empty name or a path that does not exist traces a message and returns "".
            if (FileName != "" && File.Exists(FileName))
            {
                StreamReader reader = null;
                string content = string.Empty;
                try
                {
                    // Reads the file with the system's default ANSI encoding, and Trim strips the
                    // surrounding whitespace, so a file holding only whitespace counts as empty.
                    reader = new StreamReader(FileName, Encoding.Default);
                    content = reader.ReadToEnd().Trim();
                }
                catch (Exception ex)
                {
                    OnTrace("Error: An exception occurred while reading the code from the script file", ex);
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
                if (content.Length == 0)
                {
                    OnTrace("Error: The dnml Script file is empty\r\n", null);
                }
                return content;
            }
            else
            {
                OnTrace("Error: The dnml Script file does not exist\r\n", null);
                return "";
            }
        }

        private int RunScript(Assembly assembly, string entryPoint)
        {
            try
            {
                if (assembly != null)
                {
                    // GetModules(false) leaves out resource modules, and only the first module's
                    // types are searched.
                    Module[] modules = assembly.GetModules(false);
                    Type[] types = modules[0].GetTypes();
                    foreach (Type type in types)
                    {
                        // The first type, in GetTypes order, that has a static method with this
                        // name is used. Overloads of that name make GetMethod throw
                        // AmbiguousMatchException, which is caught below.
                        MethodInfo method = type.GetMethod(entryPoint, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                        if (method != null)
                        {
                            string[] args = null;
                            // The argument array holds nulls, one per parameter. For example,
                            // Main(string[] a) is invoked with a equal to null.
                            if (method.GetParameters().Length != 0)
                            {
                                args = new string[method.GetParameters().Length];
                            }
                            // A method that returns anything other than int, such as void Main,
                            // still runs, and the result is -1.
                            if (method.ReturnType.Name != "Int32")
                            {
                                method.Invoke(null, args);
                                return NoOrErrorRetValue;
                            }
                            return (int)method.Invoke(null, args);
                        }
                    }
                    OnTrace("Dot Net Script Engine could not find the public static " + entryPoint + " entry function to execute", null);
                }
            }
            catch (Exception ex)
            {
                OnTrace("Error: An exception occurred while executing the script", ex);
            }
            return NoOrErrorRetValue;
        }

        private void TraceException(object sender, TraceEventArgs e)
        {
            OnTrace(e.Trace, e.Ex);
        }
    }
}
