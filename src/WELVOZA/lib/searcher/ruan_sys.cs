/*
 * Static helpers for search and listing pages: one writes an alert script into the current HTTP
 * response, and the others parse page numbers, cut text, build keyword snippets and pager HTML,
 * and copy reader rows into a table. jiqu_key_str splits the query with Spliter.DoSplit, and when
 * no keyword matches it falls back to get_jiequs for a short prefix. Pagerlist uses IsInt to
 * accept the requested page or default it to 1. No state is shared; every member is static and
 * works only on its arguments and the current request.
 */
using System;
using System.Web;
using System.Data;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Net.LikeShow.ContentAnalyze;

namespace WELVOZA.lib.searcher
{
    public class ruan_sys
    {

       /// <summary>
        /// 在客户端弹出对话框
       /// </summary>
       /// <param name="msg"></param>
       /// <returns></returns>
        public static int show_err_alert(string msg)
        {
            // Writes straight to the current response, so an active request is required. The
            // message is JavaScript-encoded so quotes in it cannot end the alert string. The
            // return value is always 1.
            HttpContext.Current.Response.Write("<script language=javascript>alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');</script>");
            return 1;
        }
        //判断字串是否为数字
        public static bool IsInt(string a){
        try{
        // Parse throws on null, empty, non-digit or out-of-range input such as "3000000000", and
        // each of these lands in the catch and yields false.
        int.Parse(a);
        }
        catch
        {
        return false;

        }
        return true;
        }
        public static string jiqu_key_str(string text, string keystr, int flg, out int contflg)
        {
            
                        string[] kstr = Spliter.DoSplit(keystr);
            // Text and keywords are both lowercased before every IndexOf, so matching ignores case
            // and the snippets come back in lowercase.
            text = text.ToLower();//全化为小写
            

            // Each matched keyword takes one row: the keyword, its position, the text before it
            // and the text after it. More than 999 matches would throw, fall into the catch and
            // return the whole text.
            string[,] qfggl = new string[999, 4];
            // Context width on each side shrinks as the keyword count grows: 0 or 1 keyword gives
            // 60 characters, 2–4 give 20, 5–8 give 12 and more give 6.
            int jieq_len = 60;
            if (kstr.Length <= 1)
            {
                jieq_len = 60;
            }
            if (kstr.Length >= 2 && kstr.Length <= 4)
            {
                jieq_len = 20;
            }
            if (kstr.Length >= 5 && kstr.Length <= 8)
            {
                jieq_len = 12;
            }
            if (kstr.Length > 8)
            {
                jieq_len = 6;
            }
            
            string conts;
            int ishasstr = -1;
            try
            {
            for (int uu = 0; uu <= kstr.Length - 1; uu++)
            {
                // Only the first occurrence of each keyword is used.
                if (text.IndexOf(kstr[uu].ToLower()) != -1)
                {
                    
                    ishasstr = ishasstr + 1;
                    qfggl[ishasstr, 0] = kstr[uu].ToLower();
                    qfggl[ishasstr, 1] = text.IndexOf(kstr[uu].ToLower()).ToString();
                    // With width 20, a keyword at index 100 gets characters 80–99 as its prefix,
                    // and one at index 5 gets characters 0–4.
                    if (text.IndexOf(kstr[uu].ToLower()) >= jieq_len)
                    {
                        qfggl[ishasstr, 2] = text.Substring((text.IndexOf(kstr[uu].ToLower()) - jieq_len), jieq_len);
                    }
                    else
                    {
                        qfggl[ishasstr, 2] = text.Substring(0, text.IndexOf(kstr[uu].ToLower()));
                    }
                    // The suffix is the next width characters when that many remain after the
                    // keyword, otherwise everything to the end of the text.
                    if (text.IndexOf(kstr[uu].ToLower()) + kstr[uu].Length + jieq_len - 1 <= text.Length - 1)
                    {
                        qfggl[ishasstr, 3] = text.Substring((text.IndexOf(kstr[uu].ToLower()) + kstr[uu].Length), jieq_len);
                    }
                    else
                    {
                        qfggl[ishasstr, 3] = text.Substring(text.IndexOf(kstr[uu].ToLower())+kstr[uu].Length,(text.Length-1)-(text.IndexOf(kstr[uu].ToLower())+kstr[uu].Length)+1);
                    }
                }
            }               
                                    conts = "";
                                for (int m = 0; m <= ishasstr; m++)
                                {
                                    // Snippets follow keyword order, and each is wrapped in ".."
                                    // on both sides.
                                    conts = conts + ".." + qfggl[m, 2] + qfggl[m, 0] + qfggl[m, 3]+ "..";
                                }
                         
            }
            catch
            {
                // Any exception in the matching returns the full lowercased text instead of
                // snippets.
                conts = text;
            }
          
                // contflg is 0 only when nothing matched, flg is 1 and the text is blank.
                contflg = 1;
                if (ishasstr == -1)
                {
                    if (flg == 1)
                    {
                        if (text.Trim() == "")
                        {
                            contflg = 0;
                        }
                        // With no match and flg 1, the text is cut by get_jiequs, which keeps 24
                        // characters when the text is longer than 25. With any other flg the
                        // result is an empty string.
                        conts = get_jiequs(text, 25) + "...";
                    }

                }
                return conts;
        }
        /// <summary>
        /// Builds a table whose columns copy the reader's names and field types, then reads every
        /// row into it.
        /// </summary>
        public static DataTable Convertdrtodt(System.Data.Common.DbDataReader dra)
        {
                DataTable dt = new DataTable();
                // When the reader has no rows, the table comes back with no columns.
                if (dra.HasRows)
                {
                	
        		        for (int i = 0; i < dra.FieldCount; i++)
                        {
                           DataColumn dc = new DataColumn();
                           dc.DataType = dra.GetFieldType(i);
                           dc.ColumnName = dra.GetName(i);
               
                           dt.Columns.Add(dc);

                        }
        		        // Each value is stored as its ToString form, and the DataRow converts it
        		        // to the column's type; a database null stays null.
        		        while (dra.Read())
                        {
                         DataRow dr = dt.NewRow();
               
                          for (int i = 0; i < dra.FieldCount; i++)
                        
              
                            dr[i] = dra.IsDBNull(i) ? DBNull.Value : (object)dra[i].ToString();
                                   dt.Rows.Add(dr);

                           dr = null;
                        }

        }
                dra.Close();
                return dt;
        }
        /// <summary>
        /// 分页代码
        /// </summary>
        /// <param name="counts"></param>
        /// <param name="pageNumber"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageLen"></param>
        /// <param name="linkUrl"></param>
        /// <returns></returns>
        public static string Pagerlist
    (int counts, string pageNumber,
   int pageSize, int pageLen, string linkUrl)
        {
            int pageIndex, Count, maxPage;
            int currPage, start, end;
            string pagerHtml = "";
            string linkurl2 = "";
            Count = counts;
            // A page value that is not numeric falls back to page 1.
            if (ruan_sys.IsInt(pageNumber))
            {
                pageIndex = Convert.ToInt32(pageNumber);
            }
            else
            {
                pageIndex = 1;
            }
            // Zero records yield an empty string, with no pager at all.
            if (Count == 0)
            {
                return pagerHtml;
            }
            else
            {
                // Rounds up: 95 records at 10 per page gives 10 pages.
                if (Count % pageSize == 0)
                    maxPage = Count / pageSize;       //最大
                else
                    maxPage = (Count / pageSize) + 1; //最大
               
                if (linkUrl.IndexOf("?") > 0)
                {
                    if (linkUrl.IndexOf("page=") > 0)
                    {
                        // Keeps the URL through "page=" and drops the old number, so the new
                        // number can be appended.
                        linkurl2 = linkUrl.Substring(0, linkUrl.IndexOf("page=") + 5);
                    }
                    else
                    {
                        linkurl2 = linkUrl + "&page=";
                    }
                    
                    
                }
                else
                {
                    linkurl2 = linkUrl + "?page=";
                }

                // The base link is encoded once here for use inside the href attributes.
                linkUrl = HttpUtility.HtmlAttributeEncode(linkurl2);
                // An out-of-range page shows an error item instead of links.
                if ((pageIndex > maxPage) || (pageIndex < 1))//页数超出界限
                {
                    pagerHtml = "<ul><li>页码有误！！</li></ul>";
                }
                else if (maxPage == 1)
                {//没有分页
                    pagerHtml = " ";
                }
                else
                {
                    // Picks the block of pageLen pages. With pageLen 10, page 15 gives start 10
                    // and end 21, and page 20 also gives start 10 and end 21.
                    if (pageIndex % pageLen == 0)
                    {
                        start = (pageIndex / pageLen - 1) * pageLen;
                        end = pageIndex + 1;
                    }
                    else
                    {
                        start = (pageIndex / pageLen) * pageLen;
                        end = ((pageIndex / pageLen) * pageLen + pageLen + 1);
                    }
                    
                    // A previous link appears only outside the first block.
                    if (start != 0)
                        pagerHtml = pagerHtml + "<font color=" + "#0000ff" + "><a href=\"" + linkUrl + (pageIndex - 1) + "\" title=\"上一页\"><font color=" + "#0000ff" + ">[上一页]</font></a></font>";
                    // Shows up to pageLen+1 numbers, stops at maxPage, and renders the current
                    // page as plain "<n>" without a link.
                    for (int i = 1; i <= (pageLen + 1); i++)
                    {
                        if ((start + i) > maxPage)
                            break;
                        if (pageIndex == (start + i))
                        {
                            pagerHtml = pagerHtml + "<" + (start + i) + ">";
                        }
                        else
                        {
                            pagerHtml = pagerHtml + "<font color=" + "#0000ff" + ">[<a href=\"" + linkUrl + (start + i) + "\" title=\"第" + (start + i) + "页\"><font color=" + "#0000ff" + ">" + (start + i) + "</font></a>]</font> ";
                        }
                    }
                    // A next link appears only while end is within maxPage.
                    if (end <= maxPage)
                    {
                        pagerHtml = pagerHtml + "<font color=" + "#0000ff" + "><a href=\"" + linkUrl + (pageIndex + 1) + "\" title=\"下一页\"><font color=" + "#0000ff" + ">[下一页]</font></a></font> ";
                    }
                }
                return pagerHtml;
            }
        }
        //截取函数1
        public static string get_jiequ(string a)
        {
            // Text longer than 8 characters is cut to its first 7.
            int l = 8;
            if (a.Length > l)
            {
                a = a.Substring(0, l - 1);
            }
            return a;
        }
        //截取函数2
        public static string get_jiequs(string a,int ln)
        {
            // Text longer than ln is cut to its first ln-1 characters; shorter text is returned
            // unchanged.
            int l = ln;
            if (a.Length > l)
            {
                a = a.Substring(0, l - 1);
            }
            return a;
        }

    }
}
