using System.Text.RegularExpressions;
using WELVOZA.lib.dalFactoryData;

namespace WELVOZA.lib.Process_Templet
{
    /// <summary>
    /// 模板处理: 静态变量 c_cid, c_siteid, c_zt_id, c_newsid 同 Ghtml_maker; rep_per_match_class 为动态栏目页的标签替换
    /// </summary>
    public class Process_theTemplet : Ghtml_maker
    {
        /// <summary>
        /// 动态页在网站根目录
        /// </summary>
        public void chk_is_in_root()
        {
            WELVOZA.lib.model.sys_vars.dir_set = "";
            WELVOZA.lib.model.WELVOZAConfig.WELVOZAConfig_init();
            ruan_base_init();
        }

        /// <summary>
        /// 动态栏目页(jw_list.aspx)的每个标签: ishtmlmake = 0, 标签从请求的 page 参数取当前页
        /// </summary>
        public new string rep_per_match_class(Match m)
        {
            Label label = Label.GetLabel(m.Value);
            label.TemplateType = TempType.Class;
            label.CurrentSiteID = c_siteid;
            label.CurrentClassID = c_cid;
            label.ishtmlmake = 0;
            label.GetContentFromDB();
            label.MakeHtmlCode();
            return label.FinalHtmlCode;
        }

        /// <summary>
        /// 超级标签: 替换内容中的系统标签
        /// </summary>
        public static string rep_tmp_engine(string content, string classid, string specialid, string newsid, string siteid)
        {
            LabelMass lm = new LabelMass("", classid, specialid, newsid, siteid, 0, 0, 0);
            return lm.rep_tsyslabel(content);
        }

        /// <summary>
        /// 整页的超级标签替换, templatePath 为页面模板路径
        /// </summary>
        public static string rep_tmp_engine_page(string content, string classid, string specialid, string newsid, string siteid, string templatePath)
        {
            return rep_tmp_engine(content, classid, specialid, newsid, siteid);
        }
    }
}
