// Stand-in for the desktop Drive client: the requests it answers on 127.0.0.1 for the shell extension (share, props, getdlink, search, getoverlaystatus) and the add-ins (excon).
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace DriveClient
{
    class LocalService
    {
        private readonly ClientSettings settings;
        private readonly ServerSession server;
        private readonly LocalFolder folder;
        private readonly HttpListener listener = new HttpListener();

        public LocalService(ClientSettings settings, ServerSession server, LocalFolder folder)
        {
            this.settings = settings;
            this.server = server;
            this.folder = folder;
            listener.Prefixes.Add("http://127.0.0.1:" + settings.Port + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Answer(context));
                }
            }) { IsBackground = true }.Start();
        }

        private void Answer(HttpListenerContext context)
        {
            string operation = context.Request.Url.AbsolutePath.Trim('/');
            string path = context.Request.QueryString["path"];
            string remotePath = path == null ? null : folder.RemotePath(path);
            int status = 200;
            string reply;
            try
            {
                if (operation == "getoverlaystatus")
                {
                    reply = folder.Status(path);
                }
                else if (operation == "excon")
                {
                    Console.WriteLine("Settings asked for (excon)");
                    reply = Encrypt(SettingsRecord(), settings.ClientId + "KEY_PART_PLACEHOLDER" + context.Request.QueryString["seed"]);
                }
                else if (new[] { "share", "props", "getdlink", "search" }.Contains(operation) && remotePath != null)
                {
                    reply = Act(operation, remotePath);
                    Console.WriteLine(operation + " asked for " + path + " (" + remotePath + "): " + reply);
                }
                else
                {
                    status = 404;
                    reply = "Not a request of this client, or not a path in its folder";
                    Console.WriteLine(operation + " asked for " + path + ": " + reply);
                }
            }
            catch (Exception ex)
            {
                status = 500;
                reply = ex.Message;
                Console.WriteLine(operation + " asked for " + path + " failed: " + reply);
            }
            byte[] body = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            // Mono's listener drops a kept-alive connection after 15 s idle; one closed as a caller reuses it loses that request.
            context.Response.KeepAlive = false;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The menu actions: a share link made on the server, the server's properties of the
        /// item, its direct download link, a search in the folder.
        /// </summary>
        private string Act(string operation, string remotePath)
        {
            switch (operation)
            {
                case "share":
                    DataSet share = server.Post("/app/websharepro/quickshare", "sharelocation", remotePath);
                    DataTable shares = share.Tables["share"];
                    return shares != null ? "share link " + shares.Rows[0]["shareurl"] : "no share: " + share.Tables[0].Rows[0]["message"];
                case "props":
                    DataSet props = server.Post("/core/fileinfo", "file", remotePath);
                    DataTable info = props.Tables["entry"];
                    return info != null ? string.Join(", ", info.Columns.Cast<DataColumn>().Select(c => c.ColumnName + "=" + info.Rows[0][c])) : "no properties: " + props.Tables[0].Rows[0]["message"];
                case "getdlink":
                    // A folder's link is the server's listing of it.
                    if (Directory.Exists(folder.LocalPath(remotePath)))
                        return "direct link " + server.Url + "/core/getfilelist?path=" + Uri.EscapeDataString(remotePath);
                    return "direct link " + server.Url + "/core/downloadfile?filepath=" + Uri.EscapeDataString(remotePath) + "&filename=" + Uri.EscapeDataString(remotePath.Substring(remotePath.LastIndexOf('/') + 1));
                default:
                    int found = server.List(remotePath).Count();
                    return "searching " + remotePath + " on " + server.Url + ": " + found + " item(s) below it";
            }
        }

        /// <summary>
        /// The settings record the add-ins' library reads from excon.
        /// </summary>
        private string SettingsRecord()
        {
            return new XElement("settings", new XElement("setting",
                new XElement("teamfolderdisplayname", LocalFolder.TeamFolders),
                new XElement("teamfolderusername", settings.TeamFolderUser),
                new XElement("networkfolderdisplayname", "Network Shares"),
                new XElement("defaultlockstatus", settings.DefaultLock),
                new XElement("defaultreadlockstatus", settings.DefaultReadLock),
                new XElement("disableofficehelper", "0"),
                new XElement("language", settings.Language),
                new XElement("ssllevel", "TLSV1_2_CLIENT_USE"),
                new XElement("sslverify", "VERIFY_PEER"),
                new XElement("apilevel", "5"),
                new XElement("extra", server.LoginCookies()),
                new XElement("profilename", Uri.EscapeDataString(settings.User)),
                new XElement("customname", ""))).ToString();
        }

        /// <summary>
        /// Base64 of a random 16-byte IV and the AES-256-CBC ciphertext, keyed with the SHA-256
        /// of the key text: the scheme the add-ins' library decrypts.
        /// </summary>
        private static string Encrypt(string text, string key)
        {
            using (SHA256 sha = SHA256.Create())
            using (Aes aes = Aes.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(text);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    return Convert.ToBase64String(aes.IV.Concat(encryptor.TransformFinalBlock(plain, 0, plain.Length)).ToArray());
                }
            }
        }
    }
}
