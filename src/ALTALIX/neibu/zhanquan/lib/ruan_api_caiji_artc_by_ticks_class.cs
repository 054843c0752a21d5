/*
 * Runs as a resumable, tick-driven worker that collects articles for columns. It walks the
 * '_c_class' rows that are top-level, not recycled, open for collection and have keywords. For
 * each column it fetches the current keyword's results page by page through
 * zhanquan.zz_exe_post_fun and inserts every returned item with save_artc. Progress is kept
 * between ticks in the public cached_* fields: the row index, a step value (-1 enter column, 0
 * load keyword, 1 fetch page, 3 next keyword, 4 next column), and the keyword and page indexes.
 * The daily count and the last keyword index are written back to the class row, so a column
 * re-entered later resumes from zz_last_keyindex. main_thread_by_tick_method runs several steps
 * per tick and tunes how many from the elapsed time.
 */
using System;
using System.Data.Common;
using System.Data;
using System.Diagnostics;

using WELVOZA.lib.comm;
using WELVOZA.lib.model;
using WELVOZA.lib.dalFactoryDb;
namespace ALTALIX.neibu.zhanquan.lib
{
	/// <summary>
	/// All fields below are public, mutable state that carries the step machine from one tick to
	/// the next. [Serializable] makes them part of the object's serialized form.
	/// </summary>
	[Serializable]
	public class ruan_api_caiji_artc_by_ticks_class : resume_able_thread_base_class
	{
        //每次tick内执行的数量
        public int per_do_ticks_num=2;
        //记录tick的次数
        /// <summary>
        /// 记录tick的次数
        /// </summary>
        public int cur_tick = 0;

        /// <summary>
        /// Longest batch time seen, in milliseconds. count_time_calc counts the batches since that
        /// maximum was last raised.
        /// </summary>
        public long cached_max_exe_time = 0;
        public int count_time_calc = 0;

        //每个栏目采集时翻页的次数
        /// <summary>
        /// 每个栏目采集时翻页的次数
        /// </summary>
        public int per_lanmu_max_caiji_pages_num = 10;

        /// <summary>
        /// Daily article cap for the current column's site. It is reloaded from the site setting
        /// "fabu_day_maxnum" (default "50") each time a column is entered, so the initializer of 10
        /// applies only until the first load.
        /// </summary>
        public int cached_max_day_geted_num = 10;

        //每次栏目得到文章的数量 大于这个数就切换下一个关键词采集啊
        /// <summary>
        /// 每次栏目得到文章的数量
        /// </summary>
        public int per_lanmu_caiji_num_for_fenshi = 10;

        //缓存行ID
        /// <summary>
        /// 缓存行ID
        /// </summary>
        public int cached_cur_row_index = 0;

        //缓存当前栏目状态
        /// <summary>
        /// 缓存当前栏目状态
        /// </summary>
        public int cached_cur_lanmu_caiji_step = -1;

        //缓存当前栏目的关键字
        /// <summary>
        /// 缓存当前栏目的关键字
        /// </summary>
        public string cached_cur_lanmu_caiji_keyword = "";

        //缓存当前栏目的关键字的索引
        /// <summary>
        /// 缓存当前栏目的关键字的索引
        /// </summary>
        public int cached_cur_lanmu_caiji_keyword_index = 0;

        //缓存当前栏目的关键字的采集层数
        /// <summary>
        /// 缓存当前栏目的关键字的层数
        /// </summary>
        public int cached_cur_lanmu_caiji_keyword_page_index = 0;

        //缓存当前当前栏目的关键字的采集到的文章数量
        /// <summary>
        /// 缓存当前当前栏目的关键字的采集到的文章数量
        /// </summary>
        public int cached_cur_lanmu_caiji_num=0;

