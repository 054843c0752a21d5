/*
 * Turns a named settings tag into HTML. System tags are handed to LabelMass, and other tags have
 * their stored template loaded from the config table. GetContentFromDB must run before
 * MakeHtmlCode. The first fills LabelContent, or sets the final HTML directly for system tags, and
 * the second runs that content through the template engine. Loaded rows are kept in a DataTable
 * of each instance.
 */
using System;
using System.Data;
using WELVOZA.lib.dalFactoryDb;
using WELVOZA.lib.Process_Templet;
using Net.LikeShow.ContentAnalyze;
using WELVOZA.lib.model;

namespace WELVOZA.lib.Process_Templet
{
    /// <summary>
    /// 解析范本中的标签 
    /// </summary>
    public class syssets_Label : Label
    {
        #region ========构造函数========

        /// <summary>
        /// 构造函数 
        /// </summary>
        /// <param name="labelname">标签名</param>
        /// <param name="labeltype">标签类型 </param>
        public syssets_Label(string labelname, LabelType labeltype,int is_syslabela)
            : base(labelname, labeltype)
        {
            // A value of 1 marks a system tag; any other value means the content is read from the
            // config table.
            is_syslabel = is_syslabela;
            // The columns are added to the instance's own table.
            if (_lableTableInfo.Columns.Count == 0)
            {
                _lableTableInfo.Columns.Add("id", typeof(string));
                _lableTableInfo.Columns.Add("datatype", typeof(string));
                _lableTableInfo.Columns.Add("setdata", typeof(string));
            }
            
        }

        #endregion

        #region ========成员变量========

        private string Custom_Front = string.Empty;
        private string Custom_Medial = string.Empty;
        private string Custom_Terminal = string.Empty;
        private string LabelContent = string.Empty;
        private int is_syslabel = 0;

        #endregion

        #region ========成员方法========

        /// <summary>
        /// 从数据库中获取标签内容 
        /// </summary>
        public override void GetContentFromDB()
        {
            if (is_syslabel == 1)
            {
                // System tags never touch the table: their final HTML is produced here,
                // which is why ParseLabelConetent leaves them alone.
                LabelMass LabelMassP = new LabelMass("", this._CurrentClassID, this._CurrentSpecialID, this._CurrentNewsID, this._CurrentSiteID, this._CurrentCHClassID, this._CurrentCHSpecialID, this._CurrentCHNewsID);
                this._FinalHtmlCode=LabelMassP.rep_tsyslabel(this._LabelName);
            }
            else
            {
                #region 内容标签的解析
                //清空表内容
                _lableTableInfo.Clear();
                //无表记录则加载
                if (_lableTableInfo.Rows.Count == 0)
                {
                    model.sys_vars.dir_set = "/";
                    model.WELVOZAConfig.WELVOZAConfig_init();
                    string strSQL = @"select *";
                    // Single quotes in the tag name are doubled before it is placed in the
                    // literal, e.g. a'b becomes a''b. The table name is built from the configured
                    // prefix that the init call above prepares.
                    strSQL += " from " + model.WELVOZAConfig.dataTb_before+"_c_config where datatype='" + (this._LabelName ?? "").Replace("'", "''") +"' order by id desc";
                    IDataReader dr = DbHelper.ExecuteReader(CommandType.Text, strSQL, null);
                    DataRow dataRow = null;
                    while (dr.Read())
                    {
                        // Each reader row is copied into the table as strings, in the
                        // query's descending id order.
                        dataRow = _lableTableInfo.NewRow();
                            dataRow["id"] = dr["id"].ToString();
                            dataRow["datatype"] = dr["datatype"].ToString();
                            dataRow["setdata"] = dr["setdata"].ToString();
                        _lableTableInfo.Rows.Add(dataRow);
                    }
                    dr.Close();

                }
                //从表中获取标签内容
                DataRow[] dr1 = _lableTableInfo.Select("datatype='" + (this._LabelName ?? "").Replace("'", "''") + "'");
                DataRow dataRow1 = null;
                if (dr1.Length > 0)
                {
                    
                        dataRow1 = dr1[0];
                        LabelContent = dataRow1["setdata"].ToString();
                    
                }
                else
                {
                    // With no matching row, an unknown tag is later parsed from an empty template.
                    LabelContent = string.Empty;//初始化为空 
                    
                }
                if (!this.IsConten)
                {
                }
                #endregion
            }

        }

        protected void ParseLabelConetent()
        {
            if (is_syslabel == 1)
            {
            }
            else
            {
                // The stored template is expanded with the current class, special, news and site
                // IDs. The channel-level IDs that system tags receive are not passed here.
                string con = LabelContent;//标签模板
                con = Process_theTemplet.rep_tmp_engine(con, this._CurrentClassID, this._CurrentSpecialID, this._CurrentNewsID, this._CurrentSiteID);
                this._FinalHtmlCode = con;
            }

        }
        #endregion

        #region ========属性========
        /// <summary>
        /// 标签表缓存
        /// </summary>      
        public DataTable _lableTableInfo = new DataTable();
        #endregion

        #region ========重载函数========
        /// <summary>
        /// 输出标签HTML代码
        /// </summary>
        public override void MakeHtmlCode()
        {
            ParseLabelConetent();
        }
        #endregion

        
    }
}
