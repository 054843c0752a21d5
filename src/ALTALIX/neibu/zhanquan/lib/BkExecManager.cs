/*
 * Runs queued background jobs on a timer and keeps each pending job as a binary file so it
 * survives a restart. A static constructor builds one BkExecer, which loads the saved job files
 * into a queue, and a Timer calls its DoBkExec every few seconds. DoBkExec drains the queue and
 * runs each job's tick method. The returned string decides whether the job's file is kept for
 * another round or deleted, and failures go to a text log. After each drain the folder is read
 * again, so re-saved jobs return to the queue.
 */
using System;
using System.Text;
using System.IO;
using System.Web;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Collections.Generic;

namespace ALTALIX.neibu.zhanquan.lib
{
    /// <summary>
    /// 后台执行，容易跳出http上下文
    /// </summary>
    public class BkExecManager
    {
        static TimerCallback timerDelegate;
        static Timer stateTimer;
        /// <summary>
        /// Period in milliseconds between timer callbacks; the first callback waits 5000 ms.
        /// </summary>
        static int Interval = 3000;

        static BkExecer m_Execer;
        public static BkExecer Execer
        {
            get { return BkExecManager.m_Execer; }
        }

        public static string DataPath = System.AppDomain.CurrentDomain.BaseDirectory + "App_Data/BkItem/";
        public static string BkManager = "ALTALIX_AI_THD";
        /// <summary>
        /// Passed to the queue only as its initial capacity; Queue grows beyond it, so it does not
        /// cap the number of jobs.
        /// </summary>
        public static int BkBufSize = 100;//最多缓存100条

        static BkExecManager()
        {
            DataPath = System.AppDomain.CurrentDomain.BaseDirectory + "App_Data/BkItem/";
            m_Execer = new BkExecer();
            timerDelegate = new TimerCallback(m_Execer.DoBkExec);
            // Runs DoBkExec on thread-pool threads, first after 5000 ms and then every Interval
            // ms; overlapping ticks are turned away by the doing flag in DoBkExec.
            stateTimer = new Timer(timerDelegate, null, 5000, Interval);
        }

        private static void BkExecQuit()
        {
            stateTimer.Dispose();
        }

    }

    public class BkExecer
    {
        /// <summary>
        /// Static, so every BkExecer shares one lock around queue access and the disk reload.
        /// </summary>
        private static object lockHelper = new object();
        private static bool m_IsBusy = false;
        Queue<ExecItem> m_BkExecItemList;

        public static bool IsBusy
        {
            get { return m_IsBusy; }
        }

        public BkExecer()
        {
            m_BkExecItemList = new Queue<ExecItem>(BkExecManager.BkBufSize);
            InitData();
        }

        /// <summary>
        /// 加载存储的节点
        /// </summary>
        private void InitData()
        {
            lock (lockHelper)
            {
                // Directory.GetFiles throws if the BkItem folder does not exist, and here that
                // happens inside BkExecManager's static constructor, so the folder must exist
                // before the class is first used.
                string[] fl = Directory.GetFiles(BkExecManager.DataPath);
                foreach (string aFile in fl)
                {
                    // Files whose name contains the error state text stay on disk but are never
                    // queued again.
                    if (aFile.Contains(BKExecItemState.出错.ToString()))
                    {
                        continue;
                    }
                    // A file that cannot be read now (damaged, or still being written by another
                    // request) stays on disk and is tried again at the next reload.
                    ExecItem ei;
                    try
                    {
                        ei = ExecItem.GetObject(aFile);
                    }
                    catch
                    {
                        continue;
                    }
                    m_BkExecItemList.Enqueue(ei);
                }
            }
        }

        public void AddBkExecItem(ExecItem ei)
        {
            lock (lockHelper)
            {
                m_BkExecItemList.Enqueue(ei);
            }
        }

        public void dothread()
        {
        }

