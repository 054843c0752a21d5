/*
 * Loads a character–pinyin table from an XML file once into a static DataTable and answers lookups
 * in either direction with DataTable.Select. GetInstance creates the single instance under a lock
 * and throws if the file cannot be read.
 */
using System;
using System.Data;
namespace Sys.Text
{
	public class PinYinHanZi: IPinYinHanZi
	{
		private TimeSpan timespan;
        private string filePath = System.Web.HttpRuntime.AppDomainAppPath + "App_Data\\wordsplit\\PinYinHanZi.xml";
		private static DataTable dt;
		private static volatile PinYinHanZi singleton;
		private static string key = "key";
		
		private PinYinHanZi(){}
		
		//获取实例
		public static PinYinHanZi GetInstance()
		{
			// Checked outside and again inside the lock, so the lock is taken only until the
			// instance exists.
			if(singleton == null) //如果还没有实例，就进入“临界区”
			{
				lock (key)
				{ //为了线程安全在这里加一个限制
					if (singleton == null) //如果在进入临界区前没有其他线程实例化对象
					{
						PinYinHanZi loading = new PinYinHanZi(); //本线程开始实例化
						if(!loading.Init())
                            throw new Exception("汉字拼音库加载失败！");
						singleton = loading; //加载好了才给出实例
					}
				}
			}
			return singleton;
		}
		
		//加载data
        private bool Init()
        {
            if (dt == null)
            {
                dt = new DataTable("PY");
            }
            try
            {
                dt.ReadXml(filePath);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

		
		
		//获取查询时间
		public int GetLastSearchTime
		{
			get
			{
				return (int)timespan.TotalMilliseconds;
			}
		}
		
		//汉字转拼音
		public string[] HanZiToPinYin(string HanZi)
		{
			// Null or empty input returns null, while a value with no match returns an empty
			// array.
			if(HanZi == null || HanZi == "")
				return null;
			// Doubling single quotes keeps the value a literal inside the filter: input a'b gives
			// HanZi = 'a''b'.
			string strSelect = string.Format("HanZi = '{0}'",HanZi.Replace("'", "''"));
			DataRow[] resultRows = dt.Select(strSelect);
			DateTime t1 = System.DateTime.Now;
			// Select runs a second time, and only this run is timed.
			resultRows = dt.Select(strSelect);
			timespan = System.DateTime.Now-t1;
			
			string[] strarr = new string[resultRows.Length];
			for (int i = 0; i < resultRows.Length; i++ )
			{
				strarr[i] = resultRows[i]["PinYin"].ToString();
			}
			return strarr;
		}
		
		//拼音转汉字
		public string[] PinYinToHanZi(string PinYin)
		{
			if(PinYin == null || PinYin == "")
				return null;
			string strSelect = string.Format("PinYin = '{0}'",PinYin.Replace("'", "''"));
			DataRow[] resultRows = dt.Select(strSelect);
			DateTime t1 = System.DateTime.Now;
			resultRows = dt.Select(strSelect);
			timespan = System.DateTime.Now-t1;
			
			string[] strarr = new string[resultRows.Length];
			for (int i = 0; i < resultRows.Length; i++ )
			{
				strarr[i] = resultRows[i]["HanZi"].ToString();
			}
			return strarr;
		}
	}
}
