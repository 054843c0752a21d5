/*
 * Builds a category page for the cid in the query string. After a domain licence check, it loads
 * the category row and refuses categories that are missing or set to generated HTML. It then reads
 * the row's template file as UTF-8 and expands every {JW_...} label through the template object's
 * per-label evaluator. The category id and site id are first stored in thread-static fields of
 * Process_theTemplet. The result then goes through rep_tmp_engine_page with those fields before it
 * is returned.
 */
using System;
using WELVOZA.lib.comm;
using System.Web;
using System.Data.Common;
using WELVOZA.lib.dalFactory;
using WELVOZA.lib.dalFactoryData;
using WELVOZA.lib.dalFactoryDb;
using System.IO;
using System.Text.RegularExpressions;
using System.Data;

namespace WELVOZA.lib.Process_Templet
{
    public class Process_theTemplet_ext : DbBase
    {
        /// <summary>
        /// 栏目页处理,在这里加上各个业务逻辑判断
        /// </summary>
        /// <param name="refee">模板处理对象</param>
        /// <returns>页面内容或错误信息</returns>
        public string Process_classpage(Process_theTemplet refee)
        {
            refee.chk_is_in_root();

            //所有的访问没有域名访问权限的直接返回
            if (LabelMass_ext.is_shangyeban == 1)
            {
                chkhost chust = new chkhost();
                // On an unlicensed host the method stops here and returns the error text instead
                // of page content.
                if (!chust.is_my_webhost())
                {
                    return "当前域名的访问未被授权!,您的商业版绑定的域名不是当前域名";
                }
            }

            string cid = "";
            // A missing or empty cid leaves cid as an empty string, and it is still used in the
            // query below.
            if (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["cid"]))
            {
                cid = HttpContext.Current.Request.QueryString["cid"];
            }

            string strSql = "";
            strSql = "Select * From " + Pre + "_c_class where classid=@cid";
            DataTable dtc = DbHelper.ExecuteTable(CommandType.Text, strSql, new DbParameter[] { welvozaDbParameter.make("@cid", cid) });
            if (dtc.Rows.Count == 0)
            {
                return "error!<div style='border-top:#cccccc 1px solid;width:900px;height:1px'></div>没有找到这个分类，可能此分类已被删除";
            }
            // A value of "1" means the category is served as generated HTML, so this page refuses
            // to render it.
            if (dtc.Rows[0]["is_htmled"].ToString() == "1")
            {
                return "error!<div style='border-top:#cccccc 1px solid;width:900px;height:1px'></div>这个栏目页已经设置为生成html，不能通过本aspx页浏览";
            }

            string siteid = dtc.Rows[0]["SiteID"].ToString();
            DataTable dtr = DbHelper.ExecuteTable(CommandType.Text, strSql, new DbParameter[] { welvozaDbParameter.make("@cid", cid) });


            string filepath = dtc.Rows[0]["classpage_template"].ToString(); ;//模板路径

            //如果没有这个模板，就返回错误信息!
            string tmp_path = "";
            // The template path is resolved under the application root; tmp_path is empty, so
            // filepath is taken as relative to the site root.
            if (!File.Exists(HttpRuntime.AppDomainAppPath + tmp_path + filepath))
            {
                string tmperrmsg = "error!<div style='border-top:#cccccc 1px solid;width:900px;height:1px'></div>栏目["+dtc.Rows[0]["class_name"] +"](ID="+dtc.Rows[0]["classid"]+")没有栏目模板或者设置的模板找不到,设置的模板路径= "
                    + filepath + " ,请在栏目管理里设置";

                dtr.Dispose();
                dtc.Dispose();
                return tmperrmsg;
            }

            file_rw rw = new file_rw();
            string content = rw.read_a_file_utf8(tmp_path + filepath);
            string strReturn = content;

            string pattern3 = @"\{JW_[^\}]+\}";
            Process_theTemplet.c_cid = cid;
            Process_theTemplet.c_siteid = siteid;

            Regex redd = new Regex(pattern3, RegexOptions.Compiled);
            // Each pass escapes the first label found as a literal pattern, replaces every occurrence of
            // that label at once, then rescans from the start. For "{JW_a}x{JW_a}{JW_b}", the
            // first pass replaces both {JW_a} labels and the second replaces {JW_b}; the loop ends
            // when no label remains.
            Match mact = redd.Match(strReturn);
            while (mact.Success)
            {
                string stb = mact.Value;

                Regex red2 = new Regex(Regex.Escape(stb),
                    RegexOptions.Compiled | RegexOptions.Multiline);
                strReturn = red2.Replace(strReturn, new MatchEvaluator(refee.rep_per_match_class));
                mact = redd.Match(strReturn);

            }
            dtr.Dispose();
            dtc.Dispose();

            if (LabelMass_ext.is_shangyeban == 0)
            {
                strReturn = strReturn + "<br>本系统使用星河网站内容管理系统(商业版无此提示),版本:" + WELVOZA.lib.model.sys_vars.sys_ver + " " + RandomStr.CreateRadNum(3, false);
            }

            strReturn = Process_theTemplet.rep_tmp_engine_page(strReturn, Process_theTemplet.c_cid, Process_theTemplet.c_zt_id, Process_theTemplet.c_newsid,
            Process_theTemplet.c_siteid, filepath);
            return strReturn;
        }
    }
}
