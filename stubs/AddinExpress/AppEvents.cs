// Stand-in for Add-in Express (AddinExpress.MSO): the Word, Excel and PowerPoint application-event components and their event arguments.
using System;
using System.ComponentModel;
using System.Linq;
using OfficeStandIn;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace AddinExpress.MSO
{
    public delegate void ADXHostBeforeAction_EventHandler(object sender, ADXHostBeforeActionEventArgs e);

    public delegate void ADXHostBeforeSave_EventHandler(object sender, ADXHostBeforeSaveEventArgs e);

    public delegate void ADXHostActiveObject_EventHandler(object sender, object hostObj);

    public delegate void ADXHostWindow_EventHandler(object sender, object hostObj, object window);

    public delegate void ADXPowerPointPresentationBeforeClose_EventHandler(object sender, ADXPowerPointPresentationBeforeCloseEventArgs e);

    public class ADXHostBeforeActionEventArgs : EventArgs
    {
        public ADXHostBeforeActionEventArgs(object hostObject)
        {
            HostObject = hostObject;
        }

        public object HostObject { get; private set; }

        public bool Cancel { get; set; }
    }

    public class ADXHostBeforeSaveEventArgs : ADXHostBeforeActionEventArgs
    {
        public ADXHostBeforeSaveEventArgs(object hostObject, bool saveAsUI) : base(hostObject)
        {
            SaveAsUI = saveAsUI;
        }

        public bool SaveAsUI { get; private set; }
    }

    public class ADXPowerPointPresentationBeforeCloseEventArgs : EventArgs
    {
        public ADXPowerPointPresentationBeforeCloseEventArgs(object presentation)
        {
            Presentation = presentation;
        }

        public object Presentation { get; private set; }
    }

    /// <summary>
    /// Hooks the events of the host's application once the module is connected to a host of the
    /// component's kind; each subclass passes them on under its own names.
    /// </summary>
    public abstract class AppEventsComponent : Component, IHostComponent
    {
        protected AppEventsComponent(IContainer container)
        {
            container.Add(this);
        }

        protected abstract bool Follows(object application);

        void IHostComponent.Connect(ADXAddinModule module)
        {
            OfficeApp app = module.HostApplication as OfficeApp;
            if (app == null || !Follows(app))
                return;
            app.FileActivated += file => { if (file != null) Activated(file); };
            app.FileBeforeSave += (OfficeFile file, bool saveAsUI, ref bool cancel) => { cancel = BeforeSave(file, saveAsUI); };
            app.FileBeforeClose += (OfficeFile file, bool saveAsUI, ref bool cancel) => { cancel = BeforeClose(file); };
            app.FileSaved += Saved;
        }

        protected virtual void Activated(OfficeFile file)
        {
        }

        /// <summary>Returns true when a handler cancelled the save.</summary>
        protected abstract bool BeforeSave(OfficeFile file, bool saveAsUI);

        protected abstract bool BeforeClose(OfficeFile file);

        protected virtual void Saved(OfficeFile file)
        {
        }
    }

    public partial class ADXWordAppEvents : AppEventsComponent
    {
        public ADXWordAppEvents(IContainer container) : base(container)
        {
        }

        public event ADXHostBeforeAction_EventHandler DocumentBeforeClose;

        public event ADXHostBeforeSave_EventHandler DocumentBeforeSave;

        public event EventHandler DocumentChange;

        protected override bool Follows(object application)
        {
            return application is Microsoft.Office.Interop.Word._Application;
        }

        protected override void Activated(OfficeFile file)
        {
            if (DocumentChange != null)
                DocumentChange(this, EventArgs.Empty);
        }

        protected override bool BeforeSave(OfficeFile file, bool saveAsUI)
        {
            ADXHostBeforeSaveEventArgs e = new ADXHostBeforeSaveEventArgs(file, saveAsUI);
            if (DocumentBeforeSave != null)
                DocumentBeforeSave(this, e);
            return e.Cancel;
        }

        protected override bool BeforeClose(OfficeFile file)
        {
            ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(file);
            if (DocumentBeforeClose != null)
                DocumentBeforeClose(this, e);
            return e.Cancel;
        }
    }

    public partial class ADXExcelAppEvents : AppEventsComponent
    {
        public ADXExcelAppEvents(IContainer container) : base(container)
        {
        }

        public event ADXHostActiveObject_EventHandler WorkbookActivate;

        public event ADXHostBeforeAction_EventHandler WorkbookBeforeClose;

        public event ADXHostBeforeSave_EventHandler WorkbookBeforeSave;

        protected override bool Follows(object application)
        {
            return application is Microsoft.Office.Interop.Excel._Application;
        }

        protected override void Activated(OfficeFile file)
        {
            if (WorkbookActivate != null)
                WorkbookActivate(this, file);
        }

        protected override bool BeforeSave(OfficeFile file, bool saveAsUI)
        {
            ADXHostBeforeSaveEventArgs e = new ADXHostBeforeSaveEventArgs(file, saveAsUI);
            if (WorkbookBeforeSave != null)
                WorkbookBeforeSave(this, e);
            return e.Cancel;
        }

        protected override bool BeforeClose(OfficeFile file)
        {
            ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(file);
            if (WorkbookBeforeClose != null)
                WorkbookBeforeClose(this, e);
            return e.Cancel;
        }
    }

    public partial class ADXPowerPointAppEvents : AppEventsComponent
    {
        public ADXPowerPointAppEvents(IContainer container) : base(container)
        {
        }

        public event ADXHostActiveObject_EventHandler PresentationSave;

        public event ADXHostWindow_EventHandler WindowActivate;

        public event ADXHostBeforeAction_EventHandler PresentationBeforeSave;

        public event ADXPowerPointPresentationBeforeClose_EventHandler PresentationBeforeClose;

        protected override bool Follows(object application)
        {
            return application is PowerPoint._Application;
        }

        protected override void Activated(OfficeFile file)
        {
            // This stub passes the presentation's first window, or null when it has none, whereas
            // PowerPoint's WindowActivate event gives the window that is being activated.
            if (WindowActivate != null)
                WindowActivate(this, file, ((PowerPoint._Presentation)file).Windows.Cast<object>().FirstOrDefault());
        }

        protected override bool BeforeSave(OfficeFile file, bool saveAsUI)
        {
            ADXHostBeforeActionEventArgs e = new ADXHostBeforeActionEventArgs(file);
            if (PresentationBeforeSave != null)
                PresentationBeforeSave(this, e);
            return e.Cancel;
        }

        protected override bool BeforeClose(OfficeFile file)
        {
            if (PresentationBeforeClose != null)
                PresentationBeforeClose(this, new ADXPowerPointPresentationBeforeCloseEventArgs(file));
            // This stub always returns false, so a handler cannot cancel the close, unlike
            // PowerPoint's own PresentationBeforeClose event, which takes a Cancel flag.
            return false;
        }

        protected override void Saved(OfficeFile file)
        {
            if (PresentationSave != null)
                PresentationSave(this, file);
        }
    }
}
