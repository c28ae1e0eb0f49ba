// Stand-in for the desktop Drive client: its session with the CloudServer (login cookies, listing, download, upload, shares).
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace DriveClient
{
    class ServerSession
    {
        private readonly CookieContainer cookies = new CookieContainer();
        public readonly string Url;

        public ServerSession(string url)
        {
            Url = url;
        }

        /// <summary>
        /// Null when the server accepted the user, else its message.
        /// </summary>
        public string Login(string user, string password, string clientId, string clientName)
        {
            DataRow reply = Post("/core/loginguest", "userid", user, "password", password, "remote_client_id", clientId, "remote_client_disp_name", clientName,
                "remote_client_api_level", "5", "remote_client_os_type", Environment.OSVersion.Platform.ToString(), "remote_client_app_version", "1.0", "remote_client_os_version", Environment.OSVersion.Version.ToString()).Tables[0].Rows[0];
            return reply["result"].ToString() == "1" ? null : reply["message"].ToString();
        }

        /// <summary>
        /// The values of the session's login cookies, hash#seed#user, as the settings record
        /// carries them.
        /// </summary>
        public string LoginCookies()
        {
            Cookie[] all = cookies.GetCookies(new Uri(Url)).Cast<Cookie>().ToArray();
            return string.Join("#", new[] { "-login-hash", "-login-seed", "-login-user" }.Select(suffix => all.Where(c => c.Name.EndsWith(suffix)).Select(c => c.Value).FirstOrDefault() ?? ""));
        }

        /// <summary>
        /// Form POST; the XML reply as a DataSet, whose tables are named after the repeated
        /// elements (meta, entry, share, command ...).
        /// </summary>
        public DataSet Post(string operation, params string[] namesAndValues)
        {
            StringBuilder form = new StringBuilder();
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                form.Append(i == 0 ? "" : "&").Append(Uri.EscapeDataString(namesAndValues[i])).Append('=').Append(Uri.EscapeDataString(namesAndValues[i + 1]));
            }
            DataSet reply = new DataSet();
            reply.ReadXml(new StringReader(Encoding.UTF8.GetString(Send(operation, "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes(form.ToString())))));
            return reply;
        }

        /// <summary>
        /// The files below a remote folder, recursively: (full path, is folder).
        /// </summary>
        public IEnumerable<KeyValuePair<string, bool>> List(string path)
        {
            DataTable entries = Post("/core/getfilelist", "path", path, "start", "0", "limit", "-1").Tables.Cast<DataTable>().FirstOrDefault(t => t.TableName != "meta");
            foreach (DataRow row in entries == null ? new DataRow[0] : entries.Rows.Cast<DataRow>())
            {
                bool isFolder = row["type"].ToString() == "dir";
                string fullPath = row["fullfilename"].ToString();
                yield return new KeyValuePair<string, bool>(fullPath, isFolder);
                if (isFolder)
                {
                    foreach (KeyValuePair<string, bool> below in List(fullPath))
                    {
                        yield return below;
                    }
                }
            }
        }

        public byte[] Download(string remotePath)
        {
            return Send("/core/downloadfile?filepath=" + Uri.EscapeDataString(remotePath) + "&filename=" + Uri.EscapeDataString(Name(remotePath)), null, null);
        }

        /// <summary>
        /// One-chunk upload into the remote folder (made first if missing); null when the server
        /// says OK, else its reply.
        /// </summary>
        public string Upload(string remotePath, byte[] content)
        {
            string folder = remotePath.Substring(0, remotePath.LastIndexOf('/'));
            MakeFolder(folder);
            string boundary = "----" + Guid.NewGuid().ToString("N");
            byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + Name(remotePath) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            string reply;
            try
            {
                reply = Encoding.UTF8.GetString(Send("/upload?appname=explorer&path=" + Uri.EscapeDataString(folder) + "&filename=" + Uri.EscapeDataString(Name(remotePath)) + "&complete=1&offset=0",
                    "multipart/form-data; boundary=" + boundary, head.Concat(content).Concat(tail).ToArray()));
            }
            catch (WebException ex)
            {
                // A refusal (a folder the user may only read, a lock of another user) comes as an error status.
                reply = ex.Message;
            }
            return reply == "OK" ? null : reply;
        }

        /// <summary>
        /// Makes the folder and its parents below the user's top folder; an existing one is left
        /// as it is.
        /// </summary>
        private void MakeFolder(string folder)
        {
            string parent = folder.Substring(0, Math.Max(folder.LastIndexOf('/'), 0));
            if (parent != "")
            {
                MakeFolder(parent);
                Post("/core/createfolder", "name", Name(folder), "path", parent);
            }
        }

        private static string Name(string remotePath)
        {
            return remotePath.Substring(remotePath.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// A GET without content, else a POST; the reply body. A server error carries its body in
        /// the exception.
        /// </summary>
        private byte[] Send(string pathAndQuery, string contentType, byte[] content)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + pathAndQuery);
            request.CookieContainer = cookies;
            if (content != null)
            {
                request.Method = "POST";
                request.ContentType = contentType;
                using (Stream body = request.GetRequestStream())
                {
                    body.Write(content, 0, content.Length);
                }
            }
            try
            {
                using (WebResponse response = request.GetResponse())
                using (MemoryStream result = new MemoryStream())
                {
                    response.GetResponseStream().CopyTo(result);
                    return result.ToArray();
                }
            }
            catch (WebException ex) when (ex.Response != null)
            {
                throw new WebException(new StreamReader(ex.Response.GetResponseStream()).ReadToEnd(), ex);
            }
        }
    }
}
