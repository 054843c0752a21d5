/*
 * Holds one pooled database connection with the bookkeeping ConnectionPool needs: an id that Close
 * matches on, a flag saying whether a caller holds it, and the time it was last handed out, which
 * Close uses to expire idle entries.
 */
using System;
using System.Data;

namespace WELVOZA.lib.comm
{
    public class Pool
    {
        private Guid id;

        public Guid Id
        {
            get { return id; }
        }

        private IDbConnection connection;
       
        public IDbConnection Connection
        {
            get { return connection; }
        }
        public bool IsUse=false;

        public DateTime OpenTime = new DateTime();
        
        public Pool(Guid id, IDbConnection connection, bool isUse, DateTime openTime)
        {
            this.id = id;
            this.connection = connection;
            this.IsUse = isUse;
            this.OpenTime = openTime;
        }
    }
}
