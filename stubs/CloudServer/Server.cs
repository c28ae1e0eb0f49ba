// Stand-in for the remote file server: HTTP listener, sessions, replies, users and remote admin commands.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security;
using System.Text;
using System.Threading;
using System.Web;
using ZENLANIX.Office.Common;

namespace CloudServer
{
    public partial class Server
    {
        // The clients keep only cookies whose name starts with the word 002's HttpManager.parseHeader
        // keeps; it is the name of HttpManager's public static CookieCollection field, less "cookiecollection".
        public static readonly string CookiePrefix = typeof(HttpManager).GetFields(BindingFlags.Public | BindingFlags.Static)
            .First(f => f.FieldType == typeof(CookieCollection)).Name.ToLower().Replace("cookiecollection", "");

        private delegate string Handler(string user, NameValueCollection form, HttpListenerContext context);

        /// <summary>
        /// An endpoint, and whether a call without a session gets a command reply (true) or a
        /// reply with only a meta record (false), as its callers read a failure.
        /// </summary>
        private class Route
        {
            public bool Command;
            public Handler Handle;
        }

        public readonly string DataFolder;
        private readonly Dictionary<string, string> m_Users;
        private readonly Dictionary<string, List<string>> m_Groups;
        private readonly Dictionary<string, string> m_Sessions = new Dictionary<string, string>();
        private readonly Dictionary<string, Route> m_Routes = new Dictionary<string, Route>();
        private readonly State m_State;
        private HttpListener m_Listener;

        public Server(string dataFolder, Dictionary<string, string> users, Dictionary<string, List<string>> groups)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            m_Users = users;
            m_Groups = groups;
            foreach (string user in users.Keys)
                Directory.CreateDirectory(Path.Combine(DataFolder, "storage", user));
            Directory.CreateDirectory(Path.Combine(DataFolder, "uploads"));
            Directory.CreateDirectory(Path.Combine(DataFolder, "versions"));
            m_State = State.Load(StateFile);

            Add("/core/loginguest", true, Login);
            Add("/core/locksession", true, LockSession);
            Add("/core/getauthenticationinfo", false, GetAuthenticationInfo);
            Add("/core/getrmccommands", false, GetRmcCommands);
            Add("/core/ackrmccommands", true, AckRmcCommands);
            AddFileRoutes();
            AddShareRoutes();
        }

        private string StateFile
        {
            get { return Path.Combine(DataFolder, "state.xml"); }
        }

        private void Add(string path, bool command, Handler handler)
        {
            m_Routes[path] = new Route { Command = command, Handle = handler };
        }

