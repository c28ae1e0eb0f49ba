// Stand-in for the remote file server: what it keeps across restarts (state.xml in its data folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace CloudServer
{
    public class State
    {
        public int NextId = 1;
        public List<Share> Shares = new List<Share>();
        public List<FileLock> Locks = new List<FileLock>();
        public List<FileVersion> Versions = new List<FileVersion>();
        public List<Comment> Comments = new List<Comment>();
        public List<RmcCommand> Commands = new List<RmcCommand>();

        public static State Load(string file)
        {
            if (!File.Exists(file))
                return new State();
            using (StreamReader reader = new StreamReader(file))
            {
                return (State)new XmlSerializer(typeof(State)).Deserialize(reader);
            }
        }

        public void Save(string file)
        {
            using (StreamWriter writer = new StreamWriter(file + ".tmp"))
            {
                new XmlSerializer(typeof(State)).Serialize(writer, this);
            }
            if (File.Exists(file))
                File.Delete(file);
            File.Move(file + ".tmp", file);
        }

        public string NewId()
        {
            return (NextId++).ToString();
        }
    }

    public class Share
    {
        public string Id;
        public string Name;
        public string Path;
        public string Owner;
        public string Password = "";
        public bool AllowPublicAccess = true;
        public bool AllowPublicUpload;
        public bool AllowPublicViewOnly;
        public bool AllowPublicUploadOnly;
        public bool HideNotifications;
        public string ViewMode = "DEFAULT";
        public string ValidityPeriod = "";
        public string SizeLimit = "0";
        public string MaxDownloads = "0";
        public string Created;
        public List<ShareAccess> Users = new List<ShareAccess>();
        public List<ShareAccess> Groups = new List<ShareAccess>();
    }

    /// <summary>
    /// A user (by name) or a group (by id) on a share, with the rights it holds.
    /// </summary>
    public class ShareAccess
    {
        public string Name;
        public List<string> Rights = new List<string>();
    }

    public class FileLock
    {
        public string Path;
        public string User;
        public bool ReadLock;
        /// <summary>
        /// UTC; MinValue when the lock does not expire.
        /// </summary>
        public DateTime Expires;
    }

    /// <summary>
    /// A previous content of a file, kept under versions/ when an upload replaced it.
    /// </summary>
    public class FileVersion
    {
        public string Path;
        public int Number;
        public long Size;
        public string CreatedOn;
        public string CreatedBy;
        public string ReplacedBy;
        public string File;
    }

    public class Comment
    {
        public string Id;
        public string Path;
        public string Parent;
        public string Who;
        public string When;
        public string Text;
    }

    public class RmcCommand
    {
        public string Rid;
        public string UserId;
        /// <summary>
        /// "" when the command is for every client of the user.
        /// </summary>
        public string ClientId = "";
        public string CommandId;
        public string Message = "";
        public string Payload = "";
    }
}
