/*
 * Turns one template label into HTML for a content-management site. A caller builds a LabelMass
 * either from an ordinary loop label or from a free label (two bracketed bodies plus two SQL
 * statements). It runs ParseContent to split the bracketed header into a loop count, a label type
 * and name=value parameters, then calls Parse, which hands off to Analyse_List for content lists
 * or to Analyse_freeList for free-SQL lists. Both list builders query the database, render each
 * row by substituting placeholders in the loop body (Analyse_ReadNews, Analyse_ReadNews_free),
 * wrap the rows in a table, spans or bare text, and append pager links when JW:UsePage is set.
 * Free labels of type "2" nest a second-level query per outer row through Analyse_freeList_di2cen,
 * and that query's SQL can reference columns of the outer row. URL helpers look up class, special,
 * site and content records to build dynamic .aspx or static .html links, in which the token
 * _rep_page_ stands for a page number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Data;
using WELVOZA.lib.dalFactoryData;
using WELVOZA.lib.dalFactoryDb;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using WELVOZA.lib.model;
using WELVOZA.lib.comm;
using Net.LikeShow.ContentAnalyze;

namespace WELVOZA.lib.Process_Templet
{
  /// <summary>
  /// Instance state is filled in two steps. A constructor stores the raw label text and the current
  /// class, special and content IDs, then ParseContent fills Param_Loop, Param_LabelType and the
  /// parameter arrays. Parse reads that state, so ParseContent has to run first. Callers that page
  /// or generate static files set pageindex and ishtmlmake before Parse and read pagecount after
  /// it.
  /// </summary>
  public class LabelMass : DbBase
  {
    /// <summary>
    /// CRLF used as the whole list head and tail in span mode (isDiv "true").
    /// </summary>
    public const string newLine = "\r\n";
    /// <summary>
    /// 循环数
    /// </summary>
    protected int Param_Loop = 0;
    /// <summary>
    /// Row limit for the second-level loop of a free label. ParsePrimary2 resets it to 1, and a
    /// JW:Number in the second header overrides it.
    /// </summary>
    public int Param_Loop2 = 0;
    /// <summary>
    /// 当前栏目ID(Channel)
    /// </summary>
    protected string Param_CurrentClassID = null;
    /// <summary>
    /// 当前专题ID[Channel]
    /// </summary>
    protected string Param_CurrentSpecialID = null;
    /// <summary>
    /// 当前信息ID[Channel]
    /// </summary>
    protected string Param_CurrentNewsID = null;

    /// <summary>
    /// 当前栏目ID(数据表中的ID)
    /// </summary>
    protected int Param_CurrentCHClassID = 0;
    /// <summary>
    /// 当前专题ID(数据表中的ID)
    /// </summary>
    protected int Param_CurrentCHSpecialID = 0;
    /// <summary>
    /// 当前信息ID(数据表中的ID)
    /// </summary>
    protected int Param_CurrentCHNewsID = 0;

    /// <summary>
    /// 当前网站ID
    /// </summary>
    protected string Param_SiteID = "0";
    
    /// <summary>
    /// 调用方式
    /// </summary>
    protected EnumLabelType Param_LabelType;

    /// <summary>
    /// 当前模板类型
    /// </summary>
    protected TempType _TemplateType;

    /// <summary>
    /// 通道ID
    /// </summary>
    protected string Param_ChID = "";

    /// <summary>
    /// 标签格式是否合法
    /// </summary>
    protected bool FormatValid = true;

    /// <summary>
    /// 标签格式无效时的信息
    /// </summary>
    protected string InvalidInfo = string.Empty;

    /// <summary>
    /// 存储开始标签及其之前的内容部分
    /// </summary>
    protected string Mass_Primary = string.Empty;

    /// <summary>
    /// 存储内部包含的循环体内容
    /// </summary>
    protected string Mass_Inserted = string.Empty;


    /// <summary>
    /// 存储自由标签第一个JC语句块
    /// </summary>
    protected string Mass_Primary2 = string.Empty;

    /// <summary>
    /// 存储自由标签第二个JC语句块
    /// </summary>
    protected string Mass_Inserted2 = string.Empty;

    /// <summary>
    /// Name of the label, read here only to build error messages, with its braces removed.
    /// </summary>
    public string Mass_Labelname = string.Empty;
    /// <summary>
    /// 存储需解析的标签文本
    /// </summary>
    protected string Mass_Content = string.Empty;

    /// <summary>
    /// 存储需解析的第二部分标签文本
    /// </summary>
    protected string Mass_Content2 = string.Empty;

    /// <summary>
    /// 存储sql语句.
    /// </summary>
    protected string Mass_sql = string.Empty;

    /// <summary>
    /// 存储sql语句.
    /// </summary>
    protected string Mass_sql2 = string.Empty;

    /// <summary>
    /// 代表是什么自由标签类型
    /// </summary>
    protected string Mass_type = string.Empty;

    
    /// <summary>
    /// 存储各个参数
    /// </summary>
    protected LabelParameter[] _LblParams = null;

    /// <summary>
    /// Parameters of the second header of a free label, filled by ParsePrimary2 and read through
    /// GetParamValue2.
    /// </summary>
    protected LabelParameter[] _LblParams2 = null;
    /// <summary>
    /// 0 means the label is rendered for a live request: the page number comes from the "page"
    /// query-string value and pager links use page=N. Any other value means static generation: the
    /// page number comes from pageindex and links use the _rep_page_ file-name form.
    /// </summary>
    public int ishtmlmake = 0;
    /// <summary>
    /// 1 when the free-label constructor was used; ParseContent then also parses the second body.
    /// </summary>
    public int is_freelabel = 0;
    /// <summary>
    /// Requested page for static generation; ignored when ishtmlmake is 0.
    /// </summary>
    public int pageindex;
    /// <summary>
    /// Receives the page count through Parse's out argument: the computed count when paging, 1
    /// without paging, and 0 when a paged free query fails or finds nothing.
    /// </summary>
    public int pagecount;
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="masscontent">完整的标签</param>
    public LabelMass(string masscontent,
      string currentclassid, string currentspecialid, string currentnewsid, 
      string ChID,
      int currentchclassid, int currentchspecialid, int currentchnewsid)
    {
        // Ordinary label: the whole text, header and body, goes into Mass_Content and no SQL is
        // stored, so ParseContent parses only this first part.
        is_freelabel = 0;
      Mass_Content = masscontent;
      Param_ChID = ChID;
      //必须通过指定明确的ID才可使用相应的JW:Current标签
      if (currentclassid == string.Empty || currentclassid == null) Param_CurrentClassID = null;
      else Param_CurrentClassID = currentclassid;
      // Empty IDs become null, as for the class ID above. Null later makes SqlSafe return null,
      // and the string.Replace calls in rep_sql then drop {#ztid} or {#viewid} from the SQL.
      if (currentspecialid == string.Empty || currentspecialid == null) Param_CurrentSpecialID = null;
      else Param_CurrentSpecialID = currentspecialid;
      if (currentnewsid == string.Empty || currentnewsid == null) Param_CurrentNewsID = null;
      else Param_CurrentNewsID = currentnewsid;

      Param_CurrentCHClassID = currentchclassid;
      Param_CurrentCHSpecialID = currentchspecialid;
      Param_CurrentCHNewsID = currentchnewsid;
    }

    /// <summary>
    /// Free-label constructor. label_cont1 and label_cont2 are the first- and second-level bodies
    /// and sql1 and sql2 are their queries. freetype goes into Mass_type, where "2" makes each
    /// first-level row render a nested second-level list in place of {#innerText}.
    /// </summary>
    public LabelMass(string masscontent,
      string currentclassid, string currentspecialid, string currentnewsid,
      string ChID,
      int currentchclassid, int currentchspecialid, int currentchnewsid,
      string label_cont1, string label_cont2,
      string sql1, string sql2,string freetype)
    {
          is_freelabel = 1;
          Mass_Content = label_cont1;
          Mass_Content2 = label_cont2;

          // sql1 is run by Analyse_freeList, and sql2 runs once per outer row in
          // Analyse_freeList_di2cen. Both keep their placeholders until rep_sql and
          // rep_sql_preloop run.
          Mass_sql = sql1;
          Mass_sql2 = sql2;
          Mass_type = freetype;
        Param_ChID = ChID;
      if (currentclassid == string.Empty || currentclassid == null) Param_CurrentClassID = null;
      else Param_CurrentClassID = currentclassid;
      if (currentspecialid == string.Empty || currentspecialid == null) Param_CurrentSpecialID = null;
      else Param_CurrentSpecialID = currentspecialid;
      if (currentnewsid == string.Empty || currentnewsid == null) Param_CurrentNewsID = null;
      else Param_CurrentNewsID = currentnewsid;

      Param_CurrentCHClassID = currentchclassid;
      Param_CurrentCHSpecialID = currentchspecialid;
      Param_CurrentCHNewsID = currentchnewsid;
    }



    /// <summary>
    /// 解析标签. 
    /// </summary>
    public void ParseContent()
    {

      // Splits "[header]body[closing]" by position: the header is the text between the first '['
      // and the first ']', and the body runs from that ']' to the last '['. For
      // "[JW:Loop,JW:Number=5]<li>{#Title}</li>[x]" this gives header "JW:Loop,JW:Number=5" and
      // body "<li>{#Title}</li>". The body may hold brackets of its own as long as the last '['
      // belongs to the closing tag.
      int index = Mass_Content.IndexOf(']');
      int lastindex = Mass_Content.LastIndexOf('[');
      int findex = Mass_Content.IndexOf("[");
      // Both positions must be above 1. Text without brackets, or with its first ']' or last '['
      // at index 0 or 1, leaves Mass_Primary and Mass_Inserted empty; ParsePrimary then finds no
      // comma and keeps its defaults.
      if (Mass_Content.Length > 0 && index > 1 && lastindex > 1)
      {
        Mass_Primary = Mass_Content.Substring(findex + 1, index - findex - 1);
        int length = lastindex - index - 1;
        // length is zero or negative when nothing sits between the header and the closing '[', or
        // when the last '[' comes before the first ']'. The body then stays empty.
        if (length > 0) Mass_Inserted = Mass_Content.Substring(index + 1, length);
      }
      // The first header is parsed before the second, so for a free label ParsePrimary2 runs last
      // and its settings of Param_SiteID and Param_LabelType are the ones kept.
      ParsePrimary();

          #region 第2部分
          // Same split applied to the second body. Mass_Content2 is empty for ordinary labels, and
          // this block runs only for free labels.
          if (is_freelabel == 1)
          {
        int index2 = Mass_Content2.IndexOf(']');
        int lastindex2 = Mass_Content2.LastIndexOf('[');
        int findex2 = Mass_Content2.IndexOf("[");
        if (Mass_Content2.Length > 0 && index2 > 1 && lastindex2 > 1)
        {
          Mass_Primary2 = Mass_Content2.Substring(findex2 + 1, index2 - findex2 - 1);
          int length = lastindex2 - index2 - 1;
          if (length > 0) Mass_Inserted2 = Mass_Content2.Substring(index2 + 1, length);
        }

        // ParsePrimary2 sets the label type to freelabel_listt unconditionally. Any JW:LabelType
        // in the first header of a free label is therefore replaced, and Parse takes the free-list
        // path.
        ParsePrimary2();
          }
          #endregion
    }
    /// <summary>
    /// 解析开始标签
    /// </summary>
    private void ParsePrimary()
    {
      // The default loop count of 1 holds when the header has no comma or no usable JW:Number.
      Param_Loop = 1;

      // A header without a comma after its first character, such as "JW:Loop" alone, is not parsed
      // at all: there is no validity check, no parameter is read, and _LblParams stays null.
      if (Mass_Primary.IndexOf(",") > 0)
      {
        //将参数列表分割为数组
        string[] LPString = Mass_Primary.Split(',');

        // JW:Loop and JW:unLoop are treated alike. Any other first token marks the label invalid,
        // which stops the loop below before any parameter is read.
        if (LPString[0].Equals("JW:Loop")) Param_Loop = 1;
        else if (LPString[0].Equals("JW:unLoop")) Param_Loop = 1;
        else { FormatValid = false; InvalidInfo = "标签内容不是以[JW:unLoop或[JW:Loop开始"; }

        int size = LPString.Length;
        IList<LabelParameter> list = new List<LabelParameter>();
        list.Clear();
        //循环分析剩余的各参数 与JW:Loop或JW:unLoop之外的参数必须位于数组的第二个位置开始
        for (int i = 1; i < size; i++)
        {
          if (!FormatValid) break;

          string tString = LPString[i];
          int tStringNix = tString.IndexOf('=');
          // Splitting is on every comma, so each piece is one name=value pair and a value cannot
          // contain a comma. A piece without '=', such as the tail of a split value, is skipped.
          if (tStringNix < 0) continue;
          LabelParameter tLP;
          // Name and value are split at the first '=', so a value may contain further '=' signs;
          // both parts are trimmed.
          tLP.LPName = tString.Substring(0, tStringNix).Trim();
          tLP.LPValue = tString.Substring(tStringNix + 1).Trim();
          switch (tLP.LPName)
          {
            //解析循环次数
            case "JW:Number":
              // JW:Number applies only while the loop count is still 1, so the first value other
              // than 1 wins. "JW:Number=5,JW:Number=8" keeps 5, while "JW:Number=1,JW:Number=8"
              // ends with 8.
              if (!Param_Loop.Equals(1)) break;
              try
              {
                Param_Loop = int.Parse(tLP.LPValue);
              }
              catch
              {
                // A failed number leaves Param_Loop at 1 and clears FormatValid. The loop then
                // breaks at the next pair, and _LblParams is not filled.
                FormatValid = false;
                InvalidInfo = "JW:Number的值不是有效的数字";
              }
              break;
            //解析网站ID
            case "JW:SiteID":
              // The site selector is kept apart from the parameter list. Analyse_List reads it as
              // "0" (current channel), "1" (root site), "all" or an explicit site ID.
              Param_SiteID = tLP.LPValue;
              break;
            case "JW:LabelType":
              try
              {
                // Enum.Parse here is case-sensitive and also accepts numeric strings. "List",
                // "freelabel_listt" and "0" succeed, while "list" marks the label invalid.
                Param_LabelType = (EnumLabelType)Enum.Parse(typeof(EnumLabelType), tLP.LPValue);
              }
              catch
              {
                FormatValid = false;
                InvalidInfo = "JW:LabelType指定的类型不存在";
              }
              break;
            // JW:Root is recognised and discarded, so it never reaches the parameter list.
            case "JW:Root":
              break;
            default:
              // Every other pair goes through AddParameter, which keeps the first occurrence of a
              // name.
              AddParameter(tLP, ref list);
              break;
          }
        }
        int count = list.Count;
        // Parameters are published only when the whole header was valid. An invalid header leaves
        // _LblParams null, so every GetParamValue call returns null and the list builders fall
        // back to their defaults.
        if (FormatValid && count > 0)
        {
          _LblParams = new LabelParameter[count];
          list.CopyTo(_LblParams, 0);
        }
      }

    }
    /// <summary>
    /// 解析开始标签
    /// </summary>
    private void ParsePrimary2()
    {
      // This runs only for free labels; forcing this type makes Parse call Analyse_freeList
      // whatever the first header said.
      Param_LabelType = EnumLabelType.freelabel_listt;

        // The second header is parsed like the first but has its own loop count and parameter
        // array. It shares FormatValid and InvalidInfo with the first, so an error in either marks
        // the whole label invalid, and an earlier error stops this loop at its first pair.
        Param_Loop2 = 1;

      if (Mass_Primary2.IndexOf(",") > 0)
      {
        //将参数列表分割为数组
        string[] LPString = Mass_Primary2.Split(',');

        if (LPString[0].Equals("JW:Loop")) Param_Loop2 = 1;
        else if (LPString[0].Equals("JW:unLoop")) Param_Loop2 = 1;
        else { FormatValid = false; InvalidInfo = "标签内容不是以[JW:unLoop或[JW:Loop开始"; }

        int size = LPString.Length;
        IList<LabelParameter> list = new List<LabelParameter>();
        list.Clear();
        //循环分析剩余的各参数 与JW:Loop或JW:unLoop之外的参数必须位于数组的第二个位置开始
        for (int i = 1; i < size; i++)
        {
          if (!FormatValid) break;

          string tString = LPString[i];
          int tStringNix = tString.IndexOf('=');
          if (tStringNix < 0) continue;
          LabelParameter tLP;
          tLP.LPName = tString.Substring(0, tStringNix).Trim();
          tLP.LPValue = tString.Substring(tStringNix + 1).Trim();
          switch (tLP.LPName)
          {
            //解析循环次数
            case "JW:Number":
              if (!Param_Loop2.Equals(1)) break;
              try
              {
                Param_Loop2 = int.Parse(tLP.LPValue);
              }
              catch
              {
                FormatValid = false;
                InvalidInfo = "JW:Number的值不是有效的数字";
              }
              break;
            //解析网站ID
            case "JW:SiteID":
              // Writes the same Param_SiteID as the first header, so a JW:SiteID here replaces the
              // first header's value.
              Param_SiteID = tLP.LPValue;
              break;
            case "JW:Root":
              break;
            // There is no JW:LabelType case in this header, so that name is stored as an ordinary
            // parameter like any other.
            default:
              AddParameter(tLP, ref list);
              break;
          }
        }
        int count = list.Count;
        if (FormatValid && count > 0)
        {
          _LblParams2 = new LabelParameter[count];
          list.CopyTo(_LblParams2, 0);
        }
      }

    }
    /// <summary>
    /// 获得标签解析后结果
    /// </summary>
    /// <returns></returns>
    public string Parse()
    {
      // Uses the label type set by ParseContent; with no JW:LabelType the enum default, List,
      // applies. Any other type returns an empty string and leaves pagecount unchanged.
      switch (Param_LabelType)
      {
        case EnumLabelType.List:
          // Tags and isConstr are passed as null, so the tag search and submission filters of
          // Analyse_List are off on this path.
          return Analyse_List(null,null,pageindex,out pagecount,ishtmlmake);
        case EnumLabelType.freelabel_listt:
          return Analyse_freeList(pageindex, out pagecount, ishtmlmake);
        default:
          return string.Empty;
      }
    }
    /// <summary>
    /// 获得标签解析后结果
    /// </summary>
    /// <returns></returns>
    public string Parse(int ChID)
    {
      //模板类型判断
      if (!FormatValid) return Mass_Content;
    
      // An invalid header yields the label text unchanged (checked above); any valid header yields
      // an empty string.
      return string.Empty;
    }

    /// <summary>
    /// Linear scan with a case-sensitive, exact name match; a repeated name is dropped, so the
    /// first value stays. GetParamValue compares case-insensitively, so "JW:Cols" and "jw:cols" are
    /// both stored and a lookup returns whichever came first.
    /// </summary>
    private void AddParameter(LabelParameter lp, ref IList<LabelParameter> list)
    {
      bool isNew = true;
      foreach (LabelParameter o in list)
      {
        if (o.LPName.Equals(lp.LPName)) { isNew = false; break; }
      }
      if (isNew) { list.Add(lp); }
    }

    /// <summary>
    /// 当格式不合法时返回信息
    /// </summary>
    public string Content
    {
      get { return this.Mass_Content; }
    }

    #region
    /// <summary>
    /// 获得标签参数值
    /// </summary>
    private string GetParamValue(string ParamName)
    {
      // Case-insensitive lookup that returns the first match. A missing array, a missing name and
      // an empty value all come back as null, so callers test only for null.
      string ReturnString = string.Empty;
      if (_LblParams == null) return null;
      int size = _LblParams.Length;
      for (int i = 0; i < size; i++)
      {
        LabelParameter lp = _LblParams[i];
        if (lp.LPName.ToLower().Equals(ParamName.ToLower()))
        {
          ReturnString = lp.LPValue;
          break;
        }
      }
      return ReturnString.Equals(string.Empty) ? null : ReturnString;
    }

    /// <summary>
    /// 获得标签参数值
    /// </summary>
    private string GetParamValue2(string ParamName)
    {
      // Same lookup over the second header's parameters.
      string ReturnString = string.Empty;
      if (_LblParams2 == null) return null;
      int size = _LblParams2.Length;
      for (int i = 0; i < size; i++)
      {
        LabelParameter lp = _LblParams2[i];
          if (lp.LPName.ToLower().Equals(ParamName.ToLower()))
        {
          ReturnString = lp.LPValue;
          break;
        }
      }
      return ReturnString.Equals(string.Empty) ? null : ReturnString;
    }
    #endregion

    #region 返回信息

    /// <summary>
    /// 当格式不合法时返回信息
    /// </summary>
    public string FormatInvalidMsg
    {
      get { return this.InvalidInfo; }
    }

    /// <summary>
    /// 当前模板类型
    /// </summary>
    public TempType TemplateType
    {
      // Set by the caller before Parse. Analyse_List may overwrite it from JW:tmp_cst_type, and
      // both the class/special filters and the pager base URL read it.
      get { return this._TemplateType; }
      set { this._TemplateType = value; }
    }
     
    #endregion

    /// <summary>
    /// 调用方式
    /// </summary>
    protected enum EnumLabelType
    {
      /// <summary>
      /// 列表
      /// </summary>
      List,
      /// <summary>
      /// 自由列表标签
      /// </summary>
      freelabel_listt,
      /// <summary>
      /// 组会员
      /// </summary>
      GroupMember,
      /// <summary>
      /// 投稿
      /// </summary>
      ConstrNews,
      /// <summary>
      /// 最新会员
      /// </summary>
      NewUser,
      /// <summary>
      /// 积分排行
      /// </summary>
      TopUser,
      /// <summary>
      /// 在线会员
      /// </summary>
      UserLogin,
      /// <summary>
      /// 自定义调用JS
      /// </summary>
      OtherJS,
      /// <summary>
      /// 统计JS
      /// </summary>
      statJS,
      /// <summary>
      /// 调查JS
      /// </summary>
      surveyJS,
      /// <summary>
      /// 广告JS
      /// </summary>
      adJS,
      /// <summary>
      /// 系统JS
      /// </summary>
      sysJS,
      /// <summary>
      /// 自由标签JS
      /// </summary>
      freeJS,
      /// <summary>
      /// 评论
      /// </summary>
      LastComm,
      /// <summary>
      /// 最新或总排行
      /// </summary>
      TopNews,
      /// <summary>
      /// RSS调用
      /// </summary>
      RSS,
      /// <summary>
      /// 专题导航
      /// </summary>
      SpeicalNaviRead,
      /// <summary>
      /// 专题管理
      /// </summary>
      SpecialNavi,
      /// <summary>
      /// 栏目导航
      /// </summary>
      ClassNaviRead,
      /// <summary>
      /// 栏目导航
      /// </summary>
      ClassNavi,
      /// <summary>
      /// 站点图
      /// </summary>
      SiteNavi,
      /// <summary>
      /// metakey
      /// </summary>
      Metakey,
      /// <summary>
      /// 描叙
      /// </summary>
      MetaDesc,
      /// <summary>
      /// 友情链接
      /// </summary>
      Frindlink,
      /// <summary>
      /// 浏览历史
      /// </summary>
      History,
      ///<summary>
      ///相关信息
      ///</summary>
      CorrNews,
      /// <summary>
      /// 站点地图标签
      /// </summary>
      Sitemap,
      /// <summary>
      /// 普通筛选
      /// </summary>
      NorFilt,
      /// <summary>
      /// 统计筛选
      /// </summary>
      FlashFilt,
       /// <summary>
      /// 统计
      /// </summary>
      Stat,
      /// <summary>
      /// 搜索
      /// </summary>
      Search,
      /// <summary>
      /// 当前位置
      /// </summary>
      Position,
      /// <summary>
      /// 页面标题
      /// </summary>
      PageTitle,
      /// <summary>
      /// 不合法的标签
      /// </summary>
      unRule,
      /// <summary>
      /// 读取文章内容
      /// </summary>
      ReadNews,
      /// <summary>
      /// 栏目文章列表
      /// </summary>
      ClassList,
      /// <summary>
      /// 当日图片
      /// </summary>
      TodayPic,
      /// <summary>
      /// 当日文字
      /// </summary>
      TodayWord,
      /// <summary>
      /// 浏览历史
      /// </summary>
      HistoryIndex,
      /// <summary>
      /// 热门标签
      /// </summary>
      HotTag,
      /// <summary>
      /// 版权信息
      /// </summary>
      CopyRight,
      /// <summary>
      /// ChannelList
      /// </summary>
      ChannelList,
      /// <summary>
      /// ChannelClassList
      /// </summary>
      ChannelClassList,
      /// <summary>
      /// ChannelContent
      /// </summary>
      ChannelContent,
      /// <summary>
      /// ChannelSearch
      /// </summary>
      ChannelSearch,
      /// <summary>
      /// ChannelRSS
      /// </summary>
      ChannelRSS,
      /// <summary>
      /// ChannelFlash
      /// </summary>
      ChannelFlash,
      /// <summary>
      /// ReadClass
      /// </summary>
      ReadClass,
      /// <summary>
      /// 总排行
      /// </summary>
      TopNews1
    }


    #region 标签替换;
    #region 系统标签替换
    /// <summary>
    /// 系统标签替换
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public string rep_tsyslabel(string str)
    {
      //转换[导航内容]标签

      str = str.Replace("{JW_SYS_NAV}", Analyse_get_site_nav(Param_ChID));
      // This runs before the includes below, so request placeholders inside included sub-templates
      // stay as they are. The navigation HTML above is built on every call, even when {JW_SYS_NAV}
      // is absent.
      str = rep_url_cans(str);
      try
      {
        // When the session has timed out, or either call throws, the placeholder becomes "-1".
        if (!WELVOZA.lib.comm.Current.IsTimeout())
        {
          str = str.Replace("{JW_SYS_userlogin}", WELVOZA.lib.comm.Current.UserName);
        }
        else
        {
          str = str.Replace("{JW_SYS_userlogin}", "-1");
        }
      }
      catch
      {
        str = str.Replace("{JW_SYS_userlogin}", "-1");
      }
        // {JW_SYS_tmpdir} becomes the web-root setting followed by "Templates/".
        c_Model ec = new c_Model();
        string webdir = ec.get_setting_value("{JW_syssets_webdir}");
        str = str.Replace("{JW_SYS_tmpdir}", webdir + "Templates/");

        file_rw efile = new file_rw();
        string s4 = "eprog/static_lib/"; ;
        // The shared script file is read on every call, whether or not the template contains
        // {JW_SYS_include_eprogjs}. The relative path is passed to file_rw as is.
        string content4 = efile.read_a_file_utf8(s4 + "global_fun_include.js");
        str = str.Replace("{JW_SYS_include_eprogjs}", content4);

      //处理tmp_include
      file_rw eftmp2 = new file_rw();
      // Each {JW_SYS_tmp_include=path} is replaced by the UTF-8 text of that file. If reading
      // throws, the placeholder is replaced by an error message naming the path.
      string regex4 = @"\{JW_SYS_tmp_include=(?<dname>[^\}]+)}";
      int param_len_tmp_sysinclude = 0;
      string tmary221 = "";
      Regex elnn1tmp = new Regex(regex4,  RegexOptions.Compiled);
      // NextMatch walks the string as it stood when matching began, so text brought in by an
      // include is not scanned again. An include inside an included file therefore stays in the
      // output unexpanded.
      for (Match matchtmp2 = elnn1tmp.Match(str); matchtmp2.Success; matchtmp2 = matchtmp2.NextMatch())
      {
        string stmp2 = matchtmp2.Groups["dname"].Value;
        tmary221 = stmp2;
        string tmp3 = "";
        try
        {
          tmp3 = eftmp2.read_a_file_utf8(stmp2);
        }
        catch (Exception eflne)
        {
          tmp3 ="要包含的子模板路径("+ stmp2+")错误或者不存在,子模板路径格式如/Templates/web1/header.html,详细错误="+eflne.Message;
        }
          
        // Replace swaps every copy of this placeholder at once, so a path used twice is filled by
        // the first match. The later match for the same path reads the file again but finds
        // nothing left to replace.
        str = str.Replace("{JW_SYS_tmp_include=" + tmary221 + "}", tmp3);
      }
      return str;

    }
    #endregion

#region 获取栏目导航
    /// <summary>
    /// 获取栏目导航
    /// </summary>
    /// <param name="siteid"></param>
    /// <remarks>
    /// 添加时间:2010-1
    /// </remarks>
    /// <returns></returns>
    public string Analyse_get_site_nav(string siteid)
    {
      // Selects top-level (deepth=0), shown, non-recycled classes of the given site, ordered by
      // OrderID and then id. The site ID is embedded with its quotes doubled by SqlSafe.
      string str = "Select * From " + Pre + "_c_class where is_show_in_main_menu=1 and SiteID='" + SqlSafe(siteid) + "' and isRecyle=0 and deepth=0 order by OrderID asc ,id asc";

      DataTable dtc = DbHelper.ExecuteTable(CommandType.Text, str);
      //模拟导航
      string homeNav = "<ul class=\"nav_class_page\">";
      // Each class costs further queries through getClassURL. The _rep_page_ token in static class
      // URLs is set to 1 so links point at the first list page. Class names are inserted without
      // HTML-encoding.
      for (int i = 0; i < dtc.Rows.Count; i++)
      {
        homeNav += "<li><a href=\"" + getClassURL(dtc.Rows[i]["classid"].ToString()).Replace("_rep_page_", "1") + "\">"
            + dtc.Rows[i]["class_name"].ToString() + "</a></li>";
      }
      homeNav += "</ul>";
      return homeNav;
    }
#endregion

#region 分析生成自由列表(Free_List)
/// <summary>
    /// 分析生成自由列表(Free_List)。给顶层使用
    /// </summary>
    /// <remarks>
    /// 添加时间:2010-1
    /// 修改记录
    /// </remarks>
    /// <returns></returns>
    public string Analyse_freeList(int pageindexa,out int pagecounta,int ishtmlmake)
    {
      string ReturnString = Mass_Inserted;

      // Sets shared static settings before WELVOZAConfig.isaccess_or_mssql is read below. Being
      // statics, these values apply process-wide.
      WELVOZA.lib.model.sys_vars.dir_set = "/";
      WELVOZA.lib.model.WELVOZAConfig.WELVOZAConfig_init();
      // Stays 0 only when the paged query fails or the result is empty. Without paging it is set
      // to 1 below.
      pagecounta = 0;

      //是否带有分页
      string desped = GetParamValue("JW:UsePage");
      //横向输出列数
      int intCols;
      // A missing or non-numeric JW:Cols gives one column, and values below 1 are raised to 1, so
      // the 100 / intCols width below never divides by zero.
      if (!int.TryParse(GetParamValue("JW:Cols"), out intCols)) intCols = 1;
      if (intCols < 1) intCols = 1;
      
      //列表区域是否带DIV
      string isDiv = GetParamValue("JW:isDiv");
      //隔行样式
      string ColbgCSS = GetParamValue("JW:ColbgCSS");
      //列表前加序号
      string ShowNavi = GetParamValue("JW:ShowNavi");
      //序号样式
      string NaviCSS = GetParamValue("JW:NaviCSS");
      string NaviPic = GetParamValue("JW:NaviPic");
      //标识[最新][推荐][固顶]的位置
      string ClassStyle = GetParamValue("JW:ClassStyle");
      //更多
      string More = GetParamValue("JW:More");

       //获得数据
      DataTable dataRows = null;
      DataTable dataRows2 = null;

      int recordcount = 0;
      int pagecount2 = 0;
      int int_page_num = 1;
      // Live requests read the page from the query string, where a missing, empty or non-numeric
      // value means page 1. Static generation takes the page passed in.
      if (ishtmlmake == 0)
      {
          if (HttpContext.Current.Request.QueryString["page"] == null || HttpContext.Current.Request.QueryString["page"] == "")
          {
              int_page_num = 1;
          }
          else
          {
              if (!int.TryParse(HttpContext.Current.Request.QueryString["page"], out int_page_num)) int_page_num = 1;
          }
      }
      else
      {

          int_page_num = pageindexa;
      }


      //读取页面参数
      List<DbParameter> sqlpars = new List<DbParameter>();
      // Placeholders are substituted into the SQL, and the collected parameters land in sqlpars,
      // which both query paths below attach. Writing the result back to Mass_sql means a second
      // call on this instance starts from the already-substituted text.
      Mass_sql = rep_sql(Mass_sql, sqlpars);
      // Paging is on only when JW:UsePage is "true", in any letter case.
      if (desped != null && desped.ToLower() == "true")
      {
          // The connection is cast to OLE DB when isaccess_or_mssql is "0" and to SqlClient
          // otherwise. The connection's actual type must match that setting for the cast to
          // succeed.
          retDB ernn = welvozaDB.getconn();
          DbConnection edn = ernn.dbconn;

          DbDataAdapter dataadapter1;
          if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "0")
          {
              dataadapter1 = new OleDbDataAdapter(Mass_sql, (OleDbConnection)edn);
          }
          else
          {
              dataadapter1 = new SqlDataAdapter(Mass_sql, (SqlConnection)edn);
          }
          dataadapter1.SelectCommand.Parameters.AddRange(sqlpars.ToArray());
          DataSet ds = new DataSet();
          try
          {
              // The first fill takes only the requested page: it skips (page-1)*Param_Loop rows
              // and keeps Param_Loop rows in "dtt". For example, page 3 with JW:Number=10 keeps
              // rows 21–30. The second fill loads the whole result into "dttall" to count it, so
              // the query runs twice on each paged render.
              dataadapter1.Fill(ds, (int_page_num - 1) * Param_Loop, Param_Loop, "dtt");
              dataadapter1.Fill(ds, "dttall");
          }
          catch
          {
              // On failure the connection is closed and an error text naming the label is returned
              // in place of the list, with pagecounta still 0.
              rcomm.closeconn(ernn);
              return "自由标签"+Mass_Labelname.Replace("{", "").Replace("}","")+"的第1层循环的sql语句出错!";
          }
          try
          {
            rcomm.closeconn(ernn);
          }
          catch
          {
          }

          dataRows2 = ds.Tables["dttall"];
          dataRows = ds.Tables["dtt"];
          // Ceiling division: 25 rows with Param_Loop 10 give 25/10 = 2, remainder 5, so 3 pages.
          pagecount2 = dataRows2.Rows.Count / Param_Loop;
          recordcount = dataRows2.Rows.Count;
          if (dataRows2.Rows.Count % Param_Loop != 0) { pagecount2++; }
          // A requested page past the end is pulled back to the last page for the pager. The rows
          // in "dtt" were already fetched for the requested page, however; if that window is
          // empty, the method returns an empty string below before any pager is built.
          if (int_page_num >= pagecount2)
          {
              int_page_num = pagecount2;
          }
          pagecounta = pagecount2;
      }
      else
      {
        try
        {
          // Without paging the whole result is fetched, and only the first Param_Loop rows are
          // rendered (see max below).
          dataRows = DbHelper.ExecuteTable(CommandType.Text, Mass_sql, sqlpars.ToArray());
        }
        catch
        {
            return "自由标签" + Mass_Labelname.Replace("{", "").Replace("}", "") + "的第1层循环的sql语句出错!";
        }
        pagecounta = 1;
      }

      #region //自由列表标签

      // No rows means no markup at all: no table, no pager, and the loop body is not rendered.
      if (dataRows == null || dataRows.Rows.Count < 1) return string.Empty;

      string s = string.Empty;
      int max = dataRows.Rows.Count;
      // The row cap applies only without paging, because the paged fetch already holds at most
      // Param_Loop rows.
      if (max > Param_Loop && (desped == null || desped.ToLower() != "true"))
      {
        max = Param_Loop;
      }       

      string[] ColbgCSSS = null;
      bool isDivColor = false;
      // JW:ColbgCSS holds two class names separated by '|'. Even rows (0, 2, …) take the first and
      // odd rows the second, so both names are needed once there are two or more rows.
      if (ColbgCSS != null) { ColbgCSSS = ColbgCSS.Split('|'); isDivColor = true; }

      //子项HTML,横向排列每行的终止tr输出处理
      string tmplist1 = "";
      int i;
      //转换div是否存在div样式
      for (i = 0; i < max; i++)
      {
        //背景
        ColbgCSS = "";
        if (isDivColor)
        {
          //背景
          if (i % 2 == 0) ColbgCSS = " class=\"" + ColbgCSSS[0].ToString() + "\"";
          else ColbgCSS = " class=\"" + ColbgCSSS[1].ToString() + "\"";
        }

        // There are three layouts, chosen by JW:isDiv. "true" wraps each item in an optional span,
        // and "none" concatenates items bare. Anything else, a missing value included, builds
        // table rows and is rewritten to "false", so the head, tail and closing logic below use
        // the table form.
        if (isDiv == "true")
        {
          //背景
          if (isDivColor) s += "<span" + ColbgCSS + ">";
          //序号
          s += getNavi(ShowNavi, NaviCSS, NaviPic, i);
          //主要代码执行位置
          s += Analyse_ReadNews_free(Mass_Inserted, dataRows, i);
          if (isDivColor) s += "</span>";
        }
        else
        {
          if (isDiv != "none")
          {
            isDiv = "false";
          }
          // Every item starts with its ordinal marker from getNavi, followed by a space.
          tmplist1 = getNavi(ShowNavi, NaviCSS, NaviPic, i) + " ";
          //主要代码执行位置
          tmplist1 += Analyse_ReadNews_free(Mass_Inserted, dataRows, i);
          /*显示方式为纯JS调用不清考虑表格或div布局问题*/
          if (isDiv == "none")
          {
            s += tmplist1;
          }
          else
          {
            //列数为1时直接输出
            if (intCols == 1)
            {
              // One column: each item is its own row, with the alternating class on its cell.
              s += "<tr>\r\n<td" + ColbgCSS + ">\r\n"
                + tmplist1
                + "\r\n</td>\r\n</tr>\r\n";
            }
            else
            {
              // Several columns: each item is a cell of width 100/intCols percent (integer
              // division, so 3 columns give 33%). After every intCols-th item the row is closed
              // and a new one opened; with 3 columns this happens after i = 2, 5 and 8.
              tmplist1 = "<td width=\"" + (100 / intCols).ToString() + "%\"" + ColbgCSS + ">\r\n"
                + tmplist1
                + "\r\n</td>\r\n";
              if (i > 0 && ((i + 1) % intCols == 0))
                tmplist1 += "</tr>\r\n<tr>\r\n";

              s += tmplist1;
            }
          }
        }
      }
      // The fetched table is cleared and disposed here; the pager below uses only counts taken
      // earlier.
      dataRows.Clear();
      dataRows.Dispose();
      //最后一行时候
      if (isDiv == "false")
      {
        // Multi-column tables get their opening <tr> here, and the last row is padded with empty
        // cells. i equals the number of items rendered. With 3 columns and 7 items, intCols - i =
        // -4, so the fallback gives 3 - 7 % 3 = 2 empty cells; with 2 items, 3 - 2 = 1 empty cell.
        if (s != string.Empty && intCols > 1)
        {
          s = "<tr>\r\n" + s;
          if (i % intCols != 0)
          {
            int countnum = intCols - i;
            if (countnum < 0) { countnum = intCols - i % intCols; }
            for (int ii = 0; ii < countnum; ii++)
              s += "<td width=\"" + (100 / intCols).ToString() + "%\">\r\n </td>\r\n";
          }
          // When the item count is a multiple of intCols, the last item already opened a new row,
          // so this closing tag leaves an empty "<tr>\r\n</tr>\r\n" pair at the end; the check
          // below removes it. For example, 3 columns with 3 items.
          s += "</tr>\r\n";
        }
      }
      if (s.EndsWith("<tr>\r\n</tr>\r\n"))
      {
        s = s.Substring(0, s.Length - "<tr>\r\n</tr>\r\n".Length);
      }

      // Head and tail depend on the final isDiv value: table tags for "false", a line break for
      // "true", and nothing for "none".
      s = News_List_Head(isDiv, "", "") + s;
      s += News_List_End(isDiv);

      //计算分页标签
      if (desped != null && desped == "true")
      {
        // The pager's base URL depends on the template type: the current class's list, the site
        // index or the current special. It stays empty for other template types.
        string fengyelink = "";
        if (_TemplateType == TempType.Class)
        {
          fengyelink = getClassURL(Param_CurrentClassID);
        }
        if (_TemplateType == TempType.Index)
        {
          fengyelink = getsiteURL(Param_ChID);
        }
        if (_TemplateType == TempType.Special)
        {
          fengyelink = getspecialURL(Param_CurrentSpecialID);
        }

        // Live pages link through join_url with a page query value. Static pages link to file
        // names in which join_urla has placed _rep_page_ before the extension, and that token is
        // then swapped for the page number.
        if (ishtmlmake == 0)
        {
            s = s + "<a href=\"" + join_url(fengyelink) + "page=1\">[首页]</a>";
        }
        else
        {
            s = s + "<a href=\"" + join_urla(fengyelink).Replace("_rep_page_", "1") + "\">[首页]</a>";
        }
        // Page numbers are shown in blocks of 10. total_n is the block that holds the current page
        // (the ceiling of page/10), and end_n is that block's last page, capped at the page count.
        // Page 13 of 27 gives total_n 2 and links 11–20; page 23 gives links 21–27.
        int shownumber = 10;
        int total_n = int_page_num / shownumber; int end_n = 0;

        if (int_page_num % shownumber != 0)
        {
          total_n++;
        }
        if ((total_n * shownumber) > (pagecount2))
        {
          end_n = pagecount2;
        }
        else
        {
          end_n = (total_n * shownumber);
        }

        // A previous-page link appears from page 2 on; first-page and last-page links are always
        // written.
        if (int_page_num >= 2)
        {
            if (ishtmlmake == 0)
            {
                s = s + "<a href=\"" + join_url(fengyelink) + "page=" + (int_page_num - 1).ToString() + "\">  [上一页] </a>";
            }
            else
            {
                s = s + "<a href=\"" + join_urla(fengyelink).Replace("_rep_page_", (int_page_num - 1).ToString()) + "\">  [上一页] </a>";
            }
        }

        // The current page is marked with angle brackets (&lt;13&gt;) and the others with square
        // brackets. Every number, the current one included, is a link.
        for (int p_idex = ((total_n - 1) * shownumber + 1); p_idex <= end_n; p_idex++)
        {
          if (int_page_num == p_idex)
          {
              if (ishtmlmake == 0){
                  s = s + "<a href=\"" + join_url(fengyelink) + "page=" + p_idex.ToString() + "\">&lt;" + p_idex.ToString() + "&gt;</a>";
              }
              else
              {
                  s = s + "<a href=\"" + join_urla(fengyelink).Replace("_rep_page_", p_idex.ToString()) + "\">&lt;" + p_idex.ToString() + "&gt;</a>";
              }

          }
          else
          {
              if (ishtmlmake == 0){
                  s = s + "<a href=\"" + join_url(fengyelink) + "page=" + p_idex.ToString() + "\">[" + p_idex.ToString() + "]</a>";
              }
              else
              {
                  s = s + "<a href=\"" + join_urla(fengyelink).Replace("_rep_page_", p_idex.ToString()) + "\">[" + p_idex.ToString() + "]</a>";
              }

          }
        }

        // A next-page link appears only before the last page.
        if (int_page_num < pagecount2)
        {
            if (ishtmlmake == 0)
            {
                s = s + "<a href=\"" + join_url(fengyelink) + "page=" + (int_page_num + 1).ToString() + "\">  [下一页] </a>";
            }
            else
            {
                s = s + "<a href=\"" + join_urla(fengyelink).Replace("_rep_page_", (int_page_num + 1).ToString()) + "\"> [下一页] </a>";
            }
        }

        if (ishtmlmake == 0)
        {
            // recordcount is the row count of the full result loaded into "dttall".
            s = s + "<a href=\"" + join_url(fengyelink)  + "page=" + pagecount2 + "\">[尾页]</a> 共" + recordcount.ToString() + "记录";
        }
        else
        {
            s = s + "<a href=\"" + join_urla(fengyelink).Replace("_rep_page_", pagecount2.ToString()) + "\">[尾页]</a> 共" + recordcount.ToString() + "记录";
        }

      }

      return s;

      #endregion

    }

