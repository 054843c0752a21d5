/*
 * Hands out reusable OLE DB connections from a list kept in the ASP.NET application cache. Open
 * reads settings from the first connection string it gets, then returns the first idle entry or
 * creates and opens a new one, marked in use. Close marks the caller's entry idle, and it closes
 * and drops other idle entries left unused longer than the timeout. Both run under the same lock,
 * so the list and the IsUse flags change on one thread at a time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.OleDb;
using System.Data;

namespace WELVOZA.lib.comm
{
   public static  class ConnectionPool
    {
        /// <summary>
        /// Idle limit in seconds used by Close; 300 unless a Connect Timeout segment supplies
        /// another value.
        /// </summary>
        private static int poolTimeout;

        static ConnectionPool()
        {
            ConnectionPool.poolTimeout = 300;
            ConnectionPool.maxPoolSize = 2300;
            ConnectionPool.connectString = "";
            ConnectionPool.getParam = false;
            // Assigning goes through the pools setter, so the new list is stored in the cache.
            ConnectionPool.pools = new System.Collections.Generic.List<Pool>();
        }

        private static List<Pool> pools
        {
            get
            {
                // If the cache no longer holds the list, a fresh empty one is stored, so the
                // getter never returns null.
                if (System.Web.HttpRuntime.Cache["connl"] == null)
                {
                    System.Web.HttpRuntime.Cache["connl"] = new List<Pool>();
                }
                return (List<Pool>)System.Web.HttpRuntime.Cache["connl"];
            }

            set { System.Web.HttpRuntime.Cache["connl"] = value; }
        }

        private static int maxPoolSize = 2300;

        private static string connectString = "";

        private static bool getParam = false;

        private static void GetParams(string connectionString)
        {
            // Keeps only the Provider and Data Source segments, each followed by ';', so
            // "Provider=P;Data source=x.mdb" becomes "Provider=P;Data source=x.mdb;". Max Pool
            // Size and Connect Timeout take the text after '='.
            string[] param =connectionString.Split(';');

            StringBuilder cString = new StringBuilder();

            foreach (string str in param)
            {
                if (str.IndexOf("Provider", StringComparison.InvariantCultureIgnoreCase) != -1 || str.IndexOf("Data Source", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    cString.Append(str);
                    cString.Append(";");
                }
                if (str.IndexOf("Max Pool Size", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    string[] result= str.Split('=');
                    maxPoolSize = int.Parse(result[1]);
                }
                if (str.IndexOf("Connect Timeout", StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    string[] result = str.Split('=');
                    poolTimeout = int.Parse(result[1]);
                }
            }
            ConnectionPool.connectString = cString.ToString();
            // Set once, so later calls to Open ignore the connection string they pass.
            ConnectionPool.getParam = true;
        }

        private static IDbConnection CreateConnection()
        {
            OleDbConnection conn = new OleDbConnection(connectString);
            conn.ConnectionString = connectString;

            return conn;
        }

        public static Pool Open(string connectionString)
        {
            
            lock (typeof(ConnectionPool))
            {
                if (!getParam)
                {
                    GetParams(connectionString);
                }

                // Reuse: the first idle entry is claimed and its OpenTime restarted.
                foreach (Pool p in pools)
                {
                    if (!p.IsUse)
                    {
                        p.IsUse = true;
                        p.OpenTime = DateTime.Now;
                        return p;
                    }
                }

                if (pools.Count >= maxPoolSize)
                {
                        pools.Clear();
                }
                
                Pool pool = null;
                try
                {
                    pool = new Pool(Guid.NewGuid(), CreateConnection(), true, DateTime.Now);
                    // The entry is listed before its connection opens, already marked in use.
                    pools.Add(pool);
                    pool.Connection.Open();
                }
                catch
                {
                    // Only the entry whose connection failed to open leaves the list.
                    pools.Remove(pool);
                    pool = new Pool(Guid.NewGuid(), CreateConnection(), true, DateTime.Now);
                    pools.Add(pool);
                    pool.Connection.Open();
                }
                return pool;
            }
        }

        public static void Close(Pool closePool)
        {
            lock (typeof(ConnectionPool))
            {
                // Walks backward, so Remove does not shift entries that have not yet been visited.
                for (int i = pools.Count - 1; i >= 0; i--)
                {
                    if (pools[i].Id == closePool.Id)
                    {
                        pools[i].IsUse = false;
                    }
                    else if (!pools[i].IsUse)
                    {
                        // Idle age counts from the last Open. An entry handed out 360 seconds ago
                        // and since freed is removed, because 360 > 300. The caller's own entry is
                        // never expired in the same call.
                        if ((DateTime.Now - pools[i].OpenTime).TotalSeconds > poolTimeout)
                        {
                            pools[i].Connection.Close();
                            pools.Remove(pools[i]);
                        }
                    }
                }
            }
        }
    }
}
