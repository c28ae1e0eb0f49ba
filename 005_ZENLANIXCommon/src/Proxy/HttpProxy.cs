/*
 * Sends form POST requests and file downloads to a server, with one static base URL and one static
 * cookie collection shared by all callers. The static constructor reads StaticUrl from the stored
 * "serverurl" setting and starts an empty cookie collection. A POST whose URL contains
 * "loginguest" or "2falogin" replaces the shared cookies with those parsed from the Set-Cookie
 * response header. Other POSTs, and downloads, send a Cookie header built by cookieString, either
 * from the caller's string or from the shared cookies. Each request uses a fresh MyWebClient with
 * the proxy and user-agent from the current settings, and on success it logs the path with any
 * password field removed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.Specialized;
using System.Web;
using System.Net;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Schema;
using System.Threading.Tasks;

namespace ZENLANIX.Common.Proxy
{
    public class HttpProxy
    {
        /// <summary>
        /// Neither field has an initializer, so both are null when this runs; it runs once, before
        /// the first use of any static member.
        /// </summary>
        static HttpProxy()
        {
            if (TonidoCookieCollection == null)
            {
                TonidoCookieCollection = new CookieCollection();
            }

            // StaticUrl is public, so callers can replace the URL read here at any later point.
            if (StaticUrl == null)
            {
                // load the initial urls
                StaticUrl = Data.SettingsData.Instance.GetValue("serverurl");
            }
        }

        // The static static url to which all calls are made
        public static String StaticUrl;

        // Use a static cookie. This holds the cookies of tonido. This might work
        // better in other frameworks where the cookies get erased between
        // successive calls
        public static CookieCollection TonidoCookieCollection;

        /**
         * Clearing the Cookies of this tonido proxy
         */

        public static void ClearCookies()
        {
            // With the collection null, cookieString returns an empty string, so later requests
            // send an empty Cookie header until a login-type POST stores new cookies.
            TonidoCookieCollection = null;
        }

        /**
          * Note that we only pick up only tonido cookies.
          */

        public static CookieCollection parseHeader(String cookie)
        {
            // An empty or missing header gives an empty collection, never null.
            if (Utility.IsEmpty(cookie))
            {
                return new CookieCollection();
            }

            CookieCollection cookieColln = new CookieCollection();
            List<String> cookiesListString = new List<string>();
            // The header is split first on commas, between cookies, and then on semicolons,
            // between attributes. Only segments that start with "tonido" are kept, so paths,
            // expiry and other cookies are dropped. For example "tonido-a=1; path=/,tonido-b=2"
            // keeps "tonido-a=1" and "tonido-b=2". A segment after a semicolon keeps its leading
            // space, so it never matches.
            String[] headerParts = cookie.Split(',');
            foreach (String onePartCookieString in headerParts)
            {
                // split each by ;
                String[] cookieAttributes = onePartCookieString.Split(';');
                foreach (String cookieAttribute in cookieAttributes)
                {
                    if (cookieAttribute.StartsWith("tonido"))
                    {
                        cookiesListString.Add(cookieAttribute);
                    }
                }
            }

            // now construct the cookie list
            foreach (string cookieString in cookiesListString)
            {
                // This splits at the first '=' only, so a value containing '=' stays whole:
                // "tonido=a=b" gives the name "tonido" and the value "a=b".
                String[] cookieParts = cookieString.Split(new[] { '=' }, 2);
                //  cookieName=cookieValue

                // we will take this domain
                String domain = "";
                // Both branches use the host of the lowercased StaticUrl as the cookie domain, and
                // every cookie gets the path "/".
                if (StaticUrl.ToLower().StartsWith("https"))
                {
                    Uri uri = new Uri(StaticUrl.ToLower());
                    domain = uri.Host;
                }
                else
                {
                    Uri uri = new Uri(StaticUrl.ToLower());
                    domain = uri.Host;
                }
                cookieColln.Add(new Cookie(cookieParts[0], cookieParts[1], "/", domain));
            }

            return cookieColln;
        }

        /// <summary>
        /// Each pair is written with a leading ';', and the first character is then dropped. For
        /// example, cookies a=1 and b=2 give "a=1;b=2". A null or empty collection gives "".
        /// </summary>
        public static string cookieString(CookieCollection cookieColln)
        {
            if (cookieColln != null && cookieColln.Count > 0)
            {
                string cookieString = "";
                foreach (Cookie cookie in cookieColln)
                {
                    cookieString += String.Format(";{0}={1}", cookie.Name, cookie.Value);
                }

                // skip the ; at start
                return cookieString.Substring(1);
            }

            return "";
        }

        /// <summary>
        /// Only the values are URL-encoded, not the names. For example, user set to "a b" gives
        /// "user=a+b", and a null collection gives "".
        /// </summary>
        public static string ToQueryString(NameValueCollection parameters)
        {
            if (parameters == null)
            {
                return "";
            }
            List<string> items = new List<string>();

            foreach (String name in parameters)
                items.Add(name + "=" + HttpUtility.UrlEncode(parameters[name]));

            return String.Join("&", items.ToArray());
        }

        /// <summary>
        /// This overload passes no cookie string, so a non-login URL sends the shared cookies.
        /// </summary>
        public static bool HttpPost(string url, NameValueCollection postData, out string response)
        {
            return HttpPost(url, postData, null, out response);
        }

        /// <summary>
        /// On success this returns true with the body decoded as UTF-8. Any exception is logged and
        /// gives false with an empty response.
        /// </summary>
        public static bool HttpPost(string url, NameValueCollection postData, String cookiestring, out string response)
        {
            try
            {
                // Expect100Continue and SecurityProtocol are process-wide ServicePointManager
                // settings, so they also apply to every other request in the process, and the
                // protocol is limited to TLS 1.2.
                ServicePointManager.Expect100Continue = true;
                Settings currentAppSettings = new SettingsManager().GetSettings();
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                using (MyWebClient webClient = new MyWebClient())
                {
                    if (currentAppSettings.Proxy.ProxySupport)
                    {
                        ICredentials credentials = null;
                        // Credentials are built only when both stored values are non-empty, and
                        // each value is passed through StringCipher.Decrypt first.
                        if (currentAppSettings.Proxy.ProxyUsername != "" && currentAppSettings.Proxy.ProxyPassword != "")
                        {
                            credentials = new NetworkCredential(StringCipher.Decrypt(currentAppSettings.Proxy.ProxyUsername), StringCipher.Decrypt(currentAppSettings.Proxy.ProxyPassword));
                        }

                        String proxyServer = currentAppSettings.Proxy.ProxyServer;
                        // When a port is set it is appended as "server:port"; for example, server
                        // S and port 8080 give "S:8080".
                        if (currentAppSettings.Proxy.ProxyPort != "")
                        {
                            proxyServer = proxyServer + ":" + currentAppSettings.Proxy.ProxyPort;
                        }
                        // The true argument bypasses the proxy for local addresses, and the null
                        // argument means there is no extra bypass list.
                        WebProxy proxy = new WebProxy(proxyServer, true, null, credentials);
                        webClient.Proxy = proxy;
                    }
                    webClient.Headers.Add("user-agent", currentAppSettings.UserAgent);

                    var uri = new Uri(url);

                    // The URL match is case-insensitive. Login-type requests send no Cookie
                    // header, and when the response has no Set-Cookie header the previous shared
                    // cookies stay as they were.
                    if (url.ToLower().Contains("loginguest") || url.ToLower().Contains("2falogin"))
                    {
                        var responsedata = webClient.UploadValues(uri, "POST", postData);
                        string cookieHeader = webClient.ResponseHeaders["Set-Cookie"];
                        if (cookieHeader != null)
                        {
                            TonidoCookieCollection = parseHeader(cookieHeader);
                        }
                        // The bytes are decoded as UTF-8 whatever charset the response declares.
                        response = (new UTF8Encoding()).GetString(responsedata);
                    }
                    else
                    {
                        // use the passed cookiestring lse the static cookie string
                        String requestCookies = (Utility.IsEmpty(cookiestring) ? cookieString(TonidoCookieCollection) : cookiestring);
                        // A null or empty caller string falls back to the shared cookies, which
                        // are "" when none are held.
                        webClient.Headers.Add("Cookie", requestCookies);
                        var responsedata = webClient.UploadValues(uri, "POST", postData);
                        response = (new UTF8Encoding()).GetString(responsedata);
                    }
                }

                String path = new Uri(url).PathAndQuery;

                // This is logged only after a successful call, and the query-style text is built
                // from the post data with the password field removed.
                Logger.LogDebug(LogCode.HttpCall_Issued, String.Format("HttpManager: Call {0}?{1}", path, ToQueryString(sanitizePostData(postData))));
                return true;

            }
            catch (Exception exception)
            {
                response = "";
                Logger.LogError(LogCode.HttpCall_Failed, exception.ToString());
                return false;
            }

        }

        /// <summary>
        /// Passes a null cookie string, so a non-login URL sends the shared cookies.
        /// </summary>
        public static async Task<String> HttpPostAsync(string url, NameValueCollection postData)
        {
            return await HttpPostAsync(url, null, postData);
        }


        /// <summary>
        /// Returns the response body itself, and reports failure through the returned string rather
        /// than through a flag.
        /// </summary>
        public static async Task<String> HttpPostAsync(string url, String cookiestring, NameValueCollection postData)
        {
            String result = "";
            try
            {


                Settings currentAppSettings = new SettingsManager().GetSettings();
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                using (MyWebClient wb = new MyWebClient())
                {
                    if (currentAppSettings.Proxy.ProxySupport)
                    {

                        ICredentials credentials = null;
                        if (currentAppSettings.Proxy.ProxyUsername != "" && currentAppSettings.Proxy.ProxyPassword != "")
                        {
                            credentials = new NetworkCredential(StringCipher.Decrypt(currentAppSettings.Proxy.ProxyUsername), StringCipher.Decrypt(currentAppSettings.Proxy.ProxyPassword));

                        }

                        String proxyServer = currentAppSettings.Proxy.ProxyServer;
                        if (currentAppSettings.Proxy.ProxyPort != "")
                        {
                            proxyServer = proxyServer + ":" + currentAppSettings.Proxy.ProxyPort;
                        }
                        WebProxy proxy = new WebProxy(proxyServer, true, null, credentials);
                        wb.Proxy = proxy;
                    }

                    wb.Headers.Add("user-agent", currentAppSettings.UserAgent);
                    Uri uri = new Uri(url);
                    if (url.ToLower().Contains("loginguest") || url.ToLower().Contains("2falogin"))
                    {
                        // This follows the same login and cookie flow as HttpPost, but awaits the
                        // upload.
                        byte[] responsedata = await wb.UploadValuesTaskAsync(uri, "POST", postData);
                        string cookieHeader = wb.ResponseHeaders["Set-Cookie"];
                        if (cookieHeader != null)
                        {
                            TonidoCookieCollection = parseHeader(cookieHeader);
                        }
                        result = (new UTF8Encoding()).GetString(responsedata);
                    }
                    else
                    {
                        // use the passed cookiestring lse the static cookie string
                        String requestCookies = (Utility.IsEmpty(cookiestring) ? cookieString(TonidoCookieCollection) : cookiestring);
                        wb.Headers.Add("Cookie", requestCookies);
                        byte[] responsedata = await wb.UploadValuesTaskAsync(uri, "POST", postData);
                        result = (new UTF8Encoding()).GetString(responsedata);
                    }

                    // Here the log call sits inside the using block and runs only after the
                    // response has arrived.
                    String path = new Uri(url).PathAndQuery;

                    Logger.LogDebug(LogCode.HttpCall_Issued, String.Format("HttpManager: Call {0}?{1}", path, ToQueryString(sanitizePostData(postData))));


                }

                return result;

            }
            catch (Exception exception)
            {
                // When the URL contains "loginguest" or "lock" (a case-sensitive match here), a
                // failure returns a command document with result 0 and the exception message. Any
                // other URL returns "".
                String failureResponse = "";
                // nature of commands that might fail on login failure over this api.
                if (url.Contains("loginguest") || (url.Contains("lock")))
                {
                    failureResponse = "<commands><command>";
                    failureResponse += "<type>operation</type>";
                    failureResponse += "<result>0</result>";
                    failureResponse += "<message>" + exception.Message + "</message>";
                    failureResponse += "</command></commands>";
                }
                Logger.LogError(LogCode.HttpCall_Failed, String.Format("HttpProxy: Exception {0}", exception.Message));

                return failureResponse;
            }

        }

        /// <summary>
        /// Copies every field except one named "password" in any casing, and leaves the original
        /// collection unchanged. A key with several values is copied as its comma-joined value.
        /// </summary>
        static NameValueCollection sanitizePostData(NameValueCollection postData)
        {
            NameValueCollection newPostData = new NameValueCollection();
            foreach (String key in postData)
            {
                if (!key.Equals("password", StringComparison.OrdinalIgnoreCase))
                {
                    newPostData.Add(key, postData[key]);
                }
            }
            return newPostData;
        }

        /// <summary>
        /// Starts the download with WebClient.DownloadFileAsync and returns without waiting for it.
        /// Only exceptions thrown while starting are caught and logged here.
        /// </summary>
        public static void DownloadFileAsync(string url, string localPath)
        {
            try
            {
                Settings currentAppSettings = new SettingsManager().GetSettings();
                // Unlike the POST methods, this turns Expect100Continue off for the whole process
                // and leaves SecurityProtocol unchanged.
                ServicePointManager.Expect100Continue = false;
                using (MyWebClient webClient = new MyWebClient())
                {
                    if (currentAppSettings.Proxy.ProxySupport)
                    {
                        ICredentials credentials = null;
                        if (currentAppSettings.Proxy.ProxyUsername != "" && currentAppSettings.Proxy.ProxyPassword != "")
                        {
                            credentials = new NetworkCredential(StringCipher.Decrypt(currentAppSettings.Proxy.ProxyUsername), StringCipher.Decrypt(currentAppSettings.Proxy.ProxyPassword));
                        }

                        String proxyServer = currentAppSettings.Proxy.ProxyServer;
                        if (currentAppSettings.Proxy.ProxyPort != "")
                        {
                            proxyServer = proxyServer + ":" + currentAppSettings.Proxy.ProxyPort;
                        }
                        WebProxy proxy = new WebProxy(proxyServer, true, null, credentials);
                        webClient.Proxy = proxy;
                    }

                    webClient.Headers.Add("user-agent", currentAppSettings.UserAgent);
                    var uri = new Uri(url);

                    // Always sends the shared cookies, since this method takes no cookie string
                    // from the caller.
                    webClient.Headers.Add("Cookie", cookieString(TonidoCookieCollection));

                    webClient.DownloadFileAsync(uri, localPath);

                    String path = new Uri(url).PathAndQuery;
                    Logger.LogDebug(String.Format("HttpManager: Call {0}", path));
                }

            }
            catch (Exception exception)
            {
                Logger.LogError(String.Format("HttpProxy: Exception {0}", exception.Message));
            }

        }


    }
}
