/*
 * Turns keep-alive off on each HTTP request, so every call opens its own connection.
 */
using System;
using System.Net;

namespace ZENLANIX.Common.Proxy
{
    public class MyWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            var httpRequest = request as HttpWebRequest;
            // Requests that are not HTTP pass through unchanged.
            if (httpRequest != null)
            {
                httpRequest.KeepAlive = false;
            }
            return request;
        }
    }
}
