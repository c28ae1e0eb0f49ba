// Stand-in for the remote file server: the users' files, chunked upload, download, locks, versions and comments.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace CloudServer
{
    public partial class Server
    {
        private void AddFileRoutes()
        {
            Add("/core/getfilelist", false, GetFileList);
            Add("/core/fileinfo", false, FileInfo);
            Add("/core/createfolder", true, CreateFolder);
            Add("/core/deletefile", true, DeleteFile);
            Add("/core/renamefile", true, RenameFile);
            Add("/core/lock", true, Lock);
            Add("/core/unlock", true, Unlock);
            Add("/core/getfilelockinfo", false, GetFileLockInfo);
            Add("/core/getversions", false, GetVersions);
            Add("/core/getcommentsforitem", false, GetComments);
            Add("/core/addcommentforitem", false, AddComment);
        }

        // ---- paths and access ----

        /// <summary>
        /// "/alice/docs/a.docx" form: leading '/', no trailing '/', "" for the root; null when a
        /// part is "." or "..". "/SHARED/&lt;owner&gt;/..." (how 003 names what it reaches through a
        /// share or the team folder) is the item "/&lt;owner&gt;/...".
        /// </summary>
        private static string Normalize(string path)
        {
            string[] parts = (path ?? "").Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length > 1 && parts[0] == "SHARED")
                parts = parts.Skip(1).ToArray();
            if (parts.Any(p => p == "." || p == ".."))
                return null;
            return parts.Length == 0 ? "" : "/" + string.Join("/", parts);
        }

        private static string Parent(string path)
        {
            return path.Substring(0, path.LastIndexOf('/'));
        }

        private static string NameOf(string path)
        {
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        private static string Owner(string path)
        {
            return path.Split('/')[1];
        }

        /// <summary>
        /// The file or folder on disk: storage/&lt;user&gt;/...; null for the root or an unknown
        /// user.
        /// </summary>
        private string Disk(string path)
        {
            if (string.IsNullOrEmpty(path) || !m_Users.ContainsKey(Owner(path)))
                return null;
            return Path.Combine(DataFolder, "storage") + path.Replace('/', Path.DirectorySeparatorChar);
        }

        private bool IsFile(string path)
        {
            return Disk(path) != null && File.Exists(Disk(path));
        }

        private bool IsDir(string path)
        {
            return Disk(path) != null && Directory.Exists(Disk(path));
        }

        private static bool Under(string path, string top)
        {
            return path == top || path.StartsWith(top + "/");
        }

        /// <summary>
        /// The owner may do anything below /&lt;user&gt;; another user reads what is shared with
        /// him or a group of his, and writes there with the "write" right.
        /// </summary>
        private bool CanAccess(string user, string path, bool write)
        {
            if (path == null || Disk(path) == null)
                return false;
            if (Owner(path) == user)
                return true;
            string right = write ? "write" : "read";
            return m_State.Shares.Any(s => Under(path, s.Path)
                && (s.Users.Any(a => a.Name == user && a.Rights.Contains(right))
                    || s.Groups.Any(a => a.Rights.Contains(right) && m_Groups.ContainsKey(a.Name) && m_Groups[a.Name].Contains(user))));
        }

        private FileLock LockOf(string path)
        {
            m_State.Locks.RemoveAll(l => l.Expires != DateTime.MinValue && l.Expires < DateTime.UtcNow);
            return m_State.Locks.FirstOrDefault(l => l.Path == path);
        }

        /// <summary>
        /// The message that stops a change of the path, or null.
        /// </summary>
        private string LockedByOther(string user, string path)
        {
            FileLock fileLock = m_State.Locks.Count == 0 ? null : LockOf(path);
            return fileLock != null && fileLock.User != user ? "File is locked by " + fileLock.User : null;
        }

        private static string DisplaySize(long bytes)
        {
            if (bytes < 1024)
                return bytes + " B";
            if (bytes < 1024 * 1024)
                return (bytes / 1024.0).ToString("0.#", CultureInfo.InvariantCulture) + " KB";
            if (bytes < 1024L * 1024 * 1024)
                return (bytes / (1024.0 * 1024)).ToString("0.#", CultureInfo.InvariantCulture) + " MB";
            return (bytes / (1024.0 * 1024 * 1024)).ToString("0.#", CultureInfo.InvariantCulture) + " GB";
        }

        /// <summary>
        /// One listing row: the FileRecord columns of 005, with fullsize in bytes for 001.
        /// </summary>
        private void Entry(Xml reply, string path)
        {
            bool dir = IsDir(path);
            FileSystemInfo info = dir ? (FileSystemInfo)new DirectoryInfo(Disk(path)) : new System.IO.FileInfo(Disk(path));
            long size = dir ? 0 : ((System.IO.FileInfo)info).Length;
            FileLock fileLock = LockOf(path);
            string name = NameOf(path);
            reply.Row("entry", "name", name, "path", path, "dirpath", Parent(path), "fullfilename", path,
                "type", dir ? "dir" : "file", "size", dir ? "" : DisplaySize(size), "fullsize", size.ToString(),
                "ext", dir || !name.Contains('.') ? "" : name.Substring(name.LastIndexOf('.') + 1),
                "modified", info.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"),
                "isshared", m_State.Shares.Any(s => s.Path == path) ? "1" : "0",
                "count", dir ? Directory.GetFileSystemEntries(Disk(path)).Length.ToString() : "0",
                "locked", fileLock != null ? "1" : "0", "lockuserid", fileLock != null ? fileLock.User : "",
                "lockreadlock", fileLock != null && fileLock.ReadLock ? "1" : "0");
        }

        // ---- listing and file operations ----

        private string GetFileList(string user, NameValueCollection form, HttpListenerContext context)
        {
            string path = Normalize(form["path"]);
            if (path == "")
                return Entries(new Xml("entries").Row("meta", "parentpath", "", "total", "1"), "/" + user);
            if (!CanAccess(user, path, false) || !IsDir(path))
                return Fail("Folder not found: " + form["path"]);
            string[] children = Directory.GetFileSystemEntries(Disk(path)).Select(Path.GetFileName).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray();
            Xml reply = new Xml("entries").Row("meta", "parentpath", Parent(path), "total", children.Length.ToString());
            return Entries(reply, children.Select(c => path + "/" + c).ToArray());
        }

        private string Entries(Xml reply, params string[] paths)
        {
            foreach (string path in paths)
                Entry(reply, path);
            return reply.ToString();
        }

        private string FileInfo(string user, NameValueCollection form, HttpListenerContext context)
        {
            string path = Normalize(form["file"]);
            if (!CanAccess(user, path, false) || !(IsFile(path) || IsDir(path)))
                return Fail("File not found: " + form["file"]);
            return Entries(new Xml("entries"), path);
        }

        private string CreateFolder(string user, NameValueCollection form, HttpListenerContext context)
        {
            string parent = Normalize(form["path"]);
            string name = WebUtility.HtmlDecode(form["name"] ?? "");
            string path = Normalize(parent + "/" + name);
            if (name == "" || name.Contains('/') || !CanAccess(user, parent, true) || !IsDir(parent))
                return Command(false, "Cannot create a folder in " + form["path"]);
            if (IsDir(path) || IsFile(path))
                return Command(false, name + " already exists");
            Directory.CreateDirectory(Disk(path));
            return Command(true, "Folder created");
        }

        private string DeleteFile(string user, NameValueCollection form, HttpListenerContext context)
        {
            string path = Normalize(form["path"] + "/" + form["name"]);
            if (!CanAccess(user, path, true) || path.Count(c => c == '/') < 2 || !(IsFile(path) || IsDir(path)))
                return Command(false, "File not found");
            string locked = LockedByOther(user, path);
            if (locked != null)
                return Command(false, locked);
            if (IsDir(path))
                Directory.Delete(Disk(path), true);
            else
                File.Delete(Disk(path));
            m_State.Locks.RemoveAll(l => Under(l.Path, path));
            return Command(true, "Deleted");
        }

        private string RenameFile(string user, NameValueCollection form, HttpListenerContext context)
        {
            string path = Normalize(form["path"] + "/" + form["name"]);
            string target = Normalize(form["path"] + "/" + form["newname"]);
            if (!CanAccess(user, path, true) || path.Count(c => c == '/') < 2 || !(IsFile(path) || IsDir(path))
                || target == null || Parent(target) != Parent(path))
                return Command(false, "File not found");
            string locked = LockedByOther(user, path);
            if (locked != null)
                return Command(false, locked);
            if (IsFile(target) || IsDir(target))
                return Command(false, form["newname"] + " already exists");
            if (IsDir(path))
                Directory.Move(Disk(path), Disk(target));
            else
                File.Move(Disk(path), Disk(target));
            return Command(true, "Renamed");
        }

        // ---- locks ----

        private static readonly Regex Expiration = new Regex(@"^\w+ (\w+ \d+ \d+:\d+:\d+) GMT ?([+-]?)([\d-]*) (\d{4})$");

        /// <summary>
        /// Reads the expiration 003 sends, local time and its offset, e.g. "Mon Jan 05 14:03:00 GMT+1
        /// 2025" or "... GMT+530 2025" (5:30), into UTC.
        /// </summary>
        private static bool ParseExpiration(string text, out DateTime utc)
        {
            utc = DateTime.MinValue;
            Match match = Expiration.Match(text.Trim());
            DateTime local;
            if (!match.Success || !DateTime.TryParseExact(match.Groups[1].Value + " " + match.Groups[4].Value, "MMM d H:m:s yyyy",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out local))
                return false;
            string digits = match.Groups[3].Value.Replace("-", "");
            int minutes = digits == "" ? 0 : digits.Length <= 2 ? int.Parse(digits) * 60 : int.Parse(digits.Substring(0, digits.Length - 2)) * 60 + int.Parse(digits.Substring(digits.Length - 2));
            bool west = match.Groups[2].Value == "-" || match.Groups[3].Value.StartsWith("-");
            utc = DateTime.SpecifyKind(local.AddMinutes(west ? minutes : -minutes), DateTimeKind.Utc);
            return true;
        }

        private string Lock(string user, NameValueCollection form, HttpListenerContext context)
        {
            string path = Normalize(form["path"]);
            if (!CanAccess(user, path, false) || !IsFile(path))
                return Command(false, "File not found: " + form["path"]);
            string locked = LockedByOther(user, path);
            if (locked != null)
                return Command(false, locked);
            DateTime expires = DateTime.MinValue;
            if (!string.IsNullOrEmpty(form["expiration"]) && !ParseExpiration(form["expiration"], out expires))
                return Command(false, "Invalid expiration " + form["expiration"]);
            m_State.Locks.RemoveAll(l => l.Path == path);
            m_State.Locks.Add(new FileLock { Path = path, User = user, ReadLock = form["readlock"] == "1", Expires = expires });
            return Command(true, "File locked");
        }

        private string Unlock(string user, NameValueCollection form, HttpListenerContext context)
        {
            string path = Normalize(form["path"]);
            if (!CanAccess(user, path, false) || !IsFile(path))
                return Command(false, "File not found: " + form["path"]);
            // Unlocking a file that holds no lock leaves it as asked: unlocked.
            FileLock fileLock = LockOf(path);
            if (fileLock == null)
                return Command(true, "File is not locked");
            if (fileLock.User != user && Owner(path) != user)
                return Command(false, "File is locked by " + fileLock.User);
            m_State.Locks.Remove(fileLock);
            return Command(true, "File unlocked");
        }

        private string GetFileLockInfo(string user, NameValueCollection form, HttpListenerContext context)
        {
            string path = Normalize(form["path"]);
            FileLock fileLock = CanAccess(user, path, false) ? LockOf(path) : null;
            return Flat("filelockinfo", "locked", fileLock != null ? "1" : "0", "readlock", fileLock != null && fileLock.ReadLock ? "1" : "0",
                "lockedby", fileLock != null ? fileLock.User : "",
                "expiration", fileLock != null && fileLock.Expires != DateTime.MinValue ? fileLock.Expires.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss") : "");
        }

        // ---- versions ----

        private string GetVersions(string user, NameValueCollection form, HttpListenerContext context)
        {
            string path = Normalize(form["filepath"] + "/" + form["filename"]);
            if (!CanAccess(user, path, false) || !IsFile(path))
                return Fail("File not found");
            List<FileVersion> versions = m_State.Versions.Where(v => v.Path == path).OrderByDescending(v => v.Number).ToList();
            Xml reply = new Xml("versions").Row("meta", "total", versions.Count.ToString());
            foreach (FileVersion v in versions)
            {
                reply.Row("version", "versionnumber", v.Number.ToString(), "size", v.Size.ToString(), "createdon", v.CreatedOn,
                    "createdby", v.CreatedBy, "filename", NameOf(path), "fileid", v.File);
            }
            return reply.ToString();
        }

        /// <summary>
        /// Moves the current content of the path to versions/ before an upload replaces it.
        /// </summary>
        private void KeepVersion(string user, string path)
        {
            List<FileVersion> older = m_State.Versions.Where(v => v.Path == path).ToList();
            System.IO.FileInfo current = new System.IO.FileInfo(Disk(path));
            FileVersion version = new FileVersion
            {
                Path = path,
                Number = older.Count == 0 ? 1 : older.Max(v => v.Number) + 1,
                Size = current.Length,
                CreatedOn = current.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"),
                CreatedBy = older.Count == 0 ? Owner(path) : older.OrderBy(v => v.Number).Last().ReplacedBy,
                ReplacedBy = user,
                File = Guid.NewGuid().ToString("N")
            };
            File.Move(Disk(path), Path.Combine(DataFolder, "versions", version.File));
            m_State.Versions.Add(version);
        }

        // ---- comments ----

        private string GetComments(string user, NameValueCollection form, HttpListenerContext context)
        {
            string path = Normalize(form["fullpath"]);
            if (!CanAccess(user, path, false) || !(IsFile(path) || IsDir(path)))
                return Fail("File not found");
            return Comments(m_State.Comments.Where(c => c.Path == path).ToList());
        }

        private static string Comments(List<Comment> comments)
        {
            Xml reply = new Xml("comments").Row("meta", "total", comments.Count.ToString());
            foreach (Comment c in comments)
                reply.Row("comment", "id", c.Id, "who", c.Who, "when", c.When, "text", c.Text);
            return reply.ToString();
        }

        private string AddComment(string user, NameValueCollection form, HttpListenerContext context)
        {
            string path = Normalize(form["fullpath"]);
            if (!CanAccess(user, path, false) || !(IsFile(path) || IsDir(path)))
                return Fail("File not found");
            if (string.IsNullOrEmpty(form["text"]))
                return Fail("Empty comment");
            Comment comment = new Comment { Id = m_State.NewId(), Path = path, Parent = form["parent"] ?? "", Who = user, When = Now(), Text = form["text"] };
            m_State.Comments.Add(comment);
            return Comments(new List<Comment> { comment });
        }

        // ---- upload and download ----

        /// <summary>
        /// One chunk of /upload?appname=explorer&amp;path=&amp;filename=&amp;complete=&amp;offset=; the
        /// chunks gather in uploads/ and the last (complete=1) replaces the file, keeping its
        /// previous content as a version. The body is one multipart part; its closing boundary
        /// may lack the final "--".
        /// </summary>
        private void Upload(string user, NameValueCollection query, string contentType, byte[] body, HttpListenerResponse response)
        {
            if (user == null)
            {
                SendText(response, 401, "Session is not authenticated");
                return;
            }
            string folder = Normalize(query["path"]);
            string boundary = (contentType ?? "").Split(new[] { "boundary=" }, StringSplitOptions.None).Skip(1).FirstOrDefault();
            int start = boundary == null ? -1 : IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), 0);
            string name = query["filename"];
            if (string.IsNullOrEmpty(name) && start > 0)
                name = Regex.Match(Encoding.UTF8.GetString(body, 0, start), "filename=\"([^\"]*)\"").Groups[1].Value;
            string path = Normalize(folder + "/" + name);
            long offset;
            if (start < 0 || string.IsNullOrEmpty(name) || name.Contains('/') || !long.TryParse(query["offset"], out offset))
            {
                SendText(response, 400, "Bad upload request");
                return;
            }
            if (!CanAccess(user, path, true) || !IsDir(folder))
            {
                SendText(response, 403, "No folder " + query["path"] + " to write to");
                return;
            }
            string locked = LockedByOther(user, path);
            if (locked != null)
            {
                SendText(response, 403, locked);
                return;
            }
            start += 4;
            int end = LastIndexOf(body, Encoding.ASCII.GetBytes("\r\n--" + boundary));
            if (end < start)
                end = body.Length;

            string part = Path.Combine(DataFolder, "uploads", PartName(path));
            long have = File.Exists(part) ? new System.IO.FileInfo(part).Length : 0;
            if (offset != 0 && offset != have)
            {
                SendText(response, 409, "Chunk offset " + offset + " does not follow the " + have + " bytes received");
                return;
            }
            using (FileStream stream = new FileStream(part, offset == 0 ? FileMode.Create : FileMode.Append))
                stream.Write(body, start, end - start);
            if (query["complete"] == "1")
            {
                if (IsFile(path))
                    KeepVersion(user, path);
                else if (IsDir(path))
                {
                    File.Delete(part);
                    SendText(response, 409, name + " is a folder");
                    return;
                }
                File.Move(part, Disk(path));
                m_State.Save(StateFile);
            }
            SendText(response, 200, "OK");
        }

        private static string PartName(string path)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(path))).Replace("-", "") + ".part";
        }

        private static bool At(byte[] data, byte[] pattern, int i)
        {
            int j = 0;
            while (j < pattern.Length && data[i + j] == pattern[j])
                j++;
            return j == pattern.Length;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                if (At(data, pattern, i))
                    return i;
            }
            return -1;
        }

        private static int LastIndexOf(byte[] data, byte[] pattern)
        {
            for (int i = data.Length - pattern.Length; i >= 0; i--)
            {
                if (At(data, pattern, i))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// GET /core/downloadfile?filepath=&amp;filename=&amp;disposition=attachment: filepath is the
        /// file, or its folder when filename names the file in it.
        /// </summary>
        private void Download(string user, NameValueCollection query, HttpListenerResponse response)
        {
            if (user == null)
            {
                SendText(response, 401, "Session is not authenticated");
                return;
            }
            string path = Normalize(query["filepath"]);
            if (path != null && IsDir(path) && !string.IsNullOrEmpty(query["filename"]))
                path = Normalize(path + "/" + query["filename"]);
            if (!CanAccess(user, path, false) || !IsFile(path))
            {
                SendText(response, 404, "File not found: " + query["filepath"]);
                return;
            }
            SendFile(response, path);
        }

        private void SendFile(HttpListenerResponse response, string path)
        {
            response.AddHeader("Content-Disposition", "attachment; filename=\"" + NameOf(path) + "\"");
            Send(response, 200, "application/octet-stream", File.ReadAllBytes(Disk(path)));
        }
    }
}
