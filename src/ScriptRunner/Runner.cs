/*
 * Runs .dnml scripts or manages the .dnml file association, depending on the command-line
 * arguments. With no arguments it registers the association. With "remove" as the first argument,
 * in any letter case, it removes the association. Any other first argument is passed to
 * Engine.RunFile, with engine trace events written to the console. The return value is printed at
 * the end in every case.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using DotNetScriptEngine;
using System.Reflection;
namespace ScriptRunner
{
	class Runner
	{
		/// <summary>
		/// Printed when no script was run, such as after creating or removing the association.
		/// </summary>
		const int NoOrErrorRetValue = -1;
		static void Main(string[] args)
		{
			int retValue = NoOrErrorRetValue;
			if(args.Length == 0)
			{
				Runner.CreateFileAssociation();
				Console.WriteLine("File association for .dnml files has been created");
				// Waits for a line of input before the return value is printed.
				Console.ReadLine();
			}
			else if(args[0].ToLower() == "remove")
			{
				Runner.RemoveFileAssociation();
				Console.WriteLine
					("File association for .dnml files has been removed");
				Console.ReadLine();
			}
			else if(args.Length > 0)
			{
				Engine engine = new Engine();
				// TraceExceptin writes every trace event the engine raises to the console while
				// the script runs.
				engine.Trace += new DotNetScriptEngine.TraceEventHandler(TraceExceptin);
				// RunFile's result replaces the -1 default and is what gets printed below.
				retValue = engine.RunFile(args[0]);
			}
			else
			{
				Console.WriteLine("Error:  An exception occurred while reading" +
					"command arguments\r\n"        );
			}
			Console.WriteLine(retValue);
		}
		internal static void CreateFileAssociation()
		{
			  FileAssociation fa = new FileAssociation();
			  fa.Extension = "dnml";
			  fa.ContentType = "application/dotnetscript";
			  fa.FullName = "DotNetScriptFiles";
			  fa.ProperName = "DotNetScriptFiles";
			  // The open verb starts this executable with the opened file as the argument, so
			  // opening a .dnml file reaches the script-running branch of Main.
			  fa.AddCommand("open", "\"" + Assembly.GetExecutingAssembly().Location + "\" \" %1\"");
			  fa.AddCommand("edit", "notepad.exe %1");
			  fa.IconPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
			  fa.IconIndex = 0;
			  fa.Create();
		}
		
		internal static void RemoveFileAssociation()
		{
		  // Sets the same extension, content type and names as CreateFileAssociation so that
		  // Remove describes the same association.
		  FileAssociation fa = new FileAssociation();
		  fa.Extension = "dnml";
		  fa.ContentType = "application/dotnetscript";
		  fa.FullName = "DotNetScriptFiles";
		  fa.ProperName = "DotNetScriptFiles";
		  fa.AddCommand("open", Assembly.GetExecutingAssembly().Location + " %1");
		  fa.AddCommand("edit", "notepad.exe %1");
		  fa.IconPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
		  fa.IconIndex = 0;
		  fa.Remove();
		}
		private static void TraceExceptin(object sender, TraceEventArgs e)
		{
			System.Text.StringBuilder msg = new System.Text.StringBuilder();
			Exception ex = e.Ex;
			// The trace text is followed by one tab-indented line for each exception message,
			// walking the InnerException chain to its end.
			msg.Append("\r\n" + e.Trace);
			while(ex != null)
			{
				msg.Append("\t" + ex.Message + "\r\n");
				ex = ex.InnerException;
			}
			Console.WriteLine(msg.ToString());
		}
	}
}