#endregion

    #region 系统标签替换

    #region  替换请求参数
    /// <summary>
    /// 替换请求参数标签
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public string rep_url_cans(string str)
    {
      //处理no_vbcftr
      string regex9c = @"\{JW_SYS_requestv_no_vbcftr=(?<dname>[^\}]+)}";
      int param_len9c = 0;
      string tmary9c = "";
      Regex elnn9c = new Regex(regex9c,  RegexOptions.Compiled);
      for (Match match9c = elnn9c.Match(str); match9c.Success; match9c = match9c.NextMatch())
      {
        string s9c = match9c.Groups["dname"].Value;
        tmary9c = s9c;
        string tmp2 ="";
        // Quotes and line breaks are removed, the rest is HTML-encoded, and braces become
        // entities. A request value a"<b>{x} ends up as a&lt;b&gt;&#123;x&#125;. Request[name]
        // searches the query string, form, cookies and server variables, and a missing value or an
        // unavailable request gives an empty string.
        try
        {
            tmp2 = HttpContext.Current.Request[s9c];
            if (HttpContext.Current.Request[s9c] == null)
            {
                tmp2 = "";
            }
        }
        catch
        {
            tmp2 = "";
        }


        //花括号转为字符实体, 请求值不会被当作标签处理
        str = str.Replace("{JW_SYS_requestv_no_vbcftr=" + tmary9c + "}", HttpUtility.HtmlEncode(tmp2.Replace("\"", "").Replace("\n", "").Replace("\r", "")).Replace("{", "&#123;").Replace("}", "&#125;"));
      }
      return str;
    }

    #endregion

    /// <summary>
    /// 转义SQL字符串中的单引号
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    protected static string SqlSafe(string value)
    {
      // Doubles each single quote, so O'Neil becomes O''Neil; it does not add surrounding quotes.
      // Null stays null, which makes string.Replace drop the placeholder.
      return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// 替换SQL标签
    /// </summary>
    /// <param name="str"></param>
    /// <param name="pars">收集引号外请求值的参数</param>
    /// <returns></returns>
    public string rep_sql(string str, List<DbParameter> pars)
    {
      // These four IDs are spliced in as text with quotes doubled and are never turned into
      // parameters, whether or not the SQL quotes them.
      str = str.Replace("{#classid}", SqlSafe(Param_CurrentClassID));
      str = str.Replace("{#ztid}", SqlSafe(Param_CurrentSpecialID));
      str = str.Replace("{#viewid}", SqlSafe(Param_CurrentNewsID));
      str = str.Replace("{#siteid}", SqlSafe(Param_ChID));

      //处理URL
      string regex1 = @"\{\#url_(?<dname>[^\}]+)}";
      int param_len = 0;
      string tmary = "";
      Regex elnn1 = new Regex(regex1,  RegexOptions.Compiled);
      // Handles {#url_name} and {#url_name,len}: the value is the request value for name, passed
      // through Input.GetSubString with len when len is given. Matching runs over the string as it
      // was before any replacement; each placeholder is rebuilt from its captured text before it
      // is replaced.
      for (Match match = elnn1.Match(str); match.Success; match = match.NextMatch())
      {
        string s = match.Groups["dname"].Value;
        param_len = 0;
        tmary = s;
        if (s.IndexOf(",") >= 0)
        {
          string[] flaarr = s.Split(',');
          s = flaarr[0];
          // A non-numeric len counts as 0, which means no cut.
          if (!int.TryParse(flaarr[1], out param_len)) param_len = 0;
        }
        string tmp2 = "";
        try
        {
            // A missing value and an unavailable request both leave an empty string.
            if (HttpContext.Current.Request[s] != null)
            {
                tmp2 = HttpContext.Current.Request[s];
            }
        }
        catch
        {
        }
        if (param_len > 0)
        {
          tmp2 = Input.GetSubString(tmp2, param_len);
        }
        //引号外(如数值位置)的请求值作为参数传入, 引号内的转义单引号
        string ph = "{#url_" + tmary + "}";
        // Each occurrence is classed by counting the single quotes before it; an odd count means
        // it sits inside a string literal. In "id={#url_a} and n='{#url_a}'", the first has no
        // quote before it and becomes @url_0, with the value added as a parameter. The second has
        // one quote before it, is skipped here, and is then filled by the Replace after the loop
        // with its quotes doubled.
        for (int at = str.IndexOf(ph, StringComparison.Ordinal); at >= 0; at = str.IndexOf(ph, at, StringComparison.Ordinal))
        {
          // at++ steps past a skipped occurrence so the next IndexOf finds the following one.
          // After a replacement the search restarts at the same index, which now holds "@url_" and
          // cannot match again.
          if (str.Substring(0, at).Split('\'').Length % 2 == 0) { at++; continue; }
          // The name is taken from pars.Count before Add, in both this line and the next, so the
          // two agree. Names run @url_0, @url_1, … across all placeholders that share this list.
          str = str.Substring(0, at) + "@url_" + pars.Count + str.Substring(at + ph.Length);
          pars.Add(welvozaDbParameter.make("@url_" + pars.Count, tmp2));
        }
        str = str.Replace("{#url_" + tmary + "}", SqlSafe(tmp2));
      }
      return str;
    }

    /// <summary>
    /// Expands {#pre_column} and {#pre_column,len} in second-level SQL with that column of row
    /// tindex of the outer result, quotes doubled. Every value is inserted as text, never as a
    /// parameter.
    /// </summary>
    public string rep_sql_preloop(string sqlstr, DataTable pre_looptb, int tindex)
    {
        //处理上层循环字段
        string str = sqlstr;
        string regex1 = @"\{\#pre_(?<dname>[^\}]+)}";
        int param_len = 0;
        string tmary = "";
        Regex elnn1 = new Regex(regex1, RegexOptions.Compiled);
        for (Match match = elnn1.Match(str); match.Success; match = match.NextMatch())
        {
            string s = match.Groups["dname"].Value;
            param_len = 0;
            tmary = s;
            if (s.IndexOf(",") >= 0)
            {
                string[] flaarr = s.Split(',');
                s = flaarr[0];
                if (!int.TryParse(flaarr[1], out param_len)) param_len = 0;
            }
            string tmp2 = "";
            try
            {
                // A column not in the outer result, or an index past its rows, throws. The
                // placeholder then gets a message naming the column and label, and that message is
                // spliced into the SQL in place of a value.
                tmp2 = pre_looptb.Rows[tindex][s].ToString(); 
            }
            catch{
                tmp2 =s+"字段不属于指定表(在" + Mass_Labelname.Replace("{", "").Replace("}", "") + "自由标签里)";
            }
            if (param_len > 0)
            {
                tmp2 = Input.GetSubString(tmp2, param_len);
            }
            str = str.Replace("{#pre_" + tmary + "}", SqlSafe(tmp2));
        }
        return str;
    }
    #endregion

#region 分析生成第二层自由列表(Free_List)
    /// <summary>
    /// 分析生成第二层自由列表(Free_List)。
    /// </summary>
    /// <remarks>
    /// 添加时间:2010-1
    /// 修改记录
    /// </remarks>
    /// <returns></returns>
    public string Analyse_freeList_di2cen(DataTable preloop, int tindex, int pageindexa, out int pagecounta, int ishtmlmake)
    {
      string ReturnString = Mass_Inserted2;

      // Same static setup as in Analyse_freeList. It repeats for every outer row, because this
      // method runs once per first-level item.
      WELVOZA.lib.model.sys_vars.dir_set = "/";
      WELVOZA.lib.model.WELVOZAConfig.WELVOZAConfig_init();
      pagecounta = 0;

      //是否带有分页
      string desped = GetParamValue2("JW:UsePage");
      //横向输出列数
      int intCols;
      if (!int.TryParse(GetParamValue2("JW:Cols"), out intCols)) intCols = 1;
      if (intCols < 1) intCols = 1;
      
      //列表区域是否带DIV
      string isDiv = GetParamValue2("JW:isDiv");
      //隔行样式
      string ColbgCSS = GetParamValue2("JW:ColbgCSS");
      //列表前加序号
      string ShowNavi = GetParamValue2("JW:ShowNavi");
      //序号样式
      string NaviCSS = GetParamValue2("JW:NaviCSS");
      string NaviPic = GetParamValue2("JW:NaviPic");
      //标识[最新][推荐][固顶]的位置
      string ClassStyle = GetParamValue2("JW:ClassStyle");
      //更多
      string More = GetParamValue2("JW:More");

      //获得数据
      DataTable dataRows = null;
      DataTable dataRows2 = null;

      int recordcount = 0;
      int pagecount2 = 0;

      int int_page_num = 1;

      if (ishtmlmake == 0)
      {
          if (HttpContext.Current.Request.QueryString["page"] == null || HttpContext.Current.Request.QueryString["page"] == "")
          {
              int_page_num = 1;
          }
          else
          {
              if (!int.TryParse(HttpContext.Current.Request.QueryString["page"], out int_page_num)) int_page_num = 1;
          }
      }
      else
      {

          int_page_num = pageindexa;
      }


      //读取页面参数
      List<DbParameter> sqlpars = new List<DbParameter>();
      // Request placeholders are handled first, then outer-row columns. Both results go into sql2,
      // so Mass_sql2 keeps its placeholders for the next outer row.
      string sql2 = rep_sql(Mass_sql2, sqlpars);
      sql2 = rep_sql_preloop(sql2, preloop,tindex);
      // JW:UsePage in the second header turns the nested list into an error message. Nested lists
      // therefore show every row up to Param_Loop2.
      if (desped != null && desped.ToLower() == "true")
      {
          desped = "false";
          return "自由标签" + Mass_Labelname.Replace("{", "").Replace("}", "") + "的第2层循环体正文代码里不支持再分页!";

      }
          retDB ernn = welvozaDB.getconn();
          DbConnection edn = ernn.dbconn;
          if (desped != null && desped.ToLower() == "true")
          {

              DbDataAdapter dataadapter1;
              if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "0")
              {
                  dataadapter1 = new OleDbDataAdapter(sql2, (OleDbConnection)edn);
              }
              else
              {
                  dataadapter1 = new SqlDataAdapter(sql2, (SqlConnection)edn);
              }
              dataadapter1.SelectCommand.Parameters.AddRange(sqlpars.ToArray());
              DataSet ds = new DataSet();
              dataadapter1.Fill(ds, (int_page_num - 1) * Param_Loop2, Param_Loop2, "dtt");
              dataadapter1.Fill(ds, "dttall");

              dataRows2 = ds.Tables["dttall"];
              dataRows = ds.Tables["dtt"];
              pagecount2 = dataRows2.Rows.Count / Param_Loop2;
              if (dataRows2.Rows.Count % Param_Loop2 != 0) { pagecount2++; }
              if (int_page_num >= pagecount2)
              {
                  int_page_num = pagecount2;
              }
              pagecounta = pagecount2;
          }
          else
          {
              try
              {
                  // Runs with the parameters gathered by rep_sql. On failure the connection opened
                  // above is closed, and an error message naming the label replaces the nested
                  // list.
                  dataRows = DbHelper.ExecuteTable(CommandType.Text, sql2, sqlpars.ToArray());
              }
              catch
              {
                  rcomm.closeconn(ernn);
                  return "自由标签"+Mass_Labelname.Replace("{","").Replace("}","")+"的第2层循环的sql语句出错!";
              }
              pagecounta = 1;
          }
        rcomm.closeconn(ernn);

      #region //自由列表标签

      // An empty nested result renders as an empty string, so {#innerText} simply disappears.
      if (dataRows == null || dataRows.Rows.Count < 1) return string.Empty;

      string s = string.Empty;
      int max = dataRows.Rows.Count;
      // Only the first Param_Loop2 rows are shown.
      if (max > Param_Loop2)
      {
        max = Param_Loop2;
      }       

      string[] ColbgCSSS = null;
      bool isDivColor = false;
      if (ColbgCSS != null) { ColbgCSSS = ColbgCSS.Split('|'); isDivColor = true; }

      //子项HTML,横向排列每行的终止tr输出处理
      string tmplist1 = "";
      // temprs counts rendered items in step with i and drives row striping and row breaks.
      int temprs = 0;//记录横向行数
      int i;
      //转换div是否存在div样式
      for (i = 0; i < max; i++)
      {
        //背景
        ColbgCSS = "";
        if (isDivColor)
        {
          //背景
          if (temprs % 2 == 0) ColbgCSS = " class=\"" + ColbgCSSS[0].ToString() + "\"";
          else ColbgCSS = " class=\"" + ColbgCSSS[1].ToString() + "\"";
        }

        if (isDiv == "true")
        {
          //背景
          if (isDivColor) s += "<span" + ColbgCSS + ">";
          //序号
          s += getNavi(ShowNavi, NaviCSS, NaviPic, i);
          //主要代码执行位置
          s += Analyse_ReadNews_free_di2cen(Mass_Inserted2, dataRows, i);
          if (isDivColor) s += "</span>";
        }
        else
        {
          // Any value other than "true", "none" included, becomes the table layout here; the
          // nested list has no bare-text mode.
          isDiv = "false";
          tmplist1 = getNavi(ShowNavi, NaviCSS, NaviPic, i) + " ";
          //主要代码执行位置
          tmplist1 += Analyse_ReadNews_free_di2cen(Mass_Inserted2, dataRows, i);

          //列数为1时直接输出
          if (intCols == 1)
          {
            s += "<tr>\r\n<td" + ColbgCSS + ">\r\n"
              + tmplist1
              + "\r\n</td>\r\n</tr>\r\n";
          }
          else
          {
            tmplist1 = "<td width=\"" + (100 / intCols).ToString() + "%\"" + ColbgCSS + ">\r\n"
              + tmplist1
              + "\r\n</td>\r\n";
            // Closes and reopens a row after every intCols-th item; with two columns this happens
            // after temprs 1, 3 and 5.
            if (temprs > 0 && ((temprs + 1) % intCols == 0))
              tmplist1 += "</tr>\r\n<tr>\r\n";

            s += tmplist1;
          }

        }
        temprs++;
      }
      dataRows.Clear();
      dataRows.Dispose();
      // Opening <tr> and padding as in Analyse_freeList; see the worked numbers there.
      if (isDiv == "false")
      {
        if (s != string.Empty && intCols > 1)
        {
          s = "<tr>\r\n" + s;
          if (i % intCols != 0)
          {
            int countnum = intCols - i;
            if (countnum < 0) { countnum = intCols - i % intCols; }
            for (int ii = 0; ii < countnum; ii++)
              s += "<td width=\"" + (100 / intCols).ToString() + "%\">\r\n </td>\r\n";
          }
          s += "</tr>\r\n";
        }
      }
      // Removes a trailing empty "<tr></tr>" pair written without line breaks.
      if (s.EndsWith("<tr></tr>"))
      {
        s = s.Substring(0, s.Length - "<tr></tr>".Length);
      }
      s = News_List_Head(isDiv, "", "") + s;
      s += News_List_End(isDiv);

      return s;

      #endregion

    }

    #endregion

