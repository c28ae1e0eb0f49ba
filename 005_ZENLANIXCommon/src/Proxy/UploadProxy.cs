/*
 * Uploads a local file to the server's upload endpoint in fixed-size chunks, sending one multipart
 * POST per chunk. UploadFileAsync builds the upload URL from the remote folder and file name,
 * HttpUpload reads the file chunk by chunk, and chunkUpload sends each chunk with its byte offset
 * and a completion flag, using the session cookies kept in HttpProxy. When proxy support is on,
 * each chunk is preceded by a HEAD request through the configured proxy and is then sent through
 * that same proxy. Results come back as a CallbackWithMessage, and the first failing chunk ends
 * the upload.
 */
using System;
using System.Text;
using System.Collections.Specialized;
using System.Net;
using System.IO;
using ZENLANIX.Common.Schema;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Business;
using System.Threading.Tasks;

namespace ZENLANIX.Common.Proxy
{
    public class UploadProxy
    {

        /// <summary>
        /// Sends a HEAD request to the configured server URL through the proxy, with
        /// PreAuthenticate set and a 10 second timeout, and discards the response; it does nothing
        /// when proxy support is off. Exceptions are not caught here, so they reach the catch
        /// blocks in chunkUpload.
        /// </summary>
        private static void preAuthenticateWebRequest(String uploadUrl)
        {
            Settings settings = new SettingsManager().GetSettings();

            if (settings.Proxy.ProxySupport == true)
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(new Uri(settings.ServerUrl));
                ICredentials credentialCache = null;

                // Credentials are used only when both username and password are set; all proxy
                // settings pass through StringCipher.Decrypt before use.
                if (settings.Proxy.ProxyUsername != "" && settings.Proxy.ProxyPassword != "")
                {
                    credentialCache = new NetworkCredential(StringCipher.Decrypt(settings.Proxy.ProxyUsername), StringCipher.Decrypt(settings.Proxy.ProxyPassword));
                }

                string proxyString = StringCipher.Decrypt(settings.Proxy.ProxyServer);
                // The port is appended as host:port only when one is configured.
                if (settings.Proxy.ProxyPort != "")
                {
                    proxyString += ":" + StringCipher.Decrypt(settings.Proxy.ProxyPort);
                }

                WebProxy webProxy = new WebProxy(proxyString, true, null, credentialCache);
                webRequest.Proxy = webProxy;
                webRequest.PreAuthenticate = true;
                webRequest.Method = "HEAD";
                webRequest.Timeout = 10000;
                webRequest.UserAgent = AppConfig.getValue(Key.UserAgent);
                HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();
                response.Close();
            }
        }

        public static async Task<CallbackWithMessage> UploadFileAsync(String remotePath, String origSourcefilePath)
        {
            // Only the file name of the local path is sent, normalized by Utility.Normalize and
            // URI-escaped for the query string.
            var fileName = Utility.Normalize(Path.GetFileName(origSourcefilePath));

            NameValueCollection parameters = new NameValueCollection();
            parameters.Add("appname", "explorer");
            parameters.Add("path", remotePath);
            parameters.Add("filename", Uri.EscapeUriString(fileName));

            //Write the content
            String uploadUrl = HttpProxy.StaticUrl + "/upload" + Utility.ToQueryString(parameters);
            // chunkUpload appends the complete and offset parameters to this URL for each chunk.
            return await HttpUpload(uploadUrl, origSourcefilePath);
        }

