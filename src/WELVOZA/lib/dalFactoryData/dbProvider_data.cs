/*
 * Builds SQL Server or OLE DB ADO.NET objects depending on a config flag, and runs a timer-driven
 * gathering pass. Creating any DbBase, including spider_bytimer, reads the table prefix and makes
 * the new object the static DbHelper.Provider. timer_thread reads the first settings row and
 * decides from its mode whether a run is due. If so, it calls the gatherer under a static busy
 * flag, stamps last_caiji_time, and then calls make_class_html. That method regenerates the home
 * page and every listed section, page by page.
 */
using System;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;
using Net.LikeShow.ContentAnalyze;

namespace WELVOZA.lib.dalFactoryData
{
    public class DbBase : WELVOZA.lib.dalFactoryDb.IDbBase
    {

        /// <summary>
        /// Each construction overwrites the static DbHelper.Provider, so the most recently created
        /// instance decides which factory DbHelper uses.
        /// </summary>
        public DbBase()
        {
            Pre = WELVOZA.lib.model.DBConfig.TableNamePrefix;

            WELVOZA.lib.dalFactoryDb.DbHelper.Provider = this;
        }

        #region IDbBase 成员
        /// <summary>
        /// Prefix put in front of table names, e.g. prefix "x" gives "x_c_spider_timer".
        /// </summary>
        protected string Pre;

        /// <summary>
        /// Every factory method checks isaccess_or_mssql on each call. The value "1" yields
        /// SqlClient types and any other value yields OleDb types, so objects made by the four
        /// methods always belong to the same provider family.
        /// </summary>
        DbCommand WELVOZA.lib.dalFactoryDb.IDbBase.CreateCommand()
        {
            if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "1")
            {
                return new SqlCommand();
            }
            else
            {
                return new OleDbCommand();
            }

        }