#region 分析生成列表(List)
    /// <summary>
    /// 分析生成列表(List)
    /// <param name="isConstr">是否投稿</param>
    /// </summary>
    /// <remarks>
    /// 添加时间:2010-1
    /// </remarks>
    /// <returns></returns>
    public string Analyse_List(string Tags, string isConstr, int pageindexa, out int pagecounta, int ishtmlmake)
    {
      string ReturnString = Mass_Inserted;

      // Same static setup as the free lists, done before isaccess_or_mssql is read for the SQL
      // dialect.
      WELVOZA.lib.model.sys_vars.dir_set = "/";
      WELVOZA.lib.model.WELVOZAConfig.WELVOZAConfig_init();
      pagecounta = 0;
      //获得参数标签
      string param_news_biaoz = GetParamValue("JW:Biaozi");//相关信息标签参数
      // Param_SiteID as parsed from JW:SiteID, "0" when the header did not set it.
      string param_siteid = Param_SiteID;//相关信息站点ID参数
      string param_classid = GetParamValue("JW:ClassID");//相关信息栏目ID参数
      string param_specialid = GetParamValue("JW:SpecialID");//相关信息专题ID参数
      string param_news_subnews = GetParamValue("JW:SubNews");//相关信息子栏目参数
      string param_daodu = GetParamValue("JW:HasNaviContent");//相关信息返回的有导读和无导读的信息列表
        //获得是否显示栏目名称
      string isShowClassT = GetParamValue("JW:ShowClassT");
      //是否带有分页
      string desped = GetParamValue("JW:UsePage");
      // JW:tmp_cst_type selects the template type below. Missing or empty becomes "false", which
      // matches none of the names and leaves TemplateType as the caller set it.
      string tmp_cst_type = GetParamValue("JW:tmp_cst_type");
      if (tmp_cst_type == null || tmp_cst_type == "")
       {
       
            tmp_cst_type = "false";
      }
        //横向输出列数
      int intCols;
      if (!int.TryParse(GetParamValue("JW:Cols"), out intCols)) intCols = 1;
      if (intCols < 1) intCols = 1;
      //降序排列
      string tmporder_desc = GetParamValue("JW:Desc");
      //排序字段[明细]
      string tmporder_type = GetParamValue("JW:DescType");
      //列表区域是否带DIV
      string isDiv = GetParamValue("JW:isDiv");
      // Unlike the free list, a missing JW:isDiv defaults to the span layout here.
      if (isDiv == null)
      {
          isDiv = "true";
      }
      //含图片
      string isPic = GetParamValue("JW:isPic");
      //标题长度
      string TitleLen = GetParamValue("JW:TitleLen");
      //标题摘要
      string ContentLen = GetParamValue("JW:ContentLen");
      //导读摘要
      string NaviLen = GetParamValue("JW:NaviLen");
      //点击大于
      string ClickNumber = GetParamValue("JW:ClickNumber");
      //发布日期
      string ShowDateNumer = GetParamValue("JW:ShowDateNumer");
      //隔行样式
      string ColbgCSS = GetParamValue("JW:ColbgCSS");
      //列表前加序号
      string ShowNavi = GetParamValue("JW:ShowNavi");
      //序号样式
      string NaviCSS = GetParamValue("JW:NaviCSS");
      string NaviPic = GetParamValue("JW:NaviPic");
      //标识[最新][推荐][固顶]的位置
      string ClassStyle = GetParamValue("JW:ClassStyle");
      //更多
      string More = GetParamValue("JW:More");
      



      DataTable infoData = null;

      //构造查询调用语句
      string tfield = "";
      // The column list is the same for both database kinds. The renderer reads n_cont_id, classid
      // and zt_id from each row and fetches everything else per item.
      if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "1"){tfield = "   tb_cnt.[id] , tb_c.[id] as the_cid, tb_cnt.[n_cont_id],tb_c.classid,tb_zt.zt_id ";}
      if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "0"){tfield = "  tb_cnt.[id] , tb_c.[id] as the_cid, tb_cnt.[n_cont_id],tb_c.classid,tb_zt.zt_id ";}
      string tableName = "";

      // Content is left-joined to classes and specials by substring match on its ID lists: a
      // content row joins every class whose classid occurs anywhere in n_classid_list. An item in
      // several classes or specials therefore comes back once per match and is rendered once per
      // row. Only published, approved, non-recycled content in regular ('lanmu') classes is kept.
      if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "1"){tableName = Pre + "_c_cont tb_cnt left join " + Pre + "_c_class tb_c  on tb_cnt.n_classid_list like '%'+tb_c.classid+'%' left join " + Pre + "_c_zhuanti tb_zt on tb_cnt.zhuanti_id_list like '%'+tb_zt.zt_id+'%'  Where tb_cnt.[n_cont_state]=1 and tb_cnt.[n_tougao_state]=1 and tb_cnt.[n_isrecyle]=0 and tb_c.is_sysclass_or_link_or_danPage='lanmu' ";}
      // The OLE DB (Access) form nests the first join in parentheses, as Access requires when
      // joins are chained.
      if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "0"){tableName = " (" + Pre + "_c_cont tb_cnt left join " + Pre + "_c_class tb_c  on tb_cnt.n_classid_list like '%'+tb_c.classid+'%') left join " + Pre + "_c_zhuanti tb_zt on tb_cnt.zhuanti_id_list like '%'+tb_zt.zt_id+'%'  Where tb_cnt.[n_cont_state]=1 and tb_cnt.[n_tougao_state]=1 and tb_cnt.[n_isrecyle]=0 and tb_c.is_sysclass_or_link_or_danPage='lanmu' ";}
      // JW:HasNaviContent "false" keeps items with empty lead text, and "true" keeps those that
      // have it. Any other value adds no filter.
      if (param_daodu != null) { if (param_daodu.ToLower() == "false") { tableName += " and  tb_cnt.n_daodu=''"; } else if (param_daodu.ToLower() == "true") { tableName += " and tb_cnt.n_daodu<>''"; } }

      //添加筛选,类型
      if (param_news_biaoz != null) {
        // A flag f matches when n_biaozhi_type contains "f," or ends with f. When the value holds
        // commas, each piece has to match (AND).
        if (param_news_biaoz.IndexOf(",") != -1)
        {
          string tempp = param_news_biaoz;
          string[] strarr = tempp.Split(',');
          for (int j = 0; j < strarr.Length; j++)
          {
            tableName = tableName + " And (tb_cnt.n_biaozhi_type like '%" + SqlSafe(strarr[j]) + ",%' or tb_cnt.n_biaozhi_type like '%" + SqlSafe(strarr[j]) + "' ) ";
          }            
        }
        else
        {
          tableName = tableName + " And (tb_cnt.n_biaozhi_type like '%" + SqlSafe(param_news_biaoz) + ",%' or tb_cnt.n_biaozhi_type like '%" + SqlSafe(param_news_biaoz) + "' ) ";
        }
      }
      #region 指定站点ID

      //判断站点
      if (param_siteid != null)
      {
        // Site "1" means the root site. Its ID, from the first row of get_root_site, becomes the
        // filter and is also written to Param_SiteID, which GetChildClass reads when it collects
        // subclasses. A root site must exist for that row to be read.
        if (param_siteid == "1") { c_sites tep = new c_sites(); DataTable dttemp22 = tep.get_root_site();string rootsite_id = dttemp22.Rows[0]["site_id"].ToString(); dttemp22.Clear(); dttemp22.Dispose(); tableName = tableName + " And tb_c.SiteID='" + SqlSafe(rootsite_id) + "' "; Param_SiteID = rootsite_id; }
        else if (param_siteid == "0") { tableName = tableName + " And (tb_c.SiteID='" + SqlSafe(Param_ChID) + "') "; }
        else { if (param_siteid != "all") tableName = tableName + " And tb_c.SiteID='" + SqlSafe(param_siteid) + "'  "; }
      }
      // Site "0" (the default) and a null value both filter on the current channel ID. "all" adds
      // no site filter, and any other value is used as a literal site ID.
      if (param_siteid == null) { tableName = tableName + " And (tb_c.SiteID='" + SqlSafe(Param_ChID) + "') "; }


      #endregion

      #region 指定调用图片新闻，文字新闻
      // JW:isPic "true" keeps items with a thumbnail and "false" those without; other values add
      // nothing.
      if (isPic == "true")
      {
        tableName = tableName + " And tb_cnt.[n_smallpic]<>''";
      }
      else if (isPic == "false")
      {
        tableName = tableName + " And tb_cnt.[n_smallpic]=''";
      }
      #endregion

      #region//指定点击数
      // int.Parse validates the number before it is appended as text. A non-numeric JW:ClickNumber
      // throws a FormatException out of this method.
      if (ClickNumber != null && ClickNumber != string.Empty)
        tableName = tableName + " And tb_cnt.[n_hits] >= " + int.Parse(ClickNumber);
      #endregion

      #region//指定发布信息天数
      // Keeps items updated fewer than N days ago, using Access DateDiff('d', …, Now()) or SQL
      // Server DATEDIFF(day, …, GETDATE()) according to the database kind. A non-numeric value
      // throws, as with JW:ClickNumber.
      if (ShowDateNumer != null && ShowDateNumer != "")
        if (WELVOZA.lib.model.WELVOZAConfig.isaccess_or_mssql == "0")
        {
          tableName = tableName + " And DateDiff('d',tb_cnt.[n_updatetime] ,Now()) < " + int.Parse(ShowDateNumer);
        }
        else
        {
          tableName = tableName + " And DateDiff(day,tb_cnt.[n_updatetime] ,GetDate()) < " + int.Parse(ShowDateNumer);          
        }
      #endregion

      #region 指定Tag关健词检索

      // Tags split on '|' become OR-ed substring matches on n_tags, and the current content item
      // is excluded. Parse passes no tags, so this applies only when a caller passes them
      // directly.
      if (Tags != null && Tags != "")
      {
        string tem = string.Empty;
        string[] temp = Tags.Split('|');
        String fint = null;
        for (int j = 0; j < temp.Length; j++)
        {
          fint = SqlSafe(temp[j]);
          if (j == 0) tem = "tb_cnt.[n_tags] like '%" + fint + "%'";
          else tem = tem + "or tb_cnt.[n_tags] like '%" + fint + "%'";
        }
        tableName = tableName + " And (" + tem + ") and tb_cnt.[n_cont_id] <>'"+ SqlSafe(Param_CurrentNewsID)+"'";
      }
      #endregion

      #region//指定是否投稿信息

      if ((isConstr == "1"))
      {
        tableName = tableName + " And tb_cnt.[n_tougao_state]=1";
      }

      #endregion

      #region//指定排序字段
      //指定排序
      string tempstr = string.Empty;
      // Any JW:Desc other than "asc" sorts descending. The sort column comes from JW:DescType (id,
      // date, click or digg). Other values fall back to hits when JW:Biaozi contains "hot", and to
      // write time otherwise. id is added as a tie-breaker in the same direction, so equal keys
      // keep a fixed order.
      if (tmporder_desc != null && tmporder_desc.ToLower() == "asc") { tempstr = tempstr + " asc"; }
      else { tempstr = tempstr + " Desc"; }
      switch (tmporder_type)
      {
        case "id":
          tempstr = " Order By tb_cnt.id " + tempstr;
          break;
        case "date":
          tempstr = " Order By tb_cnt.[n_writetime] " + tempstr + ",tb_cnt.id " + tempstr;
          break;
        case "click":
          tempstr = " Order By tb_cnt.[n_hits] " + tempstr + ",tb_cnt.id "+tempstr;
          break;
        case "digg":
          tempstr = " Order By tb_cnt.[n_ding_count]" + tempstr + ",tb_cnt.id " + tempstr;
          break;
        default:
          if (param_news_biaoz != null && param_news_biaoz.ToLower().IndexOf("hot") != -1)
          {
            tempstr = " Order By tb_cnt.[n_hits] " + tempstr + ",tb_cnt.id "+ tempstr;
          }
          else
          {
            tempstr = " Order By tb_cnt.[n_writetime] " + tempstr + ",tb_cnt.id " + tempstr;

          }
          break;
      }
      
      #endregion


      string preStrSql = string.Empty;//Top了
      //搜寻符合条件的内容
      //专题得特殊处理，专题列表和其余列表调用分开

        if (tmp_cst_type == "class")
        {
            // Maps "class", "view" (content page), "index" and "special" onto TemplateType,
            // overwriting the caller's setting. The new type decides the class, special and
            // content filters below as well as the pager base URL.
            _TemplateType = TempType.Class;
        }
        else if (tmp_cst_type == "view")
        {
            _TemplateType = TempType.News;
        }
        else if (tmp_cst_type == "index")
        {
            _TemplateType = TempType.Index;
        }
        else if (tmp_cst_type == "special")
        {
            _TemplateType = TempType.Special;
        }


      //指定栏目
      if (param_classid == null || param_classid == "0")
      {
        // With no class or class "0", the list is tied to the current class only on class
        // templates. It includes the subclasses unless JW:SubNews is missing or "false". Other
        // template types get no class filter.
        if (param_news_subnews != null && param_news_subnews.ToLower() != "false")
        {
          if (_TemplateType == TempType.Class)
          {
              tableName = tableName + " And tb_c.[ClassID] In (" + getChildClassID(Param_CurrentClassID) + ")";
          }
        }
        else
        {
          if (_TemplateType == TempType.Class)
          {
              tableName = tableName + " And tb_c.[ClassID]='" + SqlSafe(Param_CurrentClassID) + "'";
          }
        }          
        if (_TemplateType == TempType.Class)
        {
            // preStrSql is rebuilt after each filter stage from the latest tableName, so only its
            // last assignment reaches the query.
            preStrSql = "select top " + Param_Loop + "  "+tfield+" from " + tableName + " " + tempstr;
        }
        else
        {
            preStrSql = "select top " + Param_Loop + " " + tfield + " from " + tableName + tempstr;
            
        }

      }
      else if (param_classid == "-1")
      {
        // Class "-1" lists across all classes of the selected site.
        preStrSql = "select top " + Param_Loop + " " + tfield + " from " + tableName + tempstr;
        
      }
      else
      {
        // An explicit class ID, with its subclasses when JW:SubNews is present and not "false".
        // getChildClassID returns a quoted, comma-separated ID list for the IN clause.
        if (param_news_subnews != null && param_news_subnews.ToLower() != "false")
        {
            tableName = tableName + " And tb_c.[ClassID] In (" + getChildClassID(param_classid) + ")";
        }
        else
        {
            tableName = tableName + " And tb_c.[ClassID] ='" + SqlSafe(param_classid) + "'";
        }
        preStrSql = "select top " + Param_Loop + " " + tfield + " from " + tableName + tempstr;
      }

      //指定专题
      if (param_specialid == null || param_specialid == "0")
      {
        // Specials work the same way: none or "0" restricts to the current special, but only on
        // special templates. "-1" means any special, and any other value is used as the special
        // ID.
        if (_TemplateType == TempType.Special)
        {
            tableName = tableName + " And tb_zt.[zt_id]='" + SqlSafe(Param_CurrentSpecialID) + "'";
        }

        preStrSql = "select top " + Param_Loop + "  " + tfield + " from " + tableName + " " + tempstr;
      }
      else if (param_specialid == "-1")
      {
        preStrSql = "select top " + Param_Loop + " " + tfield + " from " + tableName + tempstr;
        
      }
      else
      {
          tableName = tableName + " And tb_zt.[zt_id] ='" + SqlSafe(param_specialid) + "'";
          preStrSql = "select top " + Param_Loop + " " + tfield + " from " + tableName + tempstr;
      }

      // On a content page the list is narrowed to the current item itself, which then appears once
      // per joined class or special row.
      if ((_TemplateType == TempType.News))
      {

          tableName = tableName + " And tb_cnt.[n_cont_id]='" + SqlSafe(Param_CurrentNewsID) + "'";

          preStrSql = "select top " + Param_Loop + "  " + tfield + " from " + tableName + " " + tempstr;
      }

      int recordcount = 0;
      int pagecount2 = 0;
      int int_page_num = 1;
      // Page number as in Analyse_freeList: from the request for live pages, from pageindexa
      // otherwise.
      if (ishtmlmake == 0)
      {
          if (HttpContext.Current.Request.QueryString["page"] == null || HttpContext.Current.Request.QueryString["page"] == "")
          {
              int_page_num = 1;
          }
          else
          {
              if (!int.TryParse(HttpContext.Current.Request.QueryString["page"], out int_page_num)) int_page_num = 1;
          }
      }
      else
      {

          int_page_num = pageindexa;
      }


      //读取页面参数
      if (desped != null && desped.ToLower() == "true")
      {
          // Paging is delegated to DbHelper.ExecutePage. It takes the field list, the FROM/WHERE
          // text, tb_cnt.id as key, the ORDER BY clause, the page and the page size, and fills
          // recordcount and pagecount2.
          infoData = DbHelper.ExecutePage(tfield, tableName, "tb_cnt.id", tempstr, int_page_num, Param_Loop, out recordcount, out pagecount2);
          if (int_page_num >= pagecount2)
          {
              int_page_num = pagecount2;
          }
          pagecounta = pagecount2;
      }
      else
      {
          // Without paging, TOP Param_Loop in preStrSql caps the rows in SQL.
          infoData = DbHelper.ExecuteTable(CommandType.Text, preStrSql);
          pagecounta = 1;
      }


      #region //标签阵列生成

      if (infoData == null || infoData.Rows.Count < 1) return string.Empty;

      string s = string.Empty;
      // Default lengths are 30 for the title and 200 for summary and lead text. Only values
      // accepted by Input.IsInteger replace them, and Analyse_ReadNews turns any value of 0 or
      // less into 15.
      int titlenum = 30;
      int contentnum = 200;
      int navinum = 200;
      if (TitleLen != null && Input.IsInteger(TitleLen)) { titlenum = int.Parse(TitleLen); }
      if (ContentLen != null && Input.IsInteger(ContentLen)) { contentnum = int.Parse(ContentLen); }
      if (NaviLen != null && Input.IsInteger(NaviLen)) { navinum = int.Parse(NaviLen); }
      int max = infoData.Rows.Count;
      string[] ColbgCSSS = null;
      bool isDivColor = false;
      if (ColbgCSS != null) { ColbgCSSS = ColbgCSS.Split('|'); isDivColor = true; }

      string tmplist1 = ""; string mulu2 = "";
      string sstemp2 = string.Empty;//临时记录ID的字符串
      int ictemp2 = 0;
      int temprs = 0;//记录横向行数
      int i;
      for (i = 0; i < max; i++)
      {
        mulu2 = mulu2 + infoData.Rows[i]["n_cont_id"].ToString() + ",";
        ColbgCSS = "";
        // sstemp2 ends up as the class URL of the last row rendered and is the target of the
        // "More" link; computing it costs a getClassURL lookup for every row.
        sstemp2 = getClassURL(infoData.Rows[i]["ClassID"].ToString()); sstemp2 = sstemp2.Replace("_rep_page_", "1");
        if (isDivColor)
        {
          //背景
          if (temprs % 2 == 0) ColbgCSS = " class=\"" + ColbgCSSS[0].ToString() + "\"";
          else ColbgCSS = " class=\"" + ColbgCSSS[1].ToString() + "\"";
        }

        // Each row is rendered by Analyse_ReadNews from the row's class, special and content IDs
        // with NewsTF 0, so lead text is passed through Input.GetSubString with NaviLen. The
        // content record is fetched again for every item.
        if (isDiv == "true")
        {
          //背景
          if (isDivColor) s += "<span" + ColbgCSS + ">";
          //序号
          s += getNavi(ShowNavi, NaviCSS, NaviPic, i);
          // JW:ShowClassT "true", in any case, prefixes each item with a bracketed link to its
          // class.
          if (isShowClassT != null && isShowClassT.ToLower() == "true")
          {
            c_classTable infourlss = new c_classTable();
            s += "[<a href=\"" + getClassURL(infoData.Rows[i]["classid"].ToString()).Replace("_rep_page_", "1") + "\">"
            + infourlss.get_classname(infoData.Rows[i]["classid"].ToString()) + "</a>]";
          }
          //主要代码执行位置
          s = s + Analyse_ReadNews(infoData.Rows[i]["classid"].ToString(), infoData.Rows[i]["zt_id"].ToString(), infoData.Rows[i]["n_cont_id"].ToString(),
                                titlenum, contentnum, navinum, Mass_Inserted, "", 1, 1, 0);
          if (isDivColor) s += "</span>";
        }
        else
        {
          isDiv = "false";
          tmplist1 = getNavi(ShowNavi, NaviCSS, NaviPic, i) + " ";
          if (isShowClassT != null && isShowClassT.ToLower() == "true")
          {
            c_classTable infourlss = new c_classTable();
            tmplist1 = tmplist1 + "[<a href=\"" +
                       getClassURL(infoData.Rows[i]["classid"].ToString()).Replace("_rep_page_", "1") + "\">"
                       + infourlss.get_classname(infoData.Rows[i]["classid"].ToString()) + "</a>]";
          }
          //主要代码执行位置
          tmplist1 = tmplist1 + Analyse_ReadNews(infoData.Rows[i]["classid"].ToString(), infoData.Rows[i]["zt_id"].ToString(), infoData.Rows[i]["n_cont_id"].ToString(), 
                                titlenum, contentnum, navinum, Mass_Inserted, "", 1, 1, 0);
          //列数为1时直接输出
          if (intCols == 1)
          {
            tmplist1 = "<tr>\r\n<td" + ColbgCSS + ">\r\n"
              + tmplist1
              + "\r\n</td>\r\n</tr>\r\n";
          }
          else
          {
            tmplist1 = "<td width=\"" + (100 / intCols).ToString() + "%\"" + ColbgCSS + ">\r\n"
              + tmplist1
              + "\r\n</td>\r\n";
            // temprs counts items, so rows break after every intCols-th item, as in the free list.
            if (temprs > 0 && ((temprs + 1) % intCols == 0))
              tmplist1 += "</tr>\r\n<tr>\r\n";
          }
          s += tmplist1;

        }
        temprs++;
      }
      infoData.Clear();
      infoData.Dispose();
      if (isDiv == "false")
      {
        // Opening <tr> and padding as in Analyse_freeList.
        if (s != string.Empty && intCols > 1)
        {
          s = "<tr>\r\n" + s;
          if (i % intCols != 0)
          {
            int countnum = intCols - i;
            if (countnum < 0) { countnum = intCols - i % intCols; }
            for (int ii = 0; ii < countnum; ii++)
              s += "<td width=\"" + (100 / intCols).ToString() + "%\">\r\n </td>\r\n";
          }
          s += "</tr>\r\n";
        }
      }
      // Removes a trailing empty "<tr></tr>" pair written without line breaks.
      if (s.EndsWith("<tr></tr>"))
      {
        s = s.Substring(0, s.Length - "<tr></tr>".Length);
      }
      s = News_List_Head(isDiv, "", "") + s;
      // JW:More adds a right-aligned link under the list. The link is an image when the value ends
      // in .gif or .jpg (case-sensitive) and the value as link text otherwise.
      if (!string.IsNullOrEmpty(More))
      {
        string tempsss = "";
        if (tempsss.Trim() != string.Empty) tempsss = "/" + tempsss;
        if (More.EndsWith(".gif") || More.EndsWith(".jpg"))
        {
          s = s + "<div style=\"width:100%;\" align=\"right\"><a href=\"" + sstemp2 + "\" target=\"_blank\"><img src=\"" + More + "\" border=\"0\"></img></a></div>";
        }
        else
        {
          s = s + "<div style=\"width:100%;\" align=\"right\"><a href=\"" + sstemp2 + "\" target=\"_blank\">" + More + "</a></div>";
        }
      }
      s += News_List_End(isDiv);

      //计算分页标签
      if (desped != null && desped == "true")
      {
        // Pager base URL as in Analyse_freeList; on a content page ("view") it stays empty.
        string fengyelink = "";
        if (_TemplateType == TempType.Class)
        {
          fengyelink = getClassURL(Param_CurrentClassID);
        }
        if (_TemplateType == TempType.Index)
        {
          fengyelink = getsiteURL(Param_ChID);
        }
        if (_TemplateType == TempType.Special)
        {
          fengyelink = getspecialURL(Param_CurrentSpecialID);
        }

        if (ishtmlmake == 0)
        {
            s = s + "<a href=\"" + join_url(fengyelink) + "page=1\">[首页]</a>";
        }
        else
        {
            s = s + "<a href=\"" + join_urla(fengyelink).Replace("_rep_page_", "1") + "\">[首页]</a>";
        }
        int shownumber = 10;
        // Same 10-page window as in Analyse_freeList.
        int total_n = int_page_num / shownumber; int end_n = 0;

        if (int_page_num % shownumber != 0)
        {
          total_n++;
        }
        if ((total_n * shownumber) > (pagecount2))
        {
          end_n = pagecount2;
        }
        else
        {
          end_n = (total_n * shownumber);
        }

        if (int_page_num >= 2)
        {
            if (ishtmlmake == 0)
            {
                s = s + "<a href=\"" + join_url(fengyelink) + "page=" + (int_page_num - 1).ToString() + "\">  [上一页] </a>";
            }
            else
            {
                s = s + "<a href=\"" + join_urla(fengyelink).Replace("_rep_page_", (int_page_num - 1).ToString()) + "\">  [上一页] </a>";
            }
        }

        for (int p_idex = ((total_n - 1) * shownumber + 1); p_idex <= end_n; p_idex++)
        {
          if (int_page_num == p_idex)
          {
              if (ishtmlmake == 0){
                  s = s + "<a href=\"" + join_url(fengyelink) + "page=" + p_idex.ToString() + "\">&lt;" + p_idex.ToString() + "&gt;</a>";
              }
              else
              {
                  s = s + "<a href=\"" + join_urla(fengyelink).Replace("_rep_page_", p_idex.ToString()) + "\">&lt;" + p_idex.ToString() + "&gt;</a>";
              }

          }
          else
          {
              if (ishtmlmake == 0){
                  s = s + "<a href=\"" + join_url(fengyelink) + "page=" + p_idex.ToString() + "\">[" + p_idex.ToString() + "]</a>";
              }
              else
              {
                  s = s + "<a href=\"" + join_urla(fengyelink).Replace("_rep_page_", p_idex.ToString()) + "\">[" + p_idex.ToString() + "]</a>";
              }

          }
        }

        if (int_page_num < pagecount2)
        {
            if (ishtmlmake == 0)
            {
                s = s + "<a href=\"" + join_url(fengyelink) + "page=" + (int_page_num + 1).ToString() + "\">  [下一页] </a>";
            }
            else
            {
                s = s + "<a href=\"" + join_urla(fengyelink).Replace("_rep_page_", (int_page_num + 1).ToString()) + "\"> [下一页] </a>";
            }
        }

        if (ishtmlmake == 0)
        {
            // pagecount2 and recordcount here are the values filled by ExecutePage.
            s = s + "<a href=\"" + join_url(fengyelink)  + "page=" + pagecount2 + "\">[尾页]</a> 共" + recordcount.ToString() + "记录";
        }
        else
        {
            s = s + "<a href=\"" + join_urla(fengyelink).Replace("_rep_page_", pagecount2.ToString()) + "\">[尾页]</a> 共" + recordcount.ToString() + "记录";
        }

      }
      #endregion

      return s;

    }