        private static async Task<CallbackWithMessage> HttpUpload(string uploadUrl, string origSourcefilePath)
        {
            FileStream sourceFileStream = null;
            CallbackWithMessage cb = new CallbackWithMessage();
            try
            {
                
                Boolean uploadStatus = true;
                String uploadStatusMessage = "";

                // FileShare.ReadWrite allows reading a file that another process still has open
                // for writing.
                sourceFileStream = new FileStream(origSourcefilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                int chunkSize = 20000000; // 20 MB
                // Example: a 45,000,000-byte file gives Ceiling(2.25) = 3 chunks, at offsets 0 and
                // 20,000,000 with 20,000,000 bytes each, then 40,000,000 with the last 5,000,000
                // bytes and complete=1. An empty file gives 0 chunks, so no request is sent and
                // the upload reports success.
                var totalChunks = (int)Math.Ceiling(((double)sourceFileStream.Length / chunkSize));

                for (int i = 0; i < totalChunks; i++)
                {
                    int chunkEndFlag = 0;

                    // Casting to long before multiplying keeps offsets beyond 2 GB from
                    // overflowing int.
                    long offset = (long)i * chunkSize;
                    long end = offset + chunkSize;

                    // The chunk that reaches the end of the file is trimmed to the remaining bytes
                    // and flagged complete; when the size is an exact multiple of the chunk size,
                    // the last full chunk carries the flag.
                    if (offset + chunkSize >= sourceFileStream.Length)
                    {
                        end = sourceFileStream.Length;
                        chunkEndFlag = 1;
                    }
                    int buflen = (int)(end - offset);
                    byte[] buffer = new byte[buflen];
                    // Each read continues from the stream's current position, which equals offset
                    // because chunks are read in order.
                    sourceFileStream.Read(buffer, 0, buffer.Length);

                    // Chunks go one at a time, each waiting for the previous response.
                    var chunkUploadCb = await chunkUpload(uploadUrl, origSourcefilePath, chunkEndFlag, offset, buffer);
                    if (!chunkUploadCb.Success)
                    {
                        uploadStatusMessage = chunkUploadCb.Message;
                        uploadStatus = false;
                        // The first failed chunk stops the loop; later chunks are not sent and its
                        // message becomes the overall result.
                        break;
                    }

                }

                if (uploadStatus)
                {
                    Logger.LogDebug(String.Format("Upload Complete {0} to {1}", origSourcefilePath, uploadUrl));
                    cb.onComplete(true, "OK");
                }

                else
                {
                    Logger.LogDebug(String.Format("Upload Failed: {0} to {1}", origSourcefilePath, uploadUrl));
                    cb.onComplete(false, uploadStatusMessage);
                }
                    

                
            }
            catch (Exception e)
            {
                // Failures opening or reading the file end up here; chunkUpload reports its own
                // errors through its result rather than throwing.
                Logger.LogDebug(String.Format("Upload Failed: {0} to {1}. Exception {2}", origSourcefilePath, uploadUrl, e.Message));
                cb.onComplete(false, e.Message);
            }
            finally
            {
                if (sourceFileStream != null)
                    sourceFileStream.Close();
            }

            return cb;
        }

        private static async Task<CallbackWithMessage> chunkUpload(string uploadUrl, string sourcefilePath, int complete, long offset, byte[] buffer)
        {
            CallbackWithMessage cb = new CallbackWithMessage();
            try
            {
                // complete is 1 only for the final chunk, and offset is the chunk's starting byte
                // in the file.
                uploadUrl = uploadUrl + "&complete=" + complete + "&offset=" + offset;
                //We need to do this before creating HTTP Web Request
                preAuthenticateWebRequest(uploadUrl);

                //Create the web request for uploading the file
                string filename = Utility.Normalize(Path.GetFileName(sourcefilePath));
                string fileformname = "file";

                Uri httpUrl = new Uri(uploadUrl);
                // The boundary is built from the current tick count in hex, so it changes between
                // requests.
                string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
                byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");
                // The body is this part header, the raw chunk bytes and a closing boundary line;
                // the content length below is the sum of those three arrays.
                string header = "--" + boundary +
                    "\r\nContent-Disposition: form-data; name=\"" + fileformname + "\"; filename=\"" + filename + "\"" +
                    "\r\nContent-Type: application/octet-stream" + "\r\n\r\n";
                // The header is encoded as UTF-8 so a non-ASCII file name is kept, while the
                // boundary lines are plain ASCII.
                byte[] headerBytes = System.Text.Encoding.UTF8.GetBytes(header);

                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(httpUrl);
                webRequest.ContentType = "multipart/form-data; boundary=" + boundary;
                webRequest.Method = "POST";

                CookieContainer cookieContainer = new CookieContainer();
                // Session cookies held in HttpProxy.TonidoCookieCollection, set by the UserProxy
                // login calls, authenticate the request.
                cookieContainer.Add(HttpProxy.TonidoCookieCollection);
                webRequest.CookieContainer = cookieContainer;
                webRequest.UserAgent = AppConfig.getValue(Key.UserAgent);

                //Required to disable keep alive in order to create a new webrequest for the next chunk
                webRequest.KeepAlive = false;

                // -1 waits for the response with no timeout.
                webRequest.Timeout = -1;
                webRequest.ProtocolVersion = HttpVersion.Version10;

                // With write buffering off, ContentLength must be set before the request stream is
                // obtained, and the body is streamed rather than held in memory.
                webRequest.AllowWriteStreamBuffering = false;

                //Look for a proxy
                Settings settings = new SettingsManager().GetSettings();
                if (settings.Proxy.ProxySupport == true)
                {
                    //Setup the webproxy
                    ICredentials credentialCache = null;

                    if (settings.Proxy.ProxyUsername != "" && settings.Proxy.ProxyPassword != "")
                    {
                        credentialCache = new NetworkCredential(StringCipher.Decrypt(settings.Proxy.ProxyUsername), StringCipher.Decrypt(settings.Proxy.ProxyPassword));
                    }

                    string proxyString = StringCipher.Decrypt(settings.Proxy.ProxyServer);
                    if (settings.Proxy.ProxyPort != "")
                    {
                        proxyString += ":" + StringCipher.Decrypt(settings.Proxy.ProxyPort);
                    }

                    WebProxy webProxy = new WebProxy(proxyString, true, null, credentialCache);
                    webRequest.Proxy = webProxy;
                    webRequest.PreAuthenticate = true;
                }

                //Calculate length of all bytes to be transferred
                long contentLength = headerBytes.Length + buffer.Length + boundarybytes.Length;
                webRequest.ContentLength = contentLength;

                // Exactly contentLength bytes must be written to this stream: header, chunk, then
                // closing boundary.
                Stream oRequestStream = webRequest.GetRequestStream();
                oRequestStream.Write(headerBytes, 0, headerBytes.Length);

                oRequestStream.Write(buffer, 0, buffer.Length);
                oRequestStream.Write(boundarybytes, 0, boundarybytes.Length);

                WebResponse webResponse = await webRequest.GetResponseAsync();
                Stream webResponseStream = webResponse.GetResponseStream();
                StreamReader webResponseStreamReader = new StreamReader(webResponseStream);
                string response = webResponseStreamReader.ReadToEnd();

                oRequestStream.Close();
                webResponseStream.Close();
                webResponseStreamReader.Close();

                // Only a reply body of exactly "OK" counts as success; any other body fails with
                // an empty message.
                if (response == "OK")
                {
                    cb.onComplete(true, "OK");
                }
                else
                {
                    cb.onComplete(false, "");
                }
            }
            catch (WebException ex)
            {
                // No response means the failure happened before any HTTP reply, such as a
                // connection error, so only the exception message is reported.
                if (ex.Response == null)
                {
                    Logger.LogError("Upload Failed " + ex.Message);
                    cb.onComplete(false, ex.Message);
                    return cb;
                }

                // For an HTTP error status, the response body becomes the failure message.
                using (WebResponse response = ex.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    Console.WriteLine("Error code: {0}", httpResponse.StatusCode);
                    using (Stream data = response.GetResponseStream())
                    using (var reader = new StreamReader(data))
                    {
                        String text = reader.ReadToEnd();
                        cb.onComplete(false, text);
                        Logger.LogError("Upload Failed " + text);
                        return cb;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError("Upload Failed " + e.Message + " File name: " + sourcefilePath);
                // The message returned to the caller holds only the normalized file name, while
                // the log line above holds the full local path.
                string message = e.Message + " File Name: " + Utility.Normalize(Path.GetFileName(sourcefilePath));

                cb.onComplete(false, message);
            }

            return cb;
        }
    }
}
