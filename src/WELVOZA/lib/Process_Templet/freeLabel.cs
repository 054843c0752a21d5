/*
 * Turns a named free label into final HTML. System labels (is_syslabel 1) get their HTML at once
 * from LabelMass.rep_tsyslabel. Other labels have their row loaded from the freelabel table into
 * _lableTableInfo, and its content, SQL and type values are copied into fields. MakeHtmlCode then
 * renders each Loop/unLoop block of LabelContent through LabelMass and passes the result to the
 * template engine. GetContentFromDB must run first, because parsing reads the fields it fills.
 */
using System;
using System.Data;
using WELVOZA.lib.dalFactoryDb;
namespace WELVOZA.lib.Process_Templet
{
    /// <summary>
    /// 自由标签：从数据库读取标签内容，并解析其中的循环标签生成HTML
    /// </summary>
    public class freeLabel : Label
    {
        //XML类型的标签所独有属性在此处定义
        string Custom_Front = string.Empty;
        string Custom_Medial = string.Empty;
        string Custom_Terminal = string.Empty;

        //用于生成标签HTML的内容
        string LabelContent = string.Empty;

        /// <summary>
        /// These values, with LabelContent, are handed unchanged to every LabelMass that renders a
        /// loop block.
        /// </summary>
        string LabelContent2 = string.Empty;
        string Labelsql = string.Empty;
        string Labelsql2 = string.Empty;
        string Label_type = string.Empty;

        /// <summary>
        /// Only the value 1 selects the system-label path; any other value reads the database.
        /// </summary>
        int is_syslabel = 0;

        /// <summary>
        /// Public table whose seven string columns hold the fetched label rows; rows are replaced
        /// on each GetContentFromDB call.
        /// </summary>
        public DataTable _lableTableInfo = new DataTable();

        /// <summary>构造函数</summary>
        /// <param name="labelname">标签名称，不包括"[]"符号</param>
        /// <param name="labeltype">标签的类型</param>
        /// <param name="is_syslabela">是否为系统标签(1为系统标签)</param>
        public freeLabel(string labelname, LabelType labeltype,int is_syslabela)
            : base(labelname, labeltype)
        {
            is_syslabel = is_syslabela;
            /*标签能够拥有的属性*/
            if (_lableTableInfo.Columns.Count == 0)
            {
                _lableTableInfo.Columns.Add("LabelID", typeof(String));
                _lableTableInfo.Columns.Add("Label_Name", typeof(String));
                _lableTableInfo.Columns.Add("Label_Content", typeof(String));
                _lableTableInfo.Columns.Add("Label_Content2", typeof(String));
                _lableTableInfo.Columns.Add("Label_sql", typeof(String));
                _lableTableInfo.Columns.Add("Label_sql2", typeof(String));
                _lableTableInfo.Columns.Add("Label_type", typeof(String));
            }
        }

        /// <summary>
        /// 从数据库实时获得Label的信息
        /// </summary>
        public override void GetContentFromDB()
        {
            // The early return leaves the content fields empty, and ParseLabelConetent skips
            // system labels, so this HTML stays as the final output.
            if (is_syslabel == 1)
            {
                LabelMass LabelMassObj = new LabelMass("",_CurrentClassID , _CurrentSpecialID ,_CurrentNewsID ,
                                        _CurrentSiteID,_CurrentCHClassID , _CurrentCHSpecialID , _CurrentCHNewsID);
                this._FinalHtmlCode = LabelMassObj.rep_tsyslabel(_LabelName);
                return;
            }
            // Clearing first makes each call reload from the database rather than reuse rows from
            // an earlier call.
            _lableTableInfo.Clear();

            // Doubling single quotes keeps the name a single literal both in the SQL text and in
            // the DataTable filter below; a null name becomes empty.
            string safeLabelName = (this._LabelName ?? string.Empty).Replace("'", "''");

            if (_lableTableInfo.Rows.Count == 0)
            {
                WELVOZA.lib.model.sys_vars.dir_set = "/";
                // Initialising the config supplies dataTb_before, the table-name prefix; with
                // prefix "x" the query reads x_c_freelabel.
                WELVOZA.lib.model.WELVOZAConfig.WELVOZAConfig_init();
                string sql = "select *";
                sql = sql + " from " + lib.model.WELVOZAConfig.dataTb_before + "_c_freelabel where isRecyle=0  and zt_name='" + safeLabelName + "' order by id desc";
                IDataReader reader = DbHelper.ExecuteReader(CommandType.Text, sql, null);
                DataRow drow = null;
                while (reader.Read())
                {
                    drow = _lableTableInfo.NewRow();
                    drow["LabelID"] = reader["zt_id"].ToString();
                    drow["Label_Name"] = reader["zt_name"].ToString();
                    drow["Label_Content"] = reader["zt_cont"].ToString();
                     drow["Label_Content2"] = reader["zt_cont2"].ToString();
                     drow["Label_sql"] = reader["zt_sql"].ToString();
                     drow["Label_sql2"] = reader["zt_sql2"].ToString();
                     drow["Label_type"] = reader["zt_type"].ToString();
                    _lableTableInfo.Rows.Add(drow); ;
                }
                reader.Close();
            }

            // The query already filtered by name, so every loaded row matches; the first one
            // returned is used.
            DataRow[] dr = _lableTableInfo.Select("Label_Name='" + safeLabelName + "'");
            DataRow aRow = null;
            if (dr.Length > 0)
            {
                aRow = dr[0];
                LabelContent = aRow["Label_Content"].ToString();
                LabelContent2 = aRow["Label_Content2"].ToString();
                Labelsql = aRow["Label_sql"].ToString();
                Labelsql2 = aRow["Label_sql2"].ToString();
                Label_type = aRow["Label_type"].ToString();
            }
            else
            {
                // Only the content is reset, so the SQL and type fields keep whatever an earlier
                // call set.
                LabelContent = string.Empty;
            }
        }





