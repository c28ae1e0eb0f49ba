// Stand-in for the desktop Drive client: its "My Files" folder, kept in step with the user's folder on the CloudServer.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace DriveClient
{
    class LocalFolder
    {
        private readonly ClientSettings settings;
        private readonly ServerSession server;
        public readonly string MyFiles;

        public LocalFolder(ClientSettings settings, ServerSession server)
        {
            this.settings = settings;
            this.server = server;
            MyFiles = Path.Combine(settings.Mount, "My Files");
        }

        /// <summary>
        /// "&lt;mount&gt;\My Files\a\b.txt" is "/&lt;user&gt;/a/b.txt" on the server; null outside My
        /// Files. The shell and the add-ins hand Windows paths, so backslashes are separators.
        /// </summary>
        public string RemotePath(string localPath)
        {
            string path = Path.GetFullPath(localPath.Replace('\\', Path.DirectorySeparatorChar)).TrimEnd(Path.DirectorySeparatorChar);
            if (path != MyFiles && !path.StartsWith(MyFiles + Path.DirectorySeparatorChar))
            {
                return null;
            }
            return "/" + settings.User + path.Substring(MyFiles.Length).Replace(Path.DirectorySeparatorChar, '/');
        }

        private string LocalPath(string remotePath)
        {
            return MyFiles + remotePath.Substring(settings.User.Length + 1).Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// "cached" when the file still holds what was last synced, "dirty" when it was changed
        /// (or made) here since, "none" for anything else.
        /// </summary>
        public string Status(string localPath)
        {
            string remotePath = RemotePath(localPath);
            if (remotePath == null || !File.Exists(LocalPath(remotePath)))
            {
                return "none";
            }
            return Hash(LocalPath(remotePath)) == settings.Synced(remotePath) ? "cached" : "dirty";
        }

        /// <summary>
        /// Brings the server's files in; a file changed here and not yet uploaded is kept. Returns
        /// how many local files were written.
        /// </summary>
        public int Pull()
        {
            int written = 0;
            Directory.CreateDirectory(MyFiles);
            foreach (var entry in server.List("/" + settings.User).ToList())
            {
                string localPath = LocalPath(entry.Key);
                if (entry.Value)
                {
                    Directory.CreateDirectory(localPath);
                }
                else if (!File.Exists(localPath) || Hash(localPath) == settings.Synced(entry.Key))
                {
                    byte[] content = server.Download(entry.Key);
                    string hash = Hash(content);
                    if (!File.Exists(localPath) || Hash(localPath) != hash)
                    {
                        File.WriteAllBytes(localPath, content);
                        written++;
                    }
                    settings.RecordSynced(entry.Key, hash);
                }
            }
            return written;
        }

        /// <summary>
        /// Uploads every file that differs from what was last synced. Returns how many went up.
        /// </summary>
        public int Push()
        {
            int uploaded = 0;
            foreach (string localPath in Directory.GetFiles(MyFiles, "*", SearchOption.AllDirectories))
            {
                string remotePath = RemotePath(localPath);
                string hash = Hash(localPath);
                if (hash == settings.Synced(remotePath))
                {
                    continue;
                }
                string error = server.Upload(remotePath, File.ReadAllBytes(localPath));
                Console.WriteLine(error == null ? "Uploaded " + localPath + " to " + remotePath : "Upload of " + localPath + " failed: " + error);
                if (error == null)
                {
                    settings.RecordSynced(remotePath, hash);
                    uploaded++;
                }
            }
            return uploaded;
        }

        private static string Hash(string localPath)
        {
            return Hash(File.ReadAllBytes(localPath));
        }

        private static string Hash(byte[] content)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(content));
            }
        }
    }
}
