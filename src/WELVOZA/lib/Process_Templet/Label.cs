using System;

namespace WELVOZA.lib.Process_Templet
{
    /// <summary>
    /// 模板标签基类: GetLabel 按标签名选出标签类, GetContentFromDB 读取标签内容, MakeHtmlCode 生成 FinalHtmlCode
    /// </summary>
    public abstract class Label
    {
        protected string _LabelName;
        protected LabelType _LabelType;
        protected TempType _TemplateType;
        protected string _CurrentClassID;
        protected string _CurrentSpecialID;
        protected string _CurrentNewsID;
        protected string _CurrentSiteID;
        protected int _CurrentCHClassID;
        protected int _CurrentCHSpecialID;
        protected int _CurrentCHNewsID;
        protected string _FinalHtmlCode = string.Empty;

        /// <summary>
        /// 1 为生成静态页
        /// </summary>
        public int ishtmlmake = 0;
        /// <summary>
        /// 分页时的当前页
        /// </summary>
        public int pageindex = 0;
        /// <summary>
        /// 分页时的总页数
        /// </summary>
        public int pagecount = 0;

        protected Label(string labelname, LabelType labeltype)
        {
            _LabelName = labelname;
            _LabelType = labeltype;
        }

        /// <summary>
        /// 按标签名创建标签: {JW_Free_..} 自由标签, {JW_syssets_..} 系统设置标签, {JW_SYS_..} 系统标签, 其他为拖拽编程标签
        /// </summary>
        public static Label GetLabel(string labelText)
        {
            if (labelText.StartsWith("{JW_Free_", StringComparison.OrdinalIgnoreCase))
            {
                return new freeLabel(labelText, LabelType.Free, 0);
            }
            if (labelText.StartsWith("{JW_syssets_"))
            {
                return new syssets_Label(labelText, LabelType.Custom, 0);
            }
            if (labelText.StartsWith("{JW_SYS_"))
            {
                return new freeLabel(labelText, LabelType.Free, 1);
            }
            return new sys_eprog_Label(labelText, LabelType.Custom, 0);
        }

        public TempType TemplateType
        {
            set { _TemplateType = value; }
        }

        public string CurrentSiteID
        {
            set { _CurrentSiteID = value; }
        }

        public string CurrentClassID
        {
            set { _CurrentClassID = value; }
        }

        public string CurrentNewsID
        {
            set { _CurrentNewsID = value; }
        }

        /// <summary>
        /// 是否为内容页
        /// </summary>
        protected bool IsConten
        {
            get { return _TemplateType == TempType.News || _TemplateType == TempType.ChNews; }
        }

        public string FinalHtmlCode
        {
            get { return _FinalHtmlCode; }
        }

        public abstract void GetContentFromDB();

        public abstract void MakeHtmlCode();
    }
}
