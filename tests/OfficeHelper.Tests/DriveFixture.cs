/*
 * Starts a server and a Drive client, each as its own mono process, for the "drive" test
 * collection. The fixture then serves as the tests' channel to both. The constructor writes the
 * seed files under a fresh temp folder and starts the server on a free port. It shares the team
 * user's root with the first user and only then starts the client, and each start blocks until its
 * process prints a ready line. Server requests go through per-user cookie sessions made on first
 * use. Client commands go to its standard input, and replies are read back from its output line by
 * line.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace OfficeHelper.Tests
{
    /// <summary>
    /// A CloudServer with alice and bob (group Sales), alice's documents and the team folder user's
    /// folder shared with her, and the Drive client logged in as alice: it writes the registry values
    /// and database 003 and 006 read and answers their requests. The stores go to a temp XDG_CONFIG_HOME.
    /// </summary>
    public sealed class DriveFixture : IDisposable
    {
        /// <summary>
        /// Seeded into the user's Documents folder with "First draft of" plus the name as content.
        /// Tests that change server state mostly use one document each, because nothing is reseeded
        /// between tests.
        /// </summary>
        public static readonly string[] Documents = { "Report.docx", "Budget.xlsx", "Memo.docx", "Minutes.docx", "Contract.docx", "Slides.pptx", "Plan.docx", "Draft.docx", "Agenda.docx" };
        public readonly string Url, Mount, Outside;
        /// <summary>
        /// A new name for each fixture, so separate runs never share stores or data.
        /// </summary>
        readonly string temp = Path.Combine(Path.GetTempPath(), "helpertests-" + Guid.NewGuid().ToString("N"));
        readonly Process server;
        readonly Process client;
        readonly Dictionary<string, CookieContainer> sessions = new Dictionary<string, CookieContainer>();

        public DriveFixture()
        {
            // Set on this test process so the add-in code loaded here keeps its stores under the
            // temp folder. Each started program gets its own folder through Start.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(temp, "config"));
            string storage = Path.Combine(temp, "data", "storage", "alice", "Documents");
            Directory.CreateDirectory(storage);
            foreach (string name in Documents) File.WriteAllText(Path.Combine(storage, name), "First draft of " + name);
            Directory.CreateDirectory(Path.Combine(temp, "data", "storage", "team", "Projects"));
            File.WriteAllText(Path.Combine(temp, "data", "storage", "team", "Projects", "Plan.txt"), "Ship in May");
            File.WriteAllText(Path.Combine(temp, "data", "storage", "team", "Projects", "Roadmap.docx"), "Roadmap of the team");
            // A document outside the mount, for checks on files the client does not hold.
            Outside = Path.Combine(temp, "elsewhere", "Notes.docx");
            Directory.CreateDirectory(Path.GetDirectoryName(Outside));
            File.WriteAllText(Outside, "Not in the Drive folder");

            int port = FreePort();
            Url = "http://127.0.0.1:" + port;
            Mount = Path.Combine(temp, "drive");
            server = Start("CloudServer.exe", string.Format("--port {0} --data \"{1}\" --user alice:secret --user bob:secret --user team:secret --group Sales:alice,bob", port, Path.Combine(temp, "data")), "CloudServer on");
            // The quickshare reply is XML, and the share id is the text between the first
            // <shareid> and </shareid> tags. addusertoshare then gives the first user access, so
            // the team folder is shared before the client starts.
            string teamShare = Post("team", "/app/websharepro/quickshare", "sharelocation", "/team").Split(new[] { "<shareid>", "</shareid>" }, StringSplitOptions.None)[1];
            Post("team", "/core/addusertoshare", "shareid", teamShare, "userid", "alice");
            client = Start("DriveClient.exe", string.Format("{0} alice secret \"{1}\" --port {2} --lock 1 --teamfolderuser team", Url, Mount, FreePort()), "Answering on");
        }

        /// <summary>A stand-in program in its own process, as it runs beside Office, once it says it is ready.</summary>
        Process Start(string program, string arguments, string ready)
        {
            // Runs the program with mono from the test output folder. Standard input and output
            // are redirected so the fixture can send commands and read the ready line.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program) + "\" " + arguments)
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(temp, program);
            Process process = Process.Start(start);
            Expect(process, ready);
            return process;
        }

        public string Doc(string name)
        {
            return Path.Combine(Mount, "My Files", "Documents", name);
        }

        /// <summary>The client uploads the files changed in its folder.</summary>
        public void Sync()
        {
            client.StandardInput.WriteLine("sync");
            Expect(client, "uploaded");
        }

        /// <summary>A request to the CloudServer as one of its users.</summary>
        public string Post(string user, string path, params string[] namesAndValues)
        {
            var form = new NameValueCollection();
            // Arguments alternate name and value, so the count must be even; "a", "1", "b", "2"
            // gives the fields a=1 and b=2.
            for (int i = 0; i < namesAndValues.Length; i += 2) form.Add(namesAndValues[i], namesAndValues[i + 1]);
            return Encoding.UTF8.GetString(As(user).UploadValues(Url + path, form));
        }

        /// <summary>A web client with the user's session on the CloudServer.</summary>
        public WebClient As(string user)
        {
            // The jar is stored before the login Post, so Post's own call to As finds it and does
            // not log in again. Every later Session for that user shares this one login.
            if (!sessions.ContainsKey(user))
            {
                sessions[user] = new CookieContainer();
                Post(user, "/core/loginguest", "userid", user, "password", "secret");
            }
            return new Session(sessions[user]);
        }

        public string LockInfo(string name)
        {
            return Post("alice", "/core/getfilelockinfo", "path", "/alice/Documents/" + name);
        }

        /// <summary>The line the client prints next that holds the text.</summary>
        public string ClientSays(string text)
        {
            return Expect(client, text);
        }

        static string Expect(Process process, string text)
        {
            // Lines that do not contain the text are read and dropped, and the first matching line
            // is returned.
            string line = process.StandardOutput.ReadLine();
            for (; !line.Contains(text); line = process.StandardOutput.ReadLine())
                Assert.NotNull(line);
            return line;
        }

        static int FreePort()
        {
            // Port 0 lets the system choose a free port. The listener is stopped at once so the
            // started program can bind the number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        class Session : WebClient
        {
            readonly CookieContainer jar;
            public Session(CookieContainer jar) { this.jar = jar; }

            protected override WebRequest GetWebRequest(Uri address)
            {
                // Each request gets the user's shared cookie jar, so the cookie set by loginguest
                // goes along with every later request.
                var request = (HttpWebRequest)base.GetWebRequest(address);
                request.CookieContainer = jar;
                return request;
            }
        }

        public void Dispose()
        {
            // quit asks the client to end on its own. It is killed if it has not exited within 5
            // seconds, and the server is killed directly.
            client.StandardInput.WriteLine("quit");
            if (!client.WaitForExit(5000)) client.Kill();
            server.Kill();
            // An IOException while deleting the temp folder is ignored, so Dispose still finishes.
            try { Directory.Delete(temp, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Binds the "drive" collection name to one DriveFixture shared by every test class in that
    /// collection.
    /// </summary>
    [CollectionDefinition("drive")]
    public class DriveCollection : ICollectionFixture<DriveFixture>
    {
    }
}
