/*
 * Stores ASP.NET Web Parts personalization as byte blobs through the Iwebparts_data data layer,
 * keyed by strings built from the page path. The shared key flattens the path by turning '/', '~'
 * and '.' into underscores and prefixing "wp_", and the per-user key also puts the user name after
 * that prefix. Loading reads the shared blob and, when a user name is given, the user blob. Saving
 * writes to the shared key when the user name is empty and to the user key otherwise. The query,
 * count and reset members throw NotSupportedException.
 */
using System;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.Web.Security;
using System.Data.Common;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls;
using WELVOZA.lib.dalFactory;
using WELVOZA.lib.dalFactoryData;

namespace WELVOZA.lib.webparts
{
    public class welvoza_webparts_Provider: PersonalizationProvider
    {
        private string _applicationNmae;

        public override string ApplicationName
        {
            get
            {
                return _applicationNmae;
            }
            set
            {
                _applicationNmae = value;
            }
        }

        protected override void LoadPersonalizationBlobs(WebPartManager webPartManager, string path, string userName, ref byte[] sharedDataBlob, ref byte[] userDataBlob)
        {
            Iwebparts_data iweb = new webparts_data();
            // Both outputs start as null, so a missing record reaches the framework as no blob
            // rather than as whatever the caller passed in.
            sharedDataBlob = null;
            userDataBlob = null;

            // For "~/Default.aspx" the steps give "~_Default.aspx", then "__Default.aspx", then
            // "__Default_aspx", so the key is "wp___Default_aspx".
            string dataPath = ConstructAllUsersDataPath(path);
            byte[] b = iweb.get_webparts_data(dataPath);
            if (b != null)
            {
                sharedDataBlob = b;
            }
            // A null or empty user name skips the per-user lookup, which leaves userDataBlob null.
            if (!string.IsNullOrEmpty(userName))
            {
                dataPath = ConstructUserDataPath(userName, path);
                b = iweb.get_webparts_data(dataPath);
                if (b != null)
                {
                    userDataBlob = b;
                }
            }
        }


        private string ConstructAllUsersDataPath(string path)
        {
            string prefix = path.Replace('/', '_');
            prefix = prefix.Replace('~', '_');
            prefix = prefix.Replace('.', '_');
            return "wp_" + prefix;
        }
        private string ConstructUserDataPath(string userName, string path)
        {
            string prefix = path.Replace('/', '_');
            prefix = prefix.Replace('~', '_');
            prefix = prefix.Replace('.', '_');
            return "wp_" + userName +"_" + prefix;
        }

        protected override void SavePersonalizationBlob(WebPartManager webPartManager, string path, string userName, byte[] dataBlob)
        {
            string _path="";
            // The user name chooses the key: an empty one writes the blob that every user shares.
            if (string.IsNullOrEmpty(userName))
            { 
                _path = ConstructAllUsersDataPath(path);
            }
            else
            { 
                _path = ConstructUserDataPath(userName, path);
            }
            Iwebparts_data iweb = new webparts_data();
            iweb.write_webparts_data(_path, dataBlob);
        }

        public override PersonalizationStateInfoCollection FindState(
           PersonalizationScope scope, PersonalizationStateQuery query,
           int pageIndex, int pageSize, out int totalRecords)
        {
            // The out parameter must be assigned before the method leaves, even by throwing.
            totalRecords = 1;
            throw new NotSupportedException();
        }

        public override int GetCountOfState(PersonalizationScope scope, PersonalizationStateQuery query)
        {
            throw new NotSupportedException();
        }
        public override int ResetUserState(string path, DateTime userInactiveSinceDate)
        {
            throw new NotSupportedException();
        }

        public override int ResetState(PersonalizationScope scope, string[] paths, string[] usernames)
        {
            throw new NotSupportedException();
        }

        protected override void ResetPersonalizationBlob(WebPartManager webPartManager, string path, string userName)
        {
            throw new NotSupportedException();
        }
    }
}
