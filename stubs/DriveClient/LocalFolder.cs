// Stand-in for the desktop Drive client: its "My Files" and "Team Folders" folders, kept in step with the user's folder and the team folder user's on the CloudServer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Security.Cryptography;

namespace DriveClient
{
    class LocalFolder
    {
        private readonly ClientSettings settings;
        private readonly ServerSession server;
        public const string TeamFolders = "Team Folders";
        /// <summary>
        /// Each local folder of the mount and the server folder it mirrors.
        /// </summary>
        private readonly Dictionary<string, string> roots = new Dictionary<string, string>();

        public LocalFolder(ClientSettings settings, ServerSession server)
        {
            this.settings = settings;
            this.server = server;
            // My Files has the name 006's translations give it in the client's language ("myfiles" and the
            // language's first two letters); English, and a language they don't hold, keep "My Files".
            string translated = settings.Language == "english" ? null : new ResourceManager("CloudDriveShellExt.Translations.Translation",
                typeof(CloudDriveShellExt.ComReg).Assembly).GetString("myfiles" + settings.Language.Substring(0, 2));
            roots[Path.Combine(settings.Mount, translated ?? "My Files")] = "/" + settings.User;
            if (settings.TeamFolderUser != "")
            {
                roots[Path.Combine(settings.Mount, TeamFolders)] = "/" + settings.TeamFolderUser;
            }
        }

        /// <summary>
        /// "&lt;mount&gt;\My Files\a\b.txt" is "/&lt;user&gt;/a/b.txt" on the server, "&lt;mount&gt;\Team
        /// Folders\a\b.txt" is "/&lt;team folder user&gt;/a/b.txt"; null outside both. The shell and the
        /// add-ins hand Windows paths, so backslashes are separators.
        /// </summary>
        public string RemotePath(string localPath)
        {
            string path = Path.GetFullPath(localPath.Replace('\\', Path.DirectorySeparatorChar)).TrimEnd(Path.DirectorySeparatorChar);
            foreach (KeyValuePair<string, string> root in roots)
            {
                if (path == root.Key || path.StartsWith(root.Key + Path.DirectorySeparatorChar))
                {
                    return root.Value + path.Substring(root.Key.Length).Replace(Path.DirectorySeparatorChar, '/');
                }
            }
            return null;
        }

        public string LocalPath(string remotePath)
        {
            KeyValuePair<string, string> root = roots.First(r => remotePath == r.Value || remotePath.StartsWith(r.Value + "/"));
            return root.Key + remotePath.Substring(root.Value.Length).Replace('/', Path.DirectorySeparatorChar);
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
        /// Brings the server's files into both folders; a file changed here and not yet uploaded is
        /// kept. Returns how many local files were written.
        /// </summary>
        public int Pull()
        {
            int written = 0;
            foreach (string folder in roots.Keys)
            {
                Directory.CreateDirectory(folder);
            }
            foreach (var entry in roots.Values.SelectMany(server.List).ToList())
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
            foreach (string localPath in roots.Keys.SelectMany(folder => Directory.GetFiles(folder, "*", SearchOption.AllDirectories)))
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