        DbConnection WELVOZA.lib.dalFactoryDb.IDbBase.CreateConnection()
        {
            if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "1")
            {
                return new SqlConnection();
            }
            else
            {
                return new OleDbConnection();
            }
        }

        DbDataAdapter WELVOZA.lib.dalFactoryDb.IDbBase.CreateDataAdapter()
        {
            if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "1")
            {
                return new SqlDataAdapter();
            }
            else
            {
                return new OleDbDataAdapter();
            }
        }

        DbParameter WELVOZA.lib.dalFactoryDb.IDbBase.CreateParameter()
        {
            if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "1")
            {
                return new SqlParameter();
            }
            else
            {
                return new OleDbParameter();
            }
        }

        #endregion
    }


    public class spider_bytimer : DbBase
    {
        /// <summary>
        /// Static and shared by all instances; it is 1 while do_caiji runs, so a pass that finds a
        /// run due meanwhile returns without gathering or stamping the time.
        /// </summary>
        public static int is_doing=0;
        /// <summary>
        /// Only row 0 of the timer table is used, and an empty table does nothing; int.Parse throws
        /// if timer_hour or timer_perlong is blank or non-numeric.
        /// </summary>
        public void timer_thread()
        {
            string sql = "select * from " + Pre + "_c_spider_timer";
            DataTable dt = WELVOZA.lib.dalFactoryDb.DbHelper.ExecuteTable(CommandType.Text, sql, null);
            if (dt.Rows.Count > 0)
            {

                string isopen_timer = dt.Rows[0]["isopen_timer"].ToString();
                string timer_mode = dt.Rows[0]["timer_mode"].ToString();
                int hour = int.Parse(dt.Rows[0]["timer_hour"].ToString());
                int long_t = int.Parse(dt.Rows[0]["timer_perlong"].ToString());

                if (isopen_timer == "1")
                {
                    // Mode 1 runs at most once a day in the set hour: with timer_hour 3, only
                    // calls between 03:00 and 03:59 qualify.
                    if (timer_mode == "1")
                    {
                        if (hour == DateTime.Now.Hour)
                        {

                            int is_do = 0;
                            // An empty last_caiji_time means no run was ever recorded, so a run is
                            // due at once.
                            if (dt.Rows[0]["last_caiji_time"].ToString()=="")
                            {
                                is_do = 1;
                            }
                            else
                            {
                                DateTime last_time = DateTime.Parse(dt.Rows[0]["last_caiji_time"].ToString());
                                // A last run dated today blocks any further run today.
                                if (last_time.Date != DateTime.Now.Date)
                                {
                                    is_do = 1;
                                }
                            }

                            if (is_do == 1)
                            {
                                Gather gh = new Gather();
                                if (is_doing == 1)
                                {
                                    return;
                                }
                                is_doing = 1;
                                // The caiji_xiangmus column is passed through as stored.
                                try
                                {
                                    gh.do_caiji(0, dt.Rows[0]["caiji_xiangmus"].ToString(), 1);
                                }
                                finally
                                {
                                    is_doing = 0;
                                }

                                // The UPDATE has no WHERE, so every row of the timer table gets
                                // the new time.
                                string sql_update = "Update " + Pre + "_c_spider_timer set last_caiji_time=@last_caiji_time";
                                WELVOZA.lib.dalFactoryDb.DbHelper.ExecuteNonQuery(CommandType.Text, sql_update, WELVOZA.lib.comm.welvozaDbParameter.make("@last_caiji_time", DateTime.Now.ToString()));


                                make_class_html();

                            }

                            
                        }
                    }

                    // Mode 2 is due once more than timer_perlong hours have passed: with 6 and a
                    // last run at 08:00, the first call after 14:00 runs. Math.Abs also lets a
                    // stored time more than 6 hours in the future count as due.
                    if (timer_mode == "2")
                    {

                        int is_do = 0;

                        if (dt.Rows[0]["last_caiji_time"].ToString() == "")
                        {
                            is_do = 1;
                        }
                        else
                        {
                            DateTime last_time = DateTime.Parse(dt.Rows[0]["last_caiji_time"].ToString());
                            TimeSpan span = DateTime.Now - last_time;
                            if (Math.Abs(span.TotalHours) > long_t)
                            {
                                is_do = 1;
                            }
                        }


                        if (is_do == 1)
                        {

                            Gather gh = new Gather();
                            if (is_doing == 1)
                            {
                                return;
                            }
                            is_doing = 1;
                            try
                            {
                                gh.do_caiji(0, dt.Rows[0]["caiji_xiangmus"].ToString(), 1);
                            }
                            finally
                            {
                                is_doing = 0;
                            }

                            string sql_update = "Update " + Pre + "_c_spider_timer set last_caiji_time=@last_caiji_time";
                            WELVOZA.lib.dalFactoryDb.DbHelper.ExecuteNonQuery(CommandType.Text, sql_update, WELVOZA.lib.comm.welvozaDbParameter.make("@last_caiji_time", DateTime.Now.ToString()));


                            make_class_html();

                        }
                       
                    }
                }
            }
        }

        /// <summary>
        /// A failure while building the home page is swallowed so the section pages are still
        /// generated; the settings row is read again here.
        /// </summary>
        public void make_class_html()
        {
            Ghtml_maker gh_class_maker = new Ghtml_maker();
            try
            {
                gh_class_maker.make_index_do(0);            //把前台首页的动态内容，生成静态内容。

            }
            catch
            {

            }


            string sql = "select * from " + Pre + "_c_spider_timer";
            DataTable dt = WELVOZA.lib.dalFactoryDb.DbHelper.ExecuteTable(CommandType.Text, sql, null);
            if (dt.Rows.Count > 0)
            {
                string class_str = dt.Rows[0]["lanmus_tohtml"].ToString();

                int page_num = 1;//生成栏目，当前页数。

                // lanmus_tohtml is a comma list, and each entry gets one loop pass. Each call
                // receives the whole string plus the index as text: "3,7" gives calls with "0" and
                // "1".
                string[] arr_class = class_str.Split(new char[] { ',' });
                for (int i = 0; i < arr_class.Length; i++)
                {
                    page_num = 1;
                    // make_class_do returns the next page number as text, and the loop repeats
                    // from page 1 until it returns "-1"; int.Parse throws on any non-numeric
                    // result.
                    do
                    {
                        page_num = int.Parse(gh_class_maker.make_class_do(class_str, i.ToString(), page_num, 0));
                        if (page_num == -1)
                        {
                            break;
                        }
                    } while (page_num != -1);
                }
            }
        }
    }


}
