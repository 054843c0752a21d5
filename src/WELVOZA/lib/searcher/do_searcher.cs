/*
 * Runs a keyword search over a configurable table on either SQL Server or an OLE DB source, chosen
 * by WELVOZAConfig.isaccess_or_mssql. do_fenci_search copies the caller's column settings into
 * fields, reads and cleans the request values, counts the keyword's clicks, runs the count query
 * from get_sql(2) and then calls do_search. do_search pages the ranked ids and fills the main,
 * pic, related-keyword and pager outputs. The get_sql* and get_title_sort* helpers build SQL text
 * from shared fields such as keya, zdlistg, order_title_field, tbpre, searchtb and jinjiatb, so
 * those must be set before any query is built. The IDbBase members are registered with DbHelper as
 * its provider. For isajax "2" and "3", do_search instead computes a figure for company_id and
 * returns it in notfinddivtext between marker comments.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using System.Web.Caching;
using System.Text;
using System.Data.OleDb;
using System.Data.Common;
using WELVOZA.lib;
using WELVOZA.lib.dalFactoryDb;
using WELVOZA.lib.comm;
using Net.LikeShow.ContentAnalyze;

namespace WELVOZA.lib.searcher 
{
    public class do_searcher : System.Web.UI.Page, IDbBase
    {
        /// <summary>
        /// Page metadata: do_fenci_search fills both with fixed text and fills titlep from the
        /// keyword.
        /// </summary>
        public string Descriptionp;
        public string Keywordsp;
        /// <summary>
        /// keya holds the cleaned search text that every SQL builder and highlighter below reads.
        /// findnum and timeset are the hit count and the elapsed time as display strings, and
        /// titlep is the page title.
        /// </summary>
        public string keya, findnum, timeset, titlep;

        /// <summary>
        /// Stamped just before and just after the search in do_fenci_search; ts is their difference
        /// and feeds timeset.
        /// </summary>
        public DateTime startTime;
        public DateTime endTime;
        public TimeSpan ts;

        /// <summary>
        /// do_fenci_search sets PageSize to 10. It is the page length for the normal (isajax "0")
        /// listing and for the pager. CurrentPage is set to 1 there.
        /// </summary>
        public int PageSize;
        public int RecordCount;
        public int PageCount;
        public int CurrentPage;

        /// <summary>
        /// pagecount receives the cnt value of the count query, so it holds the number of matching
        /// rows rather than a number of pages, and zero triggers the not-found message. pageindex
        /// is the page requested in the page parameter, or 1.
        /// </summary>
        public int pagecount;
        public int pageindex;
        /// <summary>
        /// Mode flag from the isajax request value, default "0". "0" builds the result page, "1"
        /// looks up company_id's row index, and "2" and "3" compute a figure wrapped in markers.
        /// "2" and "3" also switch the main query to the variants that leave out company_id.
        /// </summary>
        public string isajax;
        /// <summary>
        /// Id of the row to exclude or look up. It is kept only if it parses as an int, because it
        /// is pasted unquoted into SQL as a.id&lt;&gt;company_id and compared as text with row ids.
        /// </summary>
        public string company_id;
        /// <summary>
        /// In the ajax modes, "0" picks the main list (dt_bid, SelectPage, get_sql(6)); any other
        /// value picks the second list (dt_bid1, get_ads_pic, get_sql(7)).
        /// </summary>
        public string isyou;
        /// <summary>
        /// Target position text for isajax "2"; it is parsed with int.Parse there, so a non-numeric
        /// value throws.
        /// </summary>
        public string pai;
        /// <summary>
        /// Amount text compared with each row's pxx in isajax "3"; it is parsed with int.Parse.
        /// </summary>
        public string moneygei;

        /// <summary>
        /// Backend marker, "1" for SQL Server and "0" otherwise, copied from
        /// WELVOZAConfig.isaccess_or_mssql in do_fenci_search. The query builders choose CONTAINS,
        /// ORDER BY clauses and stored procedures based on it.
        /// </summary>
        public string isacc_or_sql;
        /// <summary>
        /// When this is 1 on SQL Server, where clauses use CONTAINS full-text predicates instead of
        /// LIKE. do_fenci_search resets it to 0 on every call.
        /// </summary>
        public int is_quanwen_suoyin_open;
        /// <summary>
        /// When this is 1 on SQL Server, counting and paging go through the stored procedures
        /// get_count, SelectPage and get_ads_pic instead of text queries through DbHelper.
        /// </summary>
        public int sqlproc_ed;


        /// <summary>
        /// Page path placed before ?key= in the pager links.
        /// </summary>
        public string sfilename;
        /// <summary>
        /// HTML shown for an empty key or for no hits. In isajax "2" and "3" it instead carries the
        /// computed number, or -1, between &lt;!--ajax--xa--start&gt; and &lt;!--ajax--xa--end&gt;.
        /// </summary>
        public string notfinddivtext;
        /// <summary>
        /// Flag written by ruan_sys.jiqu_key_str through set_red2 and set_red4. set_red4 reads
        /// whatever value the previous call left to choose its mode, so the calls made for one
        /// row's fields depend on their order.
        /// </summary>
        public int contttflg = 0;

        /// <summary>
        /// Gets the same table prefix as tbpre.
        /// </summary>
        protected string Pre;


        public string tbpre;//表前缀
        public string searchtb;//查找表
        public string jinjiatb;//竞价表
        /// <summary>
        /// Comma-separated column names; get_sql_where_i matches the keyword terms against each of
        /// them.
        /// </summary>
        public string zdlistg;
        /// <summary>
        /// Column list selected for the main and pic result rows.
        /// </summary>
        public string show_zdlistg;
        public string order_title_field;//另外的标题字段
        /// <summary>
        /// When this is 1, get_sql builds the union queries that join jinjiatb and rank by its
        /// money column.
        /// </summary>
        public int is_open_jinjia;
        /// <summary>
        /// Suffix of the keyword click table, read as tbpre + skeywordtb.
        /// </summary>
        public string skeywordtb;
        /// <summary>
        /// Key column name used in selects, in() lists and row matching.
        /// </summary>
        public string mainkey;

        /// <summary>
        /// IDbBase factory: it returns SqlClient objects when WELVOZAConfig.isaccess_or_mssql is
        /// "1" and OLE DB objects otherwise. The config is read on each call, and do_fenci_search
        /// registers this object as DbHelper.Provider.
        /// </summary>
        DbCommand IDbBase.CreateCommand()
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
        /// <summary>
        /// Connection for the configured backend, chosen the same way as in CreateCommand.
        /// </summary>
        DbConnection IDbBase.CreateConnection()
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
        /// <summary>
        /// Data adapter for the configured backend, chosen the same way.
        /// </summary>
        DbDataAdapter IDbBase.CreateDataAdapter()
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
        /// <summary>
        /// Parameter object for the configured backend, chosen the same way.
        /// </summary>
        DbParameter IDbBase.CreateParameter()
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
        /// <summary>
        /// Runs one search request. It stores the caller's column and table settings in fields,
        /// reads and cleans request values, counts the keyword on page 1, then runs the count query
        /// and do_search, which fills the four outputs. With an empty keyword the outputs stay null
        /// or empty and only notfinddivtext is set. The connection taken from welvozaDB.getconn is
        /// released in the finally block even if a query throws.
        /// </summary>
        protected void do_fenci_search(string mainkeya, string zdlistga, string order_title_fielda, string searchtba, string show_zdlistga, out DataTable main, out DataTable pic, out DataTable xiangguan, out string fenye_html)
        {

            // Pre and tbpre both take the configured table prefix; every table name below is tbpre
            // plus a suffix.
            Pre = WELVOZA.lib.model.WELVOZAConfig.dataTb_before;
            // Registers this page's IDbBase factory with DbHelper, before any DbHelper call in
            // this request.
            WELVOZA.lib.dalFactoryDb.DbHelper.Provider = this;
            tbpre = WELVOZA.lib.model.WELVOZAConfig.dataTb_before; 
            skeywordtb = "_skeyword"; 
            zdlistg = zdlistga; 
            mainkey = mainkeya;  
            order_title_field = order_title_fielda; 
            searchtb = searchtba;  
            show_zdlistg = show_zdlistga; 
            // Both flags are reset on every call, so matching uses LIKE and queries run as text
            // unless the flags are changed between here and their use.
            is_quanwen_suoyin_open = 0; 
            sqlproc_ed = 0; 
           


            notfinddivtext = "";

            // The out parameters are assigned up front because the empty-key path returns without
            // calling do_search.
            main = null;
            pic = null;
            xiangguan = null;
            fenye_html="";

            // isacc_or_sql is tested here before it is assigned from config further down, so it
            // still holds its previous value. Because sqlproc_ed was just reset to 0, the
            // condition is met, and a set is_open_jinjia is turned off with an alert from
            // ruan_sys.show_err_alert.
            if (isacc_or_sql == "0" || sqlproc_ed == 0)
            {
                if (is_open_jinjia == 1)
                {
                    is_open_jinjia = 0;
                    ruan_sys.show_err_alert("只能在mssql数据库(且支持存储过程)下开启搜索结果竞价排名...");
                }
            }
            // Stored-procedure paging is tied to is_open_jinjia: once it is 0, sqlproc_ed is
            // forced to 0.
            if (is_open_jinjia == 0)
            {
                sqlproc_ed = 0;
            }

            startTime = System.DateTime.Now;
           
            // fa supplies sqlConnection1, which is passed to the insert, the update and
            // do_search's paging calls; the finally block releases it.
            retDB fa = welvozaDB.getconn();
            DbConnection sqlConnection1 = fa.dbconn;
            try
            {

            // Copies the backend choice into isacc_or_sql, which every SQL builder reads.
            if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "1")
            {
                isacc_or_sql = "1";
            }
            else
            {
                isacc_or_sql = "0";
            }
            

            string sckey;
            try
            {
                // Request["key"] searches the query string, form, cookies and server variables. A
                // missing key is null, so ToString throws and the catch yields an empty key. The
                // value is URL-decoded again as UTF-8, so any remaining + becomes a space.
                sckey = System.Web.HttpUtility.UrlDecode(HttpContext.Current.Request["key"].ToString(), Encoding.GetEncoding("utf-8"));

            }
            catch
            {
                sckey = "";
            }
            // After trimming, ASCII and full-width parentheses and the single quote become spaces.
            // keya is pasted between single quotes in the generated SQL, where a quote would end
            // the literal. Example: "abc(de)" becomes "abc de ".
            sckey = sckey.Trim();
            //--------------解决全角-----------------
            sckey = sckey.Replace("(", " ");
            sckey = sckey.Replace(")", " ");
            sckey = sckey.Replace("（", " ");
            sckey = sckey.Replace("）", " ");
            sckey = sckey.Replace("'", " ");

            // Full-width digits are mapped to ASCII digits, so "２０" becomes "20" before the terms
            // are split.
            sckey = sckey.Replace("１", "1");
            sckey = sckey.Replace("２", "2");
            sckey = sckey.Replace("３", "3");
            sckey = sckey.Replace("４", "4");
            sckey = sckey.Replace("５", "5");
            sckey = sckey.Replace("６", "6");
            sckey = sckey.Replace("７", "7");
            sckey = sckey.Replace("８", "8");
            sckey = sckey.Replace("９", "9");
            sckey = sckey.Replace("０", "0");
            //--------------解决全角-----------------
           
            string pagekey;

            // A missing page value falls back to "1", which also makes the click count below run.
            try
            {
                pagekey = HttpContext.Current.Request["page"].ToString();
            }
            catch
            {
                pagekey = "1";
            }
            // Each optional value below defaults to "0" when the request has no such key.
            try
            {
                isajax = HttpContext.Current.Request["isajax"].ToString();
            }
            catch
            {
                isajax = "0";
            }
            try
            {
                isyou = HttpContext.Current.Request["isyou"].ToString();
            }
            catch
            {
                isyou = "0";
            }

            try
            {
                moneygei = HttpContext.Current.Request["moneygei"].ToString();
            }
            catch
            {
                moneygei = "0";
            }
            try
            {
                pai = HttpContext.Current.Request["pai"].ToString();
            }
            catch
            {
                pai = "0";
            }
            try
            {
                company_id = HttpContext.Current.Request["company_id"].ToString();
            }
            catch
            {
                company_id = "0";
            }
            int company_id_num;
            // Example: "15" is kept, while "abc" or "" becomes "0".
            if (!int.TryParse(company_id, out company_id_num))
            {
                company_id = "0";
            }



            // pageindex is the parsed page, or 1 otherwise. The click count below tests the raw
            // pagekey text against "1", not pageindex.
            if (ruan_sys.IsInt(pagekey))
            {
                pageindex = Convert.ToInt32(pagekey);
            }
            else
            {
                pageindex = 1;
            }
            keya = sckey;
            Descriptionp = "xxxxx中文搜索引擎网站";
            Keywordsp = "xxxxxx搜";
            // The title is the keyword followed by a fixed suffix.
            titlep = keya + "_xxxxx中文搜索引擎网站";

            //记录关键字点击次数 
            retDB re_sqlConnection = welvozaDB.getconn();
            // Click counting runs only when the page text is exactly "1", so paging through
            // results does not count the keyword again.
            if (pagekey == "1")
            {
                // Counts rows whose keyword equals keya exactly; the reader returns one row with
                // column co.
                string sqlselect = "select count(*) as co from " + tbpre + skeywordtb + " where [keyword]='" + keya + "'";
                DbParameter[] odd = new DbParameter[0];
                DbDataReader newsdr = DbHelper.ExecuteReader(CommandType.Text, sqlselect, odd);



                int coc;
                // An empty reader is treated as a count of 0.
                if (newsdr.Read() == true)
                {
                    coc = int.Parse(newsdr["co"].ToString());
                }
                else
                {
                    coc = 0;
                }
                // The reader is closed before the insert or update runs.
                newsdr.Close();

                // A new keyword is inserted with an id from Public.getNumeId and ClickNumber 1.
                // For an existing keyword, ClickNumber is raised by 1 on every matching row.
                if (coc == 0)
                {
                    int mid = WELVOZA.lib.comm.Public.getNumeId(skeywordtb, "id");
                    sqlselect = "insert into  " + tbpre + skeywordtb + " (id,keyword,ClickNumber) values(" + mid + ",'" + keya + "',1)";
                    odd = new DbParameter[0];
                    DbHelper.ExecuteNonQuery(sqlConnection1, CommandType.Text, sqlselect, odd);
                }
                else
                {
                    sqlselect = "update  " + tbpre + skeywordtb + " set ClickNumber=ClickNumber+1 where [keyword]='" + keya + "'";
                    odd = new DbParameter[0];
                    DbHelper.ExecuteNonQuery(sqlConnection1, CommandType.Text, sqlselect, odd);
                }
            }
            rcomm.closeconn(re_sqlConnection);
            //记录关键字点击次数 

            PageSize = 10;

            // An empty keyword skips counting and searching; main, pic, xiangguan and fenye_html
            // keep their initial values.
            if (keya.Trim() == "")
            {
                notfinddivtext = "<br><center><strong>关键字不能为空</strong></center>";
            }
            else
            {
                DataTable resultcount = null;
                // Procedure path: get_count receives the count SQL in @SQL and returns a result
                // set whose first table is read. @Count is declared as an output but its value is
                // not read here.
                if (isacc_or_sql == "1" && sqlproc_ed == 1)
                {
                    SqlDataAdapter sqlda1 = new SqlDataAdapter();
                    sqlda1.SelectCommand = new SqlCommand();
                    sqlda1.SelectCommand.Connection = (SqlConnection) sqlConnection1;
                    sqlda1.SelectCommand.CommandText = "get_count";
                    sqlda1.SelectCommand.CommandType = CommandType.StoredProcedure;

                    SqlParameter se1 = new SqlParameter("@SQL", SqlDbType.VarChar);
                    se1.Direction = ParameterDirection.Input;
                    se1.Value = get_sql(2);
                    sqlda1.SelectCommand.Parameters.Add(se1);

                    SqlParameter se2 = new SqlParameter("@Count", SqlDbType.Int);
                    se2.Value = 1;
                    se2.Direction = ParameterDirection.Output;
                    sqlda1.SelectCommand.Parameters.Add(se2);
                    try
                    {
                        DataSet ds1 = new DataSet();
                        sqlda1.Fill(ds1);

                        resultcount = ds1.Tables[0];
                    }
                    catch (Exception emyy1)
                    {
                        // Rethrows with the generated SQL appended after an <hr>, so the query
                        // text appears in the message.
                        throw new Exception(emyy1.Message + "<hr> sql=" + get_sql(2));
                    }
                }
                else
                {
                    // Text path: the same get_sql(2) count query runs through DbHelper, and the
                    // reader is turned into a DataTable.
                    string sqlg1 = get_sql(2);

                    DbParameter[] odd = new DbParameter[0];

                    DbDataReader sdr1 = DbHelper.ExecuteReader(CommandType.Text, sqlg1, odd);

                    resultcount = ruan_sys.Convertdrtodt(sdr1);


                }


                // The count query returns one row with column cnt; findnum keeps it as text and
                // pagecount as an int.
                findnum = resultcount.Rows[0]["cnt"].ToString();

                pagecount = int.Parse(resultcount.Rows[0]["cnt"].ToString());
                CurrentPage = 1;
                // Stores page index 1 in the session under sPageIndex.
                HttpContext.Current.Session["sPageIndex"] = 1;




                // do_search reads keya, the flags and the fields set above, and fills all four
                // outputs.
                do_search(pageindex, out main, out pic, out xiangguan, out fenye_html);


                endTime = System.DateTime.Now;
                ts = endTime - startTime;
                // Seconds and milliseconds are joined with a dot, and the millisecond part is not
                // zero-padded: 2 s 340 ms gives "2.340" and 2 s 45 ms gives "2.45". Whole minutes
                // are not included.
                timeset = ts.Seconds.ToString() + "." + ts.Milliseconds.ToString();
            }
            }
            finally
            {
                // Releases the connection from welvozaDB.getconn on every path, including
                // exceptions.
                rcomm.closeconn(fa);
            }



        }
        /// <summary>
        /// Highlights each keyword term by wrapping it in a red font tag. The whole string is
        /// lowercased before each replacement, so the result is lower case apart from the inserted
        /// term copies, and later passes lowercase those too. Example with terms Net and asp:
        /// "ASP.NET" becomes "asp.net", then "asp.&lt;font color=#c60a00&gt;Net&lt;/font&gt;".
        /// After lowercasing, the second pass wraps asp, leaving both terms wrapped in lower case.
        /// </summary>
        protected string set_red1(string str)
        {
            string s2 = keya;
            string[] vari = Spliter.DoSplit(s2);


            for (int i = 0; i <= vari.Length - 1; i++)
            {
                str = str.ToLower();
                str = str.Replace(vari[i].ToLower(), "<font color=#c60a00>" + vari[i] + "</font>");

            }

            return str;
        }

        protected string fmturl(string str, string iid)
        {
            str = str.Trim();
            string str_bak;
            str_bak = str;
            try
            {

                if (str != "")
                {
                    str = str.ToLower();
                    if (str.Length < 7)
                    {
                        return "http://" + str_bak;
                    }
                    else
                    {
                        if (str.Substring(0, 7) != "http://")
                        {
                            return "http://" + str_bak;
                        }
                        else
                        {
                            return str_bak;
                        }
                    }
                }
                else
                {
                    return "co_f.asp?id=" + iid;
                }
            }
            catch
            {
                // On any exception the trimmed input is returned.
                return str_bak;
            }
        }

        /// <summary>
        /// Like set_red1, but it first passes the text through ruan_sys.jiqu_key_str with mode 1.
        /// It stores the flag that call returns in contttflg for the next set_red4 call.
        /// </summary>
        protected string set_red2(string str)
        {
            string s2 = keya;
            contttflg = 0;
            str = ruan_sys.jiqu_key_str(str, s2, 1, out contttflg);


            string[] vari = Spliter.DoSplit(s2);


            for (int i = 0; i <= vari.Length - 1; i++)
            {
                str = str.ToLower();
                str = str.Replace(vari[i].ToLower(), "<font color=#c60a00>" + vari[i] + "</font>");

            }

            return str;

        }

        /// <summary>
        /// Like set_red2, but it picks jiqu_key_str mode 1 when the last call left contttflg at 0
        /// and mode 0 otherwise, then stores the new flag.
        /// </summary>
        protected string set_red4(string str)
        {
            string s2 = keya;

            if (contttflg == 0)
            {
                str = ruan_sys.jiqu_key_str(str, s2, 1, out contttflg);
            }
            else
            {
                str = ruan_sys.jiqu_key_str(str, s2, 0, out contttflg);
            }


            string[] vari = Spliter.DoSplit(s2);


            for (int i = 0; i <= vari.Length - 1; i++)
            {
                str = str.ToLower();
                str = str.Replace(vari[i].ToLower(), "<font color=#c60a00>" + vari[i] + "</font>");

            }

            return str;
        }
        /// <summary>
        /// Cuts the text to eight characters plus "..." and then highlights terms as set_red1 does.
        /// "abcdefghij" becomes "abcdefgh...", and a term split by the cut is not highlighted.
        /// </summary>
        protected string set_red3(string str)
        {

            if (str.Length > 8)
            {
                str = str.Substring(0, 8) + "...";
            }
            string s2 = keya;
            string[] vari = Spliter.DoSplit(s2);


            for (int i = 0; i <= vari.Length - 1; i++)
            {
                str = str.ToLower();
                str = str.Replace(vari[i].ToLower(), "<font color=#c60a00>" + vari[i] + "</font>");

            }

            return str;

        }
        /// <summary>
        /// Returns a fixed label for any value other than "0", and an empty string for "0".
        /// </summary>
        protected string istuiguan(string str)
        {

            string retValue;


            if (str != "0")
            {
                retValue = "推广";
            }
            else
            {
                retValue = "";
            }


            return retValue;

        }




        /// <summary>
        /// Builds an AND of per-term conditions on one column: CONTAINS with *term* on SQL Server
        /// when full-text is on, otherwise LIKE '%term%'. Terms a and b on col give " (  col like
        /// '%a%'  and  col like '%b%'  ) ". With no terms only " (" is returned.
        /// </summary>
        protected string get_sql_wheress(string ziduan)
        {
            string s = keya;
            string sqlx = " (";
            string[] vari = Spliter.DoSplit(s);


            for (int i = 0; i <= vari.Length - 1; i++)
            {
                if (isacc_or_sql == "1")
                {
                    if (is_quanwen_suoyin_open == 1)
                    {
                        sqlx = sqlx + " CONTAINS(" + ziduan + ",'*" + vari[i] + "*') ";
                    }
                    else
                    {
                        sqlx = sqlx + " " + ziduan + " like '%" + vari[i] + "%' ";
                    }
                }
                else
                {
                    sqlx = sqlx + " " + ziduan + " like '%" + vari[i] + "%' ";
                }
                if (i == vari.Length - 1)
                {
                    sqlx = sqlx + " ) ";
                }
                else
                {

                    sqlx = sqlx + " and ";
                }


            }

            return sqlx;




        }

        /// <summary>
        /// Requires all terms within a single column, for any column in zdlistg, each prefixed by
        /// the table alias. Terms x and y with zdlistg "n_title,body" and alias a give ( (
        /// a.n_title like '%x%' and a.n_title like '%y%' ) or ( a.body like '%x%' and a.body like
        /// '%y%' ) ). A row whose terms are spread over two columns therefore does not match.
        /// </summary>
        protected string get_sql_where_i(string biaoa)
        {
            string tianjia = zdlistg;

            string s = keya;
            string[] vari = Spliter.DoSplit(s);
            // The split is on commas only, so spaces around the names stay in the SQL.
            string[] strk = tianjia.Split(new Char[] { ',' });
            string sqlx = " (";



            for (int k = 0; k <= strk.Length - 1; k++)
            {
                sqlx = sqlx + " ( ";
                for (int i = 0; i <= vari.Length - 1; i++)
                {

                    sqlx = sqlx + " " + biaoa + "." + strk[k] + " like '%" + vari[i] + "%' ";
                    if (i == vari.Length - 1)
                    {
                        sqlx = sqlx + " ) ";
                    }
                    else
                    {

                        sqlx = sqlx + " and ";
                    }


                }

                if (k == strk.Length - 1)
                {
                    sqlx = sqlx + " ) ";
                }
                else
                {

                    sqlx = sqlx + " or ";
                }

            }

            return sqlx;




        }

        /// <summary>
        /// On SQL Server with full-text on, it builds one CONTAINS over the given column with every
        /// term quoted and joined by and, e.g. (CONTAINS(a.*,' "x" and "y" ')). In every other case
        /// the argument is handed to get_sql_where_i as a table alias.
        /// </summary>
        protected string get_sql_where(string ziduan)
        {
            if (isacc_or_sql == "1")
            {
                if (is_quanwen_suoyin_open == 1)
                {
                    string s = keya;
                    string sqlx = " (CONTAINS(" + ziduan + ",'";
                    string[] vari = Spliter.DoSplit(s);


                    for (int i = 0; i <= vari.Length - 1; i++)
                    {
                        if (i == 0)
                        {
                            sqlx = sqlx + " ";
                        }
                        else
                        {

                            sqlx = sqlx + " and ";

                        }
                        sqlx = sqlx + " \"" + vari[i] + "\" ";

                        if (i == vari.Length - 1)
                        {

                            // Closes the quoted search condition, the CONTAINS call and the
                            // opening parenthesis.
                            sqlx = sqlx + "' )) ";
                        }
                        else
                        {

                            sqlx = sqlx + " ";
                        }


                    }

                    return sqlx;
                }
                else
                {
                    return get_sql_where_i(ziduan);
                }
            }
            else
            {
                return get_sql_where_i(ziduan);
            }



        }

        /// <summary>
        /// AND of LIKE '%term%' on one column; do_search uses it to find stored keywords that
        /// contain every term.
        /// </summary>
        protected string get_sql_wherekws(string ziduan)
        {
            string s = keya;
            string sqlx = " (";
            string[] vari = Spliter.DoSplit(s);


            for (int i = 0; i <= vari.Length - 1; i++)
            {
                sqlx = sqlx + " " + ziduan + " like '%" + vari[i] + "%' ";
                if (i == vari.Length - 1)
                {
                    sqlx = sqlx + " ) ";
                }
                else
                {

                    sqlx = sqlx + " and ";
                }


            }

            return sqlx;




        }




        /// <summary>
        /// Groups the terms into at most two CONTAINS calls joined by and: terms 0 to first1 (up to
        /// four) go in the first, and up to four more in the second. Example with six terms: first1
        /// is 3 and san1 is 1, so terms 0 to 3 go in the first call and terms 4 and 5 in the
        /// second. From the ninth term on, terms are left out. first1 and san1 are written to the
        /// response.
        /// </summary>
        protected string get_sql_where22(string ziduan)
        {
            string s = keya;
            string sqlx = " ( ";
            string[] vari = Spliter.DoSplit(s);
            int len1 = 3;
            int first1;
            if (vari.Length - 1 >= len1)
            {
                first1 = len1;
            }
            else
            {
                first1 = vari.Length - 1;
            }
            int san1;
            // san1 is the last index within the second group, or -1 when four or fewer terms leave
            // nothing for it.
            if (vari.Length - 1 - len1 > 0)
            {
                san1 = ((vari.Length - 1 - len1 - 1) >= len1 ? len1 : (vari.Length - 1 - len1 - 1));
            }
            else
            {
                san1 = -1;
            }

            int nx = 0;
            System.Web.HttpContext.Current.Response.Write("<hr>" + first1.ToString());
            System.Web.HttpContext.Current.Response.Write("<hr>" + san1.ToString());
            sqlx = " CONTAINS(" + ziduan + ",'";
            for (int i = 0; i <= first1; i++)
            {
                if (i == 0)
                {
                    sqlx = sqlx + " ";

                }
                else
                {

                    sqlx = sqlx + " and ";

                }


                sqlx = sqlx + " \"" + vari[nx] + "\" ";
                nx++;
                if (i == first1)
                {

                    sqlx = sqlx + "' )  ";
                }
                else
                {

                    sqlx = sqlx + " ";
                }
            }
            for (int i = 0; i <= san1; i++)
            {
                if (i == 0)
                {

                    sqlx = sqlx + " and CONTAINS(" + ziduan + ",'";
                }

                if (i == 0)
                {
                    sqlx = sqlx + " ";

                }
                else
                {

                    sqlx = sqlx + " and ";

                }

                sqlx = sqlx + " \"" + vari[nx] + "\" ";

                nx++;
                if (i == san1)
                {

                    sqlx = sqlx + "' ) ";
                }
                else
                {

                    sqlx = sqlx + " ";
                }
            }

            return sqlx;




        }


        /// <summary>
        /// Matches the whole keyword as a LIKE pattern with no added wildcards. The column must
        /// therefore equal keya, except where keya itself contains % or _.
        /// </summary>
        protected string get_sql_whereaa(string ziduan)
        {
            string s = keya;
            string sqlx = " (";
            sqlx = sqlx + " " + ziduan + " like '" + s + "'  ) ";
            return sqlx;

        }



        /// <summary>
        /// AND of LIKE '%term%' on one column; get_sql uses it for bid keywords that contain every
        /// term.
        /// </summary>
        protected string get_sql_wherebb(string ziduan)
        {
            string s = keya;
            string sqlx = " (";
            string[] vari = Spliter.DoSplit(s);


            for (int i = 0; i <= vari.Length - 1; i++)
            {

                sqlx = sqlx + " " + ziduan + " like '%" + vari[i] + "%' ";

                if (i == vari.Length - 1)
                {
                    sqlx = sqlx + " ) ";
                }
                else
                {

                    sqlx = sqlx + " and ";
                }


            }

            return sqlx;




        }

        /// <summary>
        /// Builds extra ORDER BY keys, one per term, each starting with a comma so it follows
        /// another key. The arguments are charindex(alias.n_title, 'term'), with isnull mapping
        /// NULL to 0.
        /// </summary>
        protected string get_title_sort(string biao)
        {
            string s = keya;
            string sqlx = " ";
            string ziduan = biao + ".n_title";
            string[] vari = Spliter.DoSplit(s);


            for (int i = 0; i <= vari.Length - 1; i++)
            {

                sqlx = sqlx + ",isnull(charindex(" + ziduan + ",'" + vari[i] + "'),0) desc";
                if (i == vari.Length - 1)
                {
                    sqlx = sqlx + " ";
                }
                else
                {
                    sqlx = sqlx + " ";
                }


            }

            return sqlx;




        }




        /// <summary>
        /// ORDER BY expression for the paging calls, on order_title_field with no alias: the sum
        /// over terms of charindex(term, field) + 30, descending. Terms x and y on field t give
        /// (charindex('x',t)+30 +charindex('y',t)+30 ) desc. charindex is 0 for a missing term, so
        /// each term adds at least 30, and a term found later in the title adds more.
        /// </summary>
        protected string get_title_sortx()
        {
            string s = keya;
            string sqlx = " ";
            string ziduan = order_title_field;
            string[] vari = Spliter.DoSplit(s);

            for (int i = 0; i <= vari.Length - 1; i++)
            {
                if (i == 0)
                {
                    sqlx = sqlx + "(charindex('" + vari[i] + "'," + ziduan + ")+30";
                }
                else
                {
                    sqlx = sqlx + "+charindex('" + vari[i] + "'," + ziduan + ")+30";
                }
                if (i == vari.Length - 1)
                {
                    sqlx = sqlx + " ) desc";
                }
                else
                {
                    sqlx = sqlx + " ";
                }


            }

            return sqlx;




        }


        /// <summary>
        /// Same sum as get_title_sortx, with the column qualified by the alias bii for use inside
        /// the aliased queries in get_sql.
        /// </summary>
        protected string get_title_sortxx(string bii)
        {
            string s = keya;
            string sqlx = " ";
            string ziduan = bii + "." + order_title_field;
            string[] vari = Spliter.DoSplit(s);


            for (int i = 0; i <= vari.Length - 1; i++)
            {

                if (i == 0)
                {
                    sqlx = sqlx + "(charindex('" + vari[i] + "'," + ziduan + ")+30";
                }
                else
                {
                    sqlx = sqlx + "+charindex('" + vari[i] + "'," + ziduan + ")+30";
                }
                if (i == vari.Length - 1)
                {
                    sqlx = sqlx + " ) desc";
                }
                else
                {
                    sqlx = sqlx + " ";
                }


            }

            return sqlx;




        }

        /// <summary>
        /// Wraps the keyword condition for one table alias in parentheses. With full-text on SQL
        /// Server it searches alias.* through get_sql_where; otherwise it matches the zdlistg
        /// columns through get_sql_where_i.
        /// </summary>
        protected string get_sql_where_a(string biaoa)
        {
            string sqltmp;

            if (isacc_or_sql == "1")
            {
                if (is_quanwen_suoyin_open == 1)
                {
                    sqltmp = " (" + get_sql_where(biaoa + ".*");
                    sqltmp = sqltmp + " ) ";
                }
                else
                {

                    sqltmp = " (" + get_sql_where_i(biaoa);
                    sqltmp = sqltmp + " ) ";
                }
            }
            else
            {

                sqltmp = " (" + get_sql_where_i(biaoa);
                sqltmp = sqltmp + " ) ";
            }

            return sqltmp;
        }



        /// <summary>
        /// Builds SQL text by type. Types 0 and 1 are the ranked main list (0 also excludes
        /// company_id), and 2 counts type 1. Type 3 ranks against ads_place 2 and 4 counts it. Type
        /// 5 is the ads_place 2 bid list without company_id, and 6 and 7 return every match with px
        /// 0. Any other type returns an empty string. With is_open_jinjia 0, types 0 to 3 reduce to
        /// a single select on searchtb.
        /// </summary>
        protected string get_sql(int type)
        {
            string sqlstr = "";

            // Fixed column lists, one per alias, because each subquery uses its own alias. The
            // union branches assume searchtb has id and n_title columns, and the x22p list also a
            // company column.
            string marfst = "a.id,a.n_title";
            string marfsta = "avv.id,avv.n_title";
     
            string mainlast = "id,n_title,px";
            string mainlasta = "abb.id,abb.n_title";
            
            string marfst22 = "a1.id,a1.n_title";
            string marfsta22 = "a1vvv.id,a1vvv.company";
            
            string marfst24 = "a2.id,a2.n_title";
            string marfsta24 = "aff.id,aff.n_title";
     
            string marfst3 = "azz.id,azz.n_title,azz.px";

            // l is written into the ads_place filter: 1 for types 0, 1 and 2, and 2 for types 3, 4
            // and 5.
            int l = 0;
            if (type == 0)
            {
                l = 1;
                if (is_open_jinjia == 1)
                {



                    if (isacc_or_sql == "1")
                    {




                        // Rows with a bid whose keyword equals keya, one row per id, with px the
                        // average bid. Ordered by px descending, then by term position in the
                        // title.
                        sqlstr = "select top 999999999 " + marfst + ",avg(b.money) as px from " + tbpre + searchtb + " a inner join " + tbpre + jinjiatb + " b on a.id=b.web_id where " + get_sql_where_a("a") + " and " + get_sql_whereaa("b.keyword") + " and b.ads_place=" + l + " and a.id<>" + company_id + "  group by " + marfst + " order by px desc ," + get_title_sortxx("a");

                    }
                    else
                    {


                        // Same as above, without the title ordering.
                        sqlstr = "select top 999999999 " + marfst + ",avg(b.money) as px from " + tbpre + searchtb + " a inner join " + tbpre + jinjiatb + " b on a.id=b.web_id where " + get_sql_where_a("a") + " and " + get_sql_whereaa("b.keyword") + " and b.ads_place=" + l + " and a.id<>" + company_id + "  group by " + marfst + " order by px desc";


                    }
                }
                else
                {


                    if (isacc_or_sql == "1")
                    {
                        // Without bids: matching rows except company_id, ordered by term positions
                        // in the title. The OLE DB form below leaves out the ORDER BY.
                        sqlstr = "select  top 999999999  " + mainkey + "," + order_title_field + " from " + tbpre + searchtb + " a  where " + get_sql_where_a("a") + "  and a.id<>" + company_id + "   order by " + get_title_sortxx("a") + "";
                    }
                    else
                    {
                        sqlstr = "select  top 999999999  " + mainkey + "," + order_title_field + " from " + tbpre + searchtb + " a  where " + get_sql_where_a("a") + "  and a.id<>" + company_id + "    ";
                    }
                }
            }
            if (type == 1)
            {
                l = 1;
                if (is_open_jinjia == 1)
                {




                    if (isacc_or_sql == "1")
                    {
                        // Three ranked parts joined by union all. x11 holds rows with an
                        // exact-keyword bid, with px the average money times 999. x22 holds rows
                        // whose bid keyword contains every term, minus the x11 ids. x33 holds all
                        // other matching rows with px 0, minus the ids of x11 and of x22. The not
                        // in subqueries keep each id in only one part, and top 999999999 lets SQL
                        // Server accept ORDER BY inside the derived tables.
                        sqlstr = "Select top 999999999 * From "
                            + "(select top 999999999 " + marfst + ",avg(b.money)*999 as px from " + tbpre + searchtb + " a inner join " + tbpre + jinjiatb + " b on a.id=b.web_id where " + get_sql_where_a("a") + " and " + get_sql_whereaa("b.keyword") + " and b.ads_place=" + l + " group by " + marfst + " order by px desc ," + get_title_sortxx("a")
                            + ") x11 union all Select * From "
                            + "(select  top 999999999 " + marfst22 + ",avg(b1.money) as px from " + tbpre + searchtb + " a1 inner join " + tbpre + jinjiatb + " b1 on a1.id=b1.web_id where " + get_sql_where_a("a1") + " and " + get_sql_wherebb("b1.keyword") + " and b1.ads_place=" + l + " group by " + marfst22 + " order by px desc"
                            + ") x22 where x22.id not in(select top 999999999 avv.id from " + tbpre + searchtb + " avv inner join " + tbpre + jinjiatb + " bvv on avv.id=bvv.web_id where " + get_sql_where_a("avv") + " and " + get_sql_whereaa("bvv.keyword") + " and bvv.ads_place=" + l + " group by " + marfsta + " )"
                            + " union  all Select * From "
                            + "(select  top 999999999 " + marfst24 + ",0 as px  from " + tbpre + searchtb + " a2 where " + get_sql_where_a("a2") + "  group by " + marfst24 + " order by a2.id desc"
                            + ") x33 where x33.id not in(select top 999999999 aff.id from " + tbpre + searchtb + " aff inner join " + tbpre + jinjiatb + " bff on aff.id=bff.web_id where " + get_sql_where_a("aff") + " and " + get_sql_whereaa("bff.keyword") + " and bff.ads_place=" + l + " group by " + marfsta24 + " ) and x33.id not in("

                            + "Select id From "
                            + "(select  top 999999999 " + marfsta22 + ",sum(b1vvv.money) as px from " + tbpre + searchtb + " a1vvv inner join " + tbpre + jinjiatb + " b1vvv on a1vvv.id=b1vvv.web_id where " + get_sql_where_a("a1vvv") + " and " + get_sql_wherebb("b1vvv.keyword") + " and b1vvv.ads_place=" + l + " group by " + marfsta22
                            + " ) x22p where x22p.id not in(select top 999999999 abb.id from " + tbpre + searchtb + " abb inner join " + tbpre + jinjiatb + " bbb on abb.id=bbb.web_id where " + get_sql_where_a("abb") + " and " + get_sql_whereaa("bbb.keyword") + " and bbb.ads_place=" + l + " group by " + mainlasta + " ))";


                    }
                    else
                    {

                        sqlstr = "Select top 999999999 * From "
                            + "(select top 999999999 " + marfst + ",avg(b.money)*999 as px from " + tbpre + searchtb + " a inner join " + tbpre + jinjiatb + " b on a.id=b.web_id where " + get_sql_where_a("a") + " and " + get_sql_whereaa("b.keyword") + " and b.ads_place=" + l + " group by " + marfst + " order by px desc ," + get_title_sortxx("a")
                            + ") x11 union all Select * From "
                            + "(select  top 999999999 " + marfst22 + ",avg(b1.money) as px from " + tbpre + searchtb + " a1 inner join " + tbpre + jinjiatb + " b1 on a1.id=b1.web_id where " + get_sql_where_a("a1") + " and " + get_sql_wherebb("b1.keyword") + " and b1.ads_place=" + l + " group by " + marfst22 + " order by px desc"
                            + ") x22 where x22.id not in(select top 999999999 avv.id from " + tbpre + searchtb + " avv inner join " + tbpre + jinjiatb + " bvv on avv.id=bvv.web_id where " + get_sql_where_a("avv") + " and " + get_sql_whereaa("bvv.keyword") + " and bvv.ads_place=" + l + " group by " + marfsta + " )"
                            + " union  all Select * From "
                            + "(select  top 999999999 " + marfst24 + ",0 as px  from " + tbpre + searchtb + " a2 where " + get_sql_where_a("a2") + "  group by " + marfst24 + " order by a2.id desc"
                            + ") x33 where x33.id not in(select top 999999999 aff.id from " + tbpre + searchtb + " aff inner join " + tbpre + jinjiatb + " bff on aff.id=bff.web_id where " + get_sql_where_a("aff") + " and " + get_sql_whereaa("bff.keyword") + " and bff.ads_place=" + l + " group by " + marfsta24 + " ) and x33.id not in("

                            + "Select id From "
                            + "(select  top 999999999 " + marfsta22 + ",sum(b1vvv.money) as px from " + tbpre + searchtb + " a1vvv inner join " + tbpre + jinjiatb + " b1vvv on a1vvv.id=b1vvv.web_id where " + get_sql_where_a("a1vvv") + " and " + get_sql_wherebb("b1vvv.keyword") + " and b1vvv.ads_place=" + l + " group by " + marfsta22
                            + " ) x22p where x22p.id not in(select top 999999999 abb.id from " + tbpre + searchtb + " abb inner join " + tbpre + jinjiatb + " bbb on abb.id=bbb.web_id where " + get_sql_where_a("abb") + " and " + get_sql_whereaa("bbb.keyword") + " and bbb.ads_place=" + l + " group by " + mainlasta + " ))";


                    }
                }
                else
                {


                    // Without bids: all matching rows, ordered by term positions on SQL Server.
                    if (isacc_or_sql == "1")
                    {
                        sqlstr = "select  top 999999999 " + mainkey + "," + order_title_field + " from " + tbpre + searchtb + " a  where " + get_sql_where_a("a") + "  order by " + get_title_sortxx("a");
                    }
                    else
                    {
                        sqlstr = "select  top 999999999 " + mainkey + "," + order_title_field + " from " + tbpre + searchtb + " a  where " + get_sql_where_a("a") + " ";
                    }
                }
            }

            // Type 2 counts the rows of the type 1 query. cnt and the pages fetched by do_search
            // therefore describe the same set when both are built with the same flags.
            if (type == 2)
            {
                l = 1;
                if (is_open_jinjia == 1)
                {





                    // Counts the type 1 union through the outer xx8 derived table, without the
                    // title ordering.
                    sqlstr = "select count(xx8.id) as cnt from "
                        + "("
                        + "Select * From "
                            + "(select top 999999999 " + marfst + ",avg(b.money)*999 as px from " + tbpre + searchtb + " a inner join " + tbpre + jinjiatb + " b on a.id=b.web_id where " + get_sql_where_a("a") + " and " + get_sql_whereaa("b.keyword") + " and b.ads_place=" + l + " group by " + marfst + " order by px desc "
                            + ") x11 "
                            + "union all "
                            + "Select * From "
                            + "(select  top 999999999 " + marfst22 + ",avg(b1.money) as px from " + tbpre + searchtb + " a1 inner join " + tbpre + jinjiatb + " b1 on a1.id=b1.web_id where " + get_sql_where_a("a1") + " and " + get_sql_wherebb("b1.keyword") + " and b1.ads_place=" + l + " group by " + marfst22 + " order by px desc"
                            + ") x22 where x22.id not in(select top 999999999 avv.id from " + tbpre + searchtb + " avv inner join " + tbpre + jinjiatb + " bvv on avv.id=bvv.web_id where " + get_sql_where_a("avv") + " and " + get_sql_whereaa("bvv.keyword") + " and bvv.ads_place=" + l + " group by " + marfsta + " )"
                            + " union  all Select * From "
                            + "(select  top 999999999 " + marfst24 + ",0 as px  from " + tbpre + searchtb + " a2 where " + get_sql_where_a("a2") + "  group by " + marfst24 + " order by a2.id desc"
                            + ") x33 where x33.id not in(select top 999999999 aff.id from " + tbpre + searchtb + " aff inner join " + tbpre + jinjiatb + " bff on aff.id=bff.web_id where " + get_sql_where_a("aff") + " and " + get_sql_whereaa("bff.keyword") + " and bff.ads_place=" + l + " group by " + marfsta24 + " ) and x33.id not in("

                            + "Select id From "
                            + "(select  top 999999999 " + marfsta22 + ",sum(b1vvv.money) as px from " + tbpre + searchtb + " a1vvv inner join " + tbpre + jinjiatb + " b1vvv on a1vvv.id=b1vvv.web_id where " + get_sql_where_a("a1vvv") + " and " + get_sql_wherebb("b1vvv.keyword") + " and b1vvv.ads_place=" + l + " group by " + marfsta22 + " order by px desc"
                            + ") x22p where x22p.id not in(select top 999999999 abb.id from " + tbpre + searchtb + " abb inner join " + tbpre + jinjiatb + " bbb on abb.id=bbb.web_id where " + get_sql_where_a("abb") + " and " + get_sql_whereaa("bbb.keyword") + " and bbb.ads_place=" + l + " group by " + mainlasta + " ))"
                        + ") xx8";



                }
                else
                {


                    // Without bids: counts matching rows through a.id, so searchtb needs an id
                    // column.
                    sqlstr = "select count(x11.id) as cnt from (Select " + marfst + " from " + tbpre + searchtb + " a  where " + get_sql_where_a("a") + ") x11";

                }
            }



            // Same union as type 1, with ads_place 2.
            if (type == 3)
            {
                l = 2;
                if (is_open_jinjia == 1)
                {
                    sqlstr = "Select top 999999999 * From "
                        + "(select top 999999999 " + marfst + ",avg(b.money)*999 as px from " + tbpre + searchtb + " a inner join " + tbpre + jinjiatb + " b on a.id=b.web_id where " + get_sql_where_a("a") + " and " + get_sql_whereaa("b.keyword") + " and b.ads_place=" + l + " group by " + marfst + " order by px desc "
                        + ") x11 "
                        + "union all "
                        + "Select * From "
                        + "(select  top 999999999 " + marfst22 + ",avg(b1.money) as px from " + tbpre + searchtb + " a1 inner join " + tbpre + jinjiatb + " b1 on a1.id=b1.web_id where " + get_sql_where_a("a1") + " and " + get_sql_wherebb("b1.keyword") + " and b1.ads_place=" + l + " group by " + marfst22 + " order by px desc"
                        + ") x22 where x22.id not in(select top 999999999 avv.id from " + tbpre + searchtb + " avv inner join " + tbpre + jinjiatb + " bvv on avv.id=bvv.web_id where " + get_sql_where_a("avv") + " and " + get_sql_whereaa("bvv.keyword") + " and bvv.ads_place=" + l + " group by " + marfsta + " )"
                        + " union  all Select * From "
                        + "(select  top 999999999 " + marfst24 + ",0 as px  from " + tbpre + searchtb + " a2 where " + get_sql_where_a("a2") + "  group by " + marfst24 + " order by a2.id desc"
                        + ") x33 where x33.id not in(select top 999999999 aff.id from " + tbpre + searchtb + " aff inner join " + tbpre + jinjiatb + " bff on aff.id=bff.web_id where " + get_sql_where_a("aff") + " and " + get_sql_whereaa("bff.keyword") + " and bff.ads_place=" + l + " group by " + marfsta24 + " ) and x33.id not in("

                        + "Select id From "
                        + "(select  top 999999999 " + marfsta22 + ",sum(b1vvv.money) as px from " + tbpre + searchtb + " a1vvv inner join " + tbpre + jinjiatb + " b1vvv on a1vvv.id=b1vvv.web_id where " + get_sql_where_a("a1vvv") + " and " + get_sql_wherebb("b1vvv.keyword") + " and b1vvv.ads_place=" + l + " group by " + marfsta22 + " order by px desc"
                        + ") x22p where x22p.id not in(select top 999999999 abb.id from " + tbpre + searchtb + " abb inner join " + tbpre + jinjiatb + " bbb on abb.id=bbb.web_id where " + get_sql_where_a("abb") + " and " + get_sql_whereaa("bbb.keyword") + " and bbb.ads_place=" + l + " group by " + mainlasta + " ))";
                }
                else
                {


                    // Without bids: every matching row, with no ordering.
                    sqlstr = "select  top 999999999  " + mainkey + "," + order_title_field + " from " + tbpre + searchtb + " a  where " + get_sql_where_a("a") + " ";


                }


            }

            // Count of the type 3 union; it is built without checking is_open_jinjia.
            if (type == 4)
            {
                l = 2;

                sqlstr = "select count(xx8.id) as cnt from "
                        + "("
                        + "Select * From "
                            + "(select top 999999999 " + marfst + ",avg(b.money)*999 as px from " + tbpre + searchtb + " a inner join " + tbpre + jinjiatb + " b on a.id=b.web_id where " + get_sql_where_a("a") + " and " + get_sql_whereaa("b.keyword") + " and b.ads_place=" + l + " group by " + marfst + " order by px desc "
                            + ") x11 "
                            + "union all "
                            + "Select * From "
                            + "(select  top 999999999 " + marfst22 + ",avg(b1.money) as px from " + tbpre + searchtb + " a1 inner join " + tbpre + jinjiatb + " b1 on a1.id=b1.web_id where " + get_sql_where_a("a1") + " and " + get_sql_wherebb("b1.keyword") + " and b1.ads_place=" + l + " group by " + marfst22 + " order by px desc"
                            + ") x22 where x22.id not in(select top 999999999 avv.id from " + tbpre + searchtb + " avv inner join " + tbpre + jinjiatb + " bvv on avv.id=bvv.web_id where " + get_sql_where_a("avv") + " and " + get_sql_whereaa("bvv.keyword") + " and bvv.ads_place=" + l + " group by " + marfsta + " )"
                            + " union  all Select * From "
                            + "(select  top 999999999 " + marfst24 + ",0 as px  from " + tbpre + searchtb + " a2 where " + get_sql_where_a("a2") + "  group by " + marfst24 + " order by a2.id desc"
                            + ") x33 where x33.id not in(select top 999999999 aff.id from " + tbpre + searchtb + " aff inner join " + tbpre + jinjiatb + " bff on aff.id=bff.web_id where " + get_sql_where_a("aff") + " and " + get_sql_whereaa("bff.keyword") + " and bff.ads_place=" + l + " group by " + marfsta24 + " ) and x33.id not in("

                            + "Select id From "
                            + "(select  top 999999999 " + marfsta22 + ",sum(b1vvv.money) as px from " + tbpre + searchtb + " a1vvv inner join " + tbpre + jinjiatb + " b1vvv on a1vvv.id=b1vvv.web_id where " + get_sql_where_a("a1vvv") + " and " + get_sql_wherebb("b1vvv.keyword") + " and b1vvv.ads_place=" + l + " group by " + marfsta22 + " order by px desc"
                            + ") x22p where x22p.id not in(select top 999999999 abb.id from " + tbpre + searchtb + " abb inner join " + tbpre + jinjiatb + " bbb on abb.id=bbb.web_id where " + get_sql_where_a("abb") + " and " + get_sql_whereaa("bbb.keyword") + " and bbb.ads_place=" + l + " group by " + mainlasta + " ))"
                        + ") xx8";


            }


            // Bid rows at ads_place 2 for exactly the keyword, excluding company_id, ordered by px
            // and then title position.
            if (type == 5)
            {
                l = 2;





                sqlstr = "select top 999999999 " + marfst + ",avg(b.money) as px from " + tbpre + searchtb + " a inner join " + tbpre + jinjiatb + " b on a.id=b.web_id where " + get_sql_where_a("a") + " and " + get_sql_whereaa("b.keyword") + " and b.ads_place=" + l + " and a.id<>" + company_id + " group by " + marfst + " order by px desc ," + get_title_sortxx("a");

            }


            // All matching rows with px fixed at 0, ordered by term positions; no bid table is
            // joined.
            if (type == 6)
            {
                l = 1;
                sqlstr = "select top 999999999 " + marfst + ",0 as px from " + tbpre + searchtb + " a  where " + get_sql_where_a("a") + " group by " + marfst + " order by " + get_title_sortxx("a");
            }
            if (type == 7)
            {
                l = 2;
                sqlstr = "select top 999999999 " + marfst + ",0 as px from " + tbpre + searchtb + " a  where " + get_sql_where_a("a") + " group by " + marfst + " order by " + get_title_sortxx("a");
            }


            return sqlstr;




        }



        /// <summary>
        /// Fetches the requested page of ranked rows into dt_bid and a first page of ten into
        /// dt_bid1, then branches on isajax. "0" loads full rows into main and pic, related
        /// keywords into xiangguan and pager HTML into fenye_html. "1" finds company_id's row
        /// index, and "2" and "3" compute a figure into notfinddivtext. It reads the fields that
        /// do_fenci_search sets, so it runs after them.
        /// </summary>
        protected void do_search(int pagea, out DataTable main, out DataTable pic, out DataTable xiangguan, out string fenye_html)
        {
            retDB fa = welvozaDB.getconn();

            DbConnection sqlConnection1 = fa.dbconn;


            main = null;
            pic = null;
            xiangguan = null;
            fenye_html = "";

            // Later assigned the second list's DataSet and read as dsa in ajax modes 2 and 3.
            DataSet ds_jinjia = new DataSet();  //取出来的主表数据 ---有竞价的


            float xx, yy, money;

            string sql_part1;
            string sql_part2;


            // The SQL is split into two halves for the @QueryString and @QueryString2 parameters,
            // with the second length Length - Length/2. A 9-character string gives 4 characters,
            // then 5. Ajax modes 2 and 3 use type 0, which leaves out company_id.
            if (isajax == "2" || isajax == "3")
            {
                sql_part1 = get_sql(0).Substring(0, get_sql(0).Length / 2);
                sql_part2 = get_sql(0).Substring(0 + get_sql(0).Length / 2, get_sql(0).Length - 1 - (0 + get_sql(0).Length / 2) + 1);
            }
            else
            {

                sql_part1 = get_sql(1).Substring(0, get_sql(1).Length / 2);
                sql_part2 = get_sql(1).Substring(0 + get_sql(1).Length / 2, get_sql(1).Length - 1 - (0 + get_sql(1).Length / 2) + 1);
            }
            DataSet ds_tmp;

            

            DataTable dt_bid;

            // Normal page mode fetches PageSize rows; the ajax modes use 999999999 so every row
            // comes back on one page.
            int trueperpage = isajax == "0" ? PageSize : 999999999;
            int rcount, pcount;
           
            DbDataAdapter sqlda = null;



            // Adapter and command for the configured backend, with SelectPage as a stored
            // procedure; only the procedure branch below fills from it.
            if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "1")
            {
                sqlda = new SqlDataAdapter();
            }
            else
            {
                sqlda = new OleDbDataAdapter();
            }


            if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "1")
            {
                sqlda.SelectCommand = new SqlCommand();
            }
            else
            {
                sqlda.SelectCommand = new OleDbCommand();
            }
            sqlda.SelectCommand.Connection = sqlConnection1;
            sqlda.SelectCommand.CommandText = "SelectPage";
            sqlda.SelectCommand.CommandType = CommandType.StoredProcedure;

            // Procedure path: SelectPage gets both SQL halves, the table name, the page, the page
            // size, the key field definitions and the get_title_sortx order. Its first result
            // table becomes dt_bid, and ds_tmp keeps the whole DataSet for the ajax modes.
            if (isacc_or_sql == "1" && sqlproc_ed == 1)
            {
                SqlParameter en1 = new SqlParameter("@QueryString", SqlDbType.VarChar);
                en1.Direction = ParameterDirection.Input;
                en1.Value = sql_part1;
                sqlda.SelectCommand.Parameters.Add(en1);

                SqlParameter en2 = new SqlParameter("@QueryString2", SqlDbType.VarChar);
                en2.Direction = ParameterDirection.Input;
                en2.Value = sql_part2;
                sqlda.SelectCommand.Parameters.Add(en2);

                SqlParameter en7 = new SqlParameter("@tb", SqlDbType.VarChar);
                en7.Direction = ParameterDirection.Input;
                en7.Value = tbpre + searchtb;
                sqlda.SelectCommand.Parameters.Add(en7);

                SqlParameter en3 = new SqlParameter("@PageIndex", SqlDbType.Int);
                en3.Direction = ParameterDirection.Input;
                en3.Value = pagea;
                sqlda.SelectCommand.Parameters.Add(en3);

                SqlParameter en4 = new SqlParameter("@PageSize", SqlDbType.Int);
                en4.Direction = ParameterDirection.Input;
                if (isajax == "0")
                {
                    en4.Value = PageSize;
                    trueperpage = PageSize;
                }
                else
                {
                    en4.Value = 999999999;
                    trueperpage = 999999999;
                }
                sqlda.SelectCommand.Parameters.Add(en4);

                SqlParameter en5 = new SqlParameter("@KeyFieldName", SqlDbType.VarChar);
                en5.Direction = ParameterDirection.Input;
                en5.Value = "id int,px int,company  varchar(900)";
                sqlda.SelectCommand.Parameters.Add(en5);

                SqlParameter en6 = new SqlParameter("@FieldOrder", SqlDbType.VarChar);
                en6.Direction = ParameterDirection.Input;
                en6.Value = get_title_sortx();
                sqlda.SelectCommand.Parameters.Add(en6);

                SqlParameter en8 = new SqlParameter("@countx", SqlDbType.Int);
                en8.Value = 1;
                en8.Direction = ParameterDirection.Output;
                sqlda.SelectCommand.Parameters.Add(en8);



                ds_tmp = new DataSet();
                sqlda.Fill(ds_tmp);

                dt_bid = ds_tmp.Tables[0];
            }
            else
            {
                // Text path: the halves are rejoined, and DbHelper.ExecuteReaderPage pages the
                // derived table by mainkey. It is ordered by get_title_sortx on SQL Server and
                // unordered on OLE DB.
                string sqlgg = sql_part1 + sql_part2;


                DbParameter[] dd = new DbParameter[0];
                DbDataReader sqldr = null;


                if (isacc_or_sql == "1")
                {
                    // isadd_tb_name_after is set to 1 for this call, and the SQL Server branch
                    // leaves it at 1. The second ExecuteReaderPage below therefore runs with it
                    // still set, while the OLE DB branch resets it to 0.
                    DbHelper.isadd_tb_name_after = 1;
                    sqldr = DbHelper.ExecuteReaderPage(sqlConnection1, mainkey + "," + order_title_field, " (  "
                           + sqlgg + " ) ", mainkey, "", " order by " + get_title_sortx(), pagea, trueperpage, out rcount, out pcount, dd);
                }
                else
                {
                    DbHelper.isadd_tb_name_after = 1;
                    sqldr = DbHelper.ExecuteReaderPage(sqlConnection1, mainkey + "," + order_title_field, "(" + sqlgg + ")", mainkey,
                        "", " ", pagea, trueperpage, out rcount, out pcount, dd);
                    DbHelper.isadd_tb_name_after = 0;
                }
                ds_tmp = null;

                dt_bid = ruan_sys.Convertdrtodt(sqldr);

            }


            DataSet ds1;
            DataTable dt_bid1;

            // Second list, always page 1 with ten rows. On the procedure path, get_ads_pic runs
            // type 5 in ajax modes 2 and 3, or type 3 otherwise.
            if (isacc_or_sql == "1" && sqlproc_ed == 1)
            {
                SqlDataAdapter sqlda1 = new SqlDataAdapter();
                sqlda1.SelectCommand = new SqlCommand();
                sqlda1.SelectCommand.Connection = (SqlConnection)sqlConnection1;
                sqlda1.SelectCommand.CommandText = "get_ads_pic";
                sqlda1.SelectCommand.CommandType = CommandType.StoredProcedure;

                if (isajax == "2" || isajax == "3")
                {
                    sql_part1 = get_sql(5).Substring(0, get_sql(5).Length / 2);
                    sql_part2 = get_sql(5).Substring(0 + get_sql(5).Length / 2, get_sql(5).Length - 1 - (0 + get_sql(5).Length / 2) + 1);
                }
                else
                {

                    sql_part1 = get_sql(3).Substring(0, get_sql(3).Length / 2);
                    sql_part2 = get_sql(3).Substring(0 + get_sql(3).Length / 2, get_sql(3).Length - 1 - (0 + get_sql(3).Length / 2) + 1);
                }

                SqlParameter en1 = new SqlParameter("@QueryString", SqlDbType.VarChar);
                en1.Direction = ParameterDirection.Input;
                en1.Value = sql_part1;
                sqlda1.SelectCommand.Parameters.Add(en1);

                SqlParameter en2 = new SqlParameter("@QueryString2", SqlDbType.VarChar);
                en2.Direction = ParameterDirection.Input;
                en2.Value = sql_part2;
                sqlda1.SelectCommand.Parameters.Add(en2);

                SqlParameter en3 = new SqlParameter("@PageIndex", SqlDbType.Int);
                en3.Direction = ParameterDirection.Input;
                en3.Value = 1;
                sqlda1.SelectCommand.Parameters.Add(en3);

                SqlParameter en4 = new SqlParameter("@PageSize", SqlDbType.Int);
                en4.Direction = ParameterDirection.Input;
                en4.Value = 10;
                sqlda1.SelectCommand.Parameters.Add(en4);

                SqlParameter en5 = new SqlParameter("@KeyFieldName", SqlDbType.VarChar);
                en5.Direction = ParameterDirection.Input;
                en5.Value = "id int,px int,company  varchar(900)";
                sqlda1.SelectCommand.Parameters.Add(en5);

                SqlParameter en6 = new SqlParameter("@FieldOrder", SqlDbType.VarChar);
                en6.Direction = ParameterDirection.Input;
                en6.Value = get_title_sortx();
                sqlda1.SelectCommand.Parameters.Add(en6);

                SqlParameter en7 = new SqlParameter("@tb", SqlDbType.VarChar);
                en7.Direction = ParameterDirection.Input;
                en7.Value = tbpre + searchtb;
                sqlda1.SelectCommand.Parameters.Add(en7);

                SqlParameter en8 = new SqlParameter("@countx", SqlDbType.Int);
                en8.Value = 1;
                en8.Direction = ParameterDirection.Output;
                sqlda1.SelectCommand.Parameters.Add(en8);


                ds1 = new DataSet();
                sqlda1.Fill(ds1);

                dt_bid1 = ds1.Tables[0];
            }
            else
            {
                // Outside the procedure path, sql_part1 and sql_part2 still hold the halves built
                // at the top. This list is therefore page 1, ten rows, of the same get_sql(0) or
                // get_sql(1) query.
                string sqlgg = sql_part1 + sql_part2;
                DbParameter[] dd = new DbParameter[0];
                DbDataReader sqldr = null;
                if (isacc_or_sql == "1")
                {

                    sqldr = DbHelper.ExecuteReaderPage(sqlConnection1, mainkey + "," + order_title_field, "(" + sqlgg + ")", mainkey, ""
                        , " order by " + get_title_sortx(), 1, 10, out rcount, out pcount, dd);
                }
                if (isacc_or_sql == "0")
                {

                    sqldr = DbHelper.ExecuteReaderPage(sqlConnection1, mainkey + "," + order_title_field, "(" + sqlgg + ")", mainkey, ""
                        , "  ", 1, 10, out rcount, out pcount, dd);
                }
                ds1 = null;

                dt_bid1 = ruan_sys.Convertdrtodt(sqldr);

            }



            // The second list's DataSet is kept for ajax modes 2 and 3 when isyou is not "0".
            ds_jinjia = ds1;


            DataSet dsa = new DataSet();

            string sqltmp;
            DataTable dtasa;
            
            if (isacc_or_sql == "0")
            {
                sqltmp = "select * from [" + tbpre + searchtb + "] where [is_fanlei_ads]=1";
                DbParameter[] dd1 = new DbParameter[0];
                dtasa = new System.Data.DataTable();
                
            }
            else
            {
                SqlCommand ee1= new SqlCommand("select * from [" + tbpre + searchtb + "] where [is_fanlei_ads]=1", (SqlConnection)sqlConnection1);
                dtasa = new System.Data.DataTable();
            }

             // Pads dt_bid1 toward ten rows with ids taken in order from dtasa, stopping when
             // dtasa has no more rows. With 7 rows, tt1 is 8 and jj runs 0 to 2, adding at most
             // three rows that carry only an id.
             int tt1 = dt_bid1.Rows.Count + 1;
                if (dt_bid1.Rows.Count < 10)
                {
                    for (int jj = 0; jj <= 10 - tt1; jj++)
                    {
                        if (jj > dtasa.Rows.Count - 1)
                        {
                            break;
                        }
                        DataRow drdd1 = dt_bid1.NewRow();
                        drdd1["id"] = dtasa.Rows[jj]["id"];
                        dt_bid1.Rows.Add(drdd1);
                    }
                }


                int foud = -1;

                // Normal page: turns the ranked ids into full rows.
                if (isajax == "0")
                {
                    DataTable dtt = dt_bid;

                    string idlist = "";
                        
                    // Builds a comma list of mainkey values, e.g. ids 5 and 9 give "5,9". An empty
                    // page gives "0" so that in(0) stays valid SQL.
                    for (int i = 0; i <= dtt.Rows.Count - 1; i++)
                    {
                        idlist = idlist + dtt.Rows[i][mainkey].ToString() + ",";
                    }
                    if (idlist != "")
                    {
                        idlist = idlist.Substring(0, idlist.Length - 1);
                    }
                    if (idlist == "")
                    {
                        idlist = "0";
                    }


                    // Loads the display columns for those ids, plus a constant pxx column of 0.
                    sqltmp = "select " + show_zdlistg + ",0 as pxx from " + tbpre + searchtb + " where " + mainkey + " in(" + idlist + ")";


                    DbParameter[] dd1 = new DbParameter[0];
                    DbDataReader sqldr = DbHelper.ExecuteReader(sqlConnection1, CommandType.Text, sqltmp, dd1);

                    DataTable dt1 = ruan_sys.Convertdrtodt(sqldr);

                    // in() 不保持排名顺序, 按 idlist 的顺序排列
                    main = dt1.Clone();
                    // For each id in ranking order, every fetched row is scanned and matches are
                    // imported, so main follows dt_bid's order. This costs ids times rows, with at
                    // most one page of each.
                    foreach (string sid in idlist.Split(','))
                    {
                        foreach (DataRow r in dt1.Rows)
                        {
                            if (r[mainkey].ToString() == sid)
                            {
                                main.ImportRow(r);
                            }
                        }
                    }





                    // Builds the same kind of id list for the second list; pic keeps whatever
                    // order the in() query returns.
                    dtt = dt_bid1;

                    idlist = "";
                    for (int i = 0; i <= dtt.Rows.Count - 1; i++)
                    {
                        idlist = idlist + dtt.Rows[i][mainkey].ToString() + ",";
                    }
                    if (idlist != "")
                    {
                        idlist = idlist.Substring(0, idlist.Length - 1);
                    }
                    // The first reader is closed only here, after main has been built from it.
                    sqldr.Close();

                    if (idlist == "")
                    {
                        idlist = "0";
                    }
                    sqltmp = "select " + show_zdlistg + ",0 as pxx from " + tbpre + searchtb + " where " + mainkey + " in(" + idlist + ")";

                    DbParameter[] dd2 = new DbParameter[0];
                    DbDataReader sqldr1 = DbHelper.ExecuteReader(sqlConnection1,CommandType.Text, sqltmp, dd2);



                    pic = ruan_sys.Convertdrtodt(sqldr1);


                    sqldr1.Close();

                    // Up to ten stored keywords containing every term, most clicked first.
                    sqltmp = "select top 10 keyword,ClickNumber from " + tbpre + skeywordtb + " where " + get_sql_wherekws("keyword") + " order by ClickNumber desc";


                    DbParameter[] dd3 = new DbParameter[0];
                    DbDataReader sqldr2 = DbHelper.ExecuteReader(sqlConnection1, CommandType.Text, sqltmp, dd3);


                xiangguan = ruan_sys.Convertdrtodt(sqldr2);

                // Builds the pager HTML from the total match count, the current page, PageSize and
                // 10. Its links go to sfilename?key= plus keya URL-encoded as UTF-8.
                fenye_html = ruan_sys.Pagerlist(pagecount, pageindex.ToString(), PageSize, 10, sfilename + "?key=" + System.Web.HttpUtility.UrlEncode(keya, Encoding.GetEncoding("utf-8")));

                // No matches: the message embeds keya HTML-encoded.
                if (pagecount == 0)
                {
                    notfinddivtext = "<br><center><strong>抱歉，没有找到与 [" + System.Web.HttpUtility.HtmlEncode(keya) + "] 相关的网页，您可以尝试用更简短的关键词来搜</strong></center>";
                }



            }
            else
            {
                // Finds the index of company_id in dt_bid when isyou is "0", otherwise in dt_bid1;
                // foud stays -1 if it is absent.
                if (isajax == "1")
                {
                    if (isyou == "0")
                    {
                        for (int i = 0; i <= dt_bid.Rows.Count - 1; i++)
                        {
                            if (dt_bid.Rows[i]["id"].ToString() == company_id)
                            {
                                foud = i;
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i <= dt_bid1.Rows.Count - 1; i++)
                        {
                            if (dt_bid1.Rows[i]["id"].ToString() == company_id)
                            {
                                foud = i;
                                break;
                            }
                        }
                    }
                }
                else if (isajax == "2")
                {

                    // Computes a money figure for reaching position pai from the pxx column of
                    // dsa's first table. dsa is the main DataSet when isyou is "0", otherwise the
                    // second list's.
                    if (isyou == "0")
                    {
                        dsa = ds_tmp;

                    }
                    else
                    {
                        dsa = ds_jinjia;

                    }

                    xx = 0;
                    yy = 0;
                    // pai is made zero-based: "1" becomes "0".
                    pai = (int.Parse(pai) - 1).ToString();
                    // Walks the rows and stops at index pai - 1 after the decrement, or at the
                    // first row when pai is 0. yy ends as the lowest pxx seen, and xx as the pxx
                    // of the row after the stop point.
                    for (int i = 0; i <= dsa.Tables[0].Rows.Count - 1; i++)
                    {
                        if (i == 0)
                        {
                            yy = int.Parse(dsa.Tables[0].Rows[i]["pxx"].ToString());
                        }
                        if (int.Parse(dsa.Tables[0].Rows[i]["pxx"].ToString()) < yy)
                        {
                            yy = int.Parse(dsa.Tables[0].Rows[i]["pxx"].ToString());
                        }
                        if (i + 1 <= dsa.Tables[0].Rows.Count - 1)
                        {
                            xx = int.Parse(dsa.Tables[0].Rows[i + 1]["pxx"].ToString());
                        }
                        if (int.Parse(pai) == i + 1 || int.Parse(pai) == 0)
                        {

                            break;
                        }

                    }

                    // Picks money: 600 when yy is 0, yy + 700 for first place, two thirds of yy
                    // when pai is past the last row, and otherwise the average of yy and xx.
                    // Example: pxx 900, 500, 300 with pai "2" stops at row 0 with yy 900 and xx
                    // 500, giving 700. pai "1" gives 1600, and pai "4" gives 200.
                    if (yy == 0)
                    {
                        money = 600;
                    }
                    else if (int.Parse(pai) == 0)
                    {
                        money = (yy + 700);
                    }
                    else if (int.Parse(pai) > dsa.Tables[0].Rows.Count - 1)
                    {
                        money = (yy / 3) * 2;

                    }
                    else
                    {
                        money = (yy + xx) / 2;
                    }

                    // A figure that truncates to 0 is replaced by 610.
                    if (((int)money) == 0)
                    {
                        money = 610;
                    }
                    string sqlall_part1;
                    string sqlall_part2;
                    string proc_name;
                    // Re-reads every matching row, with type 6 and SelectPage or type 7 and
                    // get_ads_pic, to check whether company_id appears at all.
                    if (isyou == "0")
                    {
                        sqlall_part1 = get_sql(6).Substring(0, get_sql(6).Length / 2);
                        sqlall_part2 = get_sql(6).Substring(0 + get_sql(6).Length / 2, get_sql(6).Length - 1 - (0 + get_sql(6).Length / 2) + 1);



                        proc_name = "SelectPage";
                    }
                    else
                    {

                        sqlall_part1 = get_sql(7).Substring(0, get_sql(7).Length / 2);
                        sqlall_part2 = get_sql(7).Substring(0 + get_sql(7).Length / 2, get_sql(7).Length - 1 - (0 + get_sql(7).Length / 2) + 1);


                        proc_name = "get_ads_pic";
                    }

                    DataSet dst;
                    dst = get_all_by_proc(sqlall_part1, sqlall_part2, proc_name);
                    int triid = -1;
                    for (int i = 0; i <= dst.Tables[0].Rows.Count - 1; i++)
                    {
                        if (dst.Tables[0].Rows[i]["id"].ToString() == company_id)
                        {
                            triid = i;
                            break;
                        }
                    }
                    // If company_id is not in the list, -1 goes between the markers; otherwise the
                    // money figure does.
                    if (triid == -1)
                    {
                        notfinddivtext = "<!--ajax--xa--start>-1<!--ajax--xa--end>";
                    }
                    else
                    {
                        notfinddivtext = "<!--ajax--xa--start>" + money.ToString() + "<!--ajax--xa--end>";
                    }
                }
                else if (isajax == "3")
                {
                    // Ranks the amount moneygei against dsa's pxx values. money starts at 1 and
                    // gains one for each leading row whose pxx is larger, stopping at the first
                    // row that is not. Example: pxx 900, 500, 300 with moneygei "600" gives 2, and
                    // an empty table gives 1.
                    if (isyou == "0")
                    {
                        dsa = ds_tmp;

                    }
                    else
                    {
                        dsa = ds_jinjia;

                    }
                    //取排名
                    money = 1;
                    for (int i = 0; i <= dsa.Tables[0].Rows.Count - 1; i++)
                    {
                        if (i == 0)
                        {
                            money = 1;
                        }
                        if (int.Parse(dsa.Tables[0].Rows[i]["pxx"].ToString()) > int.Parse(moneygei))
                        {
                            money = money + 1;
                        }
                        else
                        {
                            break;
                        }
                    }
                    string sqlall_part1;
                    string sqlall_part2;
                    string proc_name;
                    if (isyou == "0")
                    {
                        sqlall_part1 = get_sql(6).Substring(0, get_sql(6).Length / 2);
                        sqlall_part2 = get_sql(6).Substring(0 + get_sql(6).Length / 2, get_sql(6).Length - 1 - (0 + get_sql(6).Length / 2) + 1);



                        proc_name = "SelectPage";
                    }
                    else
                    {

                        sqlall_part1 = get_sql(7).Substring(0, get_sql(7).Length / 2);
                        sqlall_part2 = get_sql(7).Substring(0 + get_sql(7).Length / 2, get_sql(7).Length - 1 - (0 + get_sql(7).Length / 2) + 1);


                        proc_name = "get_ads_pic";
                    }

                    DataSet dst;
                    dst = get_all_by_proc(sqlall_part1, sqlall_part2, proc_name);
                    int triid = -1;
                    for (int i = 0; i <= dst.Tables[0].Rows.Count - 1; i++)
                    {
                        if (dst.Tables[0].Rows[i]["id"].ToString() == company_id)
                        {
                            triid = i;
                            break;
                        }
                    }

                    // The rank is written as an integer between the markers, or -1 when company_id
                    // is absent from the full list.
                    if (triid == -1)
                    {
                        notfinddivtext = "<!--ajax--xa--start>-1<!--ajax--xa--end>";
                    }
                    else
                    {
                        notfinddivtext = "<!--ajax--xa--start>" + ((int)money).ToString() + "<!--ajax--xa--end>";
                    }

                }

            }
            rcomm.closeconn(fa);
        }




        /// <summary>
        /// Runs the named stored procedure, SelectPage or get_ads_pic, for page 1 with page size
        /// 999999999, so the whole result comes back in one DataSet. It opens its own connection
        /// from welvozaDB.getconn and casts it to SqlConnection, so it needs the SQL Server
        /// backend.
        /// </summary>
        protected DataSet get_all_by_proc(string sql1, string sql2, string proc_name)
        {

            retDB fb = welvozaDB.getconn();

            DbConnection sqlConnection3 = fb.dbconn;

           


            SqlDataAdapter sqlda3 = new SqlDataAdapter();
            sqlda3.SelectCommand = new SqlCommand();
            sqlda3.SelectCommand.Connection = (SqlConnection)sqlConnection3;
            sqlda3.SelectCommand.CommandText = proc_name;
            sqlda3.SelectCommand.CommandType = CommandType.StoredProcedure;

            SqlParameter en33 = new SqlParameter("@QueryString", SqlDbType.VarChar);
            en33.Direction = ParameterDirection.Input;
            en33.Value = sql1;
            sqlda3.SelectCommand.Parameters.Add(en33);

            SqlParameter en34 = new SqlParameter("@QueryString2", SqlDbType.VarChar);
            en34.Direction = ParameterDirection.Input;
            en34.Value = sql2;
            sqlda3.SelectCommand.Parameters.Add(en34);

            SqlParameter en35 = new SqlParameter("@PageIndex", SqlDbType.Int);
            en35.Direction = ParameterDirection.Input;
            en35.Value = 1;
            sqlda3.SelectCommand.Parameters.Add(en35);

            SqlParameter en36 = new SqlParameter("@PageSize", SqlDbType.Int);
            en36.Direction = ParameterDirection.Input;
            en36.Value = 999999999;
            sqlda3.SelectCommand.Parameters.Add(en36);

            SqlParameter en37 = new SqlParameter("@KeyFieldName", SqlDbType.VarChar);
            en37.Direction = ParameterDirection.Input;
            en37.Value = "id int,px int,company  varchar(900)";
            sqlda3.SelectCommand.Parameters.Add(en37);

            SqlParameter en38 = new SqlParameter("@FieldOrder", SqlDbType.VarChar);
            en38.Direction = ParameterDirection.Input;
            en38.Value = get_title_sortx();
            sqlda3.SelectCommand.Parameters.Add(en38);

            SqlParameter en39 = new SqlParameter("@tb", SqlDbType.VarChar);
            en39.Direction = ParameterDirection.Input;
            en39.Value = tbpre + searchtb;
            sqlda3.SelectCommand.Parameters.Add(en39);

            SqlParameter en40 = new SqlParameter("@countx", SqlDbType.Int);
            en40.Value = 1;
            en40.Direction = ParameterDirection.Output;
            sqlda3.SelectCommand.Parameters.Add(en40);



            DataSet ds3 = new DataSet();

            // If the connection is closed, Fill opens it and closes it again when done; closeconn
            // below then releases the retDB.
            sqlda3.Fill(ds3);


            rcomm.closeconn(fb);
            return ds3;

        }











    }
}
