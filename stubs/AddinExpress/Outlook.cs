// Stand-in for Add-in Express (AddinExpress.MSO, AddinExpress.OL): the Outlook parts - start-up event, compose ribbon members, Outlook application and item events, and the forms manager that creates a side form by its class name.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace AddinExpress.MSO
{
    public partial class ADXAddinModule
    {
        public event ADXEvents_EventHandler AddinStartupComplete;

        /// <summary>What the host does once it has finished starting, after ConnectToHost.</summary>
        public void RaiseAddinStartupComplete()
        {
            if (AddinStartupComplete != null)
                AddinStartupComplete(this, EventArgs.Empty);
        }
    }

    public partial class ADXRibbonTab
    {
        /// <summary>The built-in tab the controls are added to, e.g. "TabNewMailMessage".</summary>
        public string IdMso { get; set; }
    }

    public class ADXRibbonSeparator : RibbonItem
    {
        public ADXRibbonSeparator(IContainer container) : base(container)
        {
        }
    }

    public class ADXCancelEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public class ADXOlItemSendEventArgs : ADXCancelEventArgs
    {
        public ADXOlItemSendEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; private set; }
    }

    public delegate void ADXOlItemSend_EventHandler(object sender, ADXOlItemSendEventArgs e);

    public delegate void ADXOlInspector_EventHandler(object sender, object inspector, string folderName);

    public delegate void ADXOlExplorer_EventHandler(object sender, object explorer);

    /// <summary>Passes on the events of the Outlook application the module is connected to.</summary>
    public class ADXOutlookAppEvents : Component, IHostComponent
    {
        public ADXOutlookAppEvents(IContainer container)
        {
            container.Add(this);
        }

        public event ADXOlItemSend_EventHandler ItemSend;
        public event ADXOlInspector_EventHandler InspectorActivate;
        public event ADXOlExplorer_EventHandler ExplorerActivate;
        public event ADXOlExplorer_EventHandler ExplorerClose;

        void IHostComponent.Connect(ADXAddinModule module)
        {
            Outlook._Application app = module.HostApplication as Outlook._Application;
            if (app == null)
                return;
            app.ItemSend += (object item, ref bool cancel) =>
            {
                ADXOlItemSendEventArgs e = new ADXOlItemSendEventArgs(item);
                if (ItemSend != null)
                    ItemSend(this, e);
                cancel = e.Cancel;
            };
            app.InspectorActivated += inspector =>
            {
                if (InspectorActivate != null)
                    InspectorActivate(this, inspector, "Drafts");
            };
            app.ExplorerActivated += explorer =>
            {
                if (ExplorerActivate != null)
                    ExplorerActivate(this, explorer);
            };
            app.ExplorerClosed += explorer =>
            {
                if (ExplorerClose != null)
                    ExplorerClose(this, explorer);
            };
        }
    }

    /// <summary>
    /// The events of one Outlook item at a time; a subclass overrides the Process methods it
    /// needs.
    /// </summary>
    public class ADXOutlookItemEvents
    {
        private Outlook._MailItem m_item;
        private bool m_releaseItem;

        public ADXOutlookItemEvents(ADXAddinModule module)
        {
            Module = module;
        }

        public ADXAddinModule Module { get; private set; }

        public object ItemObj
        {
            get { return m_item; }
        }

        /// <summary>Follows the item's events, after leaving the item followed before.</summary>
        public void ConnectTo(object item, bool eventClassReleasesComObject)
        {
            RemoveConnection();
            m_item = item as Outlook._MailItem;
            m_releaseItem = eventClassReleasesComObject;
            if (m_item != null)
                m_item.BeforeAttachmentAdd += OnBeforeAttachmentAdd;
        }

        public void RemoveConnection()
        {
            if (m_item == null)
                return;
            m_item.BeforeAttachmentAdd -= OnBeforeAttachmentAdd;
            if (m_releaseItem)
                Marshal.ReleaseComObject(m_item);
            m_item = null;
        }

        public virtual void ProcessBeforeAttachmentAdd(object attachment, ADXCancelEventArgs e)
        {
        }

        private void OnBeforeAttachmentAdd(Outlook.Attachment attachment, ref bool cancel)
        {
            ADXCancelEventArgs e = new ADXCancelEventArgs();
            ProcessBeforeAttachmentAdd(attachment, e);
            cancel = e.Cancel;
        }
    }
}

