/*
 * Carries one named query parameter, its value and two flags, additory and blur. Name and value
 * are fixed at construction, while both flags start false and change only through their setters.
 */
using System.Data.SqlClient;

namespace WELVOZA.lib.model
{
    /// <summary>
    /// 绑定查询条件的实体类
    /// </summary>
    public class SQLConditionInfo
    {
        public SQLConditionInfo(string paramname, object paramvalue)
        {
            pname = paramname;
            pvalue = paramvalue;
            _additory = false;
            _blur = false;
            
        }

        private string pname;
        public string name
        {
            get { return pname; }
        }

        private object pvalue;
        public object value
        {
            get { return pvalue; }
        }

        private bool _additory;
        public bool additory
        {
            set { _additory = value; }
            get { return _additory; }
        }

        private byte _continuous;

        private bool _blur;
        public bool blur
        {
            set { _blur = value; }
            get { return _blur; }
        }
    }

}
