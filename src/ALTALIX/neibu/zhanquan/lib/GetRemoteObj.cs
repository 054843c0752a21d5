using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using System.Threading;
using System.Net;
using WELVOZA.lib.comm; 

using WELVOZA.lib.model;
using WELVOZA.lib.dalFactoryData;
using ALTALIX.neibu.zhanquan.lib;
using Net.LikeShow.ContentAnalyze;
namespace ALTALIX.neibu.zhanquan.lib  
{  
   //远程类,利用表达式
   public class GetRemoteObj
   {  
       public static int maxurl_len = 200;
       public static KTDictSeg.CSimpleDictSeg m_SimpleDictSeg;
       public static int isdebugcookies = 0;
       public string html_gb2312 = "";
       public string html_utf8 = "";
       public int isusing_2ci_bianma_get = 0;
       public int dont_try_gb2312 = 0;
       public int is_multipartform_data = 0;
       public GetRemoteObj()
       {
               

       }
       ~GetRemoteObj()
       {
           Dispose();
       }

                 
       public static string UploadFile_do(string outcookie,string uploadurl, string text_form, string filename_and_form, System.Text.Encoding encode)
       {
           GetRemoteObj grm = new GetRemoteObj();

           HttpProc.WebClient wc = new HttpProc.WebClient();
           wc.Encoding = encode;
            
           
          wc.Cookie = outcookie;
          return wc.UploadFile(uploadurl, text_form, filename_and_form);
       }
        



        /// <summary>
        /// 从登录地址中得到根域名地址.
        /// </summary>
        /// <param name="loginurl">登录Url</param>
        /// <returns></returns>
         public string zz_get_root_domain_from_login_url(string loginurl)
         {
            try{  
             loginurl = loginurl.Replace("\\", "/");
             string[] temurl = loginurl.Split('/');
             string domain = "";
             for(int k=0;k<3;k++)
             {
                 domain = domain + temurl[k] + "/";
            }
             domain =domain.Substring(0,domain.Length-1);
             return domain.ToLower().Replace("http://", "").Replace("https://", "");
            }catch{
               return"";
                                
            }

          }

         /// <summary>
         /// 从登录地址返回根空间文件夹的地址.
         /// </summary>
         /// <param name="loginurl"></param>
         /// <returns></returns>
         public string zz_get_root_folder_url_from_login_url(string loginurl)
         {
           try{
             loginurl = loginurl.Replace("\\", "/");
             string[] temurl = loginurl.Split('/');
             string rootfolder = "";
             for(int k=0;k<=temurl.Length-3;k++)
             {
                 rootfolder = rootfolder + temurl[k] + "/";
            }
             return rootfolder;
            }catch{
               return"";
                                
            }

          }
         /// <summary>
         /// 从登录地址得到该网站的后台文件夹的地址.
         /// </summary>
         /// <param name="loginurl"></param>
         /// <returns></returns>
         public string zz_get_admin_folder_url_from_login_url(string loginurl)
         { 
           try{
             loginurl = loginurl.Replace("\\", "/");
             string[] temurl = loginurl.Split('/');
             string admin_folder = "";
             for(int k=0;k<temurl.Length-1;k++)
             {
                 admin_folder = admin_folder + temurl[k] + "/";
            }
             return admin_folder;
            }catch{
               return"";
                                
            }

          }
        /// <summary>
        /// 补足绝对地址的一个原始连接和当前网页地址变成绝对地址的方法.
        /// </summary>
    /// <param name="PrimitiveUrl">原始连接</param>
    /// <param name="ConsultUrl">当前网页地址</param>
        public string DefiniteUrl(string PrimitiveUrl, string ConsultUrl)
        {

            if (ConsultUrl.Substring(0,7)!="http://")
                ConsultUrl ="http://" + ConsultUrl;
            string bArr;
            //PrimitiveUrl:http://www.ccc.ccc /ccc/ccc /ccc# ccc?=ccc #ccc ./cccC.aspx ./ccc/ccC.aspx ../cCC.aspx
            //ConsultUrl:  http://www.ccc.ccc/cc/cc/cC.aspx
            ConsultUrl = ConsultUrl.Replace("\\","/");
            ConsultUrl = ConsultUrl.Replace("://", ":\\\\");
            PrimitiveUrl = PrimitiveUrl.Replace("\\","/");
            if (ConsultUrl.Substring(ConsultUrl.Length-1) != "/")
            {
                if (ConsultUrl.IndexOf('/') > 0)
                {
                    if (ConsultUrl.Substring(ConsultUrl.LastIndexOf("/"),ConsultUrl.Length - ConsultUrl.LastIndexOf("/")).IndexOf('.') == -1)
                        ConsultUrl += "/";
                }
                else 
                    ConsultUrl += "/";
                    
            }
            //http://www.ccc.ccc/cc/cc/cC.aspx http://www.ccc.ccc/cc/cc/
            string[] Url = ConsultUrl.Split('/');
            string sre = string.Empty;
            string[] aArr;
            int dd = 0, ii;

            if (PrimitiveUrl.Length >= 7 && PrimitiveUrl.Substring(0, 7) == "http://")
                sre = PrimitiveUrl.Replace("://", ":\\\\");//http://www.ccc.ccc
            else if (PrimitiveUrl.Substring(0, 1) == "/")
                sre = Url[0] + PrimitiveUrl;//http://www.ccc.ccc /ccc
            else if (PrimitiveUrl.Substring(0, 2) == "./")
            {
                PrimitiveUrl = PrimitiveUrl.Substring(2);//./ccc/ccc.aspx
                if (ConsultUrl.Substring(ConsultUrl.Length - 1) == "/")
                    sre = ConsultUrl + PrimitiveUrl;
                else sre = ConsultUrl.Substring(0, ConsultUrl.LastIndexOf('/')) + "/" + PrimitiveUrl;
            }
            
            else if (PrimitiveUrl.Substring(0, 3) == "../")
            {
                while (PrimitiveUrl.Substring(0, 3) == "../")
                {
                    PrimitiveUrl = PrimitiveUrl.Substring(3);//../ccc.aspx
                    dd += 1;
                }
                for (ii = 0; ii < Url.Length - 1 - dd; ii++)
                {
                    if (sre.Length > 0)
                        sre += "/" + Url[ii];
                    else
                        sre = Url[ii];
                }
                sre += "/" + PrimitiveUrl;
            }
            
            else
            {
                if (PrimitiveUrl.IndexOf('/') > -1)   //ccc/ccc.aspx 
                {
                    aArr = PrimitiveUrl.Split('/');
                    if (aArr[0].IndexOf('.') > -1)  //www.ccc.com
                    {
                        if(PrimitiveUrl.Substring(PrimitiveUrl.Length -1)=="/") 
                          sre = "http://" + PrimitiveUrl;
                        if (aArr[aArr.Length - 1].IndexOf('.') > -1)
                            sre = "http:\\\\" + PrimitiveUrl;
                        else
                            sre = "http:\\\\" + PrimitiveUrl + "/";
                    }
                    else
                    {
                        if (ConsultUrl.Substring(ConsultUrl.Length - 1) == "/")
                            sre = ConsultUrl + PrimitiveUrl;
                        else sre = ConsultUrl.Substring(0, ConsultUrl.LastIndexOf('/')) + "/" + PrimitiveUrl;
                    }
                }
                else
                {
                    if (PrimitiveUrl.IndexOf('.') > -1)     //ccc.aspx
                    {
                        bArr = ConsultUrl.Substring(ConsultUrl.LastIndexOf('.'));
                        if (ConsultUrl.Substring(ConsultUrl.Length - 1) == "/")
                        {
                            if (bArr == "com" || bArr == "cn" || bArr == "net" || bArr == "org")
                                sre = "http:\\" + PrimitiveUrl + "/";
                            else
                                sre = ConsultUrl + PrimitiveUrl;
                        }
                        else
                        {
                            if (bArr == "com" || bArr == "cn" || bArr == "net" || bArr == "org")
                                sre = "http:\\" + PrimitiveUrl + "/";
                            else
                                sre = ConsultUrl.Substring(0, ConsultUrl.LastIndexOf('/')) + "/" + PrimitiveUrl;
                        }
                    }
                    else //ccc
                    {
                        if (ConsultUrl.Substring(ConsultUrl.Length - 1) == "/")
                            sre = ConsultUrl + PrimitiveUrl + "/";
                        else sre = ConsultUrl.Substring(0, ConsultUrl.LastIndexOf('/')) + "/" + PrimitiveUrl + "/";
                    }
                }
            }
            
            if (sre.Substring(0, 1) == "/")
                sre = sre.Substring(1);
            if (sre.Length > 0)
            {
                sre = sre.Replace("//", "/");
                sre = sre.Replace(":\\\\", "://");
            }
            else
                sre = "$False";
            return sre;

        }        //补足绝对地址
        /// <summary>
        /// 替换去除脚本程序.
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public string checkStr(string html)
        {  
            Regex regex1 = new Regex("<script[\\s\\S]+</script *>", RegexOptions.IgnoreCase);
            Regex regex2 = new Regex(" href *= *[\\s\\S]*script *:", RegexOptions.IgnoreCase);
            Regex regex3 = new Regex(" no[\\s\\S]*=", RegexOptions.IgnoreCase);
            Regex regex4 = new Regex("<iframe[\\s\\S]+</iframe *>", RegexOptions.IgnoreCase);
            Regex regex5 = new Regex("<frameset[\\s\\S]+</frameset *>", RegexOptions.IgnoreCase);
           Regex regex6 = new Regex(@"\<img[^\>]+\>", RegexOptions.IgnoreCase);//替换图片标签
           Regex regex7 = new Regex(@"</p>", RegexOptions.IgnoreCase);//替换p
           Regex regex8 = new Regex(@"<p>", RegexOptions.IgnoreCase);//替换p
           Regex regex9 = new Regex(@"<[^>]*>", RegexOptions.IgnoreCase);//替换所有的标签
           html = regex1.Replace(html, ""); //过滤<script></script>标记
            html = regex2.Replace(html, "");  //过滤href=javascript: (<A>) 属性
            html = regex3.Replace(html, " _disibledevent="); //过滤其它控件的on...事件
            html = regex4.Replace(html, ""); //过滤iframe
            html = regex5.Replace(html, ""); //过滤frameset
            

            html = regex6.Replace(html, ""); //过滤图片
            html = regex7.Replace(html, ""); //过滤</p>
            html = regex8.Replace(html, ""); //过滤<p>
            html = regex9.Replace(html, ""); //过滤所有标签

            html = html.Replace(" ", "");
            html = html.Replace("</strong>", "");
            html = html.Replace("<strong>", "");
            return html;

        }

