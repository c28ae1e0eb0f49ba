/*
 * Fetches pending remote commands for a user and a remote client from /core/getrmccommands, and
 * acknowledges handled commands through /core/ackrmccommands. Both calls go to HttpProxy.StaticUrl
 * and send the shared cookies. The sync and async fetchers do the same work. The XML reply is
 * passed through Utility.XmlToDataSet into a DataStore, and each record is wrapped in an
 * RmcCommandRecord. The total count, the meta record and the records are then handed to a new
 * callback object, which is completed before it is returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Data;
using System.Threading.Tasks;

namespace ZENLANIX.Common.Proxy
{
    public class RmcProxy
    {
        public static Data.CallbackWithMetaAndRecords<RmcCommandRecord> GetRmcCommands(String userid, String remoteClientId)
        {
            NameValueCollection postData = new NameValueCollection();
            postData.Add("userid", userid);
            postData.Add("remote_client_id", remoteClientId);

            string url = HttpProxy.StaticUrl + "/core/getrmccommands";

            String response = "";

            // The success flag is dropped; on failure response is "", and that empty string is
            // passed on to XmlToDataSet.
            HttpProxy.HttpPost(url, postData, out response);

            DataStore ds = new DataStore(Utility.XmlToDataSet(response));

            int totalCount = ds.TotalCount;

            DataRecord metaRecord = ds.getMetaRecord();

            List<RmcCommandRecord> records = new List<RmcCommandRecord>();

            foreach (DataRecord record in ds.getRecords())
            {
                records.Add(new RmcCommandRecord(record));
            }

            CallbackWithMetaAndRecords<RmcCommandRecord> cb = new CallbackWithMetaAndRecords<RmcCommandRecord>();
            // The callback is completed here with true, before the caller ever receives it.
            cb.onComplete(totalCount, metaRecord, records, true);

            return cb;
        }

        public static async Task<CallbackWithMetaAndRecords<RmcCommandRecord>> GetRmcCommandsAsync(String userid, String remoteClientId)
        {
            NameValueCollection postData = new NameValueCollection();
            postData.Add("userid", userid);
            postData.Add("remote_client_id", remoteClientId);

            // No cookie string is passed, so the shared cookies are sent. Because this path
            // contains neither "loginguest" nor "lock", a failure returns an empty string.
            String response = await HttpProxy.HttpPostAsync(HttpProxy.StaticUrl + "/core/getrmccommands", postData);
            DataStore ds = new DataStore(Utility.XmlToDataSet(response));

            int totalCount = ds.TotalCount;

            DataRecord metaRecord = ds.getMetaRecord();

            List<RmcCommandRecord> records = new List<RmcCommandRecord>();

            foreach (DataRecord record in ds.getRecords())
            {
                records.Add(new RmcCommandRecord(record));
            }

            CallbackWithMetaAndRecords<RmcCommandRecord> cb = new CallbackWithMetaAndRecords<RmcCommandRecord>();
            cb.onComplete(totalCount, metaRecord, records, true);

            return cb;
        }

        /// <summary>
        /// Being async void, this cannot be awaited and its completion cannot be observed; the
        /// response is discarded. commandRecordIds is sent as given in command_rids.
        /// </summary>
        public static async void AckRmcCommandsAsync(String clientId, String commandRecordIds)
        {
            NameValueCollection postData = new NameValueCollection();
            postData.Add("remote_client_id", clientId);
            postData.Add("command_rids", commandRecordIds);
            await HttpProxy.HttpPostAsync(HttpProxy.StaticUrl + "/core/ackrmccommands", postData);
        }
    }
}
