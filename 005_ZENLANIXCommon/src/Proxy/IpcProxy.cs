/*
 * Performs a plain HTTP GET and returns the whole response body as text, reporting success through
 * the return value.
 */
using System;
using System.Net;
using System.IO;
using ZENLANIX.Common.Business;

namespace ZENLANIX.Common.Proxy
{
    public class IpcProxy
    {
        public static bool IpcGet(String url, out string result)
        {
            
            try
            {
                // Any failure is logged with the URL and gives false with an empty result. This
                // includes an HTTP error status, which GetResponse raises as a WebException.
                using (var response = (HttpWebResponse)WebRequest.Create(url).GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (StreamReader streamReader = new StreamReader(stream))
                {
                    result = streamReader.ReadToEnd();
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.LogError(LogCode.Exception, String.Format("IpcGet call to url {0} failed with message {1}", url, e.Message));
                result = String.Empty;
                return false;
            }
        }
    }
}
