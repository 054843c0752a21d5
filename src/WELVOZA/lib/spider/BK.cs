#region ¿ª·¢×¢Òâ
// ÐÞ¸ÄÎÄ¼þÇ°Çë±£´æµ±Ç°Ô­Ê¼°æ±¾
#endregion
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Net;
using System.Drawing;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactoryDb;
using WELVOZA.lib.model;
using WELVOZA.lib.dalFactoryData;



namespace WELVOZA.lib.spider
{
    /// <summary>
    /// Derives from Page, yet every member shown here is a standalone helper for fetching pages,
    /// rewriting URLs, saving images or running SQL, and none uses page state.
    /// </summary>
    public class BK : System.Web.UI.Page
    {
        /// <summary>
        /// Ìæ»»Ô­ÎÄcontenturlÎª¾ø¶ÔµØÖ·£¬ÒÔ±ãÕ¥È¡×¥ÇÃ
        /// </summary>
        /// <param name="bsUrl"></param>
        /// <param name="sStr"></param>
        /// <param name="Ptn"></param>
        /// <returns></returns>
        public string GetUrl(string bsUrl, string sStr, string Ptn)
        {
            string sUrl, Sub, SubRep;
            MatchCollection Mc = Regex.Matches(sStr, Ptn, RegexOptions.IgnoreCase);
            foreach (Match m in Mc)
            {
                Sub = m.Groups[0].Value; //Æ¥ÅäºóÓ¦Ìæ»»µÄ×Ö·û´®
                sUrl = m.Groups[3].Value; //Ô­Ê¼url×Ö·û´®
                SubRep = Sub.Replace(sUrl, FormatUrl(bsUrl, sUrl));
                // String.Replace rewrites every copy of the matched text at once, so later
                // identical matches find nothing left to change.
                sStr = sStr.Replace(Sub, SubRep);
            }
            return sStr;
        }

        /// <summary>
        /// ¹ýÂËÓÃ»§ÔÚÊý¾Ý¿âÖÐ¶¨ÒåËÄÖÖ¹ýÂËÄÚÈÝ
        /// </summary>
        /// <param name="sString"></param>
        /// <param name="tFilter"></param>
        /// <returns></returns>
        public string BKFilter(string sString, string tFilter)
        {
            // Each line of tFilter is a regex whose matches are deleted. Splitting "\r\n" yields
            // empty entries, and an empty pattern only removes empty matches, so those entries
            // leave the text unchanged.
            string[] Filters = tFilter.Split(new char[] { '\r', '\n' });
            foreach (string Filter in Filters)
            {
                sString = Regex.Replace(sString, Filter, "");
            }
            return sString;
        }