        /// <summary>
        /// Set to 1 while a drain runs, so a timer tick arriving meanwhile returns at once instead
        /// of starting a second loop; a failing job does not clear it.
        /// </summary>
        static int doing = 0;
        public void DoBkExec(object Msg)
        {
            ExecItem aExecItem = null;

            if (doing == 1)
            {
                return;
            }
            else
            {
                doing = 1;
            }
            while (m_BkExecItemList.Count > 0)
            {
                lock (lockHelper)
                {
                    // Only the dequeue is locked; AddBkExecItem can add items while a job runs,
                    // and the while condition sees them.
                    aExecItem = m_BkExecItemList.Dequeue();
                }
                //处理
                string ret = "0";
                // ret starts as "0"; an exception or a null result from the job leaves it at "0",
                // which the finally block treats as failure.
                try
                {
                    string ret2 = aExecItem.ExecItemClass.main_thread_by_tick_method();
                    if (ret2 != null)
                        ret = ret2;
                    else
                        ret = "0";
                }
                catch (Exception eee)
                {
                    ExecItem.wtlog(aExecItem.ExecItemClass.mythreadname + " error:" + eee.Message+" "+eee.StackTrace);
                    aExecItem.FinishBkExec(false, eee.Message);
                }
                finally
                {
                    // "redo_it" re-saves the job and finishes it without deleting its file, so the
                    // reload picks it up again. "0" finishes as a failure and logs. Any other
                    // value, "del_me" included, finishes as success and deletes the file; for
                    // "del_me" the second call finds no file. After an exception the catch has
                    // already finished the item as failed with its message, so the "0" branch
                    // skips it.
                    if (ret == "redo_it")
                    {
                        aExecItem.SaveToDisk();
                    }
                    if (ret != "0")
                    {
                        aExecItem.FinishBkExec(true, ret);
                    }
                    if (ret == "del_me")
                    {
                        aExecItem.FinishBkExec(true, ret);
                    }
                    if (ret == "0" && aExecItem.ItemState != BKExecItemState.出错)
                    {
                        aExecItem.FinishBkExec(false, ret);
                    }
                }
            }
            // Reloads every non-error job file, which brings back items re-saved with "redo_it" as
            // well as job files written since the last load.
            InitData();
            doing = 0;

        }

    }


    /// <summary>
    /// 表示一次执行，固化到磁盘
    /// </summary>
    [Serializable]
    public class ExecItem
    {
        /// <summary>
        /// 当前状态
        /// </summary>
        private BKExecItemState m_ItemState;        
        /// <summary>
        /// Starts as 待执行 in the constructor and becomes 出错 only in FinishBkExec when DoneOk is
        /// false.
        /// </summary>
        public BKExecItemState ItemState
        {
            get { return m_ItemState; }
        }

        //执行
        private DateTime m_ExecItemExecTime;
        public DateTime ExecItemExecTime
        {
            get { return m_ExecItemExecTime; }
        }

       private DateTime m_ExecItemCreateTime;
        public DateTime ExecItemCreateTime
        {
            get { return m_ExecItemCreateTime; }
        }

        /// <summary>
        /// 操作显示名称
        /// </summary>
        private string m_ExecItemName;
        public string ExecItemName
        {
            get { return this.m_ExecItemName; }
        }

        //方法扩展，执行某个实例的方法，用指定的方法 
        private resume_able_thread_base_class m_ExecItemClass;
        public resume_able_thread_base_class ExecItemClass
        {
            get { return this.m_ExecItemClass; }
        } 

        private string m_ExecItemMethed;
        public string ExecItemMethed
        {
            get { return this.m_ExecItemMethed; }
        } 

        private object[] m_ExecItemParamList;
        public object[] ExecItemParamList
        {
            get { return this.m_ExecItemParamList; }
        }
        private string m_Op;

        public ExecItem(resume_able_thread_base_class objtype, string ExecMethod, object[] param, string ExecName, string Op, bool is_rewrite_it)
        {
            // The name depends only on thread name, method and Op, so items sharing all three
            // share one file; mythreadname "A", ExecMethod "run" and Op "u1" give
            // runtime_dat_A_runu1.bin.
            BKStoreFileName = String.Format("{0}{1}{2}.bin", "runtime_dat_", objtype.mythreadname + "_" + ExecMethod, Op);
            this.m_ExecItemClass = objtype;
            this.m_ExecItemCreateTime = DateTime.Now;
            this.m_ExecItemExecTime = DateTime.Now;
            this.m_ExecItemMethed = ExecMethod;
            this.m_ExecItemName = ExecName;
            this.m_ExecItemParamList = param;
            this.m_ItemState = BKExecItemState.待执行;
            this.m_Op = Op; 
            if (is_rewrite_it || (!File.Exists(BkExecManager.DataPath + BKStoreFileName)) )
                SaveToDisk();
        }

        string BKStoreFileName = "";
        string ErrMsg = "";

