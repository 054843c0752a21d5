/*
 * Enumerates the column data types used by the data layer, covering text kinds, int, datetime,
 * bool and float.
 */
using WELVOZA.lib.comm;
using WELVOZA.lib.model;
using General;
namespace WELVOZA.lib.comm
{
    /// <summary>
    /// 实现对数据库类型的定义
    /// </summary>
    public enum welvoza_dbtype
    {
        NVarChar,
        int_t,
        ntext,
        datetime_t,
        bool_t,
        VarChar,
        float_t
    }
}