        /// <summary>
        /// 去除Email etc等.
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public string checkStr2(string html)
        {
           
           Regex regex1 = new Regex(@"[a-zA-Z0-9]{1,}@[a-zA-Z0-9]{1,}\.[a-zA-Z0-9]{1,}", RegexOptions.IgnoreCase);
           Regex regex2 = new Regex(@"\d{11}", RegexOptions.IgnoreCase);//手机号
           Regex regex3 = new Regex(@"QQ {0,5}:{0,1} {0,5}\\d{3,15}", RegexOptions.IgnoreCase);//qq
           Regex regex4 = new Regex(@"QQ", RegexOptions.IgnoreCase);//qq
           Regex regex5 = new Regex(@"(\d{3}-)?\d{7,8}|(\d{4}-)(\d{7,8})", RegexOptions.IgnoreCase);//电话过滤

           Regex regex6 = new Regex(@"\<img[^\>]+\>", RegexOptions.IgnoreCase);//替换图片标签

           html = regex1.Replace(html, ""); //过滤Email
            html = regex2.Replace(html, ""); //过滤手机号
            html = regex3.Replace(html, ""); //过滤QQ号
            html = regex4.Replace(html, ""); //过滤QQ
            html = regex5.Replace(html, ""); //过滤电话
           
            html = regex6.Replace(html, ""); //过滤图片
           html = html.Replace("<table>", "");
           html = html.Replace("</table>", "");
                      
           html = html.Replace("</div>", "");
           html = html.Replace("<div>", "");
            return html;
         }


        //html清洁程序
        /// <summary>
        /// 把html代码中的制定的特殊字符去除.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public string rep(String s)
        {
            return (this.checkStr2( this.checkStr( s.Replace("amp;", "").Replace("nbsp;", "").Replace("&nbsp;", "").Replace("&amp;", "").Replace("&lt;", "")))); 
        }
       
        //获取key和描述
       