        public void SaveToDisk()
        {
            // BinaryFormatter writes the whole object graph, including ExecItemClass and every
            // parameter, so all of them must be serializable or Serialize throws (the file is
            // closed all the same); FileMode.Create overwrites an earlier file of the same name.
            IFormatter formatter = new BinaryFormatter();
            Stream stream = new FileStream(BkExecManager.DataPath + BKStoreFileName, FileMode.Create, FileAccess.Write, FileShare.None);
            try
            {
                formatter.Serialize(stream, this);
            }
            finally
            {
                stream.Close();
            }
        }

        private void SaveToDisk2()
        {
            string exepath = System.AppDomain.CurrentDomain.BaseDirectory;
            BKStoreFileName = String.Format("{0}{1}{2}{3}.bin", this.m_ExecItemCreateTime.ToString("yyyy-MM-dd HH-mm-ss"), this.m_ExecItemMethed, this.m_Op, this.m_ItemState.ToString());
            IFormatter formatter = new BinaryFormatter();

            Stream stream = new FileStream(BkExecManager.DataPath + BKStoreFileName, FileMode.Create, FileAccess.Write, FileShare.None);
            try
            {
                formatter.Serialize(stream, this);
            }
            finally
            {
                stream.Close();
            }
        }

        /// <summary>
        /// Opens the file exclusively and casts the result to ExecItem; an unreadable or foreign
        /// file throws after the file is closed, and InitData skips it.
        /// </summary>
        public static  ExecItem GetObject(string s)
        {
            IFormatter formatter = new BinaryFormatter();
            Stream stream = new FileStream(s, FileMode.Open, FileAccess.Read, FileShare.None);
            ExecItem obj;
            try
            {
                obj = (ExecItem)formatter.Deserialize(stream);
            }
            finally
            {
                stream.Close();
            }
            return obj;
        }


        public void FinishBkExec( bool DoneOk, string Msg)
        {
            string dirfile = BkExecManager.DataPath + BKStoreFileName;
            m_ExecItemExecTime = DateTime.Now;
            // The file survives only for "redo_it", leaving it for the next reload.
            if (File.Exists(dirfile)&& Msg!="redo_it")
                File.Delete(dirfile);
            if(! DoneOk)
            {
                m_ItemState = BKExecItemState.出错;
                this.ErrMsg = Msg;
                MakeMail();
            }
        }

        /// <summary>
        /// Sends nothing: builds an HTML-style summary with &lt;BR&gt; separators and writes it
        /// through wtlog.
        /// </summary>
        private void MakeMail()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("提交人:").Append(this.m_Op).Append("<BR>");
            sb.Append("提交时间:").Append(this.ExecItemCreateTime).Append("<BR>");
            sb.Append("对象:").Append(this.m_ExecItemClass.GetType().Name).Append("<BR>");
            sb.Append("方法:").Append(this.m_ExecItemMethed).Append("<BR>");
            sb.Append("参数:");
            // The tick tasks are queued with no parameters (null).
            if (this.m_ExecItemParamList != null)
            foreach (object o in this.m_ExecItemParamList)
            {
                sb.Append(o.ToString()).Append(",");
            }
            sb.Append("<BR>");
            sb.Append("执行时间:").Append(this.m_ExecItemExecTime).Append("<BR>");
            sb.Append("错误信息:").Append(this.ErrMsg).Append("<BR>");

            wtlog(this.m_Op + ":" + this.m_ExecItemClass.GetType().Name+"后台处理错" + sb.ToString());
        }

        public static void wtlog(string msg)
        {
            try
            {
                
                //输出日志文件
                string LogPath = HttpRuntime.AppDomainAppPath; string LogFilePath = LogPath + "log.txt";
                // Reads the whole log to measure it and deletes it once it passes 700000
                // characters, so the write below starts a new file; read errors, such as a missing
                // log, are ignored.
                string logstr = ""; try { StreamReader reader = new StreamReader(File.OpenRead(LogFilePath), Encoding.Default); logstr = reader.ReadToEnd(); reader.Close(); if (logstr.Length > 700000) { File.Delete(LogFilePath); } } catch { }
                //写日志
                
                if (File.Exists(LogFilePath))
                {
                    StreamWriter sw = File.AppendText(LogFilePath);
                    sw.WriteLine("galtelor cms server--> " + DateTime.Now.ToString() + ":");
                    sw.WriteLine(msg);
                    sw.WriteLine("\r\n");
                    sw.Close();
                }
                else
                {
                    StreamWriter sw = File.CreateText(LogFilePath);
                    sw.WriteLine("galtelor cms server--> " + DateTime.Now.ToString() + ":");
                    sw.WriteLine(msg);
                    sw.WriteLine("\r\n");
                    sw.Close();
                }
                          
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

    }
}