namespace AddinExpress.OL
{
    using AddinExpress.MSO;

    public enum ADXOlCachingStrategy
    {
        None,
        OneInstanceForAllFolders
    }

    public enum ADXOlExplorerAllowedDropRegions
    {
        DockRight
    }

    public enum ADXOlExplorerItemTypes
    {
        olMailItem
    }

    public enum ADXOlExplorerLayout
    {
        DockRight
    }

    [Flags]
    public enum ADXOlInspectorAllowedDropRegions
    {
        RightSubpane = 1,
        LeftSubpane = 2
    }

    public enum ADXOlInspectorItemTypes
    {
        olMail
    }

    public enum ADXOlInspectorLayout
    {
        RightSubpane
    }

    /// <summary>A form the host docks in an explorer or inspector window.</summary>
    public class ADXOlForm : Form
    {
    }

    public class ADXOlFormsCollectionItem : Component
    {
        private readonly List<ADXOlForm> m_instances = new List<ADXOlForm>();
        private readonly List<ADXOlForm> m_inspectorForms = new List<ADXOlForm>();

        public ADXOlFormsCollectionItem(IContainer container)
        {
            container.Add(this);
            FolderNames = new List<string>();
        }

        public bool AlwaysShowHeader { get; set; }
        public ADXOlCachingStrategy Cached { get; set; }
        public ADXOlExplorerAllowedDropRegions ExplorerAllowedDropRegions { get; set; }
        public ADXOlExplorerItemTypes ExplorerItemTypes { get; set; }
        public ADXOlExplorerLayout ExplorerLayout { get; set; }
        public List<string> FolderNames { get; private set; }
        public ADXOlInspectorAllowedDropRegions InspectorAllowedDropRegions { get; set; }
        public ADXOlInspectorItemTypes InspectorItemTypes { get; set; }
        public ADXOlInspectorLayout InspectorLayout { get; set; }
        public bool IsDragDropAllowed { get; set; }
        public bool RestoreFromMinimizedState { get; set; }

        /// <summary>Full name of the form class, in the assembly of the module that owns the manager.</summary>
        public string FormClassName { get; set; }

        internal ADXAddinModule Owner { get; set; }

        public int FormInstanceCount
        {
            get { return m_instances.Count; }
        }

        public ADXOlForm FormInstances(int index)
        {
            return m_instances[index];
        }

        /// <summary>
        /// What the host does when it opens an explorer on a folder (inspector false) or a mail
        /// inspector (inspector true): the form to dock there, or null where the item doesn't
        /// go. Explorers on the item's folders share one form when Cached says so.
        /// </summary>
        public ADXOlForm FormFor(string folderName, bool inspector)
        {
            if (!inspector && !FolderNames.Contains(folderName))
                return null;
            if (!inspector && Cached == ADXOlCachingStrategy.OneInstanceForAllFolders)
            {
                foreach (ADXOlForm open in m_instances)
                {
                    if (!m_inspectorForms.Contains(open))
                        return open;
                }
            }
            ADXOlForm form = (ADXOlForm)Activator.CreateInstance(Owner.GetType().Assembly.GetType(FormClassName, true));
            if (inspector)
                m_inspectorForms.Add(form);
            form.Disposed += (s, e) => { m_instances.Remove(form); m_inspectorForms.Remove(form); };
            m_instances.Add(form);
            return form;
        }
    }

    public class ADXOlFormsManager : Component
    {
        public ADXOlFormsManager(IContainer container)
        {
            container.Add(this);
            Items = new List<ADXOlFormsCollectionItem>();
        }

        public List<ADXOlFormsCollectionItem> Items { get; private set; }

        public void SetOwner(ADXAddinModule owner)
        {
            foreach (ADXOlFormsCollectionItem item in Items)
                item.Owner = owner;
        }
    }
}
