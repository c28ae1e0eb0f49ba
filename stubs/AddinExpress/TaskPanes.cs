// Stand-in for Add-in Express (AddinExpress.MSO, .WD, .XL, .PP, .Extensions): task-pane managers that create each pane by its class name, and the pane bases.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    /// <summary>A task pane: a form that the host docks in its window.</summary>
    public abstract class TaskPane : Form
    {
        /// <summary>What the host does before it shows the pane.</summary>
        public abstract void RaiseBeforeShow();
    }

    public class TaskPanesCollectionItem : Component
    {
        public TaskPanesCollectionItem(IContainer container)
        {
            container.Add(this);
        }

        public bool AlwaysShowHeader { get; set; }

        public bool CloseButton { get; set; }

        /// <summary>Full name of the pane class, in the assembly of the module that owns the manager.</summary>
        public string TaskPaneClassName { get; set; }

        public TaskPane Pane { get; private set; }

        internal void CreatePane(ADXAddinModule owner)
        {
            Pane = (TaskPane)Activator.CreateInstance(owner.GetType().Assembly.GetType(TaskPaneClassName, true));
        }
    }

    /// <summary>Creates the panes of its items when the owner module is connected to a host of its kind.</summary>
    public class TaskPanesManager : Component, IHostComponent
    {
        private readonly ADXOfficeHostApp m_hostType;
        private ADXAddinModule m_owner;

        public TaskPanesManager(IContainer container, ADXOfficeHostApp hostType)
        {
            container.Add(this);
            m_hostType = hostType;
            Items = new List<TaskPanesCollectionItem>();
        }

        public List<TaskPanesCollectionItem> Items { get; private set; }

        public void SetOwner(ADXAddinModule owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// In this stub each item gets a single pane, made when the module connects, and that pane
        /// is what CurrentTaskPaneInstance and TaskPaneInstance return. Add-in Express instead
        /// creates a pane instance for each host window as it is shown.
        /// </summary>
        void IHostComponent.Connect(ADXAddinModule module)
        {
            if (m_owner == null || module.HostType != m_hostType)
                return;
            foreach (TaskPanesCollectionItem item in Items)
                item.CreatePane(m_owner);
        }
    }
}

namespace AddinExpress.Extensions
{
    internal static class NamespaceMarker
    {
    }
}

namespace AddinExpress.WD
{
    public enum ADXWordAllowedDropPositions
    {
        All
    }

    public enum ADXWordTaskPanePosition
    {
        msoCTPDockPositionBottom
    }

    public class ADXBeforeTaskPaneShowEventArgs : EventArgs
    {
    }

    public delegate void ADXBeforeTaskPaneShowEventHandler(object sender, ADXBeforeTaskPaneShowEventArgs e);

    public partial class ADXWordTaskPane : AddinExpress.MSO.TaskPane
    {
        public event ADXBeforeTaskPaneShowEventHandler ADXBeforeTaskPaneShow;

        /// <summary>
        /// In this stub nothing raises ADXBeforeTaskPaneShow unless the host calls RaiseBeforeShow.
        /// Add-in Express raises the event itself before it shows the pane.
        /// </summary>
        public override void RaiseBeforeShow()
        {
            if (ADXBeforeTaskPaneShow != null)
                ADXBeforeTaskPaneShow(this, new ADXBeforeTaskPaneShowEventArgs());
        }
    }

    public partial class ADXWordTaskPanesManager : AddinExpress.MSO.TaskPanesManager
    {
        public ADXWordTaskPanesManager(IContainer container) : base(container, AddinExpress.MSO.ADXOfficeHostApp.ohaWord)
        {
        }
    }

    public partial class ADXWordTaskPanesCollectionItem : AddinExpress.MSO.TaskPanesCollectionItem
    {
        public ADXWordTaskPanesCollectionItem(IContainer container) : base(container)
        {
        }

        public ADXWordAllowedDropPositions AllowedDropPositions { get; set; }

        public ADXWordTaskPanePosition Position { get; set; }

        public ADXWordTaskPane CurrentTaskPaneInstance
        {
            get { return (ADXWordTaskPane)Pane; }
        }
    }
}

namespace AddinExpress.XL
{
    public enum ADXExcelAllowedDropPositions
    {
        All
    }

    public enum ADXExcelTaskPanePosition
    {
        msoCTPDockPositionBottom
    }

    public class ADXBeforeTaskPaneShowEventArgs : EventArgs
    {
    }

    public delegate void ADXBeforeTaskPaneShowEventHandler(object sender, ADXBeforeTaskPaneShowEventArgs e);

    public partial class ADXExcelTaskPane : AddinExpress.MSO.TaskPane
    {
        public event ADXBeforeTaskPaneShowEventHandler ADXBeforeTaskPaneShow;

        public override void RaiseBeforeShow()
        {
            if (ADXBeforeTaskPaneShow != null)
                ADXBeforeTaskPaneShow(this, new ADXBeforeTaskPaneShowEventArgs());
        }
    }

    public partial class ADXExcelTaskPanesManager : AddinExpress.MSO.TaskPanesManager
    {
        public ADXExcelTaskPanesManager(IContainer container) : base(container, AddinExpress.MSO.ADXOfficeHostApp.ohaExcel)
        {
        }
    }

    public partial class ADXExcelTaskPanesCollectionItem : AddinExpress.MSO.TaskPanesCollectionItem
    {
        public ADXExcelTaskPanesCollectionItem(IContainer container) : base(container)
        {
        }

        public ADXExcelAllowedDropPositions AllowedDropPositions { get; set; }

        public ADXExcelTaskPanePosition Position { get; set; }

        public ADXExcelTaskPane TaskPaneInstance
        {
            get { return (ADXExcelTaskPane)Pane; }
        }
    }
}

namespace AddinExpress.PP
{
    public enum ADXPowerPointAllowedDropPositions
    {
        All
    }

    public enum ADXPowerPointTaskPanePosition
    {
        msoCTPDockPositionBottom
    }

    public class ADXBeforeTaskPaneShowEventArgs : EventArgs
    {
    }

    public delegate void ADXBeforeTaskPaneShowEventHandler(object sender, ADXBeforeTaskPaneShowEventArgs e);

    public partial class ADXPowerPointTaskPane : AddinExpress.MSO.TaskPane
    {
        public event ADXBeforeTaskPaneShowEventHandler ADXBeforeTaskPaneShow;

        public override void RaiseBeforeShow()
        {
            if (ADXBeforeTaskPaneShow != null)
                ADXBeforeTaskPaneShow(this, new ADXBeforeTaskPaneShowEventArgs());
        }
    }

    public partial class ADXPowerPointTaskPanesManager : AddinExpress.MSO.TaskPanesManager
    {
        public ADXPowerPointTaskPanesManager(IContainer container) : base(container, AddinExpress.MSO.ADXOfficeHostApp.ohaPowerPoint)
        {
        }
    }

    public partial class ADXPowerPointTaskPanesCollectionItem : AddinExpress.MSO.TaskPanesCollectionItem
    {
        public ADXPowerPointTaskPanesCollectionItem(IContainer container) : base(container)
        {
        }

        public ADXPowerPointAllowedDropPositions AllowedDropPositions { get; set; }

        public ADXPowerPointTaskPanePosition Position { get; set; }

        public ADXPowerPointTaskPane TaskPaneInstance
        {
            get { return (ADXPowerPointTaskPane)Pane; }
        }
    }
}
