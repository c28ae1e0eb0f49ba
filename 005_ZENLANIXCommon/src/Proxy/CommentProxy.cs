/*
 * Gets and adds comments on a server item. Each method posts form fields to a core endpoint,
 * parses the XML reply into a DataStore, and wraps each record as a CommentRecord. Both follow the
 * same steps: build the form, await the POST with the caller's cookie string, read the total count
 * and meta record, then pass it all to a new callback object. That callback is marked complete
 * before it is returned, so callers read the result from it directly and do not wait on it.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Collections.Generic;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Business;

namespace ZENLANIX.Common.Proxy
{
    public class CommentProxy
    {
        public static async Task<CallbackWithMetaAndRecords<CommentRecord>> GetCommentsAsync(string serverurl, string cookiestring, string path)
        {
            CallbackWithMetaAndRecords<CommentRecord> cb = new CallbackWithMetaAndRecords<CommentRecord>();
            NameValueCollection requests = new NameValueCollection();
            requests.Add("fullpath", path);
            string output = await HttpProxy.HttpPostAsync(serverurl + "/core/getcommentsforitem", cookiestring, requests);
            DataStore datastore = new DataStore(Utility.XmlToDataSet(output));
            int totalcount = datastore.TotalCount;
            DataRecord metadata = datastore.getMetaRecord();
            List<CommentRecord> comments = new List<CommentRecord>();
            // The list is created before the loop, so it is still passed on when the reply holds
            // no records.
            foreach (DataRecord record in datastore.getRecords())
            {
                comments.Add(new CommentRecord(record));
            }
            // done
            cb.onComplete(totalcount, metadata, comments, true);
            return cb;
        }

        //Add a comment
        public static async Task<CallbackWithMetaAndRecords<CommentRecord>> addCommentAsync(string serverurl, string cookiestring,
            string fullpath, string parent, bool isfile, string text)
        {
            CallbackWithMetaAndRecords<CommentRecord> cb = new CallbackWithMetaAndRecords<CommentRecord>();
            NameValueCollection requests = new NameValueCollection();
            requests.Add("fullpath", fullpath);
            requests.Add("parent", parent);
            // The flag goes over the wire as "1" or "0", not as True or False.
            requests.Add("isfile", isfile ? "1" : "0");
            requests.Add("text", text);
            string output = await HttpProxy.HttpPostAsync(serverurl + "/core/addcommentforitem", cookiestring, requests);
            DataStore datastore = new DataStore(Utility.XmlToDataSet(output));
            int totalcount = datastore.TotalCount;
            DataRecord metadata = datastore.getMetaRecord();
            List<CommentRecord> comments = new List<CommentRecord>();
            // The reply is parsed the same way as in GetCommentsAsync, so the caller receives
            // whatever comment records the add call sends back.
            foreach (DataRecord record in datastore.getRecords())
            {
                comments.Add(new CommentRecord(record));
            }
            // done
            cb.onComplete(totalcount, metadata, comments, true);
            return cb;
        }
    }
}
