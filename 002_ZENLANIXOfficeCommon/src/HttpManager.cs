/*
 * Carries out the add-in's HTTP traffic against one server, whose base URL and session cookies sit
 * in static fields shared by every caller. HttpPost sends form posts, through a proxy built from
 * the encrypted stored settings when proxy support is on. For guest and two-factor login URLs it
 * captures Set-Cookie into the shared collection; for every other URL it replays those cookies.
 * HttpUpload splits a file into chunks, and chunkUpload sends each one as a multipart request with
 * the same cookies. FileLockInfo reloads the URL and cookies from settings before querying a
 * file's lock state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using System.Collections.Specialized;
using System.Net.NetworkInformation;
using System.Data;
using System.Security.Cryptography.X509Certificates;

namespace ZENLANIX.Office.Common
{
    /// <summary>
    /// Matches HttpPost's signature, so callers can run it through BeginInvoke and EndInvoke and
    /// receive the response as an out parameter.
    /// </summary>
    public delegate bool HttpPostCaller(string url, NameValueCollection postData, out string response);

    public class HttpManager
    {
        /// <summary>
        /// Base server URL that endpoint paths are appended to. parseHeader takes the cookie domain
        /// from its host, so this must be set before cookies are parsed.
        /// </summary>
        public static string STATICURL;
        /// <summary>
        /// Session cookies shared by all requests. Login responses and FileLockInfo replace them;
        /// HttpPost and chunkUpload send them.
        /// </summary>
        public static CookieCollection TONIDOCOOKIECOLLECTION;
        public static bool ISAUTHENTICATED;

        /// <summary>
        /// Makes sure the cookie collection is not null before first use, so cookieString and
        /// CookieContainer.Add receive an empty collection rather than null.
        /// </summary>
        static HttpManager()
        {
            if (TONIDOCOOKIECOLLECTION == null)
            {
                TONIDOCOOKIECOLLECTION = new CookieCollection();
            }
        }

        /// <summary>
        /// On success, returns true with the body decoded as UTF-8. On any exception it returns
        /// false with an empty response. For a loginguest URL it instead returns an XML commands
        /// block with result 0 and the exception text as message, so login callers can parse a
        /// failure like a server reply.
        /// </summary>
        public static bool HttpPost(string url, NameValueCollection postData, out string response)
        {
            try
            {
                // Turns off the Expect: 100-continue handshake, so the form body is sent with the
                // headers instead of waiting for the server to accept them.
                ServicePointManager.Expect100Continue = false;
                using (MyWebClient client = new MyWebClient())
                {
                    Settings s = Utility.ReadSettings();
                    // Proxy settings are stored encrypted and decrypted here. Credentials are
                    // attached only when both user name and password are non-empty, and a
                    // non-empty port is appended as host:port. The true argument bypasses the
                    // proxy for local addresses.
                    if (s.ProxySupport == "1")
                    {
                        ICredentials proxyCredentials = null;
                        if ((s.ProxyUsername != "")
                            && (s.ProxyPassword != ""))
                        {
                            proxyCredentials = new NetworkCredential(StringCipher.Decrypt(s.ProxyUsername),
                                StringCipher.Decrypt(s.ProxyPassword));
                        }
                        string proxyUrl = StringCipher.Decrypt(s.ProxyServer);
                        if (s.ProxyPort != "")
                        {
                            proxyUrl = proxyUrl + ":" + StringCipher.Decrypt(s.ProxyPort);
                        }
                        WebProxy p = new WebProxy(proxyUrl, true, null, proxyCredentials);
                        client.Proxy = p;
                    }

                    client.Headers.Add("user-agent", Utility.UserAgent);

                    // The lower-cased URL is matched against the login endpoints. For those, the
                    // reply's Set-Cookie header replaces the shared collection, no cookie is sent
                    // with the request, and a reply without Set-Cookie keeps the old cookies.
                    if ((url.ToLower().Contains("loginguest"))
                        || (url.ToLower().Contains("2falogin")))
                    {
                        byte[] responsebytes = client.UploadValues(url, "POST", postData);
                        string setCookieHeader = client.ResponseHeaders["Set-Cookie"];
                        if (setCookieHeader != null)
                        {
                            TONIDOCOOKIECOLLECTION = parseHeader(setCookieHeader);
                        }
                        response = new UTF8Encoding().GetString(responsebytes);
                    }
                    else
                    {
                        client.Headers.Add("Cookie", cookieString(TONIDOCOOKIECOLLECTION));
                        byte[] responsebytes = client.UploadValues(url, "POST", postData);
                        response = new UTF8Encoding().GetString(responsebytes);
                    }

                    Uri u = new Uri(url);
                    Logger.LogDebug(String.Format("HttpManager: Call {0}", u.PathAndQuery));
                }

                return true;
            }
            catch (Exception e)
            {
                string emesg = "";
                if (url.Contains("loginguest"))
                {
                    emesg = "<commands><command>";
                    emesg = emesg + "<type>operation</type>";
                    emesg = emesg + "<result>0</result>";
                    emesg = emesg + "<message>" + e.Message + "</message>";
                    emesg = emesg + "</command></commands>";
                }
                Logger.LogError(String.Format("HttpManager: Exception {0}", e.Message));
                response = emesg;
                return false;
            }

        }

        /// <summary>
        /// Splits a Set-Cookie header on commas, then on semicolons, and keeps each part that
        /// begins with "tonido". Each kept part becomes a cookie for path "/" on STATICURL's host.
        /// For "tonido-id=abc; path=/, tonido-x=1" only "tonido-id=abc" is kept, because the second
        /// part begins with a space. The text after a second '=' is not part of the value, and a
        /// kept part with no '=' throws at ss[1].
        /// </summary>
        public static CookieCollection parseHeader(string cookie)
        {
            CookieCollection cookieColln = new CookieCollection();
            List<string> cookielist = new List<string>();
            char[] split = { ',' };
            foreach (string cs1 in cookie.Split(split))
            {

                char[] split2 = { ';' };
                foreach (string cs in cs1.Split(split2))
                {
                    if (cs.StartsWith("tonido"))
                    {
                        cookielist.Add(cs);
                    }
                }
            }
            foreach (string cs in cookielist)
            {
                char[] split3 = { '=' };
                string[] ss = cs.Split(split3);
                string domain = "";
                if (STATICURL.ToLower().StartsWith("https"))
                {
                    Uri u = new Uri(STATICURL.ToLower());
                    domain = u.Host;
                }
                else
                {
                    Uri u = new Uri(STATICURL.ToLower());
                    domain = u.Host;
                }
                cookieColln.Add(new Cookie(ss[0], ss[1], "/", domain));

            }
            return cookieColln;

        }

        /// <summary>
        /// Joins cookies as name=value pairs separated by ";" with no space; Substring(1) drops the
        /// leading separator, so cookies a=1 and b=2 give "a=1;b=2". A null or empty collection
        /// gives "", which HttpPost still sends as an empty Cookie header.
        /// </summary>
        public static string cookieString(CookieCollection cookieColln)
        {
            if ((cookieColln != null) && (cookieColln.Count > 0))
            {
                string ss = "";
                foreach (Cookie cc in cookieColln)
                {
                    ss = ss + string.Format(";{0}={1}", cc.Name, cc.Value);
                }
                return ss.Substring(1);
            }
            return "";
        }

        /// <summary>
        /// Sends the file in chunks of 20,000,000 bytes and stops at the first chunk that fails.
        /// For a 45,000,000-byte file, chunkcount is ceil(2.25) = 3, the offsets are 0, 20000000
        /// and 40000000, and the last chunk holds 5,000,000 bytes with complete=1. A zero-length
        /// file gives no chunks and returns true without any request.
        /// </summary>
        public static bool HttpUpload(string uploadUrl, string origSourcefilePath, ref string message)
        {
            FileStream stream = null;
            try
            {
                bool success = true;
                string sourcefilePath = origSourcefilePath;
                // FileShare.ReadWrite lets the file be read while another process still has it
                // open for writing.
                stream = new FileStream(sourcefilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                int chunksize = 20000000;
                int chunkcount = (int)Math.Ceiling(((double)(stream.Length) / chunksize));

                for (int i = 0; i < chunkcount; ++i)
                {
                    int complete = 0;
                    // The cast to long comes before the multiplication, so offsets past 2 GB do
                    // not overflow int.
                    long offset = (long)i * chunksize;

                    long endoffset = offset + chunksize;
                    if ((offset + chunksize) >= stream.Length)
                    {
                        endoffset = stream.Length;
                        complete = 1;
                    }

                    byte[] buffer = new byte[endoffset - offset];
                    stream.Read(buffer, 0, buffer.Length);

                    bool uploaded = chunkUpload(uploadUrl, sourcefilePath, complete, offset, buffer, ref message);
                    if (!uploaded)
                    {
                        success = false;
                        break;
                    }

                }
                Logger.LogDebug((success == true ? "Upload Complete" : "Upload Failed"));
                return success;
            }
            catch (Exception e)
            {
                Logger.LogError("Upload Failed " + e.Message);
                return false;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }


        /// <summary>
        /// Posts one chunk as a multipart form, with the file in a field named "file", and adds
        /// complete and offset to the URL. uploadUrl must already contain a query string, since
        /// these are joined with '&amp;'. Returns true only when the reply body is exactly "OK";
        /// otherwise message carries the server's error body or the exception text.
        /// </summary>
        public static bool chunkUpload(string uploadUrl, string sourcefilePath, int complete, long offset, byte[] buffer, ref string message)
        {
            message = "";
            try
            {

                uploadUrl = uploadUrl + "&complete=" + complete.ToString() + "&offset=" + offset.ToString();
                // When proxy support is on, this first sends a HEAD request through the proxy. If
                // that request fails, the exception is caught below and the chunk counts as
                // failed.
                preAuthenticateWebRequest(uploadUrl);

                String fileName = ZENLANIX.Office.Common.Utility.Normalize(Path.GetFileName(sourcefilePath));
                string formDataName = "file";
                Uri uri = new Uri(uploadUrl);

                // The boundary is ten dashes plus the current tick count in hex, which changes
                // with each request.
                string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
                byte[] boundaryBytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

                string formItem;
                StringBuilder sb = new StringBuilder();
                sb.Append("--");
                sb.Append(boundary);
                sb.Append("\r\n");
                sb.Append("Content-Disposition: form-data; name=\"");
                sb.Append(formDataName);
                sb.Append("\"; filename=\"");
                sb.Append(fileName);
                sb.Append("\"");
                sb.Append("\r\n");
                sb.Append("Content-Type: ");
                sb.Append("application/octet-stream");
                sb.Append("\r\n");
                sb.Append("\r\n");
                formItem = sb.ToString();
                byte[] formItemBytes = System.Text.Encoding.UTF8.GetBytes(formItem);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                request.Method = "POST";
                CookieContainer cookieContainer = new CookieContainer();
                cookieContainer.Add(TONIDOCOOKIECOLLECTION);
                request.CookieContainer = cookieContainer;

                request.UserAgent = Utility.UserAgent;
                request.KeepAlive = false;
                // Timeout -1 sets no time limit, so a large chunk on a slow link is not cut off.
                // HTTP/1.0 with KeepAlive false gives each chunk its own connection.
                request.Timeout = -1;
                request.ProtocolVersion = HttpVersion.Version10;
                // With write-stream buffering off, ContentLength must be set before
                // GetRequestStream and must exactly equal the bytes written: part header, chunk
                // bytes and trailing boundary.
                request.AllowWriteStreamBuffering = false;
                Settings s = Utility.ReadSettings();
                if (s.ProxySupport == "1")
                {
                    ICredentials proxyCredentials = null;
                    if ((s.ProxyUsername != "")
                        && (s.ProxyPassword != ""))
                    {
                        proxyCredentials = new NetworkCredential(StringCipher.Decrypt(s.ProxyUsername),
                            StringCipher.Decrypt(s.ProxyPassword));
                    }
                    string proxyUrl = StringCipher.Decrypt(s.ProxyServer);
                    if (s.ProxyPort != "")
                    {
                        proxyUrl = proxyUrl + ":" + StringCipher.Decrypt(s.ProxyPort);
                    }
                    WebProxy p = new WebProxy(proxyUrl, true, null, proxyCredentials);
                    request.Proxy = p;
                    request.PreAuthenticate = true;
                }

                long requestLength = formItemBytes.Length + buffer.Length + boundaryBytes.Length;
                request.ContentLength = requestLength;

                Stream requestStream = request.GetRequestStream();

                requestStream.Write(formItemBytes, 0, formItemBytes.Length);

                requestStream.Write(buffer, 0, buffer.Length);

                requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);

                Stream responseStream = request.GetResponse().GetResponseStream();

                StreamReader reader2 = new StreamReader(responseStream);
                string returnString = reader2.ReadToEnd();

                requestStream.Close();

                responseStream.Close();
                reader2.Close();
                return (returnString == "OK");
            }
            catch (WebException ew)
            {
                // A WebException that carries a response, such as an HTTP error status, has its
                // body read into message. One without a response, such as a connection failure,
                // gives only the exception text.
                if (ew.Response == null)
                {
                    message = ew.Message;
                    Logger.LogError("Upload Failed " + ew.Message);
                    return false;
                }
                using (WebResponse response = ew.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    Console.WriteLine("Error code: {0}", httpResponse.StatusCode);
                    using (Stream data = response.GetResponseStream())
                    using (var reader = new StreamReader(data))
                    {
                        string text = reader.ReadToEnd();
                        message = text;
                        Logger.LogError("Upload Failed " + text);
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                Logger.LogError("Upload Failed " + e.Message + " File name: " + sourcefilePath);
                message = e.Message + " File Name: " + Utility.Normalize(Path.GetFileName(sourcefilePath));
                return false;
            }
        }


        /// <summary>
        /// Sends a HEAD request to the stored domain through the proxy, with PreAuthenticate set
        /// and a 10-second timeout, and discards the reply. It does nothing when proxy support is
        /// off; any failure propagates to the caller.
        /// </summary>
        private static void preAuthenticateWebRequest(String uploadUrl)
        {
            Settings s = Utility.ReadSettings();
            if (s.ProxySupport == "1")
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(new System.Uri(s.Domain));
                ICredentials proxyCredentials = null;
                if ((s.ProxyUsername != "")
                    && (s.ProxyPassword != ""))
                {
                    proxyCredentials = new NetworkCredential(StringCipher.Decrypt(s.ProxyUsername),
                        StringCipher.Decrypt(s.ProxyPassword));
                }
                string proxyUrl = StringCipher.Decrypt(s.ProxyServer);
                if (s.ProxyPort != "")
                {
                    proxyUrl = proxyUrl + ":" + StringCipher.Decrypt(s.ProxyPort);
                }
                WebProxy p = new WebProxy(proxyUrl, true, null, proxyCredentials);
                webRequest.Proxy = p;
                webRequest.PreAuthenticate = true;
                webRequest.Method = "HEAD";
                webRequest.Timeout = 10000;
                webRequest.UserAgent = Utility.UserAgent;
                webRequest.GetResponse().Close();
            }
        }
        /// <summary>
        /// Returns "0" when unlocked, "locked:owner:readlock" when locked, and "" when the reply is
        /// not valid XML or lacks the lock info. It also resets STATICURL and the shared cookies from
        /// the stored settings.
        /// </summary>
        public static String FileLockInfo(string remotefilePath)
        {
            string resultString = "";
            string result = "0";
            string readlock = "";
            string owner = "";

            Settings s = Utility.ReadSettings();
            System.Collections.Specialized.NameValueCollection postdata = new NameValueCollection();
            // The root path "/" is sent as an empty path.
            postdata.Add("path", remotefilePath == "/" ? "" : remotefilePath);
            STATICURL = s.Domain;
            // The base URL is reloaded first because parseHeader takes the cookie domain from
            // STATICURL.
            TONIDOCOOKIECOLLECTION = parseHeader(StringCipher.Decrypt(s.CookieString));
            string url = STATICURL + "/core/getfilelockinfo";
            HttpPostCaller caller = new HttpPostCaller(HttpPost);
            string response;
            // BeginInvoke followed at once by EndInvoke runs HttpPost on a pool thread and blocks
            // until it finishes. A failed post leaves response empty, and that empty text goes on
            // to XMLtoDataSet.
            IAsyncResult ar1 = caller.BeginInvoke(url, postdata, out response, null, null);
            bool bresult1 = caller.EndInvoke(out response, ar1);

            DataSet ds = new System.Data.DataSet();
            if (Utility.XMLtoDataSet(response, ref ds))
            {
                try
                {
                    // Only the first row of the filelockinfo table is read; a missing table, row
                    // or column throws and yields the empty result.
                    result = ds.Tables["filelockinfo"].Rows[0]["locked"].ToString();
                    readlock = ds.Tables["filelockinfo"].Rows[0]["readlock"].ToString();
                    owner = ds.Tables["filelockinfo"].Rows[0]["lockedby"].ToString();

                }
                catch (Exception e)
                {
                    Logger.LogError("FileLockInfo error: " + e.Message);
                    return resultString;
                }

                if (result == "0")
                {
                    resultString = "0";
                }
                else
                {
                    // For example, locked "1", lockedby "u1" and readlock "0" give "1:u1:0".
                    resultString = String.Format("{0}:{1}:{2}", result, owner, readlock);
                }
            }
            return resultString;
        }

    }
}