        /// <summary>分析标签内容</summary>
        protected void ParseLabelConetent()
        {
            if (is_syslabel == 1)
            {
            }
            else
            {
                // Matches one whole block, either unLoop or Loop, e.g.
                // "[JW:Loop,n=5]...[/JW:Loop]". The opening tag runs to its first "]", and the
                // body stops lazily at the nearest closing tag of the same kind.
                string Regstr = @"(\[JW:unLoop,{0,1}[^\]]+\][\s\S]*?\[/JW:unLoop\])|(\[JW:Loop,{0,1}[^\]]+\][\s\S]*?\[/JW:Loop\])";
                System.Text.RegularExpressions.Regex reg =
                    new System.Text.RegularExpressions.Regex(Regstr, System.Text.RegularExpressions.RegexOptions.Compiled);
                string allhtml = this.LabelContent;
                System.Text.RegularExpressions.Match labelall = reg.Match(allhtml);
                // Each pass searches the updated string from the start, so the loop ends only when
                // no block text remains, including any in rendered output.
                while (labelall.Success)
                {
                    string subLabelAll = labelall.Value.Trim();




                    LabelMass LabelMassObj = new LabelMass(subLabelAll,_CurrentClassID , _CurrentSpecialID ,_CurrentNewsID ,
                                        _CurrentSiteID,_CurrentCHClassID , _CurrentCHSpecialID , _CurrentCHNewsID , LabelContent,LabelContent2,Labelsql,Labelsql2,Label_type);
                    LabelMassObj.TemplateType = this._TemplateType;//需赋值于LabelMass的TemplateType类型
                    LabelMassObj.ishtmlmake = ishtmlmake;
                    LabelMassObj.pageindex = this.pageindex;
                    // ParseContent runs before Mass_Labelname is set; Parse then returns the
                    // block's HTML.
                    LabelMassObj.ParseContent();
                    LabelMassObj.Mass_Labelname = _LabelName;
                    string loopHtml = LabelMassObj.Parse();
                    // With several blocks, the page count from the last block rendered wins.
                    this.pagecount = LabelMassObj.pagecount;
                    // Replace substitutes every identical copy of this block in one step.
                    allhtml = allhtml.Replace(subLabelAll, loopHtml);
                    allhtml = allhtml.Replace(subLabelAll, loopHtml);
                    labelall = reg.Match(allhtml);
                }

                // Final pass over the whole expanded HTML using only the four non-CH IDs.
                allhtml=Process_theTemplet.rep_tmp_engine(allhtml,_CurrentClassID , _CurrentSpecialID ,_CurrentNewsID ,
                                        _CurrentSiteID);//超级标签
                this._FinalHtmlCode = allhtml;
            }

        }
        /// <summary>
        /// 根据实时从数据读取的信息，替换模版中的标记替换为信息
        /// </summary>
        public override void MakeHtmlCode()
        {
           
            this.ParseLabelConetent();
            
        }
    }
}
