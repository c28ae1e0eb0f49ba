/*
 * Posts an empty form to /core/searchgroups on the stored server URL and parses the XML reply into
 * a new DataSet. BeginInvoke followed at once by EndInvoke runs HttpPost on a pool thread but
 * blocks until it returns. The returned flag is HttpPost's success.
 */
using System;
using System.Collections.Specialized;
using System.Data;

namespace ZENLANIX.Office.Common
{
    public class GroupProxy
    {


        public static Boolean searchGroups(ref DataSet ds)
        {
            NameValueCollection postdata = new NameValueCollection();
            string url = HttpManager.STATICURL +  "/core/searchgroups";
            HttpPostCaller caller = new HttpPostCaller(HttpManager.HttpPost);
            string response;
            IAsyncResult result = caller.BeginInvoke(url, postdata, out response, null, null);
            bool bresult = caller.EndInvoke(out response, result);
            ds = new DataSet();
            Utility.XMLtoDataSet(response, ref ds);
            return bresult;

        }
    }
}
