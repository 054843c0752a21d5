/*
 * Produces a label's HTML either from a system-label lookup or from a code file whose path is
 * stored in the database. When is_syslabel is 1, GetContentFromDB fills _FinalHtmlCode directly
 * through LabelMass.rep_tsyslabel, and MakeHtmlCode adds nothing. Otherwise GetContentFromDB loads
 * the rows whose labelout equals the label name and keeps the newest row's pathout in
 * LabelContent. MakeHtmlCode then reads that file, swaps a placeholder for a random key, runs the
 * template engine and stores the result. GetContentFromDB must therefore run before MakeHtmlCode,
 * or LabelContent stays empty.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.IO;
using WELVOZA.lib.dalFactoryData;
using WELVOZA.lib.dalFactoryDb;
using WELVOZA.lib.comm;
using WELVOZA.lib.model;
using System.Web;

namespace WELVOZA.lib.Process_Templet
{
    public class sys_eprog_Label
        : Label
    {
        /// <summary>
        /// Row cache of matching records with id, pathout and labelout held as strings; it is
        /// cleared at the start of every non-system lookup.
        /// </summary>
        public DataTable _lableTableInfo = new DataTable();
        private string Custom_Front = string.Empty;
        private string Custom_Medial = string.Empty;
        private string Custom_Terminal = string.Empty;
        private string LabelContent = string.Empty;
        /// <summary>
        /// A value of 1 selects the system-label path; any other value uses the database row and
        /// code file.
        /// </summary>
        private int is_syslabel = 0;

        public sys_eprog_Label(string labelname, LabelType labeltype, int is_syslabela)
            : base(labelname, labeltype)
        {
            is_syslabel = is_syslabela;
            if (_lableTableInfo.Columns.Count == 0)
            {
                _lableTableInfo.Columns.Add("id", typeof(string));
                _lableTableInfo.Columns.Add("pathout", typeof(string));
                _lableTableInfo.Columns.Add("labelout", typeof(string));
            }
        }

        public override void GetContentFromDB()
        {
            if (is_syslabel == 1)
            {
                LabelMass LabelMassObj = new LabelMass("", _CurrentClassID, _CurrentSpecialID, _CurrentNewsID, _CurrentSiteID, _CurrentCHClassID, _CurrentCHSpecialID, _CurrentCHNewsID);
                _FinalHtmlCode = LabelMassObj.rep_tsyslabel(_LabelName);
            }
            else
            {
                _lableTableInfo.Clear();
                // Doubles each single quote so the name can sit inside the quoted literals of both
                // the SQL text and the DataTable filter.
                string safeLabelName = (_LabelName ?? string.Empty).Replace("'", "''");
                //Èç¹ûÊý¾Ý¿âÖÐ²»´æÔÚÖ¸¶¨µÄ±êÇ©ÔòÖ±½Ó·µ»Ø
                /*
         * dSet¶ÔÏóÓÃÓÚ¶ÁÈ¡Êý¾Ý¿âÖÐµÄÊý¾Ý£¬ÒÔ¼õÉÙ¿ªÏúÌá¸ßËÙ¶È£¬·ÀÖ¹¹ØÄ³À¸Ä¿µÄÊý¾Ý×Ü¶ÁÈ¡
         */
                if (_lableTableInfo.Rows.Count == 0)
                {
                    sys_vars.dir_set = "/";
                    //¸ù¾ÝÅäÖÃÎÄ¼þ¸´Ô­ÅäÖÃÐÅÏ¢
                    WELVOZAConfig.WELVOZAConfig_init();

                    string strSQL = "select *";
                    // Rows are ordered by id descending, so rows[0] below is the matching record
                    // with the highest id.
                    strSQL += " from " + WELVOZAConfig.dataTb_before + "_ep_pagesAscxCodelib where labelout='" + safeLabelName + "' order by id desc";
                    IDataReader dr = DbHelper.ExecuteReader(System.Data.CommandType.Text, strSQL, null);
                    DataRow row = null;
                    while (dr.Read())
                    {
                        row = _lableTableInfo.NewRow();
                        row["id"] = dr["id"].ToString();
                        row["pathout"] = dr["pathout"].ToString();
                        row["labelout"] = dr["labelout"].ToString();
                        _lableTableInfo.Rows.Add(row);
                    }
                    dr.Close();
                }
                // Filters the cached rows by label name again; with no match LabelContent becomes
                // empty rather than keeping a previous path.
                DataRow[] rows = _lableTableInfo.Select("labelout='" + safeLabelName + "'");
                DataRow curModel = null;
                if (rows.Length > 0)
                {
                    curModel = rows[0];
                    LabelContent = curModel["pathout"].ToString();
                }
                else
                {
                    LabelContent = string.Empty;
                }
            }
        }

        protected void ParseLabelConetent()
        {
            if (is_syslabel == 1)
            {
            }
            else
            {
                string strCode = "";
                // LabelContent is taken as a path under the application root; when no file exists
                // there, a message text stands in for the code and still passes through the
                // template engine.
                if (!File.Exists(HttpRuntime.AppDomainAppPath +LabelContent))
                {
                    strCode = "拖拽编程编译生成的代码文件不存在或被删除，请在拖拽编程管理里重新保存并编译";
                }
                else
                {
                    file_rw fso = new file_rw();
                    strCode = fso.read_a_file_utf8(LabelContent);
                    // Every occurrence of _rnd_after_xgmid_ is replaced with a fresh 7-character
                    // key on each render.
                    string randomkey = RandomStr.CreateRadNum(7, true);
                    Regex reX_rnd = new Regex("_rnd_after_xgmid_", RegexOptions.Compiled | RegexOptions.Multiline);
                    strCode = reX_rnd.Replace(strCode, randomkey);
                }

                strCode = Process_theTemplet.rep_tmp_engine(strCode, _CurrentClassID, _CurrentSpecialID, _CurrentNewsID, _CurrentSiteID);
                _FinalHtmlCode = strCode;
            }
        }

        public override void MakeHtmlCode()
        {
            ParseLabelConetent();
        }
    }
}