        /// <summary>
        /// ×¥È¡Ô¶³ÌÍ¼Æ¬£¬½«html´úÂëÖÐµÄÍ¼Æ¬µØÖ·£¬×ª»»³É·þÎñÆ÷ÉÏµÄÏà¶ÔÎ»ÖÃµØÖ·
        /// ÔÚ×¥È¡Ã¿ÌõÐÅÏ¢Ê±Ê¹ÓÃ
        /// </summary>
        /// <returns></returns>
        public ArrayList ReplaceSaveRemoteFile(string pageStr, string webUrl, string isSave)
        {
            // Returns a list whose item 0 is the rewritten page. Item 1, present only when an
            // image address is found, is the "|||"-joined list of final addresses in first-seen
            // order.
            ArrayList arrReturn = new ArrayList();
            //±È¶ÔÕûÌå´úÂëËùÓÐµÄimg±êÇ©
            Regex r = new Regex(@"<img.+?[^\>]>", RegexOptions.IgnoreCase);// RegexOptions.Compiled   IgnoreCase Ìæ»»µÄ±íÄ£Ê½
                // First pass: collects every img tag, joined with the $Array$ separator.
                MatchCollection mcs = r.Matches(pageStr);
            string outStr = string.Empty;
            string firstStr = string.Empty;
            
            foreach (Match m in mcs)
            {
                if (outStr != string.Empty) outStr = outStr + "$Array$" + m.ToString();
                else outStr = m.ToString();
              
            }

            //±È¶ÔËùÓÐÍ¼Æ¬±êÇ©×Ö·û´®±äÁ¿
            string[] arrStr = outStr.Split(new string[] { "$Array$" }, StringSplitOptions.None);
            //±È¶ÔÍ¼Æ¬±êÇ©ÖÐµÄ±£´æÖ·µØ×Ö·û´®
            outStr = string.Empty;
            //Ìáº££šglág)Í¼Æ¬±êÇ©ÄÚÈÝ±È¶ÔµÄ×Ö·û´®²»Ò»ÑùÒò´Ë¸ÄÁË
            r = new Regex(@"src\s*=\s*.+?\.(gif|jpg|bmp|jpeg|psd|png|svg|dxf|wmf|tiff)", RegexOptions.IgnoreCase);// RegexOptions.Compiled   IgnoreCase

            for (int i = 0; i < arrStr.Length; i++)
            {
                mcs = r.Matches(arrStr[i]);
                foreach (Match m in mcs)
                {
                    if (outStr != string.Empty) outStr = outStr + "$Array$" + m.ToString();
                    else outStr = m.ToString();
                }
            }

            if (outStr.Length > 0)
            {
                //±íÄ£Ê½ºóµÄ×Ö·û´®ÐÎÈçsrc="/xxx/xx.gif" ÁíÍâglÌæ»»µÄ±íÄ£Ê½  IgnoreCase Ìæ»»µÄ±íÄ£Ê½
                r = new Regex("src\\s*=\\s*", RegexOptions.IgnoreCase);
                // Removes the src= prefix and any spaces around the equals sign, leaving the
                // quoted address.
                outStr = r.Replace(outStr, "");
            }

            //¼ì²é÷ÍÒòÎª±È½Ï¶øÌæ»»µÄ×Ö·û´®ÖÐÊÇ·ñ°üÀ¨ÒýºÅºÍ¿Õ¸ñ
            //Ñ¡²éÈëµÄÊ±ºòÉ¾µô"'\\sº¬ÓÐ¿Õ¸ñµÄÍ¼Æ¬·þÎñÆ÷»áÖÐÎÄÄÑ¶ÔÓ¦
            if (outStr.Length == 0)
            {
                // Without any image address, the list carries only the untouched page.
                arrReturn.Add(pageStr);
                return arrReturn;
            }

                outStr = outStr.Replace("\"", "");
                outStr = outStr.Replace("'", "");
                // Removes quotes and every space; for example, src = "/pic/a.jpg" ends up as
                // /pic/a.jpg.
                outStr = outStr.Replace(" ", "");
            

         

            //°Ñ×Ö·û´®±äÁ¿ÖÐÀàËÆÒòËØµÄÈ¥µô
            arrStr = outStr.Split(new string[] { "$Array$" }, StringSplitOptions.None);
            outStr = string.Empty;
            for (int i = 0; i < arrStr.Length; i++)
            {
                // De-duplicates by substring search over the joined text, so an entry contained in
                // an earlier one is also skipped; each kept entry gets a leading $Array$.
                if (outStr.IndexOf(arrStr[i]) == -1) outStr = outStr + "$Array$" + arrStr[i];
            }
            // 7 is the length of $Array$; this drops the separator added before the first entry.
            outStr = outStr.Substring(7); //Ç°ÃæÒ»¸ö¡°$Array$¡±ÊÇÎà£¬¹ÊÈ¥µô
            arrStr = outStr.Split(new string[] { "$Array$" }, StringSplitOptions.None);

            //´¦Àí±íÄ£Ê½ÄÚÈÝÖÐÆäËüÌØÊâµÄ×Ö·û£¬ÈçhttpÄÚÈÝÖÐµÄ¡°.¡±
            outStr = string.Empty;
            firstStr = string.Empty;
            for (int i = 0; i < arrStr.Length; i++)
            {
                // Escapes the address so dots and other metacharacters match literally when it is
                // replaced in the page below.
                r = new Regex(Regex.Escape(arrStr[i]));
                //×¢²áÄÚÈÝÖÐµÄ¾ø¶ÔÂ·¾¶
                string newPath = DefiniteUrl(arrStr[i], webUrl);

                     //¾ÖÓòÍøÌæ»»
                c_Model temp = new c_Model();
                // Site directory setting, used as the prefix of the local address of a saved
                // image.
                string webdir = temp.get_setting_value("{JW_syssets_webdir}");

                //»ñÈ¡Í¼Æ¬²¢±£´æÀ¥µ½·þÎñÆ÷ÉÏµÄÏà¶ÔÎ»ÖÃ
    
                if (isSave == "1")
                {
                    string defaPath = "/upload/spiderdownpic";
                    // Saved images go under upload/spiderdownpic/yyyyMMdd inside the application
                    // root; the day folder is created when absent.
                    string webPath = HttpRuntime.AppDomainAppPath + defaPath + "/" + GetDateDir();
                    if (!Directory.Exists(webPath))
                    {
                      Directory.CreateDirectory(webPath);
                    }

                    //È¡´æ·ÅÎÄ¼þÃû£¬¸ù¾ÝÈÕÆÚÐÍ
                    //ÕæÇéÖì£ºÒ×²»ÖØ¸´
                    string filetype = newPath.Substring(newPath.LastIndexOf('.'));
                    string saveFileName = string.Empty;
                    // Name is the HHmmssff time plus the loop index, e.g. 14302577 and i = 3 give
                    // 143025773.jpg; the index keeps names apart within one call.
                    saveFileName = GetDateFile() + i;
                    saveFileName += filetype;

                    if (SavePhoto(webPath + "/" + saveFileName, newPath))
                    {
                        // Only a successful download switches to the local address; otherwise the
                        // absolute remote address is kept. Collapsing // covers a webdir that ends
                        // in a slash.
                        newPath = (webdir + defaPath + "/" + GetDateDir() + "/" + saveFileName).Replace("//", "/");
                    }
                }

                // Replaces every occurrence of the original address in the page with the final
                // one.
                pageStr = r.Replace(pageStr, newPath);

                //»ñÈ¡µÚÒ»ÕÅÍ¼Æ¬
                if (i == 0) { firstStr = newPath; outStr = newPath; }
                else outStr = outStr + "|||" + newPath;
            }

            arrReturn.Add(pageStr);
            arrReturn.Add(outStr);

            return arrReturn;
        }


