/*
 * Compiles a post script and calls its functions. The code given to SetCode is the body of a class
 * (its methods and fields); Compile puts the usings in front, wraps the code in that class and
 * compiles it through DotNetScriptEngine's AssemblyGenerator, which references this library, so a
 * script can use ALTALIX.neibu.zhanquan.lib. Execute calls a method of the class by name.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using DotNetScriptEngine;

namespace ALTALIX.neibu.zhanquan.lib
{
    public class ScriptEngineT
    {
        private List<string> references = new List<string>();
        private List<string> usings = new List<string>();
        private string code = "";
        private string className = "ScriptClass";
        private Type scriptType = null;
        private object scriptObj = null;

        public class ScriptingContextException : Exception
        {
            public class CompileError
            {
                public string errNumber;
                public int line;
                public int column;
                public string text;
                public string codeSnippet;
            }

            public List<CompileError> errors = new List<CompileError>();

            public ScriptingContextException(string message) : base(message)
            {
            }
        }

        public void References(string assemblyFile)
        {
            if (!references.Contains(assemblyFile))
                references.Add(assemblyFile);
        }

        public void Using(string ns)
        {
            usings.Add(ns);
        }

        /// <summary>
        /// 设置脚本代码
        /// </summary>
        /// <param name="code">类的成员(方法、字段)</param>
        /// <param name="className">包住代码的类名,空则为 ScriptClass</param>
        public void SetCode(string code, string className)
        {
            this.code = code;
            if (className != "")
                this.className = className;
        }

        /// <summary>
        /// 编译,出错时抛出 ScriptingContextException,其 errors 的行号是脚本代码里的行号
        /// </summary>
        public void Compile()
        {
            StringBuilder src = new StringBuilder();
            foreach (string ns in usings)
                src.AppendLine("using " + ns + ";");
            src.AppendLine("public class " + className + " {");
            int headLines = usings.Count + 1;
            src.AppendLine(code);
            src.AppendLine("}");

            AssemblyGenerator generator = new AssemblyGenerator(src.ToString());
            generator.script.References.AddRange(references);
            string msg;
            Assembly asm = generator.CreateAssembly(0, "", out msg);
            if (asm == null)
            {
                ScriptingContextException ex = new ScriptingContextException(msg);
                string[] lines = code.Split('\n');
                foreach (CompilerError err in generator.Errors)
                {
                    if (err.IsWarning)
                        continue;
                    ScriptingContextException.CompileError ce = new ScriptingContextException.CompileError();
                    ce.errNumber = err.ErrorNumber;
                    ce.line = err.Line - headLines;
                    ce.column = err.Column;
                    ce.text = err.ErrorText;
                    ce.codeSnippet = (ce.line >= 1 && ce.line <= lines.Length) ? lines[ce.line - 1].Trim() : "";
                    ex.errors.Add(ce);
                }
                throw ex;
            }
            scriptType = asm.GetType(className);
            scriptObj = Activator.CreateInstance(scriptType);
        }

        /// <summary>
        /// 调用脚本类里名为 functionName 的方法
        /// </summary>
        public object Execute(string functionName, params object[] args)
        {
            MethodInfo method = null;
            if (scriptType != null)
                method = scriptType.GetMethod(functionName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            if (method == null)
                throw new MissingMethodException(className, functionName);
            try
            {
                return method.Invoke(method.IsStatic ? null : scriptObj, args);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}
