// Stand-in for the remote file server: the command line that starts it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace CloudServer
{
    class Program
    {
        /// <summary>
        /// CloudServer.exe --port 8090 --data /tmp/cs-data --user alice:secret [--user bob:pw2]
        /// [--group Sales:alice,bob]
        /// </summary>
        static int Main(string[] args)
        {
            int port = 8090;
            string data = "cloudserver-data";
            Dictionary<string, string> users = new Dictionary<string, string>();
            Dictionary<string, List<string>> groups = new Dictionary<string, List<string>>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                int colon = value.IndexOf(':');
                switch (args[i])
                {
                    case "--port":
                        port = int.Parse(value);
                        break;
                    case "--data":
                        data = value;
                        break;
                    case "--user":
                        users[value.Substring(0, colon)] = value.Substring(colon + 1);
                        break;
                    case "--group":
                        groups[value.Substring(0, colon)] = new List<string>(value.Substring(colon + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                        break;
                    default:
                        Console.Error.WriteLine("Unknown option " + args[i]);
                        return 1;
                }
            }
            if (users.Count == 0)
            {
                Console.Error.WriteLine("Usage: CloudServer.exe --port 8090 --data <folder> --user name:password [--user ...] [--group Name:user1,user2]");
                return 1;
            }

            Server server = new Server(data, users, groups);
            server.Start(port);
            Console.WriteLine("CloudServer on http://127.0.0.1:{0}/ data {1}, users {2}", port, server.DataFolder, string.Join(", ", users.Keys));
            Console.WriteLine("Queue a remote admin command: curl -d \"userid=<user>&command=10000&message=Hello\" http://127.0.0.1:{0}/admin/queuermc", port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
