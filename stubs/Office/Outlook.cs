// Stand-in for the Outlook interop assembly (Microsoft.Office.Interop.Outlook): the application with its explorers and inspectors, mail items, attachments and selections.
using System;
using System.Collections.Generic;
using System.IO;
using OfficeStandIn;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlEditorType
    {
        olEditorText = 1,
        olEditorHTML = 2,
        olEditorRTF = 3,
        olEditorWord = 4
    }

    public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);

    public delegate void ItemEvents_10_BeforeAttachmentAddEventHandler(Attachment Attachment, ref bool Cancel);

    /// <summary>
    /// Outlook: its explorers (folder windows) and inspectors (item windows), the active one of
    /// each, the mails in its folders, and the events ADXOutlookAppEvents passes on to add-ins.
    /// Members run behind the proxy (see OutlookObject), so what they hand out is shared.
    /// </summary>
    public class _Application : OutlookObject
    {
        private readonly List<Explorer> m_explorers = new List<Explorer>();
        private readonly List<Inspector> m_inspectors = new List<Inspector>();
        private readonly Dictionary<string, List<MailItem>> m_folders = new Dictionary<string, List<MailItem>>();
        private Inspector m_activeInspector;
        private Explorer m_activeExplorer;

        public event ApplicationEvents_11_ItemSendEventHandler ItemSend;
        public event Action<Inspector> InspectorActivated;
        public event Action<Explorer> ExplorerActivated;
        public event Action<Explorer> ExplorerClosed;

        public Explorers Explorers
        {
            get { return new Explorers(m_explorers.Count); }
        }

        public Inspector ActiveInspector()
        {
            return Share(m_activeInspector);
        }

        public Explorer ActiveExplorer()
        {
            return m_activeExplorer;
        }

        /// <summary>The mails of a folder, created empty on first use ("Inbox", "Sent Items").</summary>
        public List<MailItem> Folder(string name)
        {
            if (!m_folders.ContainsKey(name))
                m_folders[name] = new List<MailItem>();
            return m_folders[name];
        }

        public Explorer OpenExplorer(string folderName)
        {
            Explorer explorer = new Explorer(folderName);
            m_explorers.Add(explorer);
            Activate(explorer);
            return explorer;
        }

        public void Activate(Explorer explorer)
        {
            m_activeExplorer = explorer;
            if (ExplorerActivated != null)
                ExplorerActivated(explorer);
        }

        public void Close(Explorer explorer)
        {
            m_explorers.Remove(explorer);
            if (m_activeExplorer == explorer)
                m_activeExplorer = m_explorers.Count > 0 ? m_explorers[m_explorers.Count - 1] : null;
            if (ExplorerClosed != null)
                ExplorerClosed(explorer);
        }

        /// <summary>A new mail in its own inspector, which becomes the active one.</summary>
        public Inspector NewMail(OlEditorType editorType)
        {
            Inspector inspector = new Inspector(new MailItem(), editorType);
            m_inspectors.Add(inspector);
            Activate(inspector);
            return inspector;
        }

        public void Activate(Inspector inspector)
        {
            m_activeInspector = inspector;
            if (InspectorActivated != null)
                InspectorActivated(inspector);
        }

        public void Close(Inspector inspector)
        {
            m_inspectors.Remove(inspector);
            if (m_activeInspector == inspector)
                m_activeInspector = m_inspectors.Count > 0 ? m_inspectors[m_inspectors.Count - 1] : null;
        }

        /// <summary>Sends the mail unless an ItemSend handler cancels: it goes to "Sent Items".</summary>
        public bool Send(MailItem mail)
        {
            bool cancel = false;
            if (ItemSend != null)
                ItemSend(mail, ref cancel);
            if (cancel)
                return false;
            mail.Sent = true;
            Folder("Sent Items").Add(mail);
            return true;
        }
    }

    public class Application : _Application
    {
        static Application()
        {
            RegisterCreation();
        }
    }

    public class Explorers : OutlookObject
    {
        static Explorers()
        {
            RegisterCreation();
        }

        internal Explorers(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }
    }

    /// <summary>
    /// A folder window. Unlike the other objects it is a plain object: Mono binds no late-bound
    /// call (InvokeMember) on a COM object, and the add-ins read ActiveInlineResponse that way.
    /// </summary>
    public class _Explorer
    {
        private readonly List<MailItem> m_selected = new List<MailItem>();

        internal _Explorer(string folderName)
        {
            FolderName = folderName;
        }

        public string FolderName { get; private set; }

        public Selection Selection
        {
            get { return new Selection(m_selected); }
        }

        public void Select(IEnumerable<MailItem> mails)
        {
            m_selected.Clear();
            m_selected.AddRange(mails);
        }
    }

    public class Explorer : _Explorer
    {
        internal Explorer(string folderName) : base(folderName)
        {
        }

        /// <summary>The reply being written in the reading pane, or null.</summary>
        public MailItem InlineResponse { get; set; }

        public object ActiveInlineResponse
        {
            get { return OutlookObject.Share(InlineResponse); }
        }
    }

    public class Selection : OutlookObject
    {
        private readonly List<MailItem> m_items;

        static Selection()
        {
            RegisterCreation();
        }

        internal Selection(List<MailItem> items)
        {
            m_items = new List<MailItem>(items);
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        /// <summary>1-based, as Outlook's collections are.</summary>
        public object Item(object Index)
        {
            return Share(m_items[Convert.ToInt32(Index) - 1]);
        }
    }

    public class _Inspector : OutlookObject
    {
        private readonly MailItem m_mail;

        protected _Inspector(MailItem mail, OlEditorType editorType)
        {
            m_mail = mail;
            EditorType = editorType;
        }

        public object CurrentItem
        {
            get { return Share(m_mail); }
        }

        public OlEditorType EditorType { get; private set; }

        /// <summary>The item as the host shows it.</summary>
        public MailItem Mail
        {
            get { return m_mail; }
        }
    }

    public class Inspector : _Inspector
    {
        static Inspector()
        {
            RegisterCreation();
        }

        internal Inspector(MailItem mail, OlEditorType editorType) : base(mail, editorType)
        {
        }
    }

    /// <summary>A mail: recipients, subject, a plain and an HTML body, attachments.</summary>
    public class _MailItem : OutlookObject
    {
        private readonly Attachments m_attachments;

        protected _MailItem()
        {
            m_attachments = new Attachments(this);
            To = "";
            Subject = "";
            Body = "";
            HTMLBody = "";
        }

        public string To { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public string HTMLBody { get; set; }

        public bool Saved { get; private set; }

        public bool Sent { get; internal set; }

        public Attachments Attachments
        {
            get { return Share(m_attachments); }
        }

        public event ItemEvents_10_BeforeAttachmentAddEventHandler BeforeAttachmentAdd;

        public void Save()
        {
            Saved = true;
        }

        internal bool CancelAttachmentAdd(Attachment attachment)
        {
            bool cancel = false;
            if (BeforeAttachmentAdd != null)
                BeforeAttachmentAdd(Share(attachment), ref cancel);
            return cancel;
        }
    }

    public class MailItem : _MailItem
    {
        static MailItem()
        {
            RegisterCreation();
        }
    }

    public class Attachments : OutlookObject
    {
        private readonly _MailItem m_mail;
        private readonly List<Attachment> m_items = new List<Attachment>();

        static Attachments()
        {
            RegisterCreation();
        }

        internal Attachments(_MailItem mail)
        {
            m_mail = mail;
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        /// <summary>1-based, as Outlook's collections are.</summary>
        public Attachment this[object Index]
        {
            get { return Share(m_items[Convert.ToInt32(Index) - 1]); }
        }

        public void Remove(int Index)
        {
            m_items.RemoveAt(Index - 1);
            m_mail.Save();
        }

        /// <summary>Attaches the file Source names; null when a BeforeAttachmentAdd handler cancels.</summary>
        public Attachment Add(object Source, object Type, object Position, object DisplayName)
        {
            Attachment attachment = new Attachment((string)Source);
            if (m_mail.CancelAttachmentAdd(attachment))
                return null;
            m_items.Add(attachment);
            return Share(attachment);
        }
    }

    /// <summary>A file attached to a mail; it keeps the bytes the file had when attached.</summary>
    public class Attachment : OutlookObject
    {
        private readonly byte[] m_content;

        static Attachment()
        {
            RegisterCreation();
        }

        internal Attachment(string path)
        {
            m_content = File.ReadAllBytes(path);
            FileName = System.IO.Path.GetFileName(path);
        }

        public string FileName { get; private set; }

        public int Size
        {
            get { return m_content.Length; }
        }

        public void SaveAsFile(string Path)
        {
            File.WriteAllBytes(Path, m_content);
        }
    }
}
