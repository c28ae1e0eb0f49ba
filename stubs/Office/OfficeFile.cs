// Stand-in for the Office interop assemblies: what the Word, Excel and PowerPoint stand-ins share. A document is a file on disk.
using System;
using System.Collections.Generic;
using System.IO;

namespace OfficeStandIn
{
    /// <summary>Raised before a document is saved or closed; setting cancel stops it.</summary>
    public delegate void OfficeFileCancelEventHandler(OfficeFile file, bool saveAsUI, ref bool cancel);

    /// <summary>
    /// One open document: its full name as it was opened (or "Document1" and the like while
    /// untitled) and its text, which Save writes back to the file.
    /// </summary>
    public class OfficeFile
    {
        private readonly OfficeApp m_app;

        protected OfficeFile(OfficeApp app, string fullName)
        {
            m_app = app;
            FullName = fullName;
            Text = File.Exists(fullName) ? File.ReadAllText(fullName) : "";
        }

        public string FullName { get; private set; }

        /// <summary>The text the host shows and edits.</summary>
        public string Text { get; set; }

        public string Name
        {
            get { return FullName.Substring(FullName.LastIndexOfAny(new char[] { '/', '\\' }) + 1); }
        }

        /// <summary>The folder, without a trailing separator; "" while untitled.</summary>
        public string Path
        {
            get
            {
                int last = FullName.LastIndexOfAny(new char[] { '/', '\\' });
                return last < 0 ? "" : FullName.Substring(0, last);
            }
        }

        public void Activate()
        {
            m_app.ActivateFile(this);
        }

        /// <summary>Writes the text to path, which becomes the document's name, unless a handler cancels.</summary>
        public bool Write(string path, bool saveAsUI)
        {
            if (m_app.RaiseBeforeSave(this, saveAsUI))
                return false;
            File.WriteAllText(path, Text);
            FullName = path;
            m_app.RaiseSaved(this);
            return true;
        }

        protected void WriteCopy(string path)
        {
            File.WriteAllText(path, Text);
        }

        public void Save()
        {
            if (Path != "")
                Write(FullName, false);
        }

        public bool Close()
        {
            return m_app.CloseFile(this);
        }
    }

    /// <summary>
    /// An Office application: its open documents, the active one, and the events its add-ins
    /// hear through the application-event components.
    /// </summary>
    public abstract class OfficeApp
    {
        private readonly List<OfficeFile> m_files = new List<OfficeFile>();
        private int m_untitled;

        public event OfficeFileCancelEventHandler FileBeforeSave;
        public event OfficeFileCancelEventHandler FileBeforeClose;
        public event Action<OfficeFile> FileSaved;
        /// <summary>A document became the active one (null when the last one closed).</summary>
        public event Action<OfficeFile> FileActivated;

        public IList<OfficeFile> Files { get { return m_files.AsReadOnly(); } }

        public OfficeFile ActiveFile { get; private set; }

        protected abstract OfficeFile CreateFile(string fullName);

        protected abstract string UntitledName { get; }

        public OfficeFile NewFile()
        {
            m_untitled++;
            return AddFile(CreateFile(UntitledName + m_untitled));
        }

        /// <summary>Opens the file, or activates it when it is already open.</summary>
        public OfficeFile OpenFile(string fullName)
        {
            if (!File.Exists(fullName))
                throw new FileNotFoundException("File not found", fullName);
            foreach (OfficeFile open in m_files)
            {
                if (open.FullName == fullName)
                {
                    ActivateFile(open);
                    return open;
                }
            }
            return AddFile(CreateFile(fullName));
        }

        private OfficeFile AddFile(OfficeFile file)
        {
            m_files.Add(file);
            ActivateFile(file);
            return file;
        }

        internal void ActivateFile(OfficeFile file)
        {
            ActiveFile = file;
            if (FileActivated != null)
                FileActivated(file);
        }

        internal bool CloseFile(OfficeFile file)
        {
            if (RaiseBefore(FileBeforeClose, file, false))
                return false;
            m_files.Remove(file);
            if (ActiveFile == file)
                ActivateFile(m_files.Count > 0 ? m_files[m_files.Count - 1] : null);
            return true;
        }

        internal bool RaiseBeforeSave(OfficeFile file, bool saveAsUI)
        {
            return RaiseBefore(FileBeforeSave, file, saveAsUI);
        }

        internal void RaiseSaved(OfficeFile file)
        {
            if (FileSaved != null)
                FileSaved(file);
        }

        private static bool RaiseBefore(OfficeFileCancelEventHandler handler, OfficeFile file, bool saveAsUI)
        {
            bool cancel = false;
            if (handler != null)
                handler(file, saveAsUI, ref cancel);
            return cancel;
        }
    }
}