        /// <summary>
        /// ÏÂÔØÔ¶³ÌÍ¼Æ¬
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="RemoteFileUrl"></param>
        /// <returns></returns>
        public bool SavePhoto(string fileName, string RemoteFileUrl)
        {
            try
            {
                // Waits at most 20 seconds for the response. The stream must decode as an image,
                // and any exception, whether network or non-image data, yields false instead of
                // propagating.
                WebRequest weReq = WebRequest.Create(RemoteFileUrl);
                weReq.Timeout = 20000;
                using (WebResponse weResp = weReq.GetResponse())
                using (Stream stream = weResp.GetResponseStream())
                using (System.Drawing.Image img = System.Drawing.Image.FromStream(stream))
                {
                    img.Save(fileName);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// »ñÈ¡ÈÕÆÚ×ÓÄ¿Â¼
        /// </summary>
        /// <returns></returns>
        public string GetDateDir()
        {
            // Day folder name, e.g. 20xx0315 style yyyyMMdd digits.
            return DateTime.Now.ToString("yyyyMMdd");
        }

        /// <summary>
        /// »ñÈ¡ÈÕÆÚÎÄ¼þÃû
        /// </summary>
        /// <returns></returns>
        public string GetDateFile()
        {
            // Time down to hundredths of a second, e.g. 14:30:25.77 gives 14302577.
            return DateTime.Now.ToString("HHmmssff");
        }

        /// <summary>
        /// ¹æ·¶Ô¶³ÌurlµØÖ·Îª¾ø¶ÔÂ·¾¶
        /// </summary>
        /// <param name="PrimitiveUrl"></param>
        /// <param name="ConsultUrl"></param>
        /// <returns></returns>
        public string DefiniteUrl(string PrimitiveUrl, string ConsultUrl)
        {
            try
            {
                // When ConsultUrl is not a valid absolute URI, or resolution throws, PrimitiveUrl
                // comes back unchanged.
                Uri baseUri = new Uri(ConsultUrl);
                Uri myUri = new Uri(baseUri, PrimitiveUrl);
                return myUri.AbsoluteUri.Trim();
            }
            catch (Exception)
            {
                return PrimitiveUrl;
            }
        }

        /// <summary>
        /// È¥³ýHTML±êÇ©
        /// </summary>
        /// <param name="ContentStr"></param>
        /// <returns></returns>
        public string HtmlScript(string ContentStr)
        {
            // Removes everything from each < to the next >, keeping only the text between tags.
            ContentStr = Regex.Replace(ContentStr, "<[^>]*>", "");
            return ContentStr;
        }

        /// <summary>
        /// ×¥È¡HTMLÄÚÈÝ
        /// </summary>
        public string ScriptHtml(string ConStr, string TagName, int FType)
        {
            Regex Reg;
            // FType 1 removes opening tags only. FType 2 removes a tag with its content up to the
            // closing tag; without Singleline, that content cannot span a line break. FType 3
            // removes opening and closing tags but keeps the content, and any other value returns
            // the input unchanged. TagName is inserted into the pattern unescaped.
            switch (FType)
            {
                case 1:
                    Reg = new Regex("<" + TagName + "([^>])*>", RegexOptions.IgnoreCase);
                    ConStr = Reg.Replace(ConStr, "");
                    break;
                case 2:
                    Reg = new Regex("<" + TagName + "([^>])*>.*?</" + TagName + "([^>])*>", RegexOptions.IgnoreCase);
                    ConStr = Reg.Replace(ConStr, "");
                    break;
                case 3:
                    Reg = new Regex("<" + TagName + "([^>])*>", RegexOptions.IgnoreCase);
                    ConStr = Reg.Replace(ConStr, "");
                    Reg = new Regex("</" + TagName + "([^>])*>", RegexOptions.IgnoreCase);
                    ConStr = Reg.Replace(ConStr, "");
                    break;
            }
            return ConStr;
        }

        public string FormatUrl(string BaseUrl, string theUrl)
        {
            int count = 0;

            if (BaseUrl.IndexOf("/", 8) < 0) BaseUrl += "/";
            string BUri = BaseUrl.Substring(0, BaseUrl.IndexOf("/", 8));
            BaseUrl = BaseUrl.Substring(0, BaseUrl.LastIndexOf("/"));

            if (theUrl.StartsWith(@"./"))
            {
                theUrl = theUrl.Remove(0, 1);
                theUrl = BaseUrl + theUrl;
            }

            else if (theUrl.StartsWith(@"/"))
            {
                theUrl = BUri + theUrl;
            }

            else if (theUrl.StartsWith(@"../"))
            {
                while (theUrl.StartsWith(@"../"))
                {
                    count++;
                    theUrl = theUrl.Remove(0, 3);
                }

                for (int i = 0; i < count; i++)
                {
                    BaseUrl = BaseUrl.Substring(0, BaseUrl.LastIndexOf(@"/", (BaseUrl.Length - 2)));
                }
                theUrl = BaseUrl + @"/" + theUrl;
            }




            // Any other non-absolute address, such as a plain file name, is placed under the page
            // directory.
            if (!theUrl.StartsWith(@"http://", StringComparison.OrdinalIgnoreCase) && !theUrl.StartsWith(@"https://", StringComparison.OrdinalIgnoreCase))
            {
                theUrl = BaseUrl + @"/" + theUrl;
            }

            return theUrl;
        }

        /// <summary>
        /// »ñÈ¡WEBÇëÇóÊý¾Ý
        /// </summary>
        /// <param name="sUrl"></param>
        /// <returns></returns>
        public string GetHttp(string sUrl)
        {
            WebClient wc = new WebClient();
            wc.Credentials = CredentialCache.DefaultCredentials;
            Byte[] pageData = wc.DownloadData(sUrl);
            // Decodes with Encoding.Default, the system code page. Download errors propagate to
            // the caller, unlike in GetHttpPageCode.
            string pageHtml = Encoding.Default.GetString(pageData);
            wc.Dispose();
            return pageHtml;
        }

        public string GetHttpPageCode(string Url, Encoding EnCodeType)
        {
            string strHtml = string.Empty;
            // Reports failure through marker strings instead of exceptions: $UrlIsFalse for
            // addresses shorter than 10 characters, and $GetFalse for any download error.
            if (Url.Length < 10) return "$UrlIsFalse";
            try
            {

                WebClient PageWebClient = new WebClient() { Credentials = CredentialCache.DefaultCredentials, Encoding = EnCodeType };
                strHtml = PageWebClient.DownloadString(Url);
            }
            catch (Exception)
            {
                strHtml = "$GetFalse";
            }
            return strHtml;
        }

        /// <summary>
        /// ½ØÈ¡Èý¸ö×Ö·û´®Ö®¼äµÄÊý¾Ý
        /// </summary>
        /// <param name="sStr">Ô­×Ö·û´®</param>
        /// <param name="Patrn">½ØÈ¡×Ö·û´®·½°¸</param>
        /// <returns></returns>
        public string[] CutStr(string sStr, string Patrn)
        {
            string[] cString;
            Regex mRegex = new Regex(Patrn, RegexOptions.Compiled);
            MatchCollection mMactches = mRegex.Matches(sStr);
            if (mMactches.Count != 0)
            {
                cString = new string[mMactches.Count];
                for (int i = 0; i < mMactches.Count; i++)
                {
                    // Takes capture group 1 of each match, so Patrn needs at least one group, or
                    // every entry is empty.
                    cString[i] = mMactches[i].Groups[1].Value;
                }
            }
            else
            {
                // No match yields a one-element array holding an empty string, not an empty array.
                cString = new string[1] { "" };
            }
            return cString;
        }



        /*** Êý¾Ý¿âÉì ***/
        /* Éì¶þ´ú°æ */
        /// <summary>
        /// Êý¾Ý¿âÉìÁ¬½Ó
        /// </summary>
        /// <returns></returns>
        private DbConnection MakeConn()
        {
         WELVOZA.lib.comm.retDB retDbs = WELVOZA.lib.comm.welvozaDB.getconn();
         DbConnection conn = retDbs.dbconn;
            // Opens the connection from getconn only when it is not already open.
            if (conn.State != ConnectionState.Open) conn.Open();
            return conn;
        }
        private void CloseConn(DbConnection conn)
        {
            if (conn.State == ConnectionState.Open) conn.Close();
        }
        public void MakeENQ(string sqltxt)
        {
            DbConnection conn = MakeConn();
            DbCommand cmd;

            // "1" selects SqlClient and any other value OleDb; the connection from MakeConn must
            // be of the matching type, or the cast throws.
            if (WELVOZAConfig.isaccess_or_mssql == "1")
            {
                cmd = new SqlCommand(sqltxt, (SqlConnection)conn);
            }
            else
            {
                cmd = new OleDbCommand(sqltxt, (OleDbConnection)conn);
            }
            try
            {
                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (SqlException f)
            {
                throw f;
            }
            finally
            {
                // Closes the connection whether the command succeeds or throws.
                CloseConn(conn);
            }
        }

        public DbDataReader MakeReader(string sqltxt)
        {
            DbConnection conn = MakeConn();
            DbCommand cmd;
            if (WELVOZAConfig.isaccess_or_mssql == "1")
            {
                cmd = new SqlCommand(sqltxt, (SqlConnection)conn);
            }
            else
            {
                cmd = new OleDbCommand(sqltxt, (OleDbConnection)conn);
            }

            // CloseConnection ties the connection to the reader, so the caller must close the
            // reader to release the connection.
            return cmd.ExecuteReader(CommandBehavior.CloseConnection);
        }

        public DbDataAdapter MakeAdapter(string sqltxt)
        {
            DbConnection conn = MakeConn();
            DbDataAdapter da;
            if (WELVOZAConfig.isaccess_or_mssql == "1")
            {
                da = new SqlDataAdapter(sqltxt, (SqlConnection)conn);
            }
            else
            {
                da = new OleDbDataAdapter(sqltxt, (OleDbConnection)conn);
            }

            // The adapter is returned with a closed connection; DbDataAdapter.Fill opens and
            // closes a closed connection on its own.
            CloseConn(conn);
            return da;
        }

        public void DG_Bind(DataGrid myDG, string sqltxt, string tablename)
        {
        }

        /// <summary>
        /// ÓÃ»§µÇÂ½
        /// </summary>
        public void LoginIn(string UserName)
        {
        }

        /// <summary>
        /// ÓÃ»§ÍË³ö
        /// </summary>
        public void LoginOut()
        {
        }
    }
}
