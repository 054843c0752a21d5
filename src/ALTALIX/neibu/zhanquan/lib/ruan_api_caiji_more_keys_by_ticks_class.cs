/*
 * Finds keywords for columns that have none, as long as their zz_get_keys_err_count is at most 5.
 * It expands breadth-first from the column name, using related terms returned by
 * zhanquan.zz_exe_post_fun "get_xiangguan". Each step call expands one term; the pending queue,
 * the collected list, the row index and a phase flag persist across ticks. When the queue is
 * empty, the collected terms are saved newline-joined into zz_keywords, or the error counter is
 * raised if none were found, and the worker moves to the next column. main_thread_by_tick_method
 * batches the steps and tunes the batch size from the elapsed time.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Diagnostics;

using WELVOZA.lib.comm;
using WELVOZA.lib.model;
using WELVOZA.lib.dalFactoryDb;


namespace ALTALIX.neibu.zhanquan.lib
{
	/// <summary>
	/// The public fields below carry the expansion state from one tick to the next, and
	/// [Serializable] makes them part of the object's serialized form.
	/// </summary>
	[Serializable]
	public class ruan_api_caiji_more_keys_by_ticks_class : resume_able_thread_base_class
	{
        //每次tick内执行的数量
        public int per_do_ticks_num=3;
        //记录tick的次数
        /// <summary>
        /// 记录tick的次数
        /// </summary>
        public int cur_tick = 0;

        /// <summary>
        /// Longest batch time in milliseconds. It is reset to 0 after more than 10 batches in a row
        /// that do not exceed it, so the next batch is logged again.
        /// </summary>
        public long cached_max_exe_time = 0;
        public int count_time_calc = 0;

        
        /// <summary>
        /// Phase flag: 0 means the next call seeds from class_name, 1 means expanding queued terms,
        /// and 2 means finished so the next column follows. cached_keys_temp holds the pending
        /// terms with their depths. cached_keys_geted holds the terms kept so far.
        /// </summary>
        public int cached_cur_row_index = 0;
        public int cached_cur_lanmu_is_oked_caiji = 0;
        public Queue<caiji_more_keys_info> cached_keys_temp = new Queue<caiji_more_keys_info>();
        public List<string > cached_keys_geted = new List<string>();

		#region IResume_Able_Thread 成员
		/// <summary>
		/// An exception from a step clears the row index, the phase, the queue and the collected
		/// terms, so an interrupted column starts again from its name.
		/// </summary>
		public override string main_thread_by_tick_method()
		{
            Stopwatch sp = new Stopwatch();
            sp.Start();
            
            int i = 0;
            while (i < per_do_ticks_num)
            {
                try
                {
                    this.main_thread_by_tick_method_do();
                    System.Threading.Thread.Sleep(100);
                }
                catch (Exception e)
                {
                    ExecItem.wtlog("ruan_api_caiji_more_keys_by_ticks_class error:" + e.Message + e.StackTrace);
                    //出异常后回滚到最开始的步骤
                    cached_cur_row_index = 0;
                    cached_cur_lanmu_is_oked_caiji = 0;
                    cached_keys_temp = new Queue<caiji_more_keys_info>();
                    cached_keys_geted = new List<string>();
                }
                i++;
            }
            sp.Stop();
            //动态调整时间花费在 10s到20s 之间
            if ((sp.ElapsedMilliseconds / 1000) > 20)
            {
                if (per_do_ticks_num > 2)
                {
                    per_do_ticks_num--;
                }

            }
            else
            {
                // The batch size is lowered only while above 2 and raised only while below 20, so
                // the count stays between 2 and 20.
                if (per_do_ticks_num < 20)
                {
                    per_do_ticks_num++;
                }
            }
            if (sp.ElapsedMilliseconds > cached_max_exe_time)
            {
                count_time_calc = 0;
                cached_max_exe_time = sp.ElapsedMilliseconds;
                ExecItem.wtlog("[ruan_api_caiji_more_keys_by_ticks_class]:" + (sp.ElapsedMilliseconds / 1000).ToString() + "s times used");
            }
            else
            {
                count_time_calc++;
                if (count_time_calc > 10)
                {
                    cached_max_exe_time = 0;
                }
            }

            return "redo_it";
        }
        /// <summary>
        /// Handles one column per pass, expanding one term per call. The query is repeated each
        /// call, and a column drops out of it once it has keywords or its error count passes 5.
        /// </summary>
        public string main_thread_by_tick_method_do()
        {
            //tick次数++
            cur_tick++;
            /*
             * 读取采集站点中关键词不够的栏目 
             * */

            cj_data cd = new cj_data();

            //查出所有有栏目
            DataTable zds = cd.zz_exe_Sql_table("select * from  " + WELVOZAConfig.dataTb_before + "_c_class" + " where isRecyle=0 and ParentID='0' and is_sysclass_or_link_or_danPage='lanmu' and zz_isopen_caiji=1 and zz_get_keys_err_count<=5 and (zz_keywords like '' or zz_keywords is null)");

            System.Threading.Thread.Sleep(100);
            if (zds.Rows.Count == 0)
            {
                //重置当前采集到第几个
                cached_cur_row_index = 0;
                cached_cur_lanmu_is_oked_caiji = 0;
                return "redo_it";
            }
           
            //本次需要操作的行
            int cur_row_index = 0;
            // Clamps a stale index to the last row, e.g. a cached 4 with 2 rows uses row 1.
            if (cached_cur_row_index > (zds.Rows.Count - 1))
            {
                cur_row_index = zds.Rows.Count - 1;
            }
            else
            {
                cur_row_index = cached_cur_row_index;
            }


            int lanmu_deepth = 0;
            string keys = "";
            // The first call for a column expands its class_name at depth 0.
            if (cached_cur_lanmu_is_oked_caiji == 0)
            {
                cached_cur_lanmu_is_oked_caiji = 1;
                keys = zds.Rows[cur_row_index]["class_name"].ToString();
                lanmu_deepth = 0;
            }
            else
            {
                if (cached_keys_temp.Count > 0)
                {//非首次
                    caiji_more_keys_info cci=   cached_keys_temp.Dequeue();
                    keys = cci.keys;
                    lanmu_deepth = cci.deepth;
                }
                else
                {
                   // An empty queue ends the column with phase 2. If no terms were collected,
                   // zz_get_keys_err_count rises by one. Otherwise the terms are saved joined with
                   // a trailing newline, e.g. "a\nb\n", with single quotes doubled.
                   keys = "";
                   //这里关键词数量不够 设置一下标志为放弃 写到这个栏目去
                   cached_cur_lanmu_is_oked_caiji = 2;
                   if (cached_keys_geted.Count == 0)
                   {
                       //说明关键词数量不够，累积起来 5次后就不爬了。
                       cd.zz_exe_Sql_noquery("update " + WELVOZAConfig.dataTb_before + "_c_class" + " set zz_get_keys_err_count=zz_get_keys_err_count+1 where classid='" + zds.Rows[cur_row_index]["classid"].ToString() + "'");
                       System.Threading.Thread.Sleep(100);
                   }
                   else
                   {
                       //把得到的关键词更新到节点设置里面去
                       string newKeySet = "";
                       foreach (string KeyItem in cached_keys_geted){
                           newKeySet += KeyItem + "\n";
                       }
                       ExecItem.wtlog("[栏目" + zds.Rows[cur_row_index]["class_name"].ToString() + "]采集到相关关键词:" + newKeySet);
                       cd.zz_exe_Sql_noquery("update " + WELVOZAConfig.dataTb_before + "_c_class" + " set zz_keywords='"+newKeySet.Replace("'", "''")+"' where classid='" + zds.Rows[cur_row_index]["classid"].ToString() + "'");
                       System.Threading.Thread.Sleep(100);
                       //这个栏目有了关键词就不在查询结果里了, 下一个栏目上移到这个位置
                       cached_cur_row_index--;
                   }
                }
            }
            zhanquan zq = new zhanquan();
           if(keys!=""){
               // Asks for related terms to keys, passing 1 and 20, and casts the result to
               // List<string>.
               List<string> xiangguan_keys_list = (List<string>)zq.zz_exe_post_fun(
                "sys_get_xiangguan",
                "get_xiangguan",
                new object[] { keys, 1, 20 }
                );
               System.Threading.Thread.Sleep(100);
               //看看最大允许的广度网站设置的值是多少啊,读取的是本次操作的网站的允许
               int cache_words_guangdu = int.Parse(cd.zz_get_web_a_setting_byinit("words_caiji_guangdu", zds.Rows[cur_row_index]["SiteID"].ToString(), "1"));
               //看看网站最大需要采集的数量是多少
               int cache_words_maxcount =int.Parse(cd.zz_get_web_a_setting_byinit("words_caiji_maxcount", zds.Rows[cur_row_index]["SiteID"].ToString(), "20"));

               // Each term is kept while the list is below the maximum. It is also queued only if
               // its depth is below the limit and the list is still below the maximum after adding
               // it. With the defaults, the seed's first 19 terms are queued at depth 1 and the
               // 20th is kept but not queued. Depth-1 terms are expanded but queue nothing more.
               // Duplicates are not filtered.
               foreach (string st in xiangguan_keys_list)
               {
                   if (cached_keys_geted.Count < cache_words_maxcount)
                   {
                       cached_keys_geted.Add(st);
                   }
                   caiji_more_keys_info cki = new caiji_more_keys_info();
                   //放到队列中去
                   if (lanmu_deepth < cache_words_guangdu && (cached_keys_geted.Count<cache_words_maxcount))
                   {
                       cki.deepth = lanmu_deepth + 1;
                       cki.keys = st;
                       cached_keys_temp.Enqueue(cki);
                   }
               }
               
           }
            
            //如果 cached_cur_lanmu_is_oked_caiji等于2 说明关键词取够了 应该下一个栏目了
            if (cached_cur_lanmu_is_oked_caiji == 2)
            {
                // Clears the queue and the collected list for the next column and advances the
                // row, wrapping to 0 past the last one.
                cached_keys_temp = new Queue<caiji_more_keys_info>();
                cached_keys_geted = new List<string>();
                cached_cur_lanmu_is_oked_caiji = 0;
                cached_cur_row_index++;
                //前面是已经进行了发帖步骤的栏目 本步骤处理以后又要重新对栏目从第一个做到当前的栏目位置
                if (cached_cur_row_index > (zds.Rows.Count - 1))
                {
                    cached_cur_row_index = 0;
                }
            }

            return "redo_it";
        }
		#endregion
	}
}