        public void Start(int port)
        {
            m_Listener = new HttpListener();
            m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_Listener.Prefixes.Add("http://localhost:" + port + "/");
            m_Listener.Start();
            new Thread(() =>
            {
                while (m_Listener.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = m_Listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => Serve(context));
                    }
                    catch (Exception)
                    {
                        // The listener was stopped.
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_Listener.Stop();
            m_Listener.Close();
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            try
            {
                string path = request.Url.AbsolutePath;
                NameValueCollection query = Query(request);
                if (path == "/upload")
                {
                    byte[] body = ReadBody(request);
                    lock (m_State)
                        Upload(SessionUser(request), query, request.ContentType, body, response);
                }
                else if (path == "/core/downloadfile")
                {
                    lock (m_State)
                        Download(SessionUser(request), query, response);
                }
                else if (path.StartsWith("/url/"))
                {
                    lock (m_State)
                        OpenShareUrl(SessionUser(request), path.Substring(5), query, response);
                }
                else
                {
                    if (request.HttpMethod == "POST" && (request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
                        query.Add(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(ReadBody(request)), Encoding.UTF8));
                    string reply;
                    lock (m_State)
                    {
                        reply = Dispatch(path, query, context);
                        m_State.Save(StateFile);
                    }
                    Send(response, 200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(reply));
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("CloudServer: " + request.Url.AbsolutePath + ": " + e);
                try
                {
                    Send(response, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
                }
                catch (Exception)
                {
                    // The client is gone.
                }
            }
        }

        private string Dispatch(string path, NameValueCollection form, HttpListenerContext context)
        {
            if (path == "/admin/queuermc")
                return QueueRmc(form);
            Route route;
            if (!m_Routes.TryGetValue(path, out route))
                return Command(false, "Unknown call " + path);
            string user = SessionUser(context.Request);
            if (user == null && path != "/core/loginguest")
            {
                if (path == "/core/getauthenticationinfo")
                    return Flat("info", "authenticated", "0", "profile", "");
                return route.Command ? Command(false, "Session is not authenticated") : Fail("Session is not authenticated");
            }
            return route.Handle(user, form, context);
        }

        private static NameValueCollection Query(HttpListenerRequest request)
        {
            int mark = request.RawUrl.IndexOf('?');
            return mark < 0 ? new NameValueCollection() : HttpUtility.ParseQueryString(request.RawUrl.Substring(mark + 1), Encoding.UTF8);
        }

        private static byte[] ReadBody(HttpListenerRequest request)
        {
            using (MemoryStream body = new MemoryStream())
            {
                request.InputStream.CopyTo(body);
                return body.ToArray();
            }
        }

        private static void Send(HttpListenerResponse response, int status, string contentType, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            // Mono's listener drops a kept-alive connection after 15 s idle; one closed as a caller reuses it loses that request.
            response.KeepAlive = false;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        private static void SendText(HttpListenerResponse response, int status, string text)
        {
            Send(response, status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
        }

        // ---- replies ----

        /// <summary>
        /// &lt;root&gt;&lt;table&gt;&lt;name&gt;value&lt;/name&gt;...&lt;/table&gt;...&lt;/root&gt;, read by the clients as one
        /// DataSet table per element name.
        /// </summary>
        private class Xml
        {
            private readonly StringBuilder m_Text = new StringBuilder();
            private readonly string m_Root;

            public Xml(string root)
            {
                m_Root = root;
                m_Text.Append('<').Append(root).Append('>');
            }

            public Xml Row(string table, params string[] namesAndValues)
            {
                m_Text.Append('<').Append(table).Append('>');
                Fields(m_Text, namesAndValues);
                m_Text.Append("</").Append(table).Append('>');
                return this;
            }

            public override string ToString()
            {
                return m_Text + "</" + m_Root + ">";
            }
        }

        private static void Fields(StringBuilder text, string[] namesAndValues)
        {
            for (int i = 0; i < namesAndValues.Length; i += 2)
                text.AppendFormat("<{0}>{1}</{0}>", namesAndValues[i], SecurityElement.Escape(namesAndValues[i + 1] ?? ""));
        }

        /// <summary>
        /// A root whose children are all values: one table named after the root.
        /// </summary>
        private static string Flat(string root, params string[] namesAndValues)
        {
            StringBuilder text = new StringBuilder("<" + root + ">");
            Fields(text, namesAndValues);
            return text.Append("</" + root + ">").ToString();
        }

        private static string Command(bool ok, string message)
        {
            return new Xml("commands").Row("command", "type", "operation", "result", ok ? "1" : "0", "message", message).ToString();
        }

        /// <summary>
        /// A failed listing: a meta record and no records.
        /// </summary>
        private static string Fail(string message)
        {
            return new Xml("response").Row("meta", "result", "0", "message", message, "error", message).ToString();
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        // ---- sessions ----

        /// <summary>
        /// The user of the request's session: any cookie whose value is a live session token.
        /// </summary>
        private string SessionUser(HttpListenerRequest request)
        {
            foreach (string part in (request.Headers["Cookie"] ?? "").Split(';', ','))
            {
                int equals = part.IndexOf('=');
                string user;
                if (equals > 0 && m_Sessions.TryGetValue(part.Substring(equals + 1).Trim(), out user))
                    return user;
            }
            return null;
        }

        private static string Token()
        {
            return Guid.NewGuid().ToString("N");
        }

        private string Login(string sessionUser, NameValueCollection form, HttpListenerContext context)
        {
            string user = form["userid"] ?? "";
            string password;
            if (!m_Users.TryGetValue(user, out password) || password != form["password"])
                return Command(false, "Invalid username or password");
            string token = Token();
            m_Sessions[token] = user;
            HttpListenerResponse response = context.Response;
            response.AppendHeader("Set-Cookie", CookiePrefix + "-login-hash=" + token + "; path=/");
            response.AppendHeader("Set-Cookie", CookiePrefix + "-login-seed=" + Token() + "; path=/");
            response.AppendHeader("Set-Cookie", CookiePrefix + "-login-user=" + HttpUtility.UrlEncode(user) + "; path=/");
            return Command(true, "Login successful");
        }

        private string LockSession(string user, NameValueCollection form, HttpListenerContext context)
        {
            foreach (string token in m_Sessions.Where(s => s.Value == user).Select(s => s.Key).ToList())
            {
                if ((context.Request.Headers["Cookie"] ?? "").Contains(token))
                    m_Sessions.Remove(token);
            }
            return Command(true, "Session locked");
        }

        private string GetAuthenticationInfo(string user, NameValueCollection form, HttpListenerContext context)
        {
            return Flat("info", "authenticated", "1", "profile", user, "userlevel", "User", "forcepasswordchange", "0");
        }

        // ---- remote admin commands ----

        /// <summary>
        /// Local admin request: userid, command (10000 message, 10001 wipe, 10002 block, 10012 send
        /// logs, 10013 apply settings), optional message, payload and remote_client_id.
        /// </summary>
        private string QueueRmc(NameValueCollection form)
        {
            int code;
            if (!m_Users.ContainsKey(form["userid"] ?? "") || !int.TryParse(form["command"], out code))
                return Command(false, "Needs userid of a known user and a numeric command");
            RmcCommand command = new RmcCommand
            {
                Rid = m_State.NewId(),
                UserId = form["userid"],
                ClientId = form["remote_client_id"] ?? "",
                CommandId = code.ToString(),
                Message = form["message"] ?? "",
                Payload = form["payload"] ?? ""
            };
            m_State.Commands.Add(command);
            return Command(true, "Queued command " + command.Rid + " for " + command.UserId);
        }

        private IEnumerable<RmcCommand> PendingCommands(string user, string clientId)
        {
            return m_State.Commands.Where(c => c.UserId == user && (c.ClientId == "" || c.ClientId == clientId));
        }

        private string GetRmcCommands(string user, NameValueCollection form, HttpListenerContext context)
        {
            List<RmcCommand> pending = PendingCommands(user, form["remote_client_id"] ?? "").ToList();
            Xml reply = new Xml("rmc_commands").Row("meta", "total", pending.Count.ToString());
            foreach (RmcCommand c in pending)
            {
                reply.Row("rmc_command", "rid", c.Rid, "remote_command_id", c.CommandId, "remote_client_id", c.ClientId,
                    "message", c.Message, "userid", c.UserId, "payload", c.Payload);
            }
            return reply.ToString();
        }

        private string AckRmcCommands(string user, NameValueCollection form, HttpListenerContext context)
        {
            string[] rids = (form["command_rids"] ?? "").Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
            int removed = m_State.Commands.RemoveAll(c => c.UserId == user && rids.Contains(c.Rid));
            return Command(removed > 0, removed + " command(s) acknowledged");
        }
    }
}
