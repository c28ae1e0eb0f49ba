using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace Server.Tests
{
    /// <summary>
    /// One CloudServer on a free loopback port with a temp data folder, users alice and bob and
    /// the group Sales. The libraries' stores go to a temp %APPDATA% (XDG_CONFIG_HOME on Mono).
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public readonly string Url;
        public readonly string Temp = Path.Combine(Path.GetTempPath(), "servertests-" + Guid.NewGuid().ToString("N"));
        private readonly CloudServer.Server m_Server;

        public ServerFixture()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Temp, "config"));
            ZENLANIX.Office.Common.Utility.APPFOLDERNAME = "servertests";
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            m_Server = new CloudServer.Server(Path.Combine(Temp, "data"),
                new Dictionary<string, string> { { "alice", "secret" }, { "bob", "pw2" } },
                new Dictionary<string, List<string>> { { "Sales", new List<string> { "alice", "bob" } } });
            m_Server.Start(port);
            Url = "http://127.0.0.1:" + port;
        }

        /// <summary>
        /// A local file of the given size with varying bytes.
        /// </summary>
        public string LocalFile(string name, int size)
        {
            string folder = Path.Combine(Temp, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            byte[] bytes = new byte[size];
            new Random(size).NextBytes(bytes);
            File.WriteAllBytes(Path.Combine(folder, name), bytes);
            return Path.Combine(folder, name);
        }

        /// <summary>
        /// What an admin does to queue a remote admin command.
        /// </summary>
        public string QueueRmc(params string[] namesAndValues)
        {
            NameValueCollection form = new NameValueCollection();
            for (int i = 0; i < namesAndValues.Length; i += 2)
                form.Add(namesAndValues[i], namesAndValues[i + 1]);
            return Encoding.UTF8.GetString(new WebClient().UploadValues(Url + "/admin/queuermc", form));
        }

        public void Dispose()
        {
            m_Server.Stop();
            try
            {
                Directory.Delete(Temp, true);
            }
            catch (IOException)
            {
                // A store still open is left to the temp folder.
            }
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
