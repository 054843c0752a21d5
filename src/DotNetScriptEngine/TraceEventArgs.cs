using System;

namespace DotNetScriptEngine
{
    public delegate void TraceEventHandler(object sender, TraceEventArgs e);

    /// <summary>
    /// 跟踪信息参数
    /// </summary>
    public class TraceEventArgs : EventArgs
    {
        private string trace;
        private Exception ex;

        private TraceEventArgs()
        {
        }

        public TraceEventArgs(string trace, Exception ex)
        {
            this.trace = trace;
            this.ex = ex;
        }

        public string Trace
        {
            get { return trace; }
        }

        public Exception Ex
        {
            get { return ex; }
        }
    }
}
