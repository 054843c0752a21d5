using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class ScriptRunnerTests
    {
        static string Run(string args, string script = null)
        {
            string dir = Path.Combine(Path.GetTempPath(), "dnml" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            if (script != null) File.WriteAllText(Path.Combine(dir, "hello.dnml"), script);
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScriptRunner.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
            {
                WorkingDirectory = dir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            };
            using (Process p = Process.Start(info))
            {
                p.StandardInput.WriteLine();
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Directory.Delete(dir, true);
                return output.Trim();
            }
        }

        [Fact]
        public void Script_whose_Main_returns_int_prints_it()
        {
            Assert.Equal("7", Run("hello.dnml", "class Hello { static int Main() { return 7; } }"));
        }

        [Fact]
        public void Script_whose_Main_returns_void_runs_and_prints_minus_one()
        {
            Assert.Equal("ran\n-1", Run("hello.dnml", "class Hello { static void Main() { System.Console.WriteLine(\"ran\"); } }"));
        }

        [Fact]
        public void Compile_error_prints_the_compiler_message_and_minus_one()
        {
            string output = Run("hello.dnml", "class Hello { static int Main() { return nosuchname; } }");
            Assert.Contains("nosuchname", output);
            Assert.EndsWith("-1", output);
        }

        [Fact]
        public void Missing_file_prints_that_it_does_not_exist()
        {
            string output = Run("missing.dnml");
            Assert.Contains("The dnml Script file does not exist", output);
            Assert.EndsWith("-1", output);
        }

        [Fact]
        public void No_argument_creates_the_association_and_remove_deletes_it()
        {
            Run("");
            using (RegistryKey ext = Registry.CurrentUser.OpenSubKey(@"Software\Classes\.dnml"))
            using (RegistryKey open = Registry.CurrentUser.OpenSubKey(@"Software\Classes\DotNetScriptFiles\shell\open\command"))
            using (RegistryKey edit = Registry.CurrentUser.OpenSubKey(@"Software\Classes\DotNetScriptFiles\shell\edit\command"))
            {
                Assert.Equal("application/dotnetscript", ext.GetValue("Content Type"));
                Assert.Contains("ScriptRunner.exe", (string)open.GetValue(""));
                Assert.Equal("notepad.exe %1", edit.GetValue(""));
            }
            Run("remove");
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\Classes\.dnml"));
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\Classes\DotNetScriptFiles"));
        }
    }
}
