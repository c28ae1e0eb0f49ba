using System;

namespace ZENLANIX.Office.Common.EventArguments
{
    /// <summary>
    /// A remote file chosen for opening and the local path it is downloaded to.
    /// </summary>
    public class FileFolderEventArgs : EventArgs
    {
        public string FileName { get; set; }

        public string RemotePath { get; set; }

        public string LocalPath { get; set; }

        public long Size { get; set; }

        public bool Locked { get; set; }
    }
}
