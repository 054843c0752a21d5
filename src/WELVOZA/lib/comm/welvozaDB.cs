using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using WELVOZA.lib.dalFactoryDb;
using WELVOZA.lib.model;

namespace WELVOZA.lib.comm
{
    /// <summary>
    /// 取得数据库连接: mssql 时为 SqlConn 连接字符串的连接(未打开), access 时同 oleDB
    /// </summary>
    public static class welvozaDB
    {
        public static retDB getconn()
        {
            if (WELVOZAConfig.isaccess_or_mssql != "1")
            {
                return oleDB.getconn();
            }
            DbConnection conn = DbHelper.Provider.CreateConnection();
            conn.ConnectionString = ConfigurationManager.ConnectionStrings["SqlConn"].ConnectionString;
            return new retDB() { dbconn = conn };
        }
    }

    /// <summary>
    /// 创建参数
    /// </summary>
    public static class welvozaDbParameter
    {
        public static DbParameter make(string name, object value)
        {
            DbParameter p = DbHelper.Provider.CreateParameter();
            p.ParameterName = name;
            p.Value = value ?? DBNull.Value;
            return p;
        }

        public static DbParameter make(string name, welvoza_dbtype type, int size)
        {
            DbParameter p = DbHelper.Provider.CreateParameter();
            p.ParameterName = name;
            switch (type)
            {
                case welvoza_dbtype.int_t: p.DbType = DbType.Int32; break;
                case welvoza_dbtype.datetime_t: p.DbType = DbType.DateTime; break;
                case welvoza_dbtype.bool_t: p.DbType = DbType.Boolean; break;
                case welvoza_dbtype.float_t: p.DbType = DbType.Double; break;
                case welvoza_dbtype.VarChar: p.DbType = DbType.AnsiString; p.Size = size; break;
                default: p.DbType = DbType.String; p.Size = size; break;
            }
            return p;
        }
    }
}
