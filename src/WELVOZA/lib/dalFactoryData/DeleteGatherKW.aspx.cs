/*
 * Crawls configured sites and stores what it finds as content records. The query string's `id`
 * value is a comma-separated list of project ids. For each id, do_caiji reads that project's row
 * from the _c_spider table and fetches its list pages over HTTP. From each list page it cuts out
 * content-page links, then calls getpage to fetch each link, extract one value per configured
 * field, optionally rewrite and clean it, and insert a record unless one with the same title
 * exists. The two methods share state through instance fields: the links, PageListNum, GatherNum,
 * ConstNum, ListUrl, the patterns and enType. With is_continue_mode 1, now_id, now_ListUrl and
 * now_PageListNum are stored through d_caijis so a later run can resume where this one stopped.
 * When is_ts is not "0", a checked page is shown as a preview and nothing is saved.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using WELVOZA.lib.spider;
using WELVOZA.lib.dalFactory;
using WELVOZA.lib.model;
namespace WELVOZA.lib.dalFactoryData
{
  /// <summary>
  /// Page whose fields hold one project's settings while do_caiji and getpage run. They are
  /// reassigned per project only where the code sets them again, so an unchanged field keeps the
  /// previous project's value.
  /// </summary>
  public class Gather : System .Web .UI .Page 
  {
    /// <summary>
    /// Per-project cap on content pages, read from GatherNum. do_caiji and getpage treat 0 as no
    /// cap.
    /// </summary>
    int ConstNum;
    /// <summary>
    /// Starts as the number of links on the current list page. getpage then uses it as a descending
    /// index into GetPageListRs, and -1 marks the list as used up.
    /// </summary>
    int PageListNum;
    string Idss;
    /// <summary>
    /// Content-page links cut from the current list area; getpage reads it from the last element
    /// down.
    /// </summary>
    string[] GetPageListRs;
    string ListUrl;
    string RegListArea;
    string RegListNextUrl;
    string RegPageUrl;
    /// <summary>
    /// Pattern for the link to the next part of a multi-part content page. Empty disables following
    /// further parts.
    /// </summary>
    string RegPageNextUrl;
    string RegTitle;
    string RegContent;
    string RegFrom;
    string RegAuthor;
    string RegDateAndTime;
    /// <summary>
    /// Filter rules passed to BKFilter for the n_cont field only.
    /// </summary>
    string RegFilter;
    string my_model_id;
    /// <summary>
    /// Each Script_ flag is 1 to run the matching tag cleanup on the n_cont value in getpage.
    /// </summary>
    int Script_Iframe;
    int Script_A;
    int Script_Div;
    int Script_Font;
    int Script_Html;
    int Script_Img;
    int Script_Object;
    int Script_Script;
    int Script_Span;
    int Script_Table;
    /// <summary>
    /// Pages taken for the current project. It is reset per project and counted before fetching, so
    /// failed and duplicate pages count toward ConstNum.
    /// </summary>
    int GatherNum = 0;
    string Id = "";
    /// <summary>
    /// Shared helper used for every fetch, pattern cut, URL join and query in this page.
    /// </summary>
    WELVOZA.lib.spider.BK bk = new BK();
    string cid = "";
    /// <summary>
    /// Written to n_cont_state of each new record. Its value "1" also allows static page
    /// generation.
    /// </summary>
    string shenheop = "";
    string isdownpic = "0";
    string isweiyuanchuang = "0";
    /// <summary>
    /// "0" runs a real crawl that saves records; any other value runs a preview that saves nothing.
    /// </summary>
    string is_ts = "0";
    /// <summary>
    /// "1" reverses the cut link order before getpage consumes it.
    /// </summary>
    string IsDesc = "0";
    /// <summary>
    /// Encoding used to decode fetched pages. It keeps its last value when WebEncode has no
    /// matching case.
    /// </summary>
    System.Text.Encoding enType = System.Text.Encoding.Default;
    /// <summary>
    /// Runs one crawl of the ids in the query string, with output to the browser and no resume,
    /// only on the first request and not on postbacks.
    /// </summary>
    private void Page_Load(object sender, System.EventArgs e)
    {
        sys_vars.dir_set = "../../";
        WELVOZAConfig.WELVOZAConfig_init();
        // is_ts stays "0" when the parameter is missing or empty.
        if (!string.IsNullOrEmpty(System.Web.HttpContext.Current.Request.QueryString["is_ts"]))
            is_ts = System.Web.HttpContext.Current.Request.QueryString["is_ts"];
        Idss = System.Web.HttpContext.Current.Request.QueryString["id"];
     if (!IsPostBack)
            do_caiji(1, Idss,0);
    }
    /// <summary>
    /// is_in_httpcontent 1 streams HTML progress into the current response; with 0 nothing is
    /// written. is_continue_mode 1 resumes from, and records, the positions stored through
    /// d_caijis.
    /// </summary>
    public void do_caiji(int is_in_httpcontent, string Ids,int is_continue_mode)
    {
        if (is_in_httpcontent == 1)
        {
            // With buffering off, each Write reaches the browser as it is made, so progress shows
            // during a long crawl.
            System.Web.HttpContext.Current.Response.BufferOutput = false;
            System.Web.HttpContext.Current.Response.Write("<HTML><HEAD><link rel=\"stylesheet\" href=\"style.css\" type=\"text/css\"/></HEAD><body>");
        }
        if (is_ts == "0")
        {
            if (is_in_httpcontent == 1)
            {
                System.Web.HttpContext.Current.Response.Write("采集进行中……");
            }
        }
        d_caijis caiji_sets = new d_caijis();
        // "5,7" gives ["5","7"]. An empty string gives [""], which fails the Id != "" test below
        // and reports the project as deleted.
        string[] IdsJieGuo = Ids.Split(',');
        int IdsJieGuoStart = 0;
        int k = 0;
        // Resume starts at the saved now_id. For ids "3,8,9" with now_id "8", the loop starts at
        // index 1 and skips 3. An id not in the list leaves the start at 0.
        if (is_continue_mode == 1)
        {
            for (int jj = 0; jj < IdsJieGuo.Length; jj++)
            {
                if (IdsJieGuo[jj] == caiji_sets.get_caiji_sets_param("now_id"))
                {
                    IdsJieGuoStart = jj;
                    break;
                }
            }
        }
        for (k = IdsJieGuoStart; k < IdsJieGuo.Length; k++) 
        {
            Id = IdsJieGuo[k];
          
            #region 设置项目初始信息
            GatherNum = 0;
            if (is_continue_mode == 1)
            {
                // Stored before any work on this id, so an interrupted run restarts at this
                // project.
                caiji_sets.update_caiji_sets_param("now_id",Id);
            }
            d_caijis caiji_xm = new d_caijis();
            if (is_in_httpcontent == 1)
            {
                System.Web.HttpContext.Current.Response.Write("<br><br>【项目:"+caiji_xm.get_caijixm_name(Id)+"开始采集……】<br>");
            }
            System.Data.Common.DbDataReader dr;
            // Single quotes in the id are doubled before it is placed in the SQL text.
            dr = bk.MakeReader("select * from " + WELVOZAConfig.dataTb_before + "_c_spider where caiji_id='"+Id.Replace("'", "''")+"'");
            // The id test runs after the query. When either part fails, the else branch closes the
            // reader.
            if (Id != "" && dr.Read())
            {
                cid = dr["xm_classid_list"].ToString();
                shenheop = dr["isAutoShenhe"].ToString();
                ListUrl = dr["StartUrl"].ToString();
                // Replaces the stored placeholder \[yiwangrepcont] with a lazy capture group. The
                // list area may span anything, but the three URL patterns use ([\S\s][^<>]*?),
                // which after its first character excludes angle brackets, so a URL capture cannot
                // run across tags.
                RegListArea = dr["ListArea"].ToString().Replace(@"\[yiwangrepcont]", "([\\S\\s]*?)");
                RegListNextUrl = dr["NextListUrl"].ToString().Replace(@"\[yiwangrepcont]", "([\\S\\s][^<>]*?)");
                RegPageUrl = dr["PageUrl"].ToString().Replace(@"\[yiwangrepcont]", "([\\S\\s][^<>]*?)");
                RegPageNextUrl = dr["NextPageUrl"].ToString().Replace(@"\[yiwangrepcont]", "([\\S\\s][^<>]*?)");
                isdownpic = dr["DownImg"].ToString();
                IsDesc = dr["isDesc"].ToString();
                isweiyuanchuang = dr["isweiyc"].ToString();
                
                // int.Parse throws on an empty or non-numeric column. This happens before the try
                // below, so the exception leaves do_caiji.
                Script_Iframe = int.Parse(dr["Script_Iframe"].ToString());
                Script_A = int.Parse(dr["Script_A"].ToString());
                Script_Div = int.Parse(dr["Script_Div"].ToString());
                Script_Font = int.Parse(dr["Script_Font"].ToString());
                Script_Html = int.Parse(dr["Script_Html"].ToString());
                Script_Img = int.Parse(dr["Script_Img"].ToString());
                Script_Object = int.Parse(dr["Script_Object"].ToString());
                Script_Script = int.Parse(dr["Script_Script"].ToString());
                Script_Span = int.Parse(dr["Script_Span"].ToString());
                Script_Table = int.Parse(dr["Script_Table"].ToString());
                // When resuming, a saved now_ListUrl replaces StartUrl so the crawl continues at
                // the list page it had reached. Otherwise the start URL is recorded.
                if (is_continue_mode == 1)
                {
                    if (caiji_sets.get_caiji_sets_param("now_ListUrl") != "")
                    {
                        ListUrl = caiji_sets.get_caiji_sets_param("now_ListUrl");
                    }
                    else
                    {
                        caiji_sets.update_caiji_sets_param("now_ListUrl", ListUrl);
                    }
                }
                // Case 1 selects gb2312, case 2 UTF-8 and case 3 UTF-16 little-endian. Any other
                // value leaves enType unchanged.
                switch (dr["WebEncode"].ToString())
                {
                    case "1":
                        enType = System.Text.Encoding.GetEncoding("gb2312");
                        break;
                    case "2":
                        enType = System.Text.Encoding.UTF8;
                        break; ;
                    case "3":
                        enType = System.Text.Encoding.Unicode;
                        break;
                    default:
                        ;
                        break;
                };
                // The direct cast unboxes, so the column must come back as a boxed int; any other
                // type throws InvalidCastException.
                ConstNum = (int)dr["GatherNum"];
                RegFilter = dr["Filter"].ToString();
                my_model_id = dr["xm_modelid"].ToString();
            #endregion 获取设置信息
            try
            {
                #region 内容页列表页处理
                // istorun is 1 only for the first list page of the project, so the three sanity
                // checks below apply to that page alone.
                int istorun = 1;
                // List pages already read. A next-page link pointing to any of them ends the list
                // walk.
                ArrayList readlisturls = new ArrayList();
                while (ListUrl != "")
                {
                    // Stops fetching list pages once the cap is reached; a ConstNum of 0 never
                    // stops here.
                    if (GatherNum >= ConstNum && ConstNum > 0) { break; }
                    //获取新闻列表数据
                    string PageCode = bk.GetHttpPageCode(ListUrl, enType);
                    // The checks below treat element 0 being empty as no match.
                    string[] ListTest = bk.CutStr(PageCode, RegListArea);
                    //截取列表正式数据范围
                    GetPageListRs = bk.CutStr(ListTest[0], RegPageUrl);
                    PageListNum = GetPageListRs.Length;
                    // getpage reads from the end, so links [a,b,c] are processed c,b,a. Reversed
                    // to [c,b,a], they are processed a,b,c, in page order.
                    if (IsDesc == "1")
                    {
                        System.Collections.ArrayList reversedList = new System.Collections.ArrayList();
                        for (int i = 0; i < GetPageListRs.Length; i++)
                        {
                            reversedList.Add(GetPageListRs[i]);
                        }
                        reversedList.Reverse();
                        for (int i = 0; i < reversedList.Count; i++)
                        {
                            GetPageListRs[i] = (string)reversedList[i];
                        }
                    }
                    // No list area on the first list page ends this project's loop.
                    if (istorun == 1 && ListTest[0] == "")
                    {
                        if (is_in_httpcontent == 1)
                        {
                            System.Web.HttpContext.Current.Response.Write("<font color='red'>项目:"+caiji_xm.get_caijixm_name(Id)+" 获取列表内容时失败，请修改列表范围匹配规则</font>");
                            System.Web.HttpContext.Current.Response.Flush();
                        }
                        break;
                    }
                    // Several matching list areas only produce a warning; the first one is used.
                    if (istorun == 1 && ListTest.Length > 1)
                    {
                        if (is_in_httpcontent == 1)
                        {
                            System.Web.HttpContext.Current.Response.Write("<font color='red'>项目:" + caiji_xm.get_caijixm_name(Id) + " 获取列表内容时发现列表范围匹配规则指定的匹配不是唯一的，存在2处以上匹配</font>");
                            System.Web.HttpContext.Current.Response.Flush();
                        }
                    }
                    // No content links on the first list page ends this project's loop.
                    if (istorun == 1 && (GetPageListRs.Length <= 1 && GetPageListRs[0] == ""))
                    {
                        if (is_in_httpcontent == 1)
                        {
                            System.Web.HttpContext.Current.Response.Write("<font color='red'>项目:" + caiji_xm.get_caijixm_name(Id) + " 获取列表内容页链接时失败，请修改内容页链接匹配规则</font>");
                            System.Web.HttpContext.Current.Response.Flush();
                        }
                        break;
                    }
                    istorun = 0;
                    // Must run before ListUrl changes below, because getpage resolves relative
                    // links against ListUrl.
                    getpage(is_in_httpcontent, is_continue_mode);
                    #region 处理下一页
                    if (RegListNextUrl != "")
                    {
                        //截取列表下一页地址
                        string NextUrl = bk.CutStr(PageCode, RegListNextUrl)[0];
                        //判断地址合理性
                        if (NextUrl != "")
                        {
                            // The current page is added before the next URL is resolved, so a link
                            // back to itself is caught by the Contains test.
                            readlisturls.Add(ListUrl);
                            NextUrl = bk.FormatUrl(ListUrl, NextUrl);
                            //已采过的列表页(指向自己或绕回前页)不再采
                            if (readlisturls.Contains(NextUrl)) NextUrl = "";
                        }
                        // An empty ListUrl ends the while loop.
                        ListUrl = NextUrl;
                        if (is_continue_mode == 1)
                        {
                            caiji_sets.update_caiji_sets_param("now_ListUrl",ListUrl);
                        }
                    }
                    else
                    {
                        ListUrl = "";
                        if (is_continue_mode == 1)
                        {
                            caiji_sets.update_caiji_sets_param("now_ListUrl", ListUrl);
                        }
                    }
                    #endregion 处理下一页
                    
                }
                // GatherNum here counts pages taken, including failed and duplicate ones.
                if(is_ts == "0"){
                if (is_in_httpcontent == 1)
                {
                    System.Web.HttpContext.Current.Response.Write("<br>项目:"+caiji_xm.get_caijixm_name(Id)+"采集完成，本次采集任务数：" + GatherNum + "");
                    System.Web.HttpContext.Current.Response.Flush();
                }
                }
                #endregion 内容页列表页处理
            }
            catch (Exception e)
            {
                if (is_in_httpcontent == 1)
                {
                    System.Web.HttpContext.Current.Response.Write(HttpUtility.HtmlEncode(e.Message + e.StackTrace));
                }
            }
            finally
            {
                // Closes the project reader on every path out of the try.
                dr.Close();
            }
               
            }
            else {
                dr.Close();
                if (is_in_httpcontent == 1)
                {
                    System.Web.HttpContext.Current.Response.Write("你选择的项目可能已经被删除!");
                }
            }
            // Cleared after each project so the next id starts from its own StartUrl.
            if (is_continue_mode == 1)
            {
                caiji_sets.update_caiji_sets_param("now_ListUrl", "");
            }
        }
        if (is_continue_mode == 1)
        {
            // Cleared after all ids, so a later resumed run starts at the first id.
            caiji_sets.update_caiji_sets_param("now_id", "");
        }
        if (is_ts == "0")
        {
            if (is_in_httpcontent == 1)
            {
                System.Web.HttpContext.Current.Response.Write("<br>项目采集全部完成");
                System.Web.HttpContext.Current.Response.Flush();
            }
            // The index rebuild runs only after a real crawl, and any exception it throws is
            // ignored.
            try
            {
                Ghtml_maker gma2 = new Ghtml_maker();
                gma2.make_index_do(0);
            }
            catch { }
        }
    }
   

    /// <summary>
    /// Takes links from GetPageListRs one per pass, from the highest index down. It returns when
    /// the list is used up or the cap is reached, or after one preview when is_ts is not "0".
    /// </summary>
    void getpage(int is_in_httpcontent,int is_continue_mode)
    {
        d_caijis caijis = new  d_caijis();
                string PageRs = "";
                string nextPageurl = "";
                bool isRunPage = true;
                // Loops while PageListNum is not negative; on entry it holds the link count.
                while (!(PageListNum < 0)) { 
                if (is_continue_mode == 1)
                {
                    // When resuming, a stored position other than "-2" or empty replaces
                    // PageListNum. "-2" means no position is stored.
                    if (caijis.get_caiji_sets_param("now_PageListNum") != "-2" && caijis.get_caiji_sets_param("now_PageListNum") != "")
                    {
                        PageListNum = int.Parse(caijis.get_caiji_sets_param("now_PageListNum"));
                    }
                    else
                    {
                        caijis.update_caiji_sets_param("now_PageListNum", PageListNum.ToString());
                    }
                }
                string msg = "";
                string tbLName = "";
                string PageCode = "";
                // Decrements before use: with 3 links the value goes 3 to 2, then indexes 2, 1 and
                // 0 are used, and the next pass reaches -1 and stops.
                PageListNum -= 1;
                if (is_continue_mode == 1)
                {
                    // The stored value already points past the page about to be processed, so a
                    // resumed run moves on instead of repeating it.
                    caijis.update_caiji_sets_param("now_PageListNum", PageListNum.ToString());
                }
                // With ConstNum 5, once GatherNum reaches 5 the next pass stops. With 0, only
                // running out of links stops it.
                if (ConstNum == 0)
                {
                    if (PageListNum < 0) isRunPage = false;
                }
                else
                {
                    if (PageListNum < 0) { isRunPage = false; }
                    else if (!(GatherNum < ConstNum)) { isRunPage = false; }
                }

                if (!isRunPage)
                {
                    // PageListNum is set to -1 and "-2" is written to now_PageListNum on both stop
                    // paths, whether or not resuming is on.
                    PageListNum = -1;
                    caijis.update_caiji_sets_param("now_PageListNum","-2");
                    return;
                }
                PageRs = GetPageListRs[PageListNum];
                GatherNum += 1;
                //组合出真正内容页地址
                PageRs = bk.FormatUrl(ListUrl, PageRs);
                try
                {
                    PageCode = bk.GetHttpPageCode(PageRs, enType);
                    d_caijis dbobj = new d_caijis();
                    // One row per field of the project's model. The pattern for each field is
                    // looked up per project by get_caiji_ziduans_regex.
                    DataTable caiji_ziduans = dbobj.get_caiji_ziduans(my_model_id);
                    c_Model modelobj = new c_Model();
                    string exttbname = "";
                    string sfname = "";
                    int doright = 1;
                    exttbname = modelobj.get_model_table(my_model_id);

                    // Each entry holds: ziduan_id, db_zd_name, target table, value,
                    // is_caiji_cant_null, ziduan_name.
                    string[][] needsave = new string[caiji_ziduans.Rows.Count][];
                    string msg1 = ""; string msg2 = "";
                    string nsmallpic = "";
                    for (int m = 0; m < caiji_ziduans.Rows.Count; m++)
                    {
                        string tmpregexzd = dbobj.get_caiji_ziduans_regex(Id,caiji_ziduans.Rows[m]["ziduan_id"].ToString()).Replace(@"\[yiwangrepcont]", "([\\S\\s]*?)");
                        // Only the first match is kept, trimmed.
                        string chk_result = bk.CutStr(PageCode, tmpregexzd)[0].Trim();
                        
                        if (caiji_ziduans.Rows[m]["db_zd_name"].ToString() == "n_cont")
                        {
                            if (RegPageNextUrl != "")
                            {
                                //截取列表下一页地址
                                nextPageurl = bk.CutStr(PageCode, RegPageNextUrl)[0];
                                //判断地址合理性
                                if (nextPageurl != "")
                                {
                                    // Guards the part walk. For parts A to B to A, the second A is
                                    // found in readurls and the walk stops.
                                    ArrayList readurls = new ArrayList();
                                    readurls.Add(PageRs);
                                    do
                                    {
                                        nextPageurl = bk.FormatUrl(PageRs, nextPageurl);
                                        //已读过的分页(指向自己或绕回前页)不再读
                                        if (readurls.Contains(nextPageurl)) break;
                                        readurls.Add(nextPageurl);
                                        string nextPageCode = bk.GetHttpPageCode(nextPageurl, enType);
                                        // Each further part's match is appended untrimmed.
                                        chk_result = chk_result + bk.CutStr(nextPageCode, tmpregexzd)[0];
                                        nextPageurl = bk.CutStr(nextPageCode, RegPageNextUrl)[0];
                                    } while (nextPageurl != "");

                                }

                            }
                            //处理filter和相对地址转换
                            chk_result = bk.BKFilter(chk_result, RegFilter);
                            // The pattern's third group captures a path ending in an image or
                            // flash extension found in a src, value or href attribute.
                            chk_result = bk.GetUrl(PageRs, chk_result, "<[\\S\\s][^>]*(\\ssrc=|\\svalue=|\\shref=)('|\")?([^>\"'\\s]*\\.(gif|jpg|bmp|jpeg|psd|png|svg|dxf|wmf|tiff|swf))('|\")?[\\S\\s][^>]*>");
                            string tmphtml = chk_result;

                            // The cleanups run in this fixed order on the joined content, and
                            // HtmlScript runs last on the text already processed.
                            if (Script_Iframe == 1) tmphtml = bk.ScriptHtml(tmphtml, "Iframe", 1);
                            if (Script_Object == 1) tmphtml = bk.ScriptHtml(tmphtml, "Object", 2);
                            if (Script_Script == 1) tmphtml = bk.ScriptHtml(tmphtml, "Script", 2);
                            if (Script_Div == 1) tmphtml = bk.ScriptHtml(tmphtml, "Div", 3);
                            if (Script_Table == 1) tmphtml = bk.ScriptHtml(tmphtml, "Table", 2);
                            if (Script_Span == 1) tmphtml = bk.ScriptHtml(tmphtml, "Span", 3);
                            if (Script_Img == 1) tmphtml = bk.ScriptHtml(tmphtml, "Img", 3);
                            if (Script_Font == 1) tmphtml = bk.ScriptHtml(tmphtml, "Font", 3);
                            if (Script_A == 1) tmphtml = bk.ScriptHtml(tmphtml, "A", 3);
                            if (Script_Html == 1) tmphtml = bk.HtmlScript(tmphtml);
                            chk_result = tmphtml;
                        }
                        // ysth keeps the value from before rewriting, for the preview messages.
                        string ysth = chk_result;
                        // The rewrite applies to every field, not only the title and content.
                        if(isweiyuanchuang=="1"){
                            d_weiyuanchuang d_weiobj =new d_weiyuanchuang();
                            chk_result = d_weiobj.make_wei_yuanchuang(chk_result);
                        }
                        if (caiji_ziduans.Rows[m]["db_zd_name"].ToString() == "n_title")
                        {
                            //真正处理过的标题
                            sfname = chk_result; 
                            if(isweiyuanchuang=="1"){
                                msg = "<font color=blue>伪原创前标题:</font>" + HttpUtility.HtmlEncode(ysth) + ",?<br><font color=blue>伪原创后标题:</font>" + HttpUtility.HtmlEncode(chk_result);
                            }else{
                                msg = HttpUtility.HtmlEncode(chk_result);
                            }
                        }
                        if (caiji_ziduans.Rows[m]["db_zd_name"].ToString() == "n_cont")
                        {
                            if (isweiyuanchuang == "1")
                            {
                                msg2 = "<font color=blue>伪原创前正文:</font>" + HttpUtility.HtmlEncode(ysth) + ",?<br><font color=blue>伪原创后正文:</font>" + HttpUtility.HtmlEncode(chk_result);
                            }
                            else
                            { 
                                msg2 = HttpUtility.HtmlEncode(chk_result);
                            }
                        }
                        needsave[m] = new string[6];
                        needsave[m][0] = caiji_ziduans.Rows[m]["ziduan_id"].ToString();
                        needsave[m][1] = caiji_ziduans.Rows[m]["db_zd_name"].ToString();
                        // ext_field values go to the model's own table; all others go to the
                        // _c_cont table.
                        if (caiji_ziduans.Rows[m]["sys_ziduan_reged_name"].ToString() == "ext_field")
                        {
                            needsave[m][2] = exttbname;
                            tbLName = exttbname;
                        }
                        else
                        {
                            needsave[m][2] = WELVOZAConfig.dataTb_before + "_c_cont";
                            tbLName = WELVOZAConfig.dataTb_before + "_c_cont";
                        }
                        needsave[m][3] = chk_result;
                        needsave[m][4] = caiji_ziduans.Rows[m]["is_caiji_cant_null"].ToString();
                        needsave[m][5] = caiji_ziduans.Rows[m]["ziduan_name"].ToString();
                        // msg1 is only shown when a required field is empty, but it lists every
                        // empty field.
                        if (chk_result.Trim() == "")
                        {
                            msg1 = msg1 + "在获取字段[" + caiji_ziduans.Rows[m]["ziduan_name"].ToString() + "]时出错(为空)<br>";
                        }

                        // Only an empty required field blocks saving. Empty optional fields are
                        // saved as empty values.
                        if (caiji_ziduans.Rows[m]["is_caiji_cant_null"].ToString() == "1" && chk_result.Trim() == "")
                        {
                            doright = 0;
                        }

                    }
                    if (doright == 1)
                    {
                        #region 保存内容
                        if (is_ts == "0")
                        {
                            // Duplicates are found by exact title among rows not in the recycle
                            // bin.
                            string sqlsel = "select n_title from " + WELVOZAConfig.dataTb_before + "_c_cont where n_title='" + sfname.Replace("'", "''") + "' and n_isRecyle=0";
                            System.Data.Common.DbDataReader selDr = bk.MakeReader(sqlsel);
                            if (selDr.Read())
                            {
                                selDr.Close();
                                //如果存在同名标题
                                caijis.update_caiji_last_time(Id);
                                if (is_in_httpcontent == 1)
                                {
                                    System.Web.HttpContext.Current.Response.Write("<br><font color='green'>内容已经存在：" + HttpUtility.HtmlEncode(sfname) + "</font>");
                                    System.Web.HttpContext.Current.Response.Flush();
                                }     
                            }
                            else {
                                selDr.Close();
                                //如果不存在同名
                                string contid = caijis.caiji_add_cont(exttbname, my_model_id);
                                for (int m = 0; m < needsave.Length; m++)
                                {
                                    string Results = needsave[m][3];
                                    if (needsave[m][1] == "n_cont")
                                    {
                                        if (is_ts == "1")
                                        {
                                            isdownpic = "0";
                                        }
                                        //处理远程下载图片
                                        ArrayList tmpal = bk.ReplaceSaveRemoteFile(Results, PageRs, isdownpic);
                                        Results = (string)tmpal[0];
                                        try
                                        {
                                            string[] tempar =((string)tmpal[1]).Replace("|||", "~").Split('~');
                                            if (tempar.Length >= 1)
                                            {
                                                nsmallpic = tempar[0];
                                            }
                                        }
                                        catch { nsmallpic = ""; }
                                        //处理远程下载图片
                                    }
                                    // A failed write for one field is ignored, so the remaining
                                    // fields are still written.
                                    try
                                    {
                                        caijis.caiji_update_ziduan_value(needsave[m][2], needsave[m][1], Results, contid);
                                    }
                                    catch
                                    {
                                    }
                                }
                                // These fixed columns are written after the field values, so they
                                // replace any field mapped to the same column.
                                caijis.caiji_update_ziduan_value(WELVOZAConfig.dataTb_before + "_c_cont", "n_classid_list", cid, contid);
                                caijis.caiji_update_ziduan_value(WELVOZAConfig.dataTb_before + "_c_cont", "n_cont_state", shenheop, contid);
                                caijis.caiji_update_ziduan_value(WELVOZAConfig.dataTb_before + "_c_cont", "n_user", "admin", contid);
                                caijis.caiji_update_ziduan_value(WELVOZAConfig.dataTb_before + "_c_cont", "n_tougao_state", "1", contid);
                                caijis.caiji_update_ziduan_value(WELVOZAConfig.dataTb_before + "_c_cont", "n_writetime", System.DateTime.Now.ToString(), contid);
                                caijis.caiji_update_ziduan_value(WELVOZAConfig.dataTb_before + "_c_cont", "n_is_htmled_update", "0", contid);

                                // The first user group with quanxian_hao 0 becomes the viewing
                                // group; it is empty when there is none.
                                string gpsql = "Select * From " + WELVOZAConfig.dataTb_before + "_Usergroup where quanxian_hao=0";
                                System.Data.DataTable gpTable = WELVOZA.lib.dalFactoryDb.DbHelper.ExecuteTable(System.Data.CommandType.Text, gpsql, null);
                                string first_group = "";
                                if (gpTable.Rows.Count > 0)
                                {
                                    first_group = gpTable.Rows[0]["usergpid"].ToString();
                                }
                                caijis.caiji_update_ziduan_value(WELVOZAConfig.dataTb_before + "_c_cont", "n_liulan_usergroup", first_group, contid);
                                caijis.caiji_update_ziduan_value(WELVOZAConfig.dataTb_before + "_c_cont", "n_liulan_jifen", "0", contid);
                                caijis.caiji_update_ziduan_value(WELVOZAConfig.dataTb_before + "_c_cont", "n_liulan_kou_jifen", "0", contid);
                                caijis.caiji_update_ziduan_value(WELVOZAConfig.dataTb_before + "_c_cont", "n_smallpic", nsmallpic, contid);
                                //加入生成静态
                                c_Model scobj = new c_Model();
                                // A non-numeric setting throws here. The outer catch then reports
                                // it after the record has already been created.
                                int ismakehtmlafter = int.Parse(scobj.get_setting_value("{JW_syssets_ismakehtmlafter}"));
                                if (is_in_httpcontent == 1)
                                {
                                    System.Web.HttpContext.Current.Response.Write("<br>");
                                }
                                // A static page is built only when the setting is 1 and new
                                // records are auto-approved. Build errors are stored in the "msg"
                                // parameter.
                                if (ismakehtmlafter == 1 && shenheop == "1")
                                {
                                    //生成静态
                                    try
                                    {
                                        Ghtml_maker gma = new Ghtml_maker();
                                        gma.make_view_do("none", "0", contid, "0");
                                        if (is_in_httpcontent == 1)
                                        {
                                            System.Web.HttpContext.Current.Response.Write(" 生成对应的内容页html.... ");
                                        }
                                    }
                                    catch(Exception err) {

                                        caijis.update_caiji_sets_param("msg", err.Message + err.StackTrace);
                                    }
                                }
                                //加入生成静态

                                caijis.update_caiji_last_time(Id);
                                if (is_in_httpcontent == 1)
                                {
                                    System.Web.HttpContext.Current.Response.Write("" + HttpUtility.HtmlEncode(PageRs) + "");
                                    System.Web.HttpContext.Current.Response.Write("<font color='blue'>添加成功</font>");
                                    if (nsmallpic != "")
                                    {
                                        System.Web.HttpContext.Current.Response.Write(" 采集到缩略图片:" + HttpUtility.HtmlEncode(nsmallpic) );
                                    }
                                    System.Web.HttpContext.Current.Response.Flush();
                                }

                            }
                           
                        }
                        #endregion 保存内容
                        else
                        {
                            #region 采集预览
                            //判断是启动了采集入库任务
                            if (is_in_httpcontent == 1)
                            {
                                // The preview shows the title and content messages built above.
                                System.Web.HttpContext.Current.Response.Write("<font color=blue>标题:</font><br>" + msg + "<br><font color=blue>正文:</font><br>" + msg2 + "<br><br><font color='blue'>测试成功,此采集项目正常</font>&nbsp;<a href=Gcaijilist.aspx>返回</a>");
                                System.Web.HttpContext.Current.Response.Flush();
                            }
                            // This return leaves PageListNum as it is. do_caiji then moves on to
                            // the next list page and calls getpage again.
                            return;
                            #endregion 采集预览
                        }



                    }
                    else {
                        
                        // A page missing a required field gets no record. The loop continues with
                        // the next link.
                        if (is_in_httpcontent == 1) {
                            System.Web.HttpContext.Current.Response.Write("<font color='red'><br>项目:" + caijis.get_caijixm_name(Id) + " 部分内容[" + HttpUtility.HtmlEncode(PageRs) + "]获取失败:<br>" + msg1 + "</font>");
                            System.Web.HttpContext.Current.Response.Flush();
                        }

                    }
                }
                catch (Exception e)
                {
                    // A fetch or save error on one page is reported, and the loop continues with
                    // the next link.
                    if (is_in_httpcontent == 1)
                    {
                        System.Web.HttpContext.Current.Response.Write("错误:" + HttpUtility.HtmlEncode(e.ToString()));
                    }

                }

            }
            // Reached only when PageListNum is already negative on entry, since the normal exits
            // inside the loop return.
            if (is_continue_mode == 1)
            {
                caijis.update_caiji_sets_param("now_PageListNum", "-2");
            }
        }
        #region Web Form Designer generated code
        /// <summary>
        /// Hooks Page_Load to the Load event, then lets the base page finish its initialisation.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP+ Windows Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
