// Stand-in for the desktop Drive client: keeps a local folder in step with the CloudServer, writes the registry values and config database the add-ins and the shell extension read, and answers their requests on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace DriveClient
{
    static class Program
    {
        const string Usage = "Usage: DriveClient.exe <server url> <user> <password> <mount folder> [--port 34570] [--language english|german|french|...] [--product \"Welronia Drive\"] [--lock 0|1] [--readlock 0|1] [--teamfolderuser <user>]";

        static int Main(string[] args)
        {
            Dictionary<string, string> options = new Dictionary<string, string>
            {
                { "--port", "34570" }, { "--language", "english" }, { "--product", "Welronia Drive" }, { "--lock", "0" }, { "--readlock", "0" }, { "--teamfolderuser", "" },
            };
            List<string> positional = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (options.ContainsKey(args[i]) && i + 1 < args.Length)
                {
                    options[args[i]] = args[++i];
                }
                else
                {
                    positional.Add(args[i]);
                }
            }
            if (positional.Count != 4)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            string mount = Path.GetFullPath(positional[3]);
            ClientSettings settings = new ClientSettings(positional[0].TrimEnd('/'), positional[1], mount, options);
            ServerSession server = new ServerSession(settings.ServerUrl);
            string error = server.Login(settings.User, positional[2], settings.ClientId, settings.ClientDisplayName);
            if (error != null)
            {
                Console.Error.WriteLine("Login to " + settings.ServerUrl + " as " + settings.User + " failed: " + error);
                return 1;
            }
            LocalFolder folder = new LocalFolder(settings, server);
            Console.WriteLine("Logged in to " + settings.ServerUrl + " as " + settings.User + "; " + folder.Pull() + " file(s) brought into " + settings.Mount);
            settings.Write();
            new LocalService(settings, server, folder).Start();
            Console.WriteLine("Answering on http://127.0.0.1:" + settings.Port + "/ ; type 'sync' to upload local changes and fetch the server's, 'quit' to stop.");
            string line;
            while ((line = Console.ReadLine()) != "quit")
            {
                if (line == null)
                {
                    // No console (started in the background): keep answering.
                    Thread.Sleep(Timeout.Infinite);
                }
                else if (line.Trim() == "sync")
                {
                    Console.WriteLine(folder.Push() + " file(s) uploaded, " + folder.Pull() + " file(s) fetched");
                }
                else if (line.Trim() != "")
                {
                    Console.WriteLine("Commands: sync, quit");
                }
            }
            return 0;
        }
    }
}