       /// <summary>
       /// 使用Regex方式的根根据网址取得,描述或是关键词.
       /// </summary>
       /// <param name="url">资料来源的url</param>
       /// <returns></returns>
        public string t2_get_descript_or_keywords(string url)
        {
          string outcookie1 ="";
            string h = GetRemoteHtmlCode(url, "", "get", "",out outcookie1);
            Match s = Regex.Match(h, "<meta {1,7}name=\"{0,1}description\"{0,1} {1,7}content=\"{0,1}([^\"]*?)\"{0,1} {0,7}/{0,1}>", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            if (s.Length >0 )
            {
                return rep(s.Groups[1].Value.ToString());
            }
            else
            {
                Match s3 = Regex.Match(h, "<meta {1,7}content=\"{0,1}([^\"]*?)\"{0,1} {1,7}name=\"{0,1}description\"{0,1} {0,7}/{0,1}>", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                if (s3.Length > 0)
                {
                    return rep(s3.Groups[1].Value.ToString());
                }
                else
                {
                    Match s2 = Regex.Match(h, "<meta {1,7}name=\"{0,1}keywords\"{0,1} {1,7}content=\"{0,1}([^\"]*?)\"{0,1} {0,7}/{0,1}>", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                    if (s2.Length > 0)
                    {
                        return rep(s2.Groups[1].Value.ToString());
                    }
                    else
                    {
                        s2 = Regex.Match(h, "<meta {1,7}content=\"{0,1}([^\"]*?)\"{0,1} {1,7}name=\"{0,1}keywords\"{0,1} {0,7}/{0,1}>", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                        if (s2.Length > 0)
                        {
                            return rep(s2.Groups[1].Value.ToString());
                        }
                        else
                        {
                           s2 = Regex.Match(h, @"<title>(.*)</title>", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                           if (s2.Length > 0)
                           {
                               return rep(s2.Groups[1].Value.ToString());
                           }
                           return "";
                        }
                    }
                }
            } 
            
            
        }
        /// <summary>
        /// 从一个搜索引擎上抓取文章.
        /// </summary>
        /// <param name="key">搜索的关键词</param>
        /// <param name="ser_url">搜索引擎的地址</param>
        /// <param name="org_url">来源网址,一般为搜索引擎地址</param>
        /// <param name="get_pages_num">采集多少页获取的</param>
        /// <param name="page_org">起始的页码</param>
        /// <param name="per_page_pn_add">每页应该增加多少</param>
        /// <param name="fei_url_regex">不采集的网址的正则表达式</param>
        /// <param name="max_get_count">最多获取多少条</param>
        /// <param name="webid">站点id</param>
        /// <param name="oked_url_regex">采集的网址的正则表达式</param>
        /// <param name="post_encode">post时用什么编码来编码url中的文本</param>
        /// <returns></returns>
        public string[][] zzj_get_artc_from_search_engine(string key, string ser_url, string org_url, int get_pages_num, int page_org, int per_page_pn_add, string fei_url_regex, int max_get_count, string webid, string oked_url_regex, string post_encode)
        {  
            
            try
            {
                init_rnd.init();
            cj_data cj = new cj_data();
            List<artc_struct> return_lis_obj = new List<artc_struct>();
            GetRemoteObj grm = new GetRemoteObj();
            string key1 = System.Web.HttpUtility.UrlEncode(key, System.Text.Encoding.GetEncoding(post_encode));//针对百度搜索,注去掉此编码也有可能搜索不出来.

            d_weiyuanchuang dw = new d_weiyuanchuang();
            string cookie = "";

            int nexti = 0;

            //根据禁止采集的地址模式,来处理.
            Regex r = new Regex(fei_url_regex, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
            Regex r_2 = new Regex(oked_url_regex, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
            
            for (int m = 0; m < get_pages_num; m++)
            {
                nexti = page_org + (m * per_page_pn_add);
                string cookie1 = cookie;
                string cont1 = grm.GetRemoteHtmlCode(ser_url.Replace("$1", key1).Replace("$2", nexti.ToString()), "", "get", cookie1, out cookie);
                string[][] hrefs = grm.zzj_GetHref_and_hreftext(cont1);
                int ishadunion = 0;

                Thread.Sleep(1);

                for (int k = 0; k < hrefs.Length && k < 2999; k++)
                {
                    string tmpurl = "";
                    try
                    {
                        tmpurl = grm.DefiniteUrl(hrefs[k][0].Trim(), org_url);
                    }
                    catch
                    {
                        System.Threading.Thread.Sleep(1);
                        continue;
                    }
                    
                    System.Threading.Thread.Sleep(1);

                    int isoked = 1;
                    if (oked_url_regex.Trim() != "")
                    {
                        if (!r_2.IsMatch(tmpurl.Trim()))
                        {
                            isoked = 0;
                        }
                    }else isoked = 1;//开始进行是否禁止自动采集的网址判断

                    if ((!r.IsMatch(tmpurl.Trim())) && isoked == 1)
                    {
                        //章节页.,是否已经采集过了.
                        DataTable dt_same_url = cj.zz_exe_Sql_table("select * from " + WELVOZAConfig.dataTb_before + "_c_cont where get_from_url='" + Input.GetSubString(tmpurl.Trim(), maxurl_len).Replace("'", "") + "'");

                        if (dt_same_url.Rows.Count != 0)
                        {
                            //已经抓取的话,则跳过这篇文章
                            System.Threading.Thread.Sleep(1);
                            continue;
                        }

                        //进行文章的抓取

                        string tmpcont = grm.GetRemoteHtmlCode(tmpurl.Trim(), "", "get", "", out cookie);
                        System.Threading.Thread.Sleep(1);
                        Html html_mgr = new Html();
                        html_mgr.Web = tmpcont;
                        html_mgr.Url = tmpurl.Trim();
                        CommonAnalyze ca = new CommonAnalyze();
                        ca.LoadHtml(html_mgr);
                        Document res = ca.GetResult();

                        artc_struct obj_artc_tmp = new artc_struct();
                        try
                        {
                            obj_artc_tmp.title = res.Title.Replace("[(title)]", "").Replace("'", "").Replace("　", " ").Replace(" ", "");//标题
                            obj_artc_tmp.cont = res.Doc;//内容
                        }
                        catch
                        {
                            System.Threading.Thread.Sleep(1);
                            continue;
                        }
                         
                        if (obj_artc_tmp.title.Trim().Length < 4 ) continue;
                        if (obj_artc_tmp.cont.Trim().Length < 20) continue;

                        //违法词汇替换.
                        obj_artc_tmp.cont = rep_feifa_keys(obj_artc_tmp.cont);

                        string tongyici_zhengwen = obj_artc_tmp.cont;

                        do_weiyuanchuan(webid, obj_artc_tmp.title, obj_artc_tmp.cont, out obj_artc_tmp.title, out obj_artc_tmp.cont);


                        //替换图片标签
                        obj_artc_tmp.cont = do_rep_img(obj_artc_tmp.cont, tongyici_zhengwen, tmpcont, tmpurl.Trim());

                        do_add_neiliang(webid, obj_artc_tmp.cont, out obj_artc_tmp.cont);

                        obj_artc_tmp.get_from_url = tmpurl.Trim();
                        obj_artc_tmp.zuozhe = "admin";
                        try
                        {
                            obj_artc_tmp.fabu_time = res.UpTime;
                        }
                        catch
                        {
                            obj_artc_tmp.fabu_time = System.DateTime.Now.ToString();
                        }
                        if (obj_artc_tmp.fabu_time == null)
                            obj_artc_tmp.fabu_time = System.DateTime.Now.ToString();

                        if (obj_artc_tmp.title != null && obj_artc_tmp.title.Length > 3)
                        {
                            return_lis_obj.Add(obj_artc_tmp);
                        }
                        if (return_lis_obj.Count > max_get_count)
                        {
                            ishadunion = 1;
                            break;
                        }
                    }
                    continue;
                }
                if (ishadunion == 1)
                    break;
            }
            string[][] return_obj = new string[return_lis_obj.Count][];
            int xtj = 0;
            foreach (artc_struct t in return_lis_obj)
            {
                return_obj[xtj] = new string[5];
                return_obj[xtj][0] = Input.GetSubString(t.title.Trim(), maxurl_len).Replace("'", "");//标题
                return_obj[xtj][1] = t.cont;//内容
                return_obj[xtj][2] = Input.GetSubString(t.fabu_time, 100);//时间
                return_obj[xtj][3] = t.zuozhe;//作者
                return_obj[xtj][4] = Input.GetSubString(t.get_from_url, maxurl_len).Replace("'", "");//从那采集的
                xtj++;
            }
            return return_obj;
            }
            catch(Exception ee)
            {
                ExecItem.wtlog("zzj_get_artc_from_search_engine error:" + ee.Message+ee.StackTrace);
                  return null;
            }
        }

        /// <summary>
        /// 替换违规词汇.替换为***
        /// </summary>
        /// <param name="cont"></param>
        /// <returns></returns>
        public string rep_feifa_keys(string cont)
        {
            cj_data cj = new cj_data();
            try
            {
                //此处更换为从系统配置中获取.
                string feifaci_list = "";
                try
                {
                    feifaci_list = cj.zz_get_setting("feifaci");
                }
                catch { }
                if (feifaci_list.Trim() != "")
                {
                    string[] fanpp = feifaci_list.Split('\n');
                    for (int k = 0; k < fanpp.Length; k++)
                    {
                        if (fanpp[k].Trim() != "")
                        {
                            string ss = fanpp[k].Trim().Replace("　", " ");
                            string[] key_and_val = ss.Split(' ');
                            string re_key = "noneee", re_val = "*";
                            if (key_and_val.Length >= 2)
                            {
                                re_key = key_and_val[0].Trim();
                                re_val = key_and_val[1].Trim();
                            }
                            if (key_and_val.Length == 1)
                            {
                                re_key = key_and_val[0].Trim();
                                re_val = "***";
                            }
                            cont = cont.Replace(re_key, re_val);
                        }
                    }
                }
                 
                return cont;
            }
            catch { return cont; }
            
        }

        /// <summary>
        /// 首先从页面中找到,文章的图片链接，然后通过指定的替换，
        /// </summary>
        /// <param name="zhengwen">文本正文代码</param>
        /// <param name="contyuan">原始正文代码</param>
        /// <param name="allhtml">所有页面代码</param>
        /// <param name="pageurl">页面地址</param>
        /// <returns></returns>
        public string do_rep_img(string zhengwen, string contyuan, string allhtml, string pageurl)
        {
                if (zhengwen.Length > 8)
                {
                    string start = contyuan.Substring(0, 3);   //开始标识
                    string end = contyuan.Substring(contyuan.Length - 1 - 3, 3); //结束标识
                    int s = allhtml.IndexOf(start);
                    int e = allhtml.LastIndexOf(end);
                    string temp = "";
                    if (s == -1 || e == -1 || e <= s)
                    {
                        return zhengwen;
                    }
                    temp = allhtml.Substring(s, e - s);
                    string img_links = "";
                    string zz = @"<img\b[^<>]*?\bsrc[\s\t\r\n]*=[\s\t\r\n]*[""']?[\s\t\r\n]*(?<imgUrl>[^\s\t\r\n""'<>]*)[^<>]*?/?[\s\t\r\n]*>";
                    foreach (Match m in Regex.Matches(temp.ToLower(), zz, RegexOptions.IgnoreCase | RegexOptions.Multiline))
                    {
                        int img_width = 600;
                        try
                        {
                            Regex q = new Regex(@"width[\s\t\r\n]*=[\s\t\r\n]*[""']?[\s\t\r\n]*(?<width>[^\s\t\r\n""'<>]*)[^<>]*?/?[\s\t\r\n]*", RegexOptions.IgnoreCase | RegexOptions.Multiline);//定义正则
                            Match p = q.Match(m.Value);
                            if (p.Success)
                            {
                                img_width = int.Parse(p.Groups["width"].ToString());
                            }
                            else
                            {
                                img_width = 600;
                            }
                        }
                        catch { }  //过滤掉小于100px的标签.此处的图片大小按照字符计算,暂时没有做百分比式的.
                        if (img_width < 100) continue; //此处可改成配置项
                        else
                        {
                            string img_url = "";
                            try
                            {
                                img_url = DefiniteUrl(m.Groups["imgUrl"].Value, pageurl);
                            }
                            catch
                            {
                                img_url = m.Groups["imgUrl"].Value;
                            }
                            

                            img_links += "<a  target=\"_blank\"  href=\"" + img_url + "\"><img  src=\"" + img_url + "\"></a><br>";
                        }
                    }
                    return zhengwen + "<br>" + img_links;
                }
                else return zhengwen;
        }


        /// <summary>
        /// 文章中加入友情链接...........................
        /// </summary>
        /// <param name="webid">自站站点id</param>
        /// <param name="cont">文章内容</param>
        /// <returns></returns>
        public void do_add_neiliang(string webid, string cont, out string outcont)
        {
            cj_data cj = new cj_data();

            int israndomgroup = 1;

            string keys1 = cj.zz_get_web_a_setting_byinit("neilian_text_sets", webid, "none");
            cj_data db = new cj_data();
            DataTable dt = db.zz_exe_Sql_table("select * from " + WELVOZAConfig.dataTb_before + "_c_sites where site_id='" + (webid ?? "").Replace("'", "''") + "'");

             if (dt.Rows.Count == 0)
             {
                outcont = cont;
                return ;
             }

                 int i = init_rnd.rand.Next(0, 100);
                 if (i < 25)
                 {
                     outcont = cont;
                     return;
                 }
                 else
                 {

                     if (israndomgroup == 1)//站群状态设置
                     {
                         DataTable dt2 = db.zz_exe_Sql_table("select * from " + WELVOZAConfig.dataTb_before + "_c_class where SiteID='" + (webid ?? "").Replace("'", "''") + "'");
                         if (dt2.Rows.Count == 0)
                         {
                             outcont = cont;
                             return;
                         }
                         int class_index = 0;

                         class_index = init_rnd.rand.Next(0, dt2.Rows.Count - 1);
                         if (class_index < 0)
                         {
                             class_index = 0;
                         }
                         cont = cont + "<br><strong><a href=\"/index.aspx?siteid=" + dt.Rows[0]["site_id"].ToString() + "\" target=\"_blank\">" + dt2.Rows[class_index]["class_name"].ToString() + "</a></strong>";
                     }
                     else
                     {
                         string[] keysarry = keys1.Split('\n');
                         int key_index = 0;
                         key_index = init_rnd.rand.Next(0, keysarry.Length);

                         if (key_index < 0)
                         {
                             key_index = 0;
                         }
                         if (key_index > keysarry.Length - 1)
                         {
                             key_index = keysarry.Length - 1;
                         }


                         //格式为 v1|v2, v1为链接文字, v2为链接地址
                         if (keysarry.Length > 0)
                         {
                             if (keysarry[key_index].Trim() != "")
                             {


                                 string link_line = keysarry[key_index].Trim().Replace("　", " ");
                                 string[] link_parts = link_line.Split('|');
                                 string link_text = "key1", link_url = "http://" + zz_get_root_domain_from_login_url(dt.Rows[0]["webadminurl"].ToString());
                                 if (link_parts.Length >= 2)
                                 {
                                     link_text = link_parts[0].Trim();
                                     link_url = link_parts[1].Trim();
                                 }
                                 if (link_parts.Length == 1)
                                 {
                                     link_text = link_parts[0].Trim();
                                     link_url = "http://" + zz_get_root_domain_from_login_url(dt.Rows[0]["webadminurl"].ToString());
                                 }
                                 cont = cont + "<br><strong><a href=\"" + link_url + "\" target=\"_blank\">" + link_text + "</a></strong>";

                             }
                         }
                     }
                     outcont = cont;
                 }

        }


        /// <summary>
        /// 进行伪原创.
        /// </summary>
        /// <param name="webid"></param>
        /// <param name="title"></param>
        /// <param name="cont"></param>
        public void do_weiyuanchuan(string webid, string title, string cont, out string outtitle, out string outcont)
        {

            

            cj_data cj = new cj_data();
            d_weiyuanchuang dw = new d_weiyuanchuang();

            int istitle_zhibanghuanci = int.Parse(cj.zz_get_web_a_setting_byinit("title_tongyin_ci_is_replace", webid, "0"));
            int istitle_tongyici = int.Parse(cj.zz_get_web_a_setting_byinit("title_tongyi_ci_is_replace", webid, "0"));
            int iscont_zhibanghuanci = int.Parse(cj.zz_get_web_a_setting_byinit("cont_tongyin_ci_is_replace", webid, "0"));
            int iscont_tongyici = int.Parse(cj.zz_get_web_a_setting_byinit("cont_tongyi_ci_is_replace", webid, "0"));
            int iscont_duanluo = int.Parse(cj.zz_get_web_a_setting_byinit("cont_duanluo_is_replace", webid, "0"));
            int iscont_2rnd_mix_org = int.Parse(cj.zz_get_web_a_setting_byinit("2_rnd_hunhe", webid, "0"));
            int iscont_rnd_fenci_charu = int.Parse(cj.zz_get_web_a_setting_byinit("fenciandcharu", webid, "0"));

            if (istitle_tongyici == 1)
            {
                title = dw.make_wei_yuanchuang(title);
                System.Threading.Thread.Sleep(50);
            }
            //转拼音
            if (istitle_zhibanghuanci == 1)
            {
                title = dw.make_wei_yuanchuang_tongyin(title);
                System.Threading.Thread.Sleep(50);
            }
            if (iscont_rnd_fenci_charu == 1)
             {
                 //插拼音和分词.
                 try
                 {
                     int iscont_rnd_fenci_charu_rnd = init_rnd.rand.Next(0, 100);
                     if (iscont_rnd_fenci_charu_rnd > 30)
                     {
                         if (m_SimpleDictSeg == null)
                         {
                             try
                             {
                                 //初始化
                                int maxlock = 4000;
                                int lockcount = 0;
                                 while (d_weiyuanchuang.locking_load_fencidb == 1 && lockcount < maxlock)
                                 {
                                     lockcount++;
                                     Thread.Sleep(10);
                                 }
                                 d_weiyuanchuang.locking_load_fencidb = 1;
                                 Thread.Sleep(50);
                                 m_SimpleDictSeg = new KTDictSeg.CSimpleDictSeg();
                                 m_SimpleDictSeg.DictPath = System.Web.HttpRuntime.AppDomainAppPath + @"App_Data\wordsplit" + System.IO.Path.DirectorySeparatorChar;
                                 m_SimpleDictSeg.LoadDict();
                                 d_weiyuanchuang.locking_load_fencidb = 0;
                             }
                             catch (Exception ee)
                             {
                                 ExecItem.wtlog(ee.Message + ee.StackTrace);
                                 d_weiyuanchuang.locking_load_fencidb = 0;
                                 m_SimpleDictSeg = null;
                             }
                         }

                         //指定初始化后.新collect对象要设置的属性

                         m_SimpleDictSeg.FilterStopWords = false;
                         m_SimpleDictSeg.MatchName = true;
                         Thread.Sleep(50);
                         
                                 //如果分词库已经被占用,则等待10毫秒,且等待几次
                                int maxlock_fenci = 3500;
                                int lockcount_fenci = 0;
                                 while (d_weiyuanchuang.locking_load_fenci_ing == 1 && lockcount_fenci < maxlock_fenci)
                                 {
                                     lockcount_fenci++;
                                     Thread.Sleep(10);
                                 }
                        
                                 //同时只能有一个被分词.
                                 d_weiyuanchuang.locking_load_fenci_ing = 1;
                                 ArrayList list = m_SimpleDictSeg.Segment(cont);

                                 Thread.Sleep(50);
                                 d_weiyuanchuang.locking_load_fenci_ing = 0;
                              
                             ArrayList list2 = new ArrayList();
                             foreach (string ss in list)
                             {
                                 if (ss.Trim() != "")
                                 {
                                     list2.Add(ss.Trim());
                                 }
                             }
                             string tmpcont = "";
                             for (int k = 0; k < list2.Count; k++)
                            {
                                 tmpcont += list2[k].ToString();
                                 int isrnd = init_rnd.rand.Next(0, 100);
                                 if (isrnd > 30)
                                 {

                                     Regex regex1 = new Regex(@"[一-龥]{1,10}");
                                     if (list2[k].ToString().Length >= 1 && regex1.IsMatch(list2[k].ToString()))
                                     {
                                         try
                                         {
                                             int charu_start_index = init_rnd.rand.Next(0, list2[k].ToString().Length - 1);
                                             int charu = init_rnd.rand.Next(0, 100);
                                             int charu_num = init_rnd.rand.Next(1, list2[k].ToString().Length);
                                             if (charu_num + charu_start_index > list2[k].ToString().Length)
                                             {
                                                 charu_num = list2[k].ToString().Length - charu_start_index;
                                             }
                                             string willchanggeword = list2[k].ToString().Substring(charu_start_index, charu_num);
                                             if (charu > 50)
                                             {
                                                 //拼音,同时在拼音后面加个正确的拼音
                                                 string ss = "";
                                                 foreach (char hz in willchanggeword)
                                                 {
                                                     string[] py = Sys.Text.PinYinHanZi.GetInstance().HanZiToPinYin(hz.ToString());
                                                     ss += py.Length > 0 ? py[0] : hz.ToString();
                                                 }
                                                 ss = ss.ToLower();
                                                 string ss1 = "";
                                                 try
                                                 {
                                                     ss1 = ss.Substring(ss.Length - 1, 1);
                                                 }
                                                 catch { }
                                                 tmpcont += "(" + ss + ss1 + ")";
                                             }
                                             else
                                             {

                                                 tmpcont += "(" + willchanggeword.ToString() + ")";
                                             }
                                         }
                                         catch (Exception ee)
                                         {
                                             d_weiyuanchuang.locking_load_fenci_ing = 0;
                                             ExecItem.wtlog( ee.Message + ee.StackTrace);
                                         }

                                     }
                                 }
                             }
                             cont = tmpcont;
                         }
                     }
                     
                 catch (Exception ee) { ExecItem.wtlog(ee.Message + ee.StackTrace); d_weiyuanchuang.locking_load_fenci_ing = 0; }
            }
            

            if (iscont_tongyici == 1)
                {
                    cont = dw.make_wei_yuanchuang(cont);
                    System.Threading.Thread.Sleep(50);
                }

             if (iscont_zhibanghuanci == 1)
                {
                     cont = dw.make_wei_yuanchuang_tongyin(cont);
                     System.Threading.Thread.Sleep(50);
                 }
             
             if (iscont_2rnd_mix_org == 1)
             {
                 int israndom = init_rnd.rand.Next(0, 100);
                 if (israndom > 56)
                 {
                     //为文章加上相关文章.
                     DataTable ft = cj.zz_exe_Sql_table("select id,classid from " + WELVOZAConfig.dataTb_before + "_c_class where SiteID='" + (webid ?? "").Replace("'", "''") + "' and  isRecyle=0 and ParentID='0' and is_sysclass_or_link_or_danPage='lanmu' and zz_isopen_caiji=1 "); //纯粹的栏目的.
                     int class_index = init_rnd.rand.Next(0, ft.Rows.Count - 1);

                     DataTable dt = cj.zz_exe_Sql_table("select * from " + WELVOZAConfig.dataTb_before + "_c_cont where n_classid_list='" + ft.Rows[class_index]["classid"].ToString() + "' order by id desc");
                     file_rw frw = new file_rw();

                     if (dt.Rows.Count > 0)
                     {

                         int oki = init_rnd.rand.Next(0, dt.Rows.Count - 1);
                         string fanhuitext = "找不到文章内容文件"; try { fanhuitext = dt.Rows[oki]["n_cont"].ToString(); }
                         catch { }
                         cont = cont + "\r\n<br><br>相关文章:...........\r\n<br>" + fanhuitext;
                     }

                 }

             }
            

            if (iscont_duanluo == 1)
            {
                cont = dw.make_wei_yuanchuang_suijiduanluo(cont);
                System.Threading.Thread.Sleep(50);
            }

            outtitle = title;
            outcont = cont;
        }

        /// <summary>
        /// 从搜索引擎获取相关的关键词.
        /// </summary>
        /// <param name="key">查询的关键词</param>
        /// <param name="ser_url">百度地址.</param>
        /// <param name="org_url">百度地址,左右来源地址</param>
        /// <param name="guangdu">网页采集广度,默认为1</param>
        /// <param name="xiangguanci_fei_text_regex">禁止抓取的关键词正则表达式</param>
        /// <param name="url_regex">什么样子的Url才是本站的Url,网站域名</param>
        /// <param name="max_get_count">最多抓取多少条</param>
        /// <param name="cur_deepth">当前的深度</param>
        /// <returns></returns>
       public List<string> zzj_get_xiangguan_keys(string key, string ser_url, string org_url, int guangdu, string xiangguanci_fei_text_regex, string url_regex, int max_get_count, int cur_deepth)
        {
            GetRemoteObj grm = new GetRemoteObj();
            string key1 = System.Web.HttpUtility.UrlEncode(key, System.Text.Encoding.GetEncoding("utf-8"));//针对百度搜索,注去掉此编码也有可能搜索不出来.

            string cookie = "";
            string cont = grm.GetRemoteHtmlCode(ser_url.Replace("$1", key1), "", "get", cookie, out cookie);

            string[][] hrefs = grm.zzj_GetHref_and_hreftext(cont);
            
            List<string> keys = new List<string>();
            
            if (max_get_count <= 0) return keys;

            
            Regex url_is = new Regex(url_regex, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
            Regex fei = new Regex(xiangguanci_fei_text_regex, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

            for (int k = 0; k < hrefs.Length; k++)
            {
                string tmpurl = "";
                try
                {
                    tmpurl = grm.DefiniteUrl(hrefs[k][0].Trim(), org_url);
                }
                catch
                {
                    continue;
                }

                if (url_is.IsMatch(tmpurl))//根据url规则提取
                {
                    if (!fei.IsMatch(hrefs[k][1].Trim()))
                    {
                        if (keys.Count > max_get_count)
                        {
                            break;
                        }
                        if (!keys.Contains(hrefs[k][1].Trim().Replace("'", "")))
                            keys.Add(hrefs[k][1].Trim().Replace("'", ""));
                    }
                    else continue;
                }
                else continue;
            }
            return keys;
        }
       //得到title标签中的文本
       /// <summary>
       /// 使用Regex方式的根据html的info中的title标签,得到title去除方法.
       /// </summary>
       /// <param name="pageHtml">Html文本</param>
       /// <returns></returns>
       public string t2_get_title(string pageHtml)
       {
           Match s2 = Regex.Match(pageHtml, @"<title>(.*)</title>", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.Compiled);
           if (s2.Length > 0)
           {
               return s2.Groups[1].Value.ToString();
           }
           return "";
       }
        
        //为url添加参数
       public string add_param_to_url(string url, string pm)
       {
           if (url.IndexOf("?") != -1)
           {
               return url + "&" + pm;
           }
           else return url + "?" + pm;
       }



       public void Dispose()
       {
           GC.SuppressFinalize(this);
       }

       
       //随机生成时间序列的文件名
       public string DateRndName(Random ra)
       {
           DateTime d = DateTime.Now;
           string retu_name = null;
           string y = d.Year.ToString();
           string m = d.Month.ToString();
           if (m.Length < 2) m = "0" + m;
           string dat = d.Day.ToString();
           if (dat.Length < 2) dat = "0" + dat;
           string h = d.Hour.ToString();
           if (h.Length < 2) h = "0" + h;
           string mi = d.Minute.ToString();
           if (mi.Length < 2) mi = "0" + mi;
           string s = d.Second.ToString();
           if (s.Length < 2) s = "0" + s;
           retu_name += y + m + dat + h + mi + s;
           retu_name += ra.Next(100, 999).ToString();
           return retu_name;
       }
       //返回扩展名  abc.bbb ccc.shtml 
       public string GetFileExtends(string filename)
       {
           string exname = null;
           if (filename.IndexOf('.') > 0)
           {
               string[] names = filename.Split('.');
               exname = names[names.Length - 1];
           }
           return exname;

       }
        
       
       public string GetRemoteHtmlCode(string Url, string post_data, string postmethod,string cookie,out string outcookie)
        {
           try
           {
               Thread.Sleep(50);
               
               string stringBuffer = "";
               string uri = Url;
               int k = 0;
               char[] line = null;
               Encoding encoding = null;
               StreamReader streamReader = null;
               Stream stream = null;
               HttpWebResponse myResponse = null;
               CookieContainer cookieCon = new CookieContainer();
               HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(uri);

               outcookie = "";

               if (dont_try_gb2312 == 0)
               {
                   
                   httpWebRequest.CookieContainer = cookieCon;
                   if (cookie != "")
                   {
                       httpWebRequest.CookieContainer.SetCookies(new Uri(uri), cookie);
                   }
                   httpWebRequest.Timeout = 20000;

                   httpWebRequest.Method = postmethod;

                   if (postmethod.ToLower() == "post")
                   {
                       byte[] bytes1 = Encoding.GetEncoding("utf-8").GetBytes(post_data);
                       //application/x-www-form-urlencoded
                       if (is_multipartform_data == 1)
                       {
                           httpWebRequest.ContentType = "multipart/form-data";
                       }
                       else
                       {
                           httpWebRequest.ContentType = "application/x-www-form-urlencoded";

                       }
                       httpWebRequest.ContentLength = bytes1.Length;
                       Stream myRequestStream = httpWebRequest.GetRequestStream();
                       myRequestStream.Write(bytes1, 0, bytes1.Length);
                       myRequestStream.Close();
                   }

                   httpWebRequest.AllowAutoRedirect = true;
                   httpWebRequest.KeepAlive = true;
                   httpWebRequest.Referer = uri;//设置伪referer

                   myResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                   stream = myResponse.GetResponseStream();
                   outcookie = cookieCon.GetCookieHeader(new Uri(uri));
                   encoding = Encoding.GetEncoding("gb2312");

                   streamReader = new StreamReader(stream, encoding);

                   line = new char[256];
                   k = streamReader.Read(line, 0, 256);

                   while (k > 0)
                   {
                       string chunk = new string(line, 0, k);

                       stringBuffer = stringBuffer + chunk;

                       k = streamReader.Read(line, 0, 256);

                   }
                   streamReader.Close();
                   html_gb2312 = stringBuffer;
               }
               if (isusing_2ci_bianma_get == 1 || dont_try_gb2312 == 1)
               {
                   stringBuffer = "";
                   

                   httpWebRequest = (HttpWebRequest)WebRequest.Create(uri);
                   httpWebRequest.KeepAlive = true;
                   System.Threading.Thread.Sleep(50);
                   httpWebRequest.Timeout = 20000;

                   httpWebRequest.Method = postmethod;
                   cookieCon = new CookieContainer();
                   httpWebRequest.CookieContainer = cookieCon;
                   if (outcookie == "")
                   {
                       outcookie = cookie;
                   }
                   if (outcookie != "")
                   {
                       httpWebRequest.CookieContainer.SetCookies(new Uri(uri), outcookie);
                   }
                   if (postmethod.ToLower() == "post")
                   {
                       byte[] bytes1 = Encoding.GetEncoding("utf-8").GetBytes(post_data);

                       if (is_multipartform_data == 1)
                       {
                           httpWebRequest.ContentType = "multipart/form-data";
                       }
                       else
                       {
                           httpWebRequest.ContentType = "application/x-www-form-urlencoded";

                       }
                       httpWebRequest.ContentLength = bytes1.Length;
                       Stream myRequestStream = httpWebRequest.GetRequestStream();
                       myRequestStream.Write(bytes1, 0, bytes1.Length);
                       myRequestStream.Close();
                   }

                   httpWebRequest.Referer = uri;
                   httpWebRequest.AllowAutoRedirect = true;


                   myResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                   stream = myResponse.GetResponseStream();

                   outcookie = cookieCon.GetCookieHeader(new Uri(uri));
                   encoding = Encoding.GetEncoding("utf-8");
                   streamReader = new StreamReader(stream, encoding);
                  
                   line = new char[256];
                   k = streamReader.Read(line, 0, 256);


                   while (k > 0)
                   {
                       string chunk = new string(line, 0, k);
                       stringBuffer = stringBuffer + chunk;
                       k = streamReader.Read(line, 0, 256);
                        
                   }
                   streamReader.Close();

                   html_utf8 = stringBuffer;
               }
    
               if ((myResponse.StatusCode != HttpStatusCode.OK) && dont_try_gb2312 == 0)
               {
                   isdebugcookies = 0;
                   is_multipartform_data = 0;
                   outcookie = "";
                   isusing_2ci_bianma_get = 0;
                   dont_try_gb2312 = 0;
                   return "";
               }

               string pattern = "\\<meta.+\\s{0,}charset\\s{0,}=\\s{0,}(?<bm>[^\\\"|\\s|\\>|\\/]*)\\s{0,}[\\\"']?\\s{0,}.+\\/{0,1}\\>";


               string reulst_bianma = "gb2312";

               foreach (Match m in Regex.Matches(stringBuffer, pattern, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled))
               {
                   reulst_bianma = m.Groups["bm"].Value.Trim().ToLower();
               }
               if (reulst_bianma == "utf-8" || reulst_bianma == "utf8" || (reulst_bianma != "utf8" && reulst_bianma != "utf-8" && dont_try_gb2312 == 1))
               {//如果头部的编码是utf8,则请求一次utf-8的,让COOKIE判断 是否与uri相同.
                   if (isusing_2ci_bianma_get == 1 || dont_try_gb2312 == 1)
                   {
                       isdebugcookies = 0;
                       is_multipartform_data = 0;
                       dont_try_gb2312 = 0;
                       isusing_2ci_bianma_get = 0;
                       return html_utf8;
                   }

                   stringBuffer = "";


                   httpWebRequest = (HttpWebRequest)WebRequest.Create(uri);
                   Thread.Sleep(50);




                   httpWebRequest.AllowAutoRedirect = true;
                   httpWebRequest.KeepAlive = true; 







                   httpWebRequest.Timeout = 20000;

                   httpWebRequest.Method = postmethod;
                   if (outcookie == "")
                   {
                       outcookie = cookie;
                   }
                  cookieCon = new CookieContainer();
                   httpWebRequest.CookieContainer = cookieCon;
                   if (outcookie != "")
                   {
                       httpWebRequest.CookieContainer.SetCookies(new Uri(uri), outcookie);
                   }
                   if (postmethod.ToLower() == "post")
                   {
                       byte[] bytes1 = Encoding.GetEncoding("utf-8").GetBytes(post_data);
                       // application/x-www-form-urlencoded
                       // multipart/form-data
                       if (is_multipartform_data == 1)
                       {
                           httpWebRequest.ContentType = "multipart/form-data";
                       }
                       else
                       {
                           httpWebRequest.ContentType = "application/x-www-form-urlencoded";

                       }
                       httpWebRequest.ContentLength = bytes1.Length;
                       Stream myRequestStream = httpWebRequest.GetRequestStream();
                       myRequestStream.Write(bytes1, 0, bytes1.Length);
                       myRequestStream.Close();
                   }

                   httpWebRequest.Referer = uri;

                   myResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                   stream = myResponse.GetResponseStream();
                   outcookie = cookieCon.GetCookieHeader(new Uri(uri));
                   encoding = Encoding.GetEncoding("utf-8");
                   streamReader = new StreamReader(stream, encoding);
                   
                   line = new char[256];
                   k = streamReader.Read(line, 0, 256);


                   while (k > 0)
                   {
                       string chunk = new string(line, 0, k);
                       stringBuffer = stringBuffer + chunk;
                       k = streamReader.Read(line, 0, 256);

                   }
                   streamReader.Close();
                   html_utf8 = stringBuffer;
                   dont_try_gb2312 = 0;
                   isusing_2ci_bianma_get = 0;
                   is_multipartform_data = 0;
                   isdebugcookies = 0;
                   if ((myResponse.StatusCode != HttpStatusCode.OK) && dont_try_gb2312 == 1)
                   {
                       isdebugcookies = 0;
                       is_multipartform_data = 0;
                       outcookie = "";
                       isusing_2ci_bianma_get = 0;
                       dont_try_gb2312 = 0;
                       return "";
                   }

                   return stringBuffer;
               }
               else
               {
                   isdebugcookies = 0;
                   is_multipartform_data = 0;
                   dont_try_gb2312 = 0;
                   isusing_2ci_bianma_get = 0;
                   return html_gb2312;
               }
               

           }
           catch
           {
               isdebugcookies = 0;
               is_multipartform_data = 0;
               dont_try_gb2312 = 0;
               outcookie = "";
               isusing_2ci_bianma_get = 0;
               return "";
           }
        }
       
       public string ReplaceEnter(string HtmlCode)
        {
            string a = "";
            if (HtmlCode == null || HtmlCode == "")
                a = "";
            else
                a = HtmlCode.Replace("\"", "");
            a = a.Replace("\r\n", "");
            return a;

        }
        public string GetRegValue(string RegexString, string RemoteStr)
        {
            string MatchVale = "";
            Regex RegexObj = new Regex(RegexString);
            Match MatchResult = RegexObj.Match(RemoteStr);
            if (MatchResult.Success)
            {
                MatchVale = MatchResult.Value;
            }
            return MatchVale;
        }
        //过滤html中的标签
        public string RemoveHTML(string HtmlCode)
        {
            string[] StripHTMLExpressions = { "<[\\s]*?script[^>]*?>[\\s\\S]*?<[\\s]*?\\/[\\s]*?script[\\s]*?>" };
            string strOutput = Regex.Replace(HtmlCode, StripHTMLExpressions[0], string.Empty, RegexOptions.IgnoreCase);

            foreach (Match item in Regex.Matches(HtmlCode, "<.+?>"))
            {
                strOutput = strOutput.Replace(item.Value, "");
            }
            return strOutput;
        }

        public string[] GetHref(string HtmlCode)
        {
            string a = "";
            string sPattern = "<a[^>]+href\\s*=\\s*[\"|\\']?\\s*(?<uri>[^>\"\\']+)\\s*[\"|\\']?\\s*((\\s+[^>]+>)|(>))(?<title>[\\s\\S]*?)</a>";
            string[] strObj = new string[9999];
            MatchCollection MatchColl = Regex.Matches(HtmlCode, sPattern, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
            int t = 0;
            foreach (Match item in MatchColl)
            {
                if (t > 9997)
                {
                    break;//防止网址数量过多.最多为9998个网址.
                }
                strObj[t] = item.Groups["uri"].Value.Trim();
                t++;
            }
                string[] strObj2 = new string[t];
                for (int h = 0; h < t; h++)
                {
                    strObj2[h] = strObj[h];
                }
                return strObj2;
        }
        //获取页面中的连接地址,以及url
        public string[][] zzj_GetHref_and_hreftext(string HtmlCode)
        {
           string sPattern = "<a[^>]+href\\s*=\\s*[\"|\\']?\\s*(?<uri>[^>\"\\']+)\\s*[\"|\\']?\\s*((\\s+[^>]+>)|(>))(?<title>[\\s\\S]*?)</a>";
            int t = 0;
            string[][] strObj = new string[9999][];
            MatchCollection MatchColl = Regex.Matches(HtmlCode, sPattern, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
            foreach (Match item in MatchColl)
            {
                 if (t > 9997)
                {
                    break;//防止网址数量过多.最多为9998个网址.
                }
                strObj[t]=new string[2];
                strObj[t][0] =  item.Groups["uri"].Value.Trim();
                strObj[t][1] =  item.Groups["title"].Value.Trim();
                t++;
            }
            string[][] strObj2 = new string[t][];
            for (int h = 0; h < t; h++)
            {
                strObj2[h] = new string[2];
                strObj2[h][0] = strObj[h][0];
                strObj2[h][1] = strObj[h][1];
            }
            return strObj2; 
           }

           public string GetImgSrc(string HtmlCode, string imgHttp)
        {
            string imgstr = "";
            string imgExpressions = "<img style=\\\"margin-left: 0px; margin-top: 0px\\\" src=\\\"http://qzonestyle.gtimg.cn/qzone/newblog_theme/v8/public/images/loading_56x56_v1.gif\\\" alt=\\\"\\\" bsrc=\\\"http://img03.taobaocdn.com/imgextra/i3/T1rw0gXopxXXXQumxe_104609.jpg\\\" />";
            foreach (Match item in Regex.Matches(HtmlCode, imgExpressions))
            {

                imgstr += GetImg(item.Value.ToLower().Trim(), imgHttp) + "||";

            }
            return imgstr;
        }
        public string GetImg(string ImgString, string imgHttp)
        {
            string ImgStr = "";
            string imgFormatString = "src=.+\\.(bmp|jpg|gif|png|)";
            foreach (Match item in Regex.Matches(ImgString.ToLower(), imgFormatString))
            {

                ImgStr += item.Value.ToLower().Trim().Replace("src=", "");

            }

            return imgHttp + ImgStr;

        }
        public string RegReplace(string RegValue, string regStart, string regEnd)
        {
            string value = RegValue;
            if (RegValue != "" && RegValue != null)
            {
                if (regStart != "" && regStart != null)
                {
                    value = value.Replace(regStart, "");
                }
                if (regEnd != "" && regEnd != null)
                {
                    value = value.Replace(regEnd, "");
                }
            }
            return value;
        }
       
   }
}
