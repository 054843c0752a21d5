using System.Data;
using System.Data.Common;
using WELVOZA.lib.comm;

namespace WELVOZA.lib.dalFactoryDb
{
    /// <summary>
    /// 数据库对象工厂, mssql 与 access 各自实现
    /// </summary>
    public interface IDbBase
    {
        DbCommand CreateCommand();
        DbConnection CreateConnection();
        DbDataAdapter CreateDataAdapter();
        DbParameter CreateParameter();
    }

    /// <summary>
    /// 数据库操作, 所有 ADO.NET 对象都由 Provider 创建
    /// </summary>
    public static class DbHelper
    {
        public static IDbBase Provider;

        /// <summary>
        /// 1 时给作为表的子查询加别名
        /// </summary>
        public static int isadd_tb_name_after = 0;

        private static DbCommand MakeCommand(DbConnection conn, CommandType cmdType, string cmdText, DbParameter[] parms)
        {
            if (conn.State != ConnectionState.Open)
            {
                conn.Open();
            }
            DbCommand cmd = Provider.CreateCommand();
            cmd.Connection = conn;
            cmd.CommandType = cmdType;
            cmd.CommandText = cmdText;
            if (parms != null)
            {
                foreach (DbParameter p in parms)
                {
                    if (p != null)
                    {
                        cmd.Parameters.Add(p);
                    }
                }
            }
            return cmd;
        }

        public static DataTable ExecuteTable(CommandType cmdType, string cmdText, params DbParameter[] parms)
        {
            using (DbConnection conn = welvozaDB.getconn().dbconn)
            {
                return Fill(conn, cmdType, cmdText, parms);
            }
        }

        private static DataTable Fill(DbConnection conn, CommandType cmdType, string cmdText, DbParameter[] parms)
        {
            DbCommand cmd = MakeCommand(conn, cmdType, cmdText, parms);
            DbDataAdapter da = Provider.CreateDataAdapter();
            da.SelectCommand = cmd;
            DataTable dt = new DataTable();
            da.Fill(dt);
            cmd.Parameters.Clear();
            return dt;
        }

        public static int ExecuteNonQuery(CommandType cmdType, string cmdText, params DbParameter[] parms)
        {
            using (DbConnection conn = welvozaDB.getconn().dbconn)
            {
                return ExecuteNonQuery(conn, cmdType, cmdText, parms);
            }
        }

        public static int ExecuteNonQuery(DbConnection conn, CommandType cmdType, string cmdText, params DbParameter[] parms)
        {
            DbCommand cmd = MakeCommand(conn, cmdType, cmdText, parms);
            int n = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return n;
        }

        /// <summary>
        /// 读取器关闭时连接随之关闭
        /// </summary>
        public static DbDataReader ExecuteReader(CommandType cmdType, string cmdText, params DbParameter[] parms)
        {
            return ExecuteReader(welvozaDB.getconn().dbconn, cmdType, cmdText, parms);
        }

        public static DbDataReader ExecuteReader(DbConnection conn, CommandType cmdType, string cmdText, params DbParameter[] parms)
        {
            DbCommand cmd = MakeCommand(conn, cmdType, cmdText, parms);
            DbDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            cmd.Parameters.Clear();
            return dr;
        }

        /// <summary>
        /// 分页查询, tableAndWhere 为 "表 where 条件", PageIndex 从 1 开始
        /// </summary>
        public static DataTable ExecutePage(string fieldShow, string tableAndWhere, string pk, string orderClause, int pageIndex, int pageSize, out int recordCount, out int pageCount, params DbParameter[] parms)
        {
            string table = tableAndWhere;
            string where = "";
            int i = tableAndWhere.ToLower().IndexOf(" where ");
            if (i >= 0)
            {
                table = tableAndWhere.Substring(0, i);
                where = tableAndWhere.Substring(i + 7);
            }
            using (DbConnection conn = welvozaDB.getconn().dbconn)
            {
                string sql = MakePageSql(conn, fieldShow, table, pk, where, orderClause, pageIndex, pageSize, out recordCount, out pageCount, parms);
                return Fill(conn, CommandType.Text, sql, parms);
            }
        }

        /// <summary>
        /// 分页读取, table 可为 "(子查询)"
        /// </summary>
        public static DbDataReader ExecuteReaderPage(DbConnection conn, string fieldShow, string table, string pk, string where, string orderClause, int pageIndex, int pageSize, out int recordCount, out int pageCount, DbParameter[] parms)
        {
            if (isadd_tb_name_after == 1)
            {
                table = table + " tb_name_after";
            }
            string sql = MakePageSql(conn, fieldShow, table, pk, where, orderClause, pageIndex, pageSize, out recordCount, out pageCount, parms);
            return ExecuteReader(conn, CommandType.Text, sql, parms);
        }

        private static string MakePageSql(DbConnection conn, string fieldShow, string table, string pk, string where, string orderClause, int pageIndex, int pageSize, out int recordCount, out int pageCount, DbParameter[] parms)
        {
            string cond = where.Trim().Length > 0 ? " where (" + where + ")" : "";
            DbCommand cmd = MakeCommand(conn, CommandType.Text, "select count(*) from " + table + cond, parms);
            recordCount = System.Convert.ToInt32(cmd.ExecuteScalar());
            cmd.Parameters.Clear();
            pageCount = pageSize > 0 ? (recordCount + pageSize - 1) / pageSize : 0;
            if (pageIndex <= 1)
            {
                return "select top " + pageSize + " " + fieldShow + " from " + table + cond + " " + orderClause;
            }
            string notin = pk + " not in (select top " + ((pageIndex - 1) * pageSize) + " " + pk + " from " + table + cond + " " + orderClause + ")";
            return "select top " + pageSize + " " + fieldShow + " from " + table + (cond.Length > 0 ? cond + " and " : " where ") + notin + " " + orderClause;
        }
    }
}
