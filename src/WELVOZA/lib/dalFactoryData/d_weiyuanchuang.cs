/*
 * Rewrites text in three independent ways: dictionary-based substitution, same-sound character
 * replacement, and random reordering of paragraphs. The substitution dictionary is read once from
 * a text file and kept in the application state, or in the static cache_data field when no HTTP
 * context is available. make_wei_yuanchuang treats each entry's left side as a regex pattern and
 * hands every match to CapText, which looks the matched text up in the same dictionary. The
 * same-sound pass relies on PinYinHanZi lookups. The shuffle shares one Random guarded by a lock.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using Sys.Text;

namespace WELVOZA.lib.dalFactoryData
{
	public class d_weiyuanchuang :DbBase
	{
		private static void SetCache(string key, object val)
		{
			if (val == null)val=" ";
			try
			{
				System.Web.HttpContext.Current.Application.Lock();
				System.Web.HttpContext.Current.Application.Set(key, val);
				System.Web.HttpContext.Current.Application.UnLock();
			}
			catch
			{
				// Without an HTTP context, the list is kept in the static field instead, and the
				// value must then be a SortedList.
				cache_data = (SortedList)val;
			}
		}

		private static object GetCache(string key)
		{
			try
			{
				return System.Web.HttpContext.Current.Application.Get(key);
			}
			catch
			{
				return cache_data;
			}
		}

		private static SortedList ReadTxtFile(string FilePath)
		{
			
			// The file is loaded only once; later calls return the cached list whatever path is
			// passed.
			if( GetCache("dict")==null)
			{ 
				System.Text.Encoding utf=System.Text.Encoding.GetEncoding("utf-8");
  
				SortedList tmparr=new SortedList();
				try
				{
					FilePath=System.Web.HttpRuntime.AppDomainAppPath+FilePath;
					if( !System.IO.File.Exists(FilePath) )
					{ 
						// A missing file yields a single entry under key "0" whose message has no
						// arrow, so substitution skips it.
						tmparr.Add("0","文件"+ FilePath+ "不存在...");
					}
					else
					{
						StreamReader rs=new StreamReader(FilePath, utf);
						string tmp="";
						int i=0;
						while( tmp!=null )
						{
							tmp=rs.ReadLine();
							if( tmp != null && tmp.Trim() != "")
							{
								// Keys count only non-blank lines, and because they are strings
								// they sort as text, so "10" comes before "2".
								i++;
								tmparr.Add(i.ToString(),tmp);
							}
						}
						rs.Close();
						rs.Dispose();
					}
				}
				catch(Exception)
				{
					throw;
				}
			 
				SetCache("dict",tmparr);
			} 
			return (SortedList)GetCache("dict");
		}

		public static SortedList LoadDict
		{
			get
			{
				// The value of the "wei_yc_Db" connection string is used as a file path relative
				// to the application root.
				return ReadTxtFile(System.Configuration.ConfigurationManager.ConnectionStrings["wei_yc_Db"].ConnectionString); 
			}
		}

		public string make_wei_yuanchuang(string instr)
		{
			SortedList wordTable = LoadDict;  
			for(int i = 0; i < wordTable.Count; i ++)
			{
				try
				{
					if(((string)wordTable.GetByIndex(i)).IndexOf("→")!=-1)
					{
						string from_entry=((string)wordTable.GetByIndex(i));
						// The left side is the text before the first arrow, trimmed; the right
						// side is the piece after it and is not trimmed.
						string from_word=from_entry.Split('→')[0].Trim();
						
						string to_entry=((string)wordTable.GetByIndex(i));
						string to_word=to_entry.Split('→')[1];
						
						// from_word is used as a regex pattern, so any regex metacharacters in it
						// take effect.
						instr = Regex.Replace(instr ,from_word, new MatchEvaluator(CapText));
					}
				}
				catch{}
			}
			return instr;
		}

		private string CapText(Match m)
		{
			SortedList wordTable = LoadDict;
			for(int i = 0; i < wordTable.Count; i ++)
			{
				if(((string)wordTable.GetByIndex(i)).IndexOf("→")!=-1)
				{
					string from_entry=((string)wordTable.GetByIndex(i));
					string from_word=from_entry.Split('→')[0].Trim();
					
					string to_entry=((string)wordTable.GetByIndex(i));
					string to_word=to_entry.Split('→')[1];
					
					// The match must equal an entry's left side exactly; the first such entry
					// wins, and otherwise "* " is returned.
					if (from_word==m.Value) {
						return to_word;
					}
				}
			}

			return "* ";

		}
		public static SortedList cache_data=null;

		/// <summary>
		/// 为 1 时: 正在加载分词词库 / 正在分词 (同时只让一个线程做)
		/// </summary>
		public static int locking_load_fencidb = 0;
		public static int locking_load_fenci_ing = 0;
		private static Random rnd = new Random();

		/// <summary>
		/// 同音字替换: 汉字换成拼音表里同音的另一个字,表里没有同音字的不换
		/// </summary>
		public string make_wei_yuanchuang_tongyin(string instr)
		{
			PinYinHanZi py = PinYinHanZi.GetInstance();
			StringBuilder sb = new StringBuilder();
			foreach (char c in instr)
			{
				string hz = c.ToString();
				// Only the first pinyin reading is used; the first different character for it
				// replaces the original.
				string[] pys = py.HanZiToPinYin(hz);
				if (pys.Length > 0)
				{
					foreach (string t in py.PinYinToHanZi(pys[0]))
					{
						if (t != hz)
						{
							hz = t;
							break;
						}
					}
				}
				sb.Append(hz);
			}
			return sb.ToString();
		}

		/// <summary>
		/// 段落随机打乱: 按 br 分段,去掉空段,随机排列后再用 br 连起来
		/// </summary>
		public string make_wei_yuanchuang_suijiduanluo(string instr)
		{
			ArrayList paras = new ArrayList();
			foreach (string p in Regex.Split(instr, @"<br\s*/?>", RegexOptions.IgnoreCase))
			{
				if (p.Trim() != "")
					paras.Add(p);
			}
			// The shared Random is locked because concurrent calls would otherwise use it at the
			// same time.
			lock (rnd)
			{
				// Fisher–Yates shuffle: with three paragraphs, i=2 swaps with a random index in
				// 0..2, then i=1 swaps with one in 0..1.
				for (int i = paras.Count - 1; i > 0; i--)
				{
					int j = rnd.Next(0, i + 1);
					object t = paras[i];
					paras[i] = paras[j];
					paras[j] = t;
				}
			}
			return string.Join("<br>", (string[])paras.ToArray(typeof(string)));
		}
	}
}
