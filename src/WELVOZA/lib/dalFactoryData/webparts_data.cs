/*
 * Stores and loads the saved widget-layout blob for a page, keyed by its path string, in one table
 * named with the DbBase prefix Pre plus "_webparts". Loading returns the stored bytes, or null
 * when no row exists. Writing first queries for the path, then either updates that row or inserts
 * a new one with a generated webparts_id.
 */
using System;
using System.Data;
using System.Data.Common;
using WELVOZA.lib.comm;
using WELVOZA.lib.dalFactory;
using WELVOZA.lib.dalFactoryDb;
using WELVOZA.lib.dalFactoryData;

namespace WELVOZA.lib.dalFactoryData
{
    public class webparts_data : DbBase, Iwebparts_data
    {
        public string tbname = "";
        public webparts_data()
        {
            // This is only the table suffix; every query puts Pre in front of it, so the full
            // table name is built on each call.
            tbname = "_webparts";
        }

        /// <summary>
        /// Reads only the first matching row, so any further rows with the same path_var are
        /// ignored; null comes back when none exists.
        /// </summary>
        Byte[] Iwebparts_data.get_webparts_data(string path_var)
        {
            retDB mydb = welvozaDB.getconn();
            DbConnection conn = mydb.dbconn;
            Byte[] data = null;

            DbParameter p = welvozaDbParameter.make("@path_var", path_var);
            string strSql = "select webparts_data from " + Pre + tbname + " where [path_var]=@path_var";
            DbParameter[] parm = { p };
            DbDataReader dr = DbHelper.ExecuteReader(conn, CommandType.Text, strSql, parm);
            if (dr.Read())
            {
                // Passing a null buffer makes GetBytes report the field's total length, which
                // sizes the array; the second call then copies that many bytes from offset 0.
                long len = dr.GetBytes(0, 0, null, 0, 0);
                data = new byte[len];
                dr.GetBytes(0, 0, data, 0, (int)len);
            }
            dr.Close();
            return data;
        }

        void Iwebparts_data.write_webparts_data(string path_var,byte[] data)
        {
            retDB mydb = welvozaDB.getconn();
            DbConnection conn = mydb.dbconn;

            DbParameter p = welvozaDbParameter.make("@path_var", path_var);
            string strSql = "select webparts_data from " + Pre + tbname + " where [path_var]=@path_var";
            DbParameter[] parm = { p };
            DbDataReader dr = DbHelper.ExecuteReader(conn, CommandType.Text, strSql, parm);
            // An existing row is updated in place, so one path keeps one record; otherwise a fresh
            // row is inserted.
            if (dr.Read())
            {
                p = welvozaDbParameter.make("@data", data);
                DbParameter p_path = welvozaDbParameter.make("@path_var", path_var);
                DbParameter[] parm1 = { p, p_path };

                string strsql = "update   " + Pre + tbname + " set webparts_data=@data where path_var=@path_var";
                DbHelper.ExecuteNonQuery(CommandType.Text, strsql, parm1);
            }else{
                string webpart_id= Public.getRndId(tbname,"webparts_id");
                // 添加一条记录
                DbParameter p1 = welvozaDbParameter.make("@data", data);
                DbParameter p2 = welvozaDbParameter.make("@id", webpart_id);
                DbParameter p3 = welvozaDbParameter.make("@path_var", path_var);
                DbParameter[] parm2 = { p1, p2 , p3 };

                string strsql = "insert into   " + Pre + tbname + "(webparts_data,webparts_id,path_var) values(@data,@id,@path_var)";
                DbHelper.ExecuteNonQuery(CommandType.Text, strsql, parm2);
            }         
            dr.Close();
        }
    }
}
