/*
 * Trace messaging used across the script engine. ATrace keeps a handler delegate guarded by a
 * lock, subclasses raise messages through OnTrace, and TraceEventArgs carries the message with an
 * optional exception.
 */
using System;
using System.Diagnostics;
using Microsoft.CSharp;
using System.CodeDom;
using System.CodeDom.Compiler;
namespace DotNetScriptEngine
{
	public class TraceEventArgs : EventArgs
	{
		private string _trace;
		private Exception _ex;
		public TraceEventArgs(string trace, Exception ex)
		{
			_trace = trace;
			_ex = ex;
		}
		public string Trace
		{
			get{return _trace;}
			set{_trace = value;}
		}
		public Exception Ex
		{
			get{return _ex;}
			set{_ex = value;}
		}
	}
	public delegate void TraceEventHandler(object sender, TraceEventArgs e);
	public abstract class ATrace{
		private TraceEventHandler traceEvent;
		private readonly object eventLock = new object();
		public ATrace()
		{
		}
		/// <summary>
		/// Copies the delegate under the lock and invokes the copy outside it, so handlers added or
		/// removed meanwhile do not affect this call. With no subscribers the message is dropped.
		/// </summary>
		public void OnTrace(string trace, Exception ex)
		{ 
			TraceEventHandler traceEventTemp; 
			lock(eventLock) 
			{ 
				traceEventTemp = traceEvent; 
			} 
			if(traceEventTemp != null) 
			{ 
				traceEventTemp(this, new TraceEventArgs(trace, ex)); 
			}  
 
		} 
		
		public event TraceEventHandler Trace 
		{ 
			add 
			{ 
				lock(eventLock) 
				{ 
					traceEvent += value; 
				} 
			} 
			remove 
			{ 
				lock(eventLock) 
				{ 
					traceEvent -= value; 
				} 
			} 
		}  
	}
}