#endregion

        # region
    /// <summary>
    /// Appends '?' when the URL has no query yet and '&amp;' otherwise, so "page=N" can follow.
    /// "/a/jw_list.aspx?siteid=1&amp;cid=5" gains "&amp;", and "/a/" gains "?".
    /// </summary>
    public string join_url(string url)
    {
        if (url.IndexOf("?") != -1)
        {
            url = url + "&";
        }
        else
        {
            url = url + "?";
        }
        return url;
    }
    #endregion

    #region

    /// <summary>
    /// Unless the last path segment already holds _rep_page_, rebuilds the URL from its first two
    /// '.'-separated pieces with the token between them: "/news/list.html" becomes
    /// "/news/list_rep_page_.html". getClassURL's "jw_list_5__rep_page_.html" is returned
    /// unchanged, and replacing the token with 2 then gives "jw_list_5_2.html". A URL without '.'
    /// makes index [1] throw; the exception is caught and the URL is returned as given.
    /// </summary>
    public string join_urla(string url)
    {
        try
        {
            string dif_url = "";
            for (int iurla = 0; iurla <= url.Split('/').Length - 2; iurla++)
            {
                dif_url = dif_url + url.Split('/')[iurla] + "/";
            }
            string strlast = url.Split('/')[url.Split('/').Length - 1];
            if (strlast.IndexOf("_rep_page_") != -1)
            {
                url = url;
            }
            else
            {
                url = url.Split('.')[0] + "_rep_page_." + url.Split('.')[1];
            }

            return url;
        }
        catch
        {
            return url;
        }
        
    }
    #endregion

    #region 获取站点文件夹

    /// <summary>
    /// Resolves class to site to web root plus site folder, with "//" collapsed to "/". An unknown
    /// class or site gives "/". Each call costs two queries and a settings read.
    /// </summary>
    public string get_site_folder_by_Classid(string ClassID)
    {
        string str = "Select * From " + Pre + "_c_class where classid='" + SqlSafe(ClassID) + "'";
        DataTable tempdt = DbHelper.ExecuteTable(CommandType.Text, str);
        if (tempdt.Rows.Count > 0)
        {
            string str2 = "Select * From " + Pre + "_c_sites where site_id='" + SqlSafe(tempdt.Rows[0]["SiteID"].ToString()) + "'";
            DataTable tempdt2 = DbHelper.ExecuteTable(CommandType.Text, str2);
            if (tempdt2.Rows.Count > 0)
            {
                c_Model ec = new c_Model();
                string webdir = ec.get_setting_value("{JW_syssets_webdir}");
                return (webdir + tempdt2.Rows[0]["site_folder"].ToString()).Replace("//", "/");
            }
        }
        return "/";
    }

    /// <summary>
    /// Same resolution, starting from a special instead of a class.
    /// </summary>
    public string get_site_folder_by_zt_id(string zt_id)
    {
        string str = "Select * From " + Pre + "_c_zhuanti where zt_id='" + SqlSafe(zt_id) + "'";
        DataTable tempdt = DbHelper.ExecuteTable(CommandType.Text, str);
        if (tempdt.Rows.Count > 0)
        {
            string str2 = "Select * From " + Pre + "_c_sites where site_id='" + SqlSafe(tempdt.Rows[0]["SiteID"].ToString()) + "'";
            DataTable tempdt2 = DbHelper.ExecuteTable(CommandType.Text, str2);
            if (tempdt2.Rows.Count > 0)
            {
                c_Model ec = new c_Model();
                string webdir = ec.get_setting_value("{JW_syssets_webdir}");
                return (webdir + tempdt2.Rows[0]["site_folder"].ToString()).Replace("//", "/");
            }
        }
        return "/";
    }
    #endregion

    #region 获取特殊链接URL
    /// <summary>
    /// 获取专题URL
    /// </summary>
    /// <remarks>
    /// 创建时间:2010-1
    /// </remarks>
    /// <param name="zt_ID"></param>
    /// <returns></returns>
    public string getspecialURL(string zt_ID)
    {
      // A special not published as HTML (is_htmled "0") links to jw_special.aspx in its site
      // folder, with siteid and zt_id. Otherwise the link is its stored zt_urlpath under the site
      // folder. An unknown special gives an empty string.
      string strURL = "";
      string str = "Select * From " + Pre + "_c_zhuanti where zt_id='" + SqlSafe(zt_ID) + "'";

      DataTable tempdt = DbHelper.ExecuteTable(CommandType.Text, str);
      if (tempdt.Rows.Count > 0)
      {
        if (tempdt.Rows[0]["is_htmled"].ToString() == "0")
        {
          strURL = get_site_folder_by_zt_id(zt_ID) +
                   "jw_special.aspx?siteid="
                   + tempdt.Rows[0]["SiteID"] + "&zt_id=" + zt_ID;
        }
        else
        {
          strURL = get_site_folder_by_zt_id(zt_ID) + tempdt.Rows[0]["zt_urlpath"];
        }
      }
      return strURL.Replace("//", "/");
    }
    /// <summary>
    /// 获取栏目URL
    /// </summary>
    /// <remarks>
    /// 创建时间:2010-1
    /// </remarks>
    /// <param name="ClassID"></param>
    /// <returns></returns>
    public string getClassURL(string ClassID)
    {
      // Three class kinds are handled. "lanmu" lists link to jw_list.aspx, or, when published as
      // HTML, to jw_list_<id>__rep_page_.html, whose token callers replace with a page number.
      // "danpage" pages link to jw_danpage.aspx or to their stored path with the token inserted by
      // join_urla. "outlink" returns the stored address as is, without the "//" collapse. Any
      // other kind, or an unknown class, gives an empty string.
      string strURL = "";
      string str = "Select * From " + Pre + "_c_class where classid='" + SqlSafe(ClassID) + "'";

      DataTable tempdt = DbHelper.ExecuteTable(CommandType.Text, str);
      if (tempdt.Rows.Count > 0)
      {
        if (tempdt.Rows[0]["is_sysclass_or_link_or_danPage"].ToString() == "lanmu")
        {
          if (tempdt.Rows[0]["is_htmled"].ToString() == "0")
          {
            strURL = get_site_folder_by_Classid(ClassID) +
                     tempdt.Rows[0]["class_folder"] + "jw_list.aspx?siteid="
                     + tempdt.Rows[0]["SiteID"] + "&cid=" + ClassID;
          }
          else
          {
            strURL = get_site_folder_by_Classid(ClassID) + tempdt.Rows[0]["class_folder"] + "jw_list_"
                     + ClassID + "__rep_page_.html";
          }
          strURL = strURL.Replace("//", "/");
        }
        if (tempdt.Rows[0]["is_sysclass_or_link_or_danPage"].ToString() == "danpage")
        {
          if (tempdt.Rows[0]["is_htmled"].ToString() == "0")
          {
            strURL = get_site_folder_by_Classid(ClassID) +
                     tempdt.Rows[0]["class_folder"] + "jw_danpage.aspx?siteid="
                     + tempdt.Rows[0]["SiteID"] + "&cid=" + ClassID;
          }
          else
          {
            strURL = join_urla(tempdt.Rows[0]["danPage_path"].ToString());
          }
          strURL = strURL.Replace("//", "/");
        }

        if (tempdt.Rows[0]["is_sysclass_or_link_or_danPage"].ToString() == "outlink")
        {
          strURL = tempdt.Rows[0]["outlink"].ToString();
        }
      }
        tempdt.Clear();
        tempdt.Dispose();
      return strURL;
    }

    /// <summary>
    /// Gives the dynamic jw_index.aspx address of the site for both live and static rendering. An
    /// unknown site gives an empty string.
    /// </summary>
    public string getsiteURL(string site_id)
    {

      string strURL = "";

      string str2 = "Select * From " + Pre + "_c_sites where site_id='" + SqlSafe(site_id) + "'";

      DataTable temdt2 = DbHelper.ExecuteTable(CommandType.Text, str2);
      if (temdt2.Rows.Count > 0)
      {

        c_Model ec = new c_Model();
        string webdir = ec.get_setting_value("{JW_syssets_webdir}");
        strURL = webdir + temdt2.Rows[0]["site_folder"].ToString()
               + "jw_index.aspx?siteid="
               + site_id;

      }


      return strURL.Replace("//", "/");
    }
    /// <summary>
    /// Returns the web root plus the site's folder, or an empty string when the site is unknown.
    /// </summary>
    public string getsitefolder_by_siteid(string site_id)
    {
      string strURL = "";
      string str2 = "Select * From " + Pre + "_c_sites where site_id='" + SqlSafe(site_id) + "'";
      DataTable temdt2 = DbHelper.ExecuteTable(CommandType.Text, str2);
      if (temdt2.Rows.Count > 0)
      {
        c_Model ec = new c_Model();
        string webdir = ec.get_setting_value("{JW_syssets_webdir}");
        strURL = webdir + temdt2.Rows[0]["site_folder"].ToString();
      }
      return strURL.Replace("//", "/");
    }
    #endregion

    /// <summary>
    /// Fills a class's file-name pattern: {$classid} with the class ID, and {$id} with the numeric
    /// id column of the content record (not n_cont_id). An unknown content ID leaves {$id} in
    /// place.
    /// </summary>
    public string gethtmlfilename(string str, string ClassID, string infoid)
    {
      string str2 = "Select * From " + Pre + "_c_cont where n_cont_id='" + SqlSafe(infoid) + "'";
      DataTable tempdt = DbHelper.ExecuteTable(CommandType.Text, str2);
      str = str.Replace("{$classid}", ClassID);
      if (tempdt.Rows.Count > 0)
      {
        str = str.Replace("{$id}", tempdt.Rows[0]["id"].ToString());
      }

      return str;
    }

    #region 获取信息URL
    /// <summary>
    /// 获取信息URL
    /// </summary>
    /// <remarks>
    /// 创建时间:2010-1
    /// </remarks>
    /// <param name="ClassID"></param>
    /// <param name="infoid"></param>
    /// <returns></returns>
    public string getNewsURL(string ClassID, string infoid)
    {
      // Builds a dynamic jw_view.aspx link with siteid, id and cid. For classes published as HTML,
      // it uses the class folder plus the file name made from class_htmlfileex instead. An unknown
      // class gives an empty string.
      string strURL = "";
      string str = "Select * From " + Pre + "_c_class where classid='" + SqlSafe(ClassID) + "'";

      DataTable tempdt = DbHelper.ExecuteTable(CommandType.Text, str);
      if (tempdt.Rows.Count > 0) 
      {
        if (tempdt.Rows[0]["is_htmled"].ToString() == "0")
        {
          strURL = get_site_folder_by_Classid(ClassID) +
                   tempdt.Rows[0]["class_folder"] + "jw_view.aspx?siteid="
                   + tempdt.Rows[0]["SiteID"] + "&id=" + infoid + "&cid=" + ClassID;
        }
        else
        {
            
          strURL = get_site_folder_by_Classid(ClassID) + tempdt.Rows[0]["class_folder"] +
                   gethtmlfilename(tempdt.Rows[0]["class_htmlfileex"].ToString(), ClassID, infoid);
        }
      }
        tempdt.Clear();
        tempdt.Dispose();
      return strURL.Replace("//", "/");
    }
    #endregion

    #region 根据栏目ID获取类
    /// <summary>
    /// 根据栏目ID获取类
    /// </summary>
    /// <param name="ClassID"></param>
    /// <returns></returns>
    public PubClassInfo GetClassById(string ClassID)
    {
      // Returns an empty PubClassInfo when no row matches, and null when the query or a column
      // read throws. Id is cast straight to int, so the column must hold a 32-bit integer.
      try
      {
        string strSql = "select *";
        strSql = strSql + " from " + Pre + "_c_class where isRecyle=0  and ClassID='" + SqlSafe(ClassID) + "'";
        IDataReader dataReader = DbHelper.ExecuteReader(CommandType.Text, strSql);
        var item = new PubClassInfo();
        if (dataReader.Read())
        {
          item.Id = (int)dataReader["Id"];
          item.ClassID = dataReader["ClassID"].ToString();
          if (dataReader["class_name"] != DBNull.Value) item.ClassCName = dataReader["class_name"].ToString();
          if (dataReader["ParentID"] != DBNull.Value) item.ParentID = dataReader["ParentID"].ToString();
          if (dataReader["is_sysclass_or_link_or_danPage"] != DBNull.Value) item.IsURL = dataReader["is_sysclass_or_link_or_danPage"].ToString();
        }
          dataReader.Close();
        return item;
      }
      catch
      {
        return null;
      }
    }
    #endregion


    #region Get ClassList
    /// <summary>
    /// Get ClassList
    /// </summary>
    /// <returns></returns>
    public IList<PubClassInfo> GetClassList()
    {
      // Returns every non-recycled class of every site, ordered by OrderID and then id, both
      // descending. GetChildClass does its own site and type filtering.
      IList<PubClassInfo> list = new List<PubClassInfo>();
      string strSql = "select *";
      strSql = strSql + " from " + Pre + "_c_class where isRecyle=0  order by OrderID desc,id desc";
      IDataReader dataReader = DbHelper.ExecuteReader(CommandType.Text, strSql);
      while (dataReader.Read())
      {
        var item = new PubClassInfo();
        item.Id = (int)dataReader["Id"];
        item.ClassID = dataReader["classid"].ToString();
        if (dataReader["class_name"] != DBNull.Value) item.ClassCName = dataReader["class_name"].ToString();
        if (dataReader["ParentID"] != DBNull.Value) item.ParentID = dataReader["ParentID"].ToString();
        if (dataReader["is_sysclass_or_link_or_danPage"] != DBNull.Value) item.IsURL = dataReader["is_sysclass_or_link_or_danPage"].ToString();
        if (dataReader["SiteID"] != DBNull.Value) item.SiteID = dataReader["SiteID"].ToString();
        list.Add(item);
      }
        dataReader.Close();
      return list;      
    }
    #endregion


    #region GetChildClassID
    /// <summary>
    /// Builds the IN list for a class and its descendants, with the class itself first: "'5'"
    /// followed by ",'6','8','7'" from GetChildClass.
    /// </summary>
    protected string getChildClassID(string ClassID)
    {
      return "'" + SqlSafe(ClassID) + "'" + GetChildClass(ClassID);
    }
  
    #endregion

    #region 分析递归目录
    /// <summary>
    /// Walks depth-first: each child's ID is followed at once by its own descendants. For 5 with
    /// children 6 and 7, and grandchild 8 under 6, the result is ",'6','8','7'", with children in
    /// the list's OrderID-descending order. Every call reloads the full class list, and a class
    /// that is its own ancestor would recurse without end.
    /// </summary>
    protected string GetChildClass(string ParentID)
    {
      string tchildid = string.Empty;

      //循环取出子栏目.
      IList<PubClassInfo> dtcls = GetClassList();
      if (dtcls != null && dtcls.Count > 0)
      {
        foreach (PubClassInfo p in dtcls)
        {
          // Only regular ('lanmu') classes of the selected site are followed: those whose site
          // equals Param_SiteID, those of the current channel when it is "0", and all of them when
          // it is null or "all". A class that fails this test hides its whole subtree.
          if (p.IsURL == "lanmu" &&
              ((p.SiteID == Param_ChID && Param_SiteID == "0") || p.SiteID == Param_SiteID || Param_SiteID == null || Param_SiteID == "all") )
          {
            if (p.ParentID != null)
            {
              if (p.ParentID == ParentID)
              {
                //TagClassID分析递归
                tchildid = tchildid + ",'" + SqlSafe(p.ClassID) + "'" + GetChildClass(p.ClassID);
              }
            }
          }

        }
      }
      return tchildid;
    }
    #endregion


    #region 获取信息的内容
    /// <summary>
    /// 获取信息的自定义字段值
    /// </summary>
    /// <param name="newsid">信息ID</param>
    /// <param name="zd_name">字段名</param>
    /// <returns></returns>
    public string GetDefinedValue(string newsid,string zd_name)
    {            
            // Reads an extension field by name for a content item through c_Model; the third
            // argument is passed empty.
            c_Model eml = new c_Model();
            return eml.get_a_ext_ziduan_value_by_zdname(zd_name, newsid, "");
    }

      public DataTable get_a_Newsinfo(string newsid )
      {
          // Returns the full content record by its n_cont_id, or an empty table when none matches.
          string str6 = "Select * From " + Pre + "_c_cont where n_cont_id='" + SqlSafe(newsid) + "'";

          return DbHelper.ExecuteTable(CommandType.Text, str6);
      }
    #endregion
    #region unreal reading news param

      /// <summary>
      /// Renders one row of a free-label result into the loop body. The steps run in a fixed order:
      /// nested {JW_syspg_…} labels, quote-stripped fields, request placeholders, raw fields,
      /// HTML-stripped fields, the jwfun_ URL and name functions, and last the nested list. Because
      /// the functions run after the fields, a field can supply their argument, as in
      /// jwfun_get_classurl({#JW:ziduan=classid}).
      /// </summary>
      public string Analyse_ReadNews_free(string str_Style, DataTable rtt, int tindex)
      {
          //读取数据表中的各项信息"{JW_syspg_}
          string regex2 = @"\{JW_syspg_[^\}]+\}";
          Regex elnn11 = new Regex(regex2,  RegexOptions.Compiled);
          Match matchc = elnn11.Match(str_Style);
          // Each {JW_syspg_…} placeholder is rendered as a separate label by rep_per_match, and
          // every copy of it is replaced. The scan then restarts from the beginning, so
          // placeholders that appear in a nested label's output are rendered too. The pattern
          // escapes only the braces of the matched text.
          while (matchc.Success)
          {
              string s3replace = matchc.Value;
              Regex elnn5555 = new Regex(s3replace.Replace("{", "\\{").Replace("}", "\\}"), 
                           RegexOptions.Multiline | RegexOptions.Compiled);
              str_Style = elnn5555.Replace(str_Style, rep_per_match);
              matchc = elnn11.Match(str_Style);
          }

                 //处理ziduan
              string regexdd = @"\{\#JW:ziduan_no_vbcftr=(?<dname>[^\}]+)}";
              int param_lend = 0;
              string tmaryddd = "";

              Regex elnndd = new Regex(regexdd, RegexOptions.Compiled);
              // {#JW:ziduan_no_vbcftr=column[,len]} inserts the column from row tindex with double
              // quotes and line breaks removed, without HTML-encoding. A missing column inserts an
              // error message instead.
              for (Match matchdd = elnndd.Match(str_Style); matchdd.Success; matchdd = matchdd.NextMatch())
              {
                  string sdd3 = matchdd.Groups["dname"].Value;
                  tmaryddd = sdd3;
                  if (sdd3.IndexOf(",") >= 0)
                  {
                      string[] flaarr = sdd3.Split(',');
                      sdd3 = flaarr[0];
                      if (!int.TryParse(flaarr[1], out param_lend)) param_lend = 0;
                  }
                  string tmp2 = "";
                  try
                  {
                      tmp2 = rtt.Rows[tindex][sdd3].ToString();

                  }
                  catch
                  {
                      tmp2 = sdd3+"字段不属于指定表(在" + Mass_Labelname.Replace("{", "").Replace("}", "") + "自由标签里)";
                  }

                  if (param_lend > 0)
                  {
                      tmp2 = Input.GetSubString(tmp2, param_lend);
                  }
                  str_Style = str_Style.Replace("{#JW:ziduan_no_vbcftr=" + tmaryddd + "}", tmp2.Replace("\"", "").Replace("\n", "").Replace("\r", ""));
              }

              // Request placeholders are expanded after the quote-stripped fields and before the
              // raw fields. Such a placeholder held in a quote-stripped field value is expanded;
              // one held in a raw field value is not.
              str_Style = rep_url_cans(str_Style);

              #region zhengchang

              //处理ziduan
              string regexd = @"\{\#JW:ziduan=(?<dname>[^\}]+)}";
              int param_len = 0;
              string tmary = "";

              Regex elnn1 = new Regex(regexd, RegexOptions.Compiled);
              // {#JW:ziduan=column[,len]} inserts the column value unchanged, passed through
              // Input.GetSubString when len is given.
              for (Match match = elnn1.Match(str_Style); match.Success; match = match.NextMatch())
              {
                  string s4 = match.Groups["dname"].Value;
                  param_len = 0;
                  tmary = s4;
                  if (s4.IndexOf(",") >= 0)
                  {
                      string[] flaarr = s4.Split(',');
                      s4 = flaarr[0];
                      if (!int.TryParse(flaarr[1], out param_len)) param_len = 0;
                  }
                  string tmp2 = "";
                  try
                  {
                      tmp2 = rtt.Rows[tindex][s4].ToString();

                  }
                  catch
                  {
                      tmp2 = s4 + "字段不属于指定表(在" + Mass_Labelname.Replace("{", "").Replace("}", "") + "自由标签里)";
                  }

                  if (param_len > 0)
                  {
                      tmp2 = Input.GetSubString(tmp2, param_len);
                  }
                  str_Style = str_Style.Replace("{#JW:ziduan=" + tmary + "}", tmp2);
              }
              #endregion

              #region

              //处理nohtml
              string regex9 = @"\{\#NOHTML:ziduan=(?<dname>[^\}]+)}";
              int param_len9 = 0;
              string tmary9 = "";
              Regex elnn9 = new Regex(regex9, RegexOptions.Compiled);
              // {#NOHTML:ziduan=column[,len]} passes the value through Input.LostHTML first, and
              // only then applies len.
              for (Match match2 = elnn9.Match(str_Style); match2.Success; match2 = match2.NextMatch())
              {
                  string s9 = match2.Groups["dname"].Value;
                  tmary9 = s9;
                  if (s9.IndexOf(",") >= 0)
                  {
                      string[] flaarr = s9.Split(',');
                      s9 = flaarr[0];
                      if (!int.TryParse(flaarr[1], out param_len9)) param_len9 = 0;
                  }
                  string tmp2 = "";
                  try
                  {
                      tmp2 = rtt.Rows[tindex][s9].ToString();

                  }
                  catch
                  {
                      tmp2 = s9 + "字段不属于指定表(在" + Mass_Labelname.Replace("{", "").Replace("}", "") + "自由标签里)";
                  }

                  tmp2 = Input.LostHTML(tmp2);

                  if (param_len9 > 0)
                  {
                      tmp2 = Input.GetSubString(tmp2, param_len9);
                  }
                  str_Style = str_Style.Replace("{#NOHTML:ziduan=" + tmary9 + "}", tmp2);
              }



              #endregion


              #region 获取新闻URL
              //处理getnewsurl
              string regex = @"jwfun_get_newsurl\(\s{0,}(?<infoid>[^\)\;]{1,})\;\s{0,}(?<classid>[^\)\;]{1,})\s{0,}\)";
              int param_len2 = 0;
              string tmary2 = "";


              Regex elnn = new Regex(regex, RegexOptions.Compiled);
              // jwfun_get_newsurl(infoid;classid) takes two arguments separated by ';', each
              // trimmed. When classid holds a comma-separated list, only its first entry is used.
              // The whole call text is replaced by the result of getNewsURL.
              for (Match match1 = elnn.Match(str_Style); match1.Success; match1 = match1.NextMatch())
              {
                  string infoiddd = match1.Groups["infoid"].Value;
                  string classiddd = match1.Groups["classid"].Value;
                  if (classiddd.IndexOf(",") != -1)
                  {
                      classiddd = classiddd.Split(',')[0];
                  }
                  str_Style = str_Style.Replace(match1.Value, getNewsURL(classiddd.Trim(), infoiddd.Trim()));
              }
              #region 获取栏目URL
              //处理getclassurl
              regex = @"jwfun_get_classurl\(\s{0,}(?<classid>[^\)\;]{1,})\s{0,}\)";
              param_len2 = 0;
              tmary2 = "";

              elnn = new Regex(regex, RegexOptions.Compiled);
              // jwfun_get_classurl(classid) becomes the class URL with its page token set to 1;
              // the same first-entry rule applies.
              for (Match match12 = elnn.Match(str_Style); match12.Success; match12 = match12.NextMatch())
              {
                  string classiddd = match12.Groups["classid"].Value;
                  if (classiddd.IndexOf(",") != -1)
                  {
                      classiddd = classiddd.Split(',')[0];
                  }
                  str_Style = str_Style.Replace(match12.Value, getClassURL(classiddd.Trim()).Replace("_rep_page_","1"));
              }
              #endregion
              #region 获栏目名称
              //处理getclassname
              regex = @"jwfun_get_classname\(\s{0,}(?<classid>[^\)\;]{1,})\s{0,}\)";
              param_len2 = 0;
              tmary2 = "";

              elnn = new Regex(regex, RegexOptions.Compiled);
              // jwfun_get_classname(classid) becomes the class name from c_classTable; the same
              // first-entry rule applies.
              for (Match match122 = elnn.Match(str_Style); match122.Success; match122 = match122.NextMatch())
              {
                  string classiddd = match122.Groups["classid"].Value;
                  if (classiddd.IndexOf(",") != -1)
                  {
                      classiddd = classiddd.Split(',')[0];
                  }
                  c_classTable temcls = new c_classTable();

                  str_Style = str_Style.Replace(match122.Value, temcls.get_classname(classiddd.Trim()));
              }
              #endregion
              #endregion

              #region 处理di2cen

              int iotemp=0;
              // Free-label type "2" fills {#innerText} with the second-level list built from this
              // row, so the second SQL runs once per row. Page 0 and ishtmlmake 0 are passed, so
              // the nested call reads the page from the request.
              if (Mass_type == "2")
              {
                  str_Style = str_Style.Replace("{#innerText}", Analyse_freeList_di2cen(rtt, tindex, 0, out iotemp, 0));
              }
              #endregion
          return str_Style;
      }



      /// <summary>
      /// Second-level row renderer: the same steps as Analyse_ReadNews_free, but without
      /// {#innerText}, so nesting stops at two levels.
      /// </summary>
      public string Analyse_ReadNews_free_di2cen(string str_Style, DataTable rtt, int tindex)
      {
          //读取数据表中的各项信息"{JW_syspg_}
          string regex2 = @"\{JW_syspg_[^\}]+\}";
          Regex elnn11 = new Regex(regex2, RegexOptions.Compiled);
          Match matchc = elnn11.Match(str_Style);
          while (matchc.Success)
          {
              string s3replace = matchc.Value;
              Regex elnn5555 = new Regex(s3replace.Replace("{", "\\{").Replace("}", "\\}"),
                           RegexOptions.Multiline | RegexOptions.Compiled);
              str_Style = elnn5555.Replace(str_Style, rep_per_match);
              matchc = elnn11.Match(str_Style);
          }

          //处理ziduan
          string regexdd = @"\{\#JW:ziduan_no_vbcftr=(?<dname>[^\}]+)}";
          int param_lend = 0;
          string tmaryddd = "";

          Regex elnndd = new Regex(regexdd, RegexOptions.Compiled);
          for (Match matchdd = elnndd.Match(str_Style); matchdd.Success; matchdd = matchdd.NextMatch())
          {
              string sdd3 = matchdd.Groups["dname"].Value;
              tmaryddd = sdd3;
              if (sdd3.IndexOf(",") >= 0)
              {
                  string[] flaarr = sdd3.Split(',');
                  sdd3 = flaarr[0];
                  if (!int.TryParse(flaarr[1], out param_lend)) param_lend = 0;
              }
              string tmp2 = "";
              try
              {
                  tmp2 = rtt.Rows[tindex][sdd3].ToString();

              }
              catch
              {
                  tmp2 = sdd3 + "字段不属于指定表(在" + Mass_Labelname.Replace("{", "").Replace("}", "") + "自由标签里)";
              }

              if (param_lend > 0)
              {
                  tmp2 = Input.GetSubString(tmp2, param_lend);
              }
              str_Style = str_Style.Replace("{#JW:ziduan_no_vbcftr=" + tmaryddd + "}", tmp2.Replace("\"", "").Replace("\n", "").Replace("\r", ""));
          }

          str_Style = rep_url_cans(str_Style);

          #region zhengchang
          //处理ziduan
          string regexd = @"\{\#JW:ziduan=(?<dname>[^\}]+)}";
          int param_len = 0;
          string tmary = "";

          Regex elnn1 = new Regex(regexd, RegexOptions.Compiled);
          for (Match match = elnn1.Match(str_Style); match.Success; match = match.NextMatch())
          {
              string s4 = match.Groups["dname"].Value;
              tmary = s4;
              if (s4.IndexOf(",") >= 0)
              {
                  string[] flaarr = s4.Split(',');
                  s4 = flaarr[0];
                  if (!int.TryParse(flaarr[1], out param_len)) param_len = 0;
              }
              string tmp2 = "";
              try
              {
                  tmp2 = rtt.Rows[tindex][s4].ToString();

              }
              catch
              {
                  tmp2 = s4 + "字段不属于指定表(在" + Mass_Labelname.Replace("{", "").Replace("}", "") + "自由标签里)";
              }

              if (param_len > 0)
              {
                  tmp2 = Input.GetSubString(tmp2, param_len);
              }
              str_Style = str_Style.Replace("{#JW:ziduan=" + tmary + "}", tmp2);
          }
          #endregion


          #region

          //处理nohtml
          string regex9 = @"\{\#NOHTML:ziduan=(?<dname>[^\}]+)}";
          int param_len9 = 0;
          string tmary9 = "";
          Regex elnn9 = new Regex(regex9, RegexOptions.Compiled);
          for (Match match2 = elnn9.Match(str_Style); match2.Success; match2 = match2.NextMatch())
          {
              string s9 = match2.Groups["dname"].Value;
              tmary9 = s9;
              if (s9.IndexOf(",") >= 0)
              {
                  string[] flaarr = s9.Split(',');
                  s9 = flaarr[0];
                  if (!int.TryParse(flaarr[1], out param_len9)) param_len9 = 0;
              }
              string tmp2 = "";
              try
              {
                  tmp2 = rtt.Rows[tindex][s9].ToString();

              }
              catch
              {
                  tmp2 = s9 + "字段不属于指定表(在" + Mass_Labelname.Replace("{", "").Replace("}", "") + "自由标签里)";
              }

              tmp2 = Input.LostHTML(tmp2);

              if (param_len9 > 0)
              {
                  tmp2 = Input.GetSubString(tmp2, param_len9);
              }
              str_Style = str_Style.Replace("{#NOHTML:ziduan=" + tmary9 + "}", tmp2);
          }



          #endregion


          #region 获取新闻URL
          //处理getnewsurl
          string regex = @"jwfun_get_newsurl\(\s{0,}(?<infoid>[^\)\;]{1,})\;\s{0,}(?<classid>[^\)\;]{1,})\s{0,}\)";
          int param_len2 = 0;
          string tmary2 = "";


          Regex elnn = new Regex(regex, RegexOptions.Compiled);
          for (Match match1 = elnn.Match(str_Style); match1.Success; match1 = match1.NextMatch())
          {
              string infoiddd = match1.Groups["infoid"].Value;
              string classiddd = match1.Groups["classid"].Value;
              if (classiddd.IndexOf(",") != -1)
              {
                  classiddd = classiddd.Split(',')[0];
              }
              str_Style = str_Style.Replace(match1.Value, getNewsURL(classiddd.Trim(), infoiddd.Trim()));
          }
          #region 获取栏目URL
          //处理getclassurl
          regex = @"jwfun_get_classurl\(\s{0,}(?<classid>[^\)\;]{1,})\s{0,}\)";
          param_len2 = 0;
          tmary2 = "";

          elnn = new Regex(regex, RegexOptions.Compiled);
          for (Match match12 = elnn.Match(str_Style); match12.Success; match12 = match12.NextMatch())
          {
              string classiddd = match12.Groups["classid"].Value;
              if (classiddd.IndexOf(",") != -1)
              {
                  classiddd = classiddd.Split(',')[0];
              }
              str_Style = str_Style.Replace(match12.Value, getClassURL(classiddd.Trim()).Replace("_rep_page_", "1"));
          }
          #endregion
          #region 获栏目名称
          //处理getclassname
          regex = @"jwfun_get_classname\(\s{0,}(?<classid>[^\)\;]{1,})\s{0,}\)";
          param_len2 = 0;
          tmary2 = "";

          elnn = new Regex(regex, RegexOptions.Compiled);
          for (Match match122 = elnn.Match(str_Style); match122.Success; match122 = match122.NextMatch())
          {
              string classiddd = match122.Groups["classid"].Value;
              if (classiddd.IndexOf(",") != -1)
              {
                  classiddd = classiddd.Split(',')[0];
              }
              c_classTable temcls = new c_classTable();

              str_Style = str_Style.Replace(match122.Value, temcls.get_classname(classiddd.Trim()));
          }
          #endregion
          #endregion

          return str_Style;
      }


