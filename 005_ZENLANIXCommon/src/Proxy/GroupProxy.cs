/*
 * Requests the group list from /core/searchgroups with an empty form and returns the parsed reply
 * through the ref DataSet, either from a given URL and cookie or from HttpProxy.StaticUrl.
 */
using System;
using System.Collections.Specialized;
using System.Dynamic;
using System.Data;
using ZENLANIX.Common.Business;

namespace ZENLANIX.Common.Proxy
{
    public class GroupProxy
    {
        
        public static Boolean searchGroups(string url, string cookieString, ref DataSet ds)
        {
            NameValueCollection httpParams = new NameValueCollection();
            url += "/core/searchgroups";
            string response; bool retVal;

            retVal = HttpProxy.HttpPost(url, httpParams, cookieString, out response);
            // ds is replaced from the response even when HttpPost returns false, and that boolean
            // is what the method returns.
            ds = Utility.XmlToDataSet(response);
          
            return retVal;
        }
        
        public static Boolean searchGroups(ref DataSet ds)
        {
            NameValueCollection httpParams = new NameValueCollection();
            string response; bool retVal;

            retVal = HttpProxy.HttpPost(HttpProxy.StaticUrl + "/core/searchgroups", httpParams, out response);
            ds = Utility.XmlToDataSet(response);
          
            return retVal;
        }
      
    }
}
