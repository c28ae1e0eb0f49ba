/*
 * Performs an HTTPS GET with Basic authentication and returns the response body as text, reporting
 * true/false with an empty result on failure, as IpcProxy.IpcGet does.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using ZENLANIX.Common.Business;

namespace ZENLANIX.Common.Proxy
{
    public class SecureIpcProxy
    {
        public static bool SecureIpcGet(String url, out string result)
        {
            try
            {
                var uri = new Uri(url);
                var webRequest = (HttpWebRequest)WebRequest.Create(url);
                // accept untrusted certificates only from the local host
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                // The callback accepts any certificate that passes normal validation. When the URL
                // host is a loopback address it accepts any certificate at all. SecurityProtocol,
                // set just above, is a process-wide setting.
                webRequest.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(
                    (object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None || uri.IsLoopback; }
                );
                var username = "<IPC_USERNAME>";
                var password = "<IPC_PASSWORD>";
                // The "user:password" pair is Base64-encoded into the Authorization header.
                // Because the header is set directly, it is sent on the first request without
                // waiting for a 401 challenge.
                var credentials = username + @":" + password;
                credentials = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(credentials));
                webRequest.Headers["Authorization"] = @"Basic " + credentials;

                using (var response = (HttpWebResponse)webRequest.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (StreamReader streamReader = new StreamReader(stream))
                {
                    result = streamReader.ReadToEnd();
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.LogError(LogCode.Exception, String.Format("SecureIpcGet call to url {0} failed with message {1}", url, e.Message));
                result = String.Empty;
                return false;
            }
        }
    }
}