#region
    //处理字符替换
    /// <summary>
    /// 处理字符替换
    /// </summary>
    /// <param name="m"></param>
    /// <returns></returns>
    public string rep_per_match(Match m)
    {
      // MatchEvaluator for the {JW_syspg_…} expansion. It builds a Label from the placeholder text
      // and sets it up as an index-page label for a live request with an empty site ID. It then
      // calls GetContentFromDB and MakeHtmlCode and returns FinalHtmlCode.
      string s = m.Value;
        Label el = Label.GetLabel(s);
        el.TemplateType = TempType.Index;
        el.CurrentSiteID = "";
        el.ishtmlmake = 0;
        el.GetContentFromDB();
        el.MakeHtmlCode();
        return el.FinalHtmlCode;
    }
#endregion

    /// <summary>
    /// 解析读取新闻内容[可以用ext属性,也可以自带默认]
    /// </summary>
    /// <remarks>
    /// <para>创建时间:2009-11</para>
    /// <para>最后修改时间:2010-1</para>
    /// <para>修改说明:完全按中文站模板布局定义标签</para>
    /// </remarks>
    /// <example>
    /// 无
    /// </example>
    /// <param name="id">信息的ID</param>
    /// <param name="str_Style">显示的字符串类型</param>
    /// <param name="styleid">样式表ID[暂时仅在easpx和ewsps的Module_Content的样式也可用]</param>
    /// <param name="NewsTF">返回的是否进行导读处理[0不进行直接返回,1进行处理,这样减少通过字符截取方式处理的复杂度]</param>
    /// <param name="currentPageNum">当前页数</param>
    /// <param name="EndPageNum">总页数</param>
    /// <returns></returns>
    public string Analyse_ReadNews(string classid, string zt_id, string id, int TitleNumer, int ContentNumber, int NaviNumber, 
                                  string str_Style, string styleid,
                                    int currentPageNum, int EndPageNum, int NewsTF)
    {
      //获得信息内容
      DataTable infoData = get_a_Newsinfo(id);

      //标题,摘要,导读长度处理
      if (TitleNumer <= 0) TitleNumer = 15;
      // Lengths of 0 or less become 15 for title, summary and lead text.
      if (ContentNumber <= 0) ContentNumber = 15;
      if (NaviNumber <= 0) NaviNumber = 15;

      //读取数据表中的各项信息"{JW_syspg_}
      string regex2 = @"\{JW_syspg_[^\}]+\}";
      // Nested labels are expanded first, as in the free-row renderer, so their output can still
      // contain the item placeholders handled below.
      Regex elnn11 = new Regex(regex2, RegexOptions.Compiled);
      Match matchc = elnn11.Match(str_Style);
      while (matchc.Success)
      {
          string s3replace = matchc.Value;
          Regex elnn5555 = new Regex(s3replace.Replace("{", "\\{").Replace("}", "\\}"), 
                           RegexOptions.Multiline | RegexOptions.Compiled);
          str_Style = elnn5555.Replace(str_Style, rep_per_match);
          matchc = elnn11.Match(str_Style);
      }

      //处理标题长度 Param_Title
      if (str_Style.IndexOf("{#Title}") > -1)
      {
        // The title is passed through Input.GetSubString with TitleNumer. The content ID must
        // exist, since Rows[0] is read without a check here and unconditionally for {#Click}
        // below.
        string tempstr = infoData.Rows[0]["n_title"].ToString();
        string tempstr2 = "";
        tempstr = Input.GetSubString(tempstr, TitleNumer);
        str_Style = str_Style.Replace("{#Title}", tempstr);
      }

      //处理大标题
      if (str_Style.IndexOf("{#uTitle}") > -1)
      {
        str_Style = str_Style.Replace("{#uTitle}", infoData.Rows[0]["title_full"].ToString());
      }

      //处理副标题
      if (str_Style.IndexOf("{#sTitle}") > -1)
      {
        str_Style = str_Style.Replace("{#sTitle}", infoData.Rows[0]["title_fu"].ToString());
      }


      #region 获取新闻URL

      if (str_Style.IndexOf("{#URL}") > -1)
      {
        string tempstr = "";
        // Each {#URL} costs the class lookups of getNewsURL.
        tempstr = getNewsURL(classid, id);
        str_Style = str_Style.Replace("{#URL}", tempstr);
      }
      #endregion

      #region//时间显示
      // {#Date} is the write time as the database value's ToString, in the server culture's
      // format.
      if (str_Style.IndexOf("{#Date}") > -1)
      {
        str_Style = str_Style.Replace("{#Date}", infoData.Rows[0]["n_writetime"].ToString());
      }
      try
      {
        // The write time is parsed once for the date parts; if parsing throws, every remaining
        // {#Date…} placeholder is left in the output. {#DateShort} pads month and day, for example
        // 2010-01-05. {#Date:Year02} drops the first two digits of the year (2010 gives 10), and
        // the other parts are unpadded.
        DateTime Date = DateTime.Parse(infoData.Rows[0]["n_writetime"].ToString());
        if (str_Style.IndexOf("{#DateShort}") > -1)
        {
          string Year = Date.Year.ToString();
          string Month = Date.Month.ToString();
          Month = Month.Length < 2 ? "0" + Month : Month;
          string Day = Date.Day.ToString();
          Day = Day.Length < 2 ? "0" + Day : Day;
          str_Style = str_Style.Replace("{#DateShort}", Year + "-" + Month + "-" + Day);
        }
        if (str_Style.IndexOf("{#Date:Year02}") > -1) str_Style = str_Style.Replace("{#Date:Year02}", Date.Year.ToString().Remove(0, 2));
        if (str_Style.IndexOf("{#Date:Year04}") > -1) str_Style = str_Style.Replace("{#Date:Year04}", Date.Year.ToString());
        if (str_Style.IndexOf("{#Date:Month}") > -1) str_Style = str_Style.Replace("{#Date:Month}", Date.Month.ToString());
        if (str_Style.IndexOf("{#Date:Day}") > -1) str_Style = str_Style.Replace("{#Date:Day}", Date.Day.ToString());
        if (str_Style.IndexOf("{#Date:Hour}") > -1) str_Style = str_Style.Replace("{#Date:Hour}", Date.Hour.ToString());
        if (str_Style.IndexOf("{#Date:Minute}") > -1) str_Style = str_Style.Replace("{#Date:Minute}", Date.Minute.ToString());
        if (str_Style.IndexOf("{#Date:Second}") > -1) str_Style = str_Style.Replace("{#Date:Second}", Date.Second.ToString());
      }
      catch { }
      #endregion

      //处理点击数
      str_Style = str_Style.Replace("{#Click}", infoData.Rows[0]["n_hits"].ToString());

      //处理缩略图
      if (str_Style.IndexOf("{#sPicture}") > -1)
      {
        str_Style = str_Style.Replace("{#sPicture}", infoData.Rows[0]["n_smallpic"].ToString());
      }

      #region //处理有Style导读标签
      // {$NaviContent[ … ]} wraps markup that is shown only when the item has lead text. 14 is the
      // length of "{$NaviContent[", and the inner text runs to the first "]}". With
      // "{$NaviContent[<p>{#NaviContent}</p>]}" and lead text abc the result is "<p>abc</p>"; with
      // no lead text the whole wrapper is removed. NewsTF 1 inserts the full lead text; otherwise
      // it passes through Input.GetSubString with NaviNumber.
      if (str_Style.IndexOf("{$NaviContent[") > -1 && str_Style.IndexOf("]}") > -1)
      {
        int indtemp1 = str_Style.IndexOf("{$NaviContent[");
        int endtemp1 = str_Style.IndexOf("]}");
        int lentemp1 = endtemp1 - (indtemp1 + 14);
        string c_NC_1 = str_Style.Substring(indtemp1 + 14, lentemp1);
        string value_nc_1 = string.Empty;
        if (c_NC_1.IndexOf("{#NaviContent}") > -1)
        {
          if (NewsTF == 1)
          {
            value_nc_1 = c_NC_1.Replace("{#NaviContent}", infoData.Rows[0]["n_daodu"].ToString());
          }
          else
          {
            if (infoData.Rows[0]["n_daodu"].ToString() != "")
            {
              value_nc_1 = c_NC_1.Replace("{#NaviContent}",
                        Input.GetSubString(infoData.Rows[0]["n_daodu"].ToString(),
                                           NaviNumber));
            }
            else { value_nc_1 = c_NC_1.Replace("{#NaviContent}", ""); }
            
          }
        }
        if (infoData.Rows[0]["n_daodu"].ToString() != string.Empty)
        {
          // Removing every "{$NaviContent[" and "]}" affects the whole body, not only this
          // wrapper.
          str_Style = str_Style.Replace(c_NC_1, value_nc_1).Replace("{$NaviContent[", "").Replace("]}", "");
        }
        else
        {
          // The placeholder goes first. The wrapper is then rebuilt around value_nc_1, which
          // equals the inner text with the placeholder removed, so it matches the remaining
          // wrapper exactly.
          str_Style = str_Style.Replace("{#NaviContent}", "").Replace("{$NaviContent[" + value_nc_1 + "]}", "");
        }
      }
      #endregion

      #region//处理导读NaviContent
      // {$#NaviContent} is the bare form: the full or cut lead text, or empty when there is none.
      if (str_Style.IndexOf("{$#NaviContent}") > -1)
      {
        if (NewsTF == 1)
        {
          str_Style = str_Style.Replace("{$#NaviContent}", infoData.Rows[0]["n_daodu"].ToString());
        }
        else
        {
          if (infoData.Rows[0]["n_daodu"].ToString() != string.Empty)
          {
            str_Style = str_Style.Replace("{$#NaviContent}", Input.GetSubString(infoData.Rows[0]["n_daodu"].ToString(), NaviNumber));
          }
          else { str_Style = str_Style.Replace("{$#NaviContent}", ""); }
        }
      }
      #endregion
      #region//处理标签Tags
      if (str_Style.IndexOf("{#Tags}") > -1)
      {

        str_Style = str_Style.Replace("{#Tags}", infoData.Rows[0]["n_tags"].ToString());
      }
      #endregion

      #region//处理栏目名称
      if (str_Style.IndexOf("{#class_name}") > -1)
      {
        c_classTable temdt4 = new c_classTable();
        str_Style = str_Style.Replace("{#class_name}", temdt4.get_classname(classid));

      }
      #endregion
      #region//处理栏目链接
      if (str_Style.IndexOf("{#class_path}") > -1)
      {
        string tempstrurl = getClassURL(classid).Replace("_rep_page_", "1");
        str_Style = str_Style
          .Replace("{#class_path}", tempstrurl);
      }
      #endregion
      #region//处理栏目关键词
      if (str_Style.IndexOf("{#class_keywords}") > -1)
      {
        c_classTable temdt3 = new c_classTable();
        // The class must exist, since the first row of get_class_info is read without a check; the
        // same holds for the description below.
        str_Style = str_Style.Replace("{#class_keywords}", temdt3.get_class_info(classid).Rows[0]["meta_keywords"].ToString());
      }
      #endregion
      #region//处理栏目描述
      if (str_Style.IndexOf("{#class_descript}") > -1)
      {
        c_classTable temdt3 = new c_classTable();
        str_Style = str_Style.Replace("{#class_descript}", temdt3.get_class_info(classid).Rows[0]["meta_descript"].ToString());
      }
      #endregion
      #region//处理专题名称
      if (str_Style.IndexOf("{#special_Name}") > -1)
      {
        d_zhuanti temdt = new d_zhuanti();
        // The special name comes from d_zhuanti for the row's zt_id.
        str_Style = str_Style.Replace("{#special_Name}", temdt.get_zhuantiname(zt_id));
      }
      #endregion
      #region//处理专题链接
      if (str_Style.IndexOf("{#special_Path}") > -1)
      {

        str_Style = str_Style.Replace("{#special_Path}", getspecialURL(zt_id));

      }

      #endregion

      #region//处理ziduan
      string regex4 = @"\{\#JW:ziduan=(?<dname>[^\}]+)}";
      int param_len4 = 0;
      string tmary4 = "";

      Regex elnn4 = new Regex(regex4, RegexOptions.Compiled);
      // Here {#JW:ziduan=…} reads an extension field of the content item through GetDefinedValue,
      // not a column of a result row as in the free-label renderers.
      for (Match match3 = elnn4.Match(str_Style); match3.Success; match3 = match3.NextMatch())
      {
        string s5 = match3.Groups["dname"].Value;
        tmary4 = s5;
        if (s5.IndexOf(",") >= 0)
        {
          string[] flaarr = s5.Split(',');
          s5 = flaarr[0];
          if (!int.TryParse(flaarr[1], out param_len4)) param_len4 = 0;
        }
        string tmp3 = GetDefinedValue(infoData.Rows[0]["n_cont_id"].ToString(), s5);
        if (param_len4 > 0)
        {
          tmp3 = Input.GetSubString(tmp3, param_len4);
        }
        str_Style = str_Style.Replace("{#JW:ziduan="+tmary4+"}", tmp3);
      }
      #endregion

      #region

        //处理ziduan_no_vbcftr
      string regex9 = @"\{\#JW:ziduan_no_vbcftr=(?<dname>[^\}]+)}";
      int param_len9 = 0;
      string tmary9 = "";
      Regex elnn9 = new Regex(regex9, RegexOptions.Compiled);
      // The quote-stripped form runs after the raw form above, and its value passes through
      // Input.GetSubString when len is given.
      for (Match match2 = elnn9.Match(str_Style); match2.Success; match2 = match2.NextMatch())
      {
          string s9 = match2.Groups["dname"].Value;
          tmary9 = s9;
          if (s9.IndexOf(",") >= 0)
          {
              string[] flaarr = s9.Split(',');
              s9 = flaarr[0];
              if (!int.TryParse(flaarr[1], out param_len9)) param_len9 = 0;
          }
          string tmp2 = "";
          tmp2 = GetDefinedValue(infoData.Rows[0]["n_cont_id"].ToString(), s9);

          if (param_len9 > 0)
          {
              tmp2 = Input.GetSubString(tmp2, param_len9);
          }
          str_Style = str_Style.Replace("{#JW:ziduan_no_vbcftr=" + tmary9 + "}", tmp2.Replace("\"", "").Replace("\n", "").Replace("\r", ""));
      }
      #endregion



        // Request placeholders run last here, so any that appear inside inserted values, titles
        // and fields included, are expanded too.
        str_Style = rep_url_cans(str_Style);

      return str_Style;
    }
