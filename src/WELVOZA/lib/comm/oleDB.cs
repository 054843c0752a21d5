/*
 * Opens a pooled connection to the Access file named by the AccConn connection string setting,
 * appended to the application root path. It returns the connection with its pool entry, so the
 * caller can later hand the entry back through ConnectionPool.Close.
 */
using System.Data.OleDb;

namespace WELVOZA.lib.comm
{
   public class retDB
    {
        public System.Data.Common.DbConnection dbconn;
        public Pool pool;

        public retDB() { }
    }

   public static class oleDB
    {
        public static retDB getconn()
        {
            Pool conn = null;

            string constr = "Provider=Microsoft.Jet.OLEDB.4.0;Data source=" + System.Web.HttpRuntime.AppDomainAppPath + System.Configuration.ConfigurationManager.ConnectionStrings["AccConn"].ConnectionString;
            conn = ConnectionPool.Open(constr);
            try
            {
                stop_inject.stop_inject_a();
            }
            catch { }
            // The cast holds because CreateConnection always builds an OleDbConnection.
            return new retDB() { dbconn =(OleDbConnection)conn.Connection,pool=conn };            
        }        
    }
}
