/*
 * A WebClient whose HTTP requests turn off keep-alive, so each HttpPost call opens and closes its
 * own connection.
 */
using System;
using System.Net;

namespace ZENLANIX.Office.Common
{
    public class MyWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);

            if (request is HttpWebRequest)
            {
                (request as HttpWebRequest).KeepAlive = false;
            }
            return request;
        }
    }
}