#endregion
#endregion




#region 辅助生成方法

      #region List 布局调用方式的设置。

      /// <summary>
      /// Table layout opens a full-width, borderless table; span layout starts with a line break;
      /// "none" and any other value add nothing.
      /// </summary>
      protected string News_List_Head(string isDiv, string ulID, string ulClass)
      {
          string ret = string.Empty;
          //判断是否有DIV

          //判断外围类型
          if (string.IsNullOrEmpty(isDiv) || isDiv == "false")
          {
              ret += "<table border=\"0\" cellspacing=\"0\" cellpadding=\"0\" width=\"100%\">\r\n";
          }
          else
          {
              if (isDiv == "true")
              {
                  ret += newLine;
              }
          }

        return ret;
      }

      #endregion

      #region 终止标签输出定义
      /// <summary>
      /// Closes what News_List_Head opened: &lt;/table&gt; for "false", a line break for "true",
      /// and nothing otherwise.
      /// </summary>
      protected string News_List_End(string isDiv)
      {
          //输出除方式1为DIV类型其它的
          if (isDiv == "true") return newLine;
          if (isDiv == "false")
          {
              return "</table>\r\n";
          }
          else if (isDiv == "none")
          {
              return "";
          }
          else return "";
      }
      #endregion
      #region 方法五：生成导航;
      /// <summary>
      /// 方法五：生成导航
      /// </summary>
      /// <remarks>修改:2008-07-02</remarks>
      /// <param name="ShowNavi">导航类型:中文('a.',大1,小2)|数字('a.',大1,小2)|图片('a.',大1,小2)|无('',大1,小2)</param>
      /// <param name="NaviCSS">种类样式编号(list的在SFR表中,Label的在Label_Style表中样式)</param>
      /// <param name="i">序号A {'a';i=0,1,2,3...}|1{'1';i=0,1,...}</param>
      /// <returns></returns>
      protected string getNavi(string ShowNavi, string NaviCSS, string NaviPic, int i)
      {
        string ret_navi_string = string.Empty;
        string ret_navi_Stringleft = string.Empty;
        string ret_navi_Stringright = string.Empty;
        // JW:NaviCSS wraps the marker in a dd element with that class.
        if (NaviCSS != null && NaviCSS != "")
        {
          ret_navi_Stringleft = "<dd class=\"" + NaviCSS + "\">";
          ret_navi_Stringright = "</dd>";
        }


        // 类型判断
        switch (ShowNavi)
        {
          // ShowNavi "1" numbers items from 1, since i is 0-based.
          case "1":
            i++;
            ret_navi_string = ret_navi_Stringleft + i.ToString() + ret_navi_Stringright;
            break;
          // "2" gives upper-case letters starting at 'A' for i = 0, and "3" gives lower-case
          // letters starting at 'a'; indexes above 26 get no marker. Other or null values give no
          // marker, but the trailing space is always returned.
          case "2":
            //大写字母
            if (i <= 26)
              ret_navi_string = ret_navi_Stringleft + ((Char)(i + 65)).ToString() + ret_navi_Stringright;
            break;
          case "3":
            //小写字母
            if (i <= 26)
              ret_navi_string = ret_navi_Stringleft + ((Char)(i + 97)).ToString() + ret_navi_Stringright;
            break;
        }
        return ret_navi_string + " ";
      }

      #endregion
#endregion
    }
}