		#region IResume_Able_Thread 成员
		/// <summary>
		/// Runs main_thread_by_tick_method_do per_do_ticks_num times, pausing 100 ms after each
		/// successful step. An exception from a step is logged and resets the row index to 0 and
		/// the step to -1. The batch then carries on, and the next step restarts at the first
		/// column, reloading its keyword index and cap from the database. The method returns
		/// "redo_it" on every path.
		/// </summary>
		public override string main_thread_by_tick_method()
		{
            // Times the whole batch, including the sleeps inside each step, because the batch size
            // is tuned from this figure.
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
                    ExecItem.wtlog("ruan_api_caiji_artc_by_ticks_class error:" + e.Message + e.StackTrace);

                    //出异常后回滚到最开始的步骤
                    cached_cur_row_index = 0;
                    cached_cur_lanmu_caiji_step = -1;
                }
                i++;
            }
            // The seconds come from integer division, so a 20.9 s batch counts as 20 and still
            // grows the batch; only 21 s or more shrinks it. The count is decremented only while
            // above 2 and incremented only while below 10, so from the initial 2 it climbs by one
            // per fast batch up to 10.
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
                if (per_do_ticks_num < 10)
                {
                    per_do_ticks_num++;
                }
            }
            // A batch slower than the recorded maximum is logged and becomes the new maximum.
            // After more than 10 batches in a row that do not beat it, the maximum drops to 0, so
            // the next batch is logged again. For example, the 11th non-increasing batch clears
            // it.
            if (sp.ElapsedMilliseconds > cached_max_exe_time)
            {
                count_time_calc = 0;
                cached_max_exe_time = sp.ElapsedMilliseconds;
                ExecItem.wtlog("[ruan_api_caiji_artc_by_ticks_class]:" + (sp.ElapsedMilliseconds / 1000).ToString() + "s times used");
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
        /// Inserts one article into '_c_cont' under classid. It takes fresh ids from
        /// Public.getRndId and Public.getNumeId and reuses the random id as n_cont_id_in_model. The
        /// model type is the first entry of the class's model_typeid_list, or the fixed default
        /// when the class row or column is absent. The viewing group is the first usergroup with
        /// quanxian_hao 0, or its own default. Any failure is logged and rethrown, so the caller
        /// counts only articles that were actually inserted.
        /// </summary>
        public void save_artc(string title,string cont,string classid,string get_from_url)
        {
            try
            {
                cj_data cd = new cj_data();
                //文章初始化
                string n_cont_id = WELVOZA.lib.comm.Public.getRndId("_c_cont", "n_cont_id");
                int c_cont_id = WELVOZA.lib.comm.Public.getNumeId("_c_cont", "id");
                //获取模型
                DataTable cld = cd.zz_exe_Sql_table("select * from  " + WELVOZAConfig.dataTb_before + "_c_class" + " where classid='" + classid + "'");
                System.Threading.Thread.Sleep(50);
                string n_model_typeid = "xm_hk3yccrglx";
                if (cld.Rows.Count > 0)
                {
                    try
                    {
                        // Only the first comma-separated model type is used, e.g. "a,b" gives "a".
                        // The empty catch keeps the default when reading the column throws.
                        n_model_typeid = cld.Rows[0]["model_typeid_list"].ToString().Split(',')[0];
                    }
                    catch
                    {

                    }
                }
                string n_liulan_usergroup = "xm_dxeb2mia0q";
                DataTable user_gp = cd.zz_exe_Sql_table("select * from  " + WELVOZAConfig.dataTb_before + "_Usergroup" + " where quanxian_hao=0");
                System.Threading.Thread.Sleep(100);
                if (user_gp.Rows.Count > 0)
                {
                    try
                    {
                        n_liulan_usergroup = user_gp.Rows[0]["usergpid"].ToString();
                    }
                    catch
                    {

                    }
                }
                // Single quotes are stripped from the title, e.g. "It's" becomes "Its". A null
                // source URL becomes "", so its Length can size the parameter. A null content
                // throws at cont.Length, which ends up in the catch below and is rethrown.
                string n_title = title.Replace("'", "");
                string n_get_from_url = get_from_url ?? "";
                // Content, title and source URL go in as parameters sized to their own lengths.
                // The remaining values are concatenated into the SQL text.
                DbParameter[] parms = new DbParameter[]{
                    welvozaDbParameter.make("@n_cont",welvoza_dbtype.ntext,cont.Length),
                    welvozaDbParameter.make("@n_title",welvoza_dbtype.ntext,n_title.Length),
                    welvozaDbParameter.make("@get_from_url",welvoza_dbtype.ntext,n_get_from_url.Length)
                };
                parms[0].Value = cont;
                parms[1].Value = n_title;
                parms[2].Value = n_get_from_url;
                // The fixed values give each article state 1, hits and month hits 1, not recycled,
                // tougao state 1 and user 'admin'. n_writetime is DateTime.Now formatted in the
                // current culture.
                string textStr = "Insert Into "+WELVOZAConfig.dataTb_before+"_c_cont"
                    + "(id,n_cont_id,n_routfrom_cont_id,n_cont_state,n_classid_list,zhuanti_id_list,"
                    + "n_title,n_writetime,n_model_typeid,n_cont_id_in_model,n_is_htmled_update,n_htmfile_name,"
                    + "n_hits,n_month_hits,n_isrecyle,"
                    + "n_tougao_state,n_cont,"
                    + "n_user,n_liulan_usergroup,n_liulan_jifen,n_liulan_kou_jifen,get_from_url) values("
                    + c_cont_id + ",'" + n_cont_id + "','',1,'" + classid + "','',"
                    + "@n_title,'" + DateTime.Now.ToString() + "','" + n_model_typeid + "','" + n_cont_id + "',0,'',1,1,0,"
                    + "1,@n_cont,"
                    + "'admin','" + n_liulan_usergroup + "',0,0,@get_from_url)";
                DbHelper.ExecuteNonQuery(CommandType.Text, textStr, parms);
                System.Threading.Thread.Sleep(100);
            }
            catch(Exception e)
            {
                // The bare throw keeps the original stack trace, and the exception reaches the
                // caller's per-article catch.
                ExecItem.wtlog ("save_artc:"+e.Message +e.StackTrace);
                //没有存进去的文章不计数
                throw;
            }
            
        }
        /// <summary>
        /// Performs one pass of the column state machine. The class list is queried again on every
        /// call, so the cached row index refers to the current query order. The step checks are
        /// consecutive ifs, so one call can cross several steps: step 0 sets step 1 and the same
        /// call fetches a page, and steps 3 or 4 set up the next keyword or column right away.
        /// </summary>
        public string main_thread_by_tick_method_do()
        {
            //tick次数++
            cur_tick++;
            /*
             * 读取采集站点中有关键词的栏目
             * */

            cj_data cd = new cj_data();

            //查出所有有栏目
            DataTable zds = cd.zz_exe_Sql_table("select * from  " + WELVOZAConfig.dataTb_before + "_c_class" + " where isRecyle=0 and ParentID='0' and is_sysclass_or_link_or_danPage='lanmu' and zz_isopen_caiji=1  and (zz_keywords not like '')");

            System.Threading.Thread.Sleep(100);
            // With no eligible column, the state is reset so the first column found later starts
            // from step -1.
            if (zds.Rows.Count == 0)
            {
                //重置当前采集到第几个
                cached_cur_row_index = 0;
                cached_cur_lanmu_caiji_step = -1;
                return "redo_it";
            }
           //本次需要操作的行
            int cur_row_index = 0;
            // If rows have left the query, the index is clamped to the last row. For example, a
            // cached 5 with 3 rows uses row 2; the cached index itself is left unchanged.
            if (cached_cur_row_index > (zds.Rows.Count - 1))
            {
                cur_row_index = zds.Rows.Count - 1;
            }
            else
            {
                cur_row_index = cached_cur_row_index;
            }
            // On entering a column, the keyword index is restored from zz_last_keyindex and the
            // site's daily cap is loaded. Both int.Parse calls throw on a non-numeric value, and
            // that throw is handled by the batch reset.
            if (cached_cur_lanmu_caiji_step == -1)
            {
                cached_cur_lanmu_caiji_step = 0;
                cached_cur_lanmu_caiji_keyword_index = int.Parse(zds.Rows[cur_row_index]["zz_last_keyindex"].ToString()) ;
                cached_max_day_geted_num = int.Parse(cd.zz_get_web_a_setting_byinit("fabu_day_maxnum", zds.Rows[cur_row_index]["SiteID"].ToString(), "50"));
            }

            // The day's count starts from the database value. If zz_last_get_time is not today or
            // cannot be parsed, the row is rewritten with a count of 1 and the current time, and
            // the local count becomes 1.
            int begin_day_caiji_num_in_db = int.Parse(zds.Rows[cur_row_index]["zz_day_geted_num"].ToString());
            //判断日期是否今天
            try
            {
                DateTime last_get_time = DateTime.Parse(zds.Rows[cur_row_index]["zz_last_get_time"].ToString());
                if (last_get_time.Date != DateTime.Now.Date)
                {
                    string updateSql = "update  " + WELVOZAConfig.dataTb_before + "_c_class" + "  set zz_day_geted_num=1,zz_last_get_time='" + DateTime.Now.ToString() + "'  where classid='" + zds.Rows[cur_row_index]["classid"].ToString() + "'";
                    cd.zz_exe_Sql_noquery(updateSql);
                    begin_day_caiji_num_in_db = 1;
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch
            {
                string updateSql = "update  " + WELVOZAConfig.dataTb_before + "_c_class" + "  set zz_day_geted_num=1,zz_last_get_time='" + DateTime.Now.ToString() + "'  where classid='" + zds.Rows[cur_row_index]["classid"].ToString() + "'";
                cd.zz_exe_Sql_noquery(updateSql);
                begin_day_caiji_num_in_db = 1;
                System.Threading.Thread.Sleep(100);
            }
            // The check is strictly greater, so with a cap of 50 a count of 50 still collects and
            // 51 skips straight to the next column.
            if (begin_day_caiji_num_in_db > cached_max_day_geted_num)
            {
                cached_cur_lanmu_caiji_step = 4;
            }
            // Step 0 prepares the current keyword and clears the per-keyword article and page
            // counters. Keywords are the trimmed zz_keywords split on '\n', so "a\nb" gives two. A
            // stored index past the end resets zz_last_keyindex to 0 in the database and skips the
            // column; the cached index is reloaded when the column is next entered.
            if (cached_cur_lanmu_caiji_step == 0)
            {
                cached_cur_lanmu_caiji_step = 1;
                cached_cur_lanmu_caiji_num = 0;
                cached_cur_lanmu_caiji_keyword_page_index = 0;
                if (zds.Rows[cur_row_index]["zz_keywords"].ToString().Trim() == "")
                {
                    cached_cur_lanmu_caiji_step = 4;
                }
                else
                {
                    //看看关键字是否越界了
                    string keywords_str = zds.Rows[cur_row_index]["zz_keywords"].ToString().Trim();
                    string[] keywords_temp = keywords_str.Split('\n');
                    if (cached_cur_lanmu_caiji_keyword_index <= keywords_temp.Length - 1)
                    {
                        cached_cur_lanmu_caiji_keyword = keywords_temp[cached_cur_lanmu_caiji_keyword_index];
                    }
                    else
                    {
                        string updateSql = "update  " + WELVOZAConfig.dataTb_before + "_c_class" + "  set zz_last_keyindex=0  where classid='" + zds.Rows[cur_row_index]["classid"].ToString() + "'";
                        cd.zz_exe_Sql_noquery(updateSql);
                        System.Threading.Thread.Sleep(100);
                        cached_cur_lanmu_caiji_step = 4;
                    }
                }
            }
            // Step 1 fetches one page for the keyword, passing the site id, the trimmed keyword,
            // 1, 5 and the page index, and casts the result to string[][]. Elements 0, 1 and 4 of
            // each entry go to save_artc as title, content and source URL.
            if (cached_cur_lanmu_caiji_step == 1)
            {
                //进行发帖啊
                zhanquan zq = new zhanquan();
                string [][]artcs = (string [][])zq.zz_exe_post_fun(
                    "sys_get_xiangguan",
                    "get_artc",
                    new object[] { zds.Rows[cur_row_index]["SiteID"].ToString(), cached_cur_lanmu_caiji_keyword.Trim(), 1, 5, cached_cur_lanmu_caiji_keyword_page_index }
                );
                System.Threading.Thread.Sleep(100);
                // Only saves that return count toward succ_count. A failed save is logged and the
                // loop moves on to the next entry.
                int succ_count = 0;
                for (int wk = 0; wk < artcs.Length; wk++)
                
                {
                    try
                    {
                        save_artc(
                            artcs[wk][0],
                            artcs[wk][1],
                            zds.Rows[cur_row_index]["classid"].ToString(),
                            artcs[wk][4]
                            );
                        succ_count++;

                        System.Threading.Thread.Sleep(10);
                    }
                    catch(Exception emk)
                    {
                        ExecItem.wtlog(emk.Message+emk.StackTrace);
                    }
                    try
                    {
                        // Logging sits in its own try, so a failure there cannot undo a save that
                        // was already counted.
                        ExecItem.wtlog("[文章采集进程:]栏目：" + zds.Rows[cur_row_index]["class_name"].ToString() + " 采集到文章" + artcs[wk][0]);
                    }
                    catch
                    {

                    }
                }
                cached_cur_lanmu_caiji_num += succ_count;
                //统计发帖数量到数据库中

                int cur_cont_add_count_from_db_and_this_add = int.Parse(zds.Rows[cur_row_index]["zz_day_geted_num"].ToString()) + succ_count;
                try
                {
                    DateTime last_get_time = DateTime.Parse(zds.Rows[cur_row_index]["zz_last_get_time"].ToString());
                    if (last_get_time.Date != DateTime.Now.Date)
                    {
                        string updateSql = "update  " + WELVOZAConfig.dataTb_before + "_c_class" + "  set zz_day_geted_num=" + succ_count + ",zz_last_get_time='" + DateTime.Now.ToString() + "'  where classid='" + zds.Rows[cur_row_index]["classid"].ToString() + "'";
                        cd.zz_exe_Sql_noquery(updateSql);

                        System.Threading.Thread.Sleep(100);
                        cur_cont_add_count_from_db_and_this_add = succ_count;
                    }
                    else
                    {
                        string updateSql = "update  " + WELVOZAConfig.dataTb_before + "_c_class" + "  set zz_day_geted_num=zz_day_geted_num+" + succ_count + ",zz_last_get_time='" + DateTime.Now.ToString() + "'  where classid='" + zds.Rows[cur_row_index]["classid"].ToString() + "'";
                        cd.zz_exe_Sql_noquery(updateSql);

                        System.Threading.Thread.Sleep(100);
                    }
                }
                catch
                {
                    string updateSql = "update  " + WELVOZAConfig.dataTb_before + "_c_class" + "  set zz_day_geted_num=" + succ_count + ",zz_last_get_time='" + DateTime.Now.ToString() + "'  where classid='" + zds.Rows[cur_row_index]["classid"].ToString() + "'";
                    cd.zz_exe_Sql_noquery(updateSql);
                    cur_cont_add_count_from_db_and_this_add = succ_count;
                    System.Threading.Thread.Sleep(100);
                }

                // A keyword stops when the daily total passes the cap or its collected count
                // exceeds per_lanmu_caiji_num_for_fenshi. In that case the stored keyword index
                // advances by one and the column is left. Otherwise the page index grows; pages 0
                // through 10 are fetched, and reaching 11 switches to step 3.
                if (cur_cont_add_count_from_db_and_this_add > cached_max_day_geted_num || cached_cur_lanmu_caiji_num > per_lanmu_caiji_num_for_fenshi)
                {
                    string updateSql = "update  " + WELVOZAConfig.dataTb_before + "_c_class" + "  set zz_last_keyindex=zz_last_keyindex+1  where classid='" + zds.Rows[cur_row_index]["classid"].ToString() + "'";
                    cd.zz_exe_Sql_noquery(updateSql);

                    cached_cur_lanmu_caiji_step = 4;
                    System.Threading.Thread.Sleep(100);
                }
                else
                {
                    cached_cur_lanmu_caiji_keyword_page_index++;
                    if (cached_cur_lanmu_caiji_keyword_page_index > per_lanmu_max_caiji_pages_num)
                    {

                        cached_cur_lanmu_caiji_step = 3;
                    }
                }
            }
            // Step 3 moves to the next keyword in the same column. If the keyword index has run
            // past the end, it wraps to 0 in memory and in the database, and the column is left.
            // Otherwise the new index is stored and step 1 resumes at page 0 on the next call.
            if (cached_cur_lanmu_caiji_step == 3)
            {//采集当前的关键字的多页完成 选择下一个关键字进行采集
                //首先判断一下当前的关键字是不是越界了
                

                cached_cur_lanmu_caiji_keyword_index ++;
                string keywords_str = zds.Rows[cur_row_index]["zz_keywords"].ToString().Trim();
                string[] keywords_temp = keywords_str.Split('\n');
                if (cached_cur_lanmu_caiji_keyword_index > (keywords_temp.Length - 1))
                {
                    string updateSql = "update  " + WELVOZAConfig.dataTb_before + "_c_class" + "  set zz_last_keyindex=0  where classid='" + zds.Rows[cur_row_index]["classid"].ToString() + "'";
                    cd.zz_exe_Sql_noquery(updateSql);

                    System.Threading.Thread.Sleep(100);

                    cached_cur_lanmu_caiji_keyword_index = 0;
                    cached_cur_lanmu_caiji_step = 4;
                }
                else
                {
                    if (cached_cur_lanmu_caiji_keyword_index <= keywords_temp.Length - 1)
                    {
                        cached_cur_lanmu_caiji_keyword = keywords_temp[cached_cur_lanmu_caiji_keyword_index];
                        cached_cur_lanmu_caiji_step = 1;
                        cached_cur_lanmu_caiji_num = 0;
                        cached_cur_lanmu_caiji_keyword_page_index = 0;

                        string updateSql = "update  " + WELVOZAConfig.dataTb_before + "_c_class" + "  set zz_last_keyindex=" + cached_cur_lanmu_caiji_keyword_index + "  where classid='" + zds.Rows[cur_row_index]["classid"].ToString() + "'";
                        cd.zz_exe_Sql_noquery(updateSql);

                        System.Threading.Thread.Sleep(100);
                    }
                    else
                    {
                        string updateSql = "update  " + WELVOZAConfig.dataTb_before + "_c_class" + "  set zz_last_keyindex=0  where classid='" + zds.Rows[cur_row_index]["classid"].ToString() + "'";
                        cd.zz_exe_Sql_noquery(updateSql);

                        System.Threading.Thread.Sleep(100);
                        cached_cur_lanmu_caiji_step = 4;
                    }
                }

            }
            // Step 4 advances the row. Past the last row it wraps to 0 with step -1, so the next
            // call re-enters row 0 through the step -1 branch. Otherwise it sets step 0 and loads
            // the keyword index and cap from the new row of the current query.
            if (cached_cur_lanmu_caiji_step == 4)
            {//切换下一个栏目
                cached_cur_row_index++;
                //前面是已经进行了发帖步骤的栏目 本步骤处理以后又要重新对栏目从第一个做到当前的栏目位置
                if (cached_cur_row_index > (zds.Rows.Count - 1))
                {
                    cached_cur_row_index = 0;
                    cached_cur_lanmu_caiji_step = -1;
                }
                else
                {
                    cached_cur_lanmu_caiji_step = 0;
                    cached_cur_lanmu_caiji_keyword_index = int.Parse(zds.Rows[cached_cur_row_index]["zz_last_keyindex"].ToString());
                    cached_max_day_geted_num = int.Parse(cd.zz_get_web_a_setting_byinit("fabu_day_maxnum", zds.Rows[cached_cur_row_index]["SiteID"].ToString(), "50"));
                }
            }
            return "redo_it";
        }
		#endregion
	}
}
