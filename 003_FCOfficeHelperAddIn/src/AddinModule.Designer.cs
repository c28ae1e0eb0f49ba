using System;
using System.Linq;
using System.Runtime.InteropServices;
using AddinExpress.MSO;
namespace FC_OfficeHelper_AddIn {
    /// <summary>
    ///   Add-in Express Add-in Module
    /// </summary>
    [ProgId("FC_OfficeHelper_AddIn.AddinModule")]
    [Guid("7614664A-18AC-443A-A83F-E788E56257DC")]
    
    public class AddinModule : ADXAddinModule {
        // required
        private System.ComponentModel.IContainer components;
        
        private AddinExpress.WD.ADXWordTaskPanesManager adxWordTaskPanesManager1;
        private AddinExpress.WD.ADXWordTaskPanesCollectionItem adxWordTaskPanesCollectionItem1;
        private AddinExpress.MSO.ADXWordAppEvents adxWordAppEvents1;
        private Telerik.WinControls.UI.RadDesktopAlert radDesktopAlert1;
        private AddinExpress.MSO.ADXExcelAppEvents adxExcelAppEvents1;
        private AddinExpress.XL.ADXExcelTaskPanesManager adxExcelTaskPanesManager1;
        private AddinExpress.XL.ADXExcelTaskPanesCollectionItem adxExcelTaskPanesCollectionItem1;
        private Telerik.WinControls.Themes.FluentTheme fluentTheme1;
        private AddinExpress.PP.ADXPowerPointTaskPanesManager adxPowerPointTaskPanesManager1;
        private AddinExpress.PP.ADXPowerPointTaskPanesCollectionItem adxPowerPointTaskPanesCollectionItem1;
        private AddinExpress.MSO.ADXPowerPointAppEvents adxPowerPointAppEvents1;
        private Telerik.WinControls.Themes.Office2010SilverTheme office2010SilverTheme1;
        private Telerik.WinControls.Themes.VisualStudio2012LightTheme visualStudio2012LightTheme1;
        private string m_currentLocalPath = string.Empty;


        public AddinModule() {
            System.Windows.Forms.Application.EnableVisualStyles();
            InitializeComponent();
            Telerik.WinControls.ThemeResolutionService.ApplicationThemeName = "office2010silver";
            InitializeUI();
            ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_ADDIN_INITIALIZED, "Office Helper Addin Initialized");
        }

        public override System.ComponentModel.IContainer GetContainer() {
            if (components == null)
                components = new System.ComponentModel.Container();
            return components;
        }
        
        [System.Runtime.InteropServices.ComRegisterFunction()]
        public static void AddinRegister(Type t)
        {
            ADXAddinModule.ADXRegister(t);
        }
        
        [System.Runtime.InteropServices.ComUnregisterFunction()]
        public static void AddinUnregister(Type t)
        {
            ADXAddinModule.ADXUnregister(t);
        }
        
        public override void UninstallControls() {
            base.UninstallControls();
        }

        public static AddinModule CurrentInstance { get { return ADXAddinModule.CurrentInstance as AddinModule; } }

        public Microsoft.Office.Interop.Excel._Application ExcelApp { get { return HostApplication as Microsoft.Office.Interop.Excel._Application; } }

        public Microsoft.Office.Interop.Word._Application WordApp { get { return HostApplication as Microsoft.Office.Interop.Word._Application; } }

        public Microsoft.Office.Interop.PowerPoint._Application PowerPointApp { get { return HostApplication as Microsoft.Office.Interop.PowerPoint._Application; } }

        public TaskPanes.ADXWordTaskPane1 WordTaskPane
        {
            get
            {
                if (adxWordTaskPanesCollectionItem1 == null)
                {
                    ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.OFFICE_TASKPANE_ERROR, "Word Task Pane is Null");
                    return null;
                }
                TaskPanes.ADXWordTaskPane1 taskPane = (TaskPanes.ADXWordTaskPane1)adxWordTaskPanesCollectionItem1.CurrentTaskPaneInstance;
                if (taskPane == null)
                {
                    ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.OFFICE_TASKPANE_ERROR, "Word Task Pane is Null");
                    return null;
                }
                return taskPane;
            }
        }

        public TaskPanes.ADXExcelTaskPane1 ExcelTaskPane
        {
            get
            {
                if (adxExcelTaskPanesCollectionItem1 == null)
                {
                    ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.OFFICE_TASKPANE_ERROR, "Excel Task Pane is Null");
                    return null;
                }
                TaskPanes.ADXExcelTaskPane1 taskPane = (TaskPanes.ADXExcelTaskPane1)adxExcelTaskPanesCollectionItem1.TaskPaneInstance;
                if (taskPane == null)
                {
                    ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.OFFICE_TASKPANE_ERROR, "Excel Task Pane is Null");
                    return null;
                }
                return taskPane;
            }
        }

        public TaskPanes.ADXPowerPointTaskPane1 PowerPointTaskPane
        {
            get
            {
                if (adxPowerPointTaskPanesCollectionItem1 == null)
                {
                    ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.OFFICE_TASKPANE_ERROR, "Power Point Task Pane is Null");
                    return null;
                }
                TaskPanes.ADXPowerPointTaskPane1 taskPane = (TaskPanes.ADXPowerPointTaskPane1)adxPowerPointTaskPanesCollectionItem1.TaskPaneInstance;
                if (taskPane == null)
                {
                    ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.OFFICE_TASKPANE_ERROR, "Power Point Task Pane is Null");
                    return null;
                }
                return taskPane;
            }
        }

        public OfficeComponentType ComponentType
        {
            get
            {
                switch (HostType)
                {
                    case ADXOfficeHostApp.ohaWord:
                        return OfficeComponentType.WORD;
                    case ADXOfficeHostApp.ohaExcel:
                        return OfficeComponentType.EXCEL;
                    case ADXOfficeHostApp.ohaPowerPoint:
                        return OfficeComponentType.POWERPOINT;
                    default:
                        return OfficeComponentType.UNKNOWN;
                }
            }
        }

        public object Translations { get; private set; }

        private void InitializeUI()
        {
            try
            {
                radDesktopAlert1.Popup.ElementTree.EnableApplicationThemeName = false;
                radDesktopAlert1.ThemeName = "VisualStudio2012Light";
                radDesktopAlert1.FixedSize = System.Drawing.Size.Empty;
                radDesktopAlert1.AutoClose = true;
                radDesktopAlert1.AutoCloseDelay = 10;
                radDesktopAlert1.AutoSize = true;
                radDesktopAlert1.CanMove = false;

                Microsoft.Win32.SystemEvents.PowerModeChanged += new Microsoft.Win32.PowerModeChangedEventHandler(OnPowerModeChanged);

                Microsoft.Win32.SystemEvents.SessionEnding += new Microsoft.Win32.SessionEndingEventHandler(OnSessionEnding);
                
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.DEFAULT, ex.ToString());
            }
        }

        #region System Events In AddIn Module

        private void OnSessionEnding(object sender, Microsoft.Win32.SessionEndingEventArgs e)
        {
            try
            {
                ZENLANIX.Common.Schema.ClientApplicationType currentType = Library.Helper.GetCurrentClientApplicationType();
                switch (currentType)
                {
                    case ZENLANIX.Common.Schema.ClientApplicationType.Sync:
                        ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_UNLOCK,
                                                            string.Format("Addin shutdown started from Sync for path {0} => {1}",
                                                                            Library.FileHandler.Instance.getLocalFilePath(),
                                                                            Library.FileHandler.Instance.GetRemotePath()));
                        TaskPaneShutDown();
                        AddinController.Instance.SetAddinProperties();
                        AddinController.Instance.ReleaseLockSettings();
                        ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_UNLOCK,
                                                            string.Format("Addin shutdown complete from Sync for path {0} => {1}",
                                                                            Library.FileHandler.Instance.getLocalFilePath(),
                                                                            Library.FileHandler.Instance.GetRemotePath()));
                        break;
                    case ZENLANIX.Common.Schema.ClientApplicationType.Drive:
                        ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_UNLOCK_DRIVE,
                                                            string.Format("Addin shutdown started from Drive for path {0} => {1}",
                                                                            Library.FileHandler.Instance.getLocalFilePath(),
                                                                            Library.FileHandler.Instance.GetRemotePath()));
                        TaskPaneShutDown();
                        AddinController.Instance.SetAddinProperties();
                        AddinController.Instance.ReleaseLockSettings();
                        ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_UNLOCK_DRIVE,
                                                            string.Format("Addin shutdown compelete from Drive for path {0} => {1}",
                                                                            Library.FileHandler.Instance.getLocalFilePath(),
                                                                            Library.FileHandler.Instance.GetRemotePath()));
                        break;
                }
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.DEFAULT, ex.ToString());
            } 
        }

        private void OnPowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            switch (e.Mode)
            {
                case Microsoft.Win32.PowerModes.Resume:
                    Activate();
                    break;
                case Microsoft.Win32.PowerModes.Suspend:
                    try
                    {
                        ZENLANIX.Common.Schema.ClientApplicationType currentType = Library.Helper.GetCurrentClientApplicationType();
                        switch (currentType)
                        {
                            case ZENLANIX.Common.Schema.ClientApplicationType.Sync:
                                ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_UNLOCK,
                                                                    string.Format("Addin shutdown started from Sync for path {0} => {1}",
                                                                                    Library.FileHandler.Instance.getLocalFilePath(),
                                                                                    Library.FileHandler.Instance.GetRemotePath()));
                                TaskPaneShutDown();
                                AddinController.Instance.SetAddinProperties();
                                AddinController.Instance.ReleaseLockSettings();
                                ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_UNLOCK,
                                                                    string.Format("Addin shutdown complete from Sync for path {0} => {1}",
                                                                                    Library.FileHandler.Instance.getLocalFilePath(),
                                                                                    Library.FileHandler.Instance.GetRemotePath()));
                                break;
                            case ZENLANIX.Common.Schema.ClientApplicationType.Drive:
                                ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_UNLOCK,
                                                                    string.Format("Addin shutdown started from Drive for path {0} => {1}",
                                                                                    Library.FileHandler.Instance.getLocalFilePath(),
                                                                                    Library.FileHandler.Instance.GetRemotePath()));
                                TaskPaneShutDown();
                                AddinController.Instance.SetAddinProperties();
                                AddinController.Instance.ReleaseLockSettings();
                                ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_UNLOCK_DRIVE,
                                                                    string.Format("Addin shutdown compelete from Drive for path {0} => {1}",
                                                                                    Library.FileHandler.Instance.getLocalFilePath(),
                                                                                    Library.FileHandler.Instance.GetRemotePath()));
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.DEFAULT, ex.ToString());
                    }
                    break;
            }
        }

        #endregion

        public void SendDesktopAlert(string message, string caption)
        {
            try
            {
                if (!AddinController.Instance.Setting.RmcSetting.RmcClientNotificationsDisabled)
                {
                    radDesktopAlert1.CaptionText = caption;
                    radDesktopAlert1.ContentText = message;
                    radDesktopAlert1.Show();
                }
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.DEFAULT, ex.ToString());
            }
        }

        private System.Windows.Forms.Form GetActiveForm()
        {
            try
            {
                System.Windows.Forms.Form activeForm = System.Windows.Forms.Form.ActiveForm;
                if (activeForm != null) return activeForm;

                System.Windows.Forms.FormCollection fc = System.Windows.Forms.Application.OpenForms;
                for (int i = 0; i < fc.Count && (activeForm == null); ++i)
                {
                    System.Windows.Forms.Form f = fc[i];
                    if (f.IsMdiContainer)
                    {
                        if (f.ActiveMdiChild != null) return f.ActiveMdiChild;
                        if (f.ActiveControl.AccessibilityObject.Name == "Account Settings") return (System.Windows.Forms.Form)f.ActiveControl;
                    }
                }
                if (fc.Count == 1)
                    return fc[0];
                return null;
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.DEFAULT, ex.ToString());
                return null;
            }
        }

        private bool IsFormOpen(System.Windows.Forms.Form formToOpen)
        {
            try
            {
                if (formToOpen == null) return false;
                bool isOpen = false;
                System.Windows.Forms.FormCollection fc = System.Windows.Forms.Application.OpenForms;
                for (int i = 0; i < fc.Count; i++)
                {
                    System.Windows.Forms.Form f = fc[i];
                    if (formToOpen.Name == f.Name)
                    {
                        isOpen = true;
                        break;
                    }
                }
                return isOpen;
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.DEFAULT, ex.ToString());
                return false;
            }
        }

        private void AddinModule_OnSendMessage(object sender, ADXSendMessageEventArgs e)
        {
            try
            {
                switch (ComponentType)
                {
                    case OfficeComponentType.EXCEL:
                        if (ExcelTaskPane != null)
                            ExcelTaskPane.ProcessMessage(e.Message);
                        break;
                    case OfficeComponentType.WORD:
                        if (WordTaskPane != null)
                            WordTaskPane.ProcessMessage(e.Message);
                        break;
                    case OfficeComponentType.POWERPOINT:
                        if (PowerPointTaskPane != null)
                            PowerPointTaskPane.ProcessMessage(e.Message);
                        break;
                }
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.DEFAULT, ex.ToString());
            }
        }

        #region Local Functions

        private string CurrentLocalPath 
        { 
            get { return m_currentLocalPath; } 
            set { m_currentLocalPath = value; }
        }

        /// <summary>
        ///     Called when documents, workbooks or presentations window/slideshow window is activated
        /// </summary>
        private void Activate()
        {
           try
            {
                ZENLANIX.Common.Schema.ClientApplicationType currentType = Library.Helper.GetCurrentClientApplicationType();
                if (currentType == ZENLANIX.Common.Schema.ClientApplicationType.Drive || currentType == ZENLANIX.Common.Schema.ClientApplicationType.Sync)
                {
                    AddinController.Instance.SetAddinProperties();
                    if (AddinController.Instance.Setting.RmcSetting.RmcClientDisableOfficeAddin == false)
                    {
                        switch (currentType)
                        {
                            case ZENLANIX.Common.Schema.ClientApplicationType.Sync:
                                AddinController.Instance.LoginAndInitialize();
                                ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_LOCK,
                                                                    string.Format("Addin activated from Sync for path {0} => {1}",
                                                                                    Library.FileHandler.Instance.getLocalFilePath(),
                                                                                    Library.FileHandler.Instance.GetRemotePath()));
                                break;
                            case ZENLANIX.Common.Schema.ClientApplicationType.Drive:
                                AddinController.Instance.LoginAndInitialize();
                                ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_LOCK_DRIVE,
                                                                    string.Format("Addin activated from Drive for path {0} => {1}",
                                                                                    Library.FileHandler.Instance.getLocalFilePath(),
                                                                                    Library.FileHandler.Instance.GetRemotePath()));
                                break;
                        }

                        m_currentLocalPath = Library.FileHandler.Instance.getLocalFilePath();
                    }
                    else
                    {
                        string device = currentType == ZENLANIX.Common.Schema.ClientApplicationType.Sync ? "Sync" : "Drive";
                        ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_ADDIN_NOT_ACTIVATED, string.Format("Add in not activated. Office addin Disabled in {0} app.", device));
                        HideAddin();
                    }
                }
                else
                {
                    string localPath = Library.FileHandler.Instance.getLocalFilePath();
                    ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_ADDIN_NOT_ACTIVATED, string.Format("Add in not activated. File not in sync or drive path {0}", localPath));
                    HideAddin();
                }
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.DEFAULT, ex.ToString());
            }
        }

        private void HideAddin()
        {
            try
            {
                switch (ComponentType)
                {
                    case OfficeComponentType.EXCEL:
                        if (ExcelTaskPane != null)
                            ExcelTaskPane.HideTalteRexPane();
                        break;
                    case OfficeComponentType.WORD:
                        if (WordTaskPane != null)
                            WordTaskPane.HideTalteRexPane();
                        break;
                    case OfficeComponentType.POWERPOINT:
                        if (PowerPointTaskPane != null)
                            PowerPointTaskPane.HideTalteRexPane();
                        break;
                }
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.DEFAULT, ex.ToString());
            }
        }

        private void ShutDown()
        {
            try
            {
                ZENLANIX.Common.Schema.ClientApplicationType currentType = Library.Helper.GetCurrentClientApplicationType();
                switch (currentType)
                {
                    case ZENLANIX.Common.Schema.ClientApplicationType.Sync:
                        ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_UNLOCK,
                                                            string.Format("Addin shutdown started from Sync for path {0} => {1}",
                                                                            Library.FileHandler.Instance.getLocalFilePath(),
                                                                            Library.FileHandler.Instance.GetRemotePath()));
                        TaskPaneShutDown();
                        AddinController.Instance.SetAddinProperties();
                        AddinController.Instance.ShutDown();
                        ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_UNLOCK,
                                                            string.Format("Addin shutdown complete from Sync for path {0} => {1}",
                                                                            Library.FileHandler.Instance.getLocalFilePath(),
                                                                            Library.FileHandler.Instance.GetRemotePath()));
                        break;
                    case ZENLANIX.Common.Schema.ClientApplicationType.Drive:
                        ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_UNLOCK,
                                                            string.Format("Addin shutdown started from Drive for path {0} => {1}",
                                                                            Library.FileHandler.Instance.getLocalFilePath(),
                                                                            Library.FileHandler.Instance.GetRemotePath()));
                        TaskPaneShutDown();
                        AddinController.Instance.SetAddinProperties();
                        AddinController.Instance.ShutDown();
                        ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_UNLOCK_DRIVE,
                                                            string.Format("Addin shutdown compelete from Drive for path {0} => {1}",
                                                                            Library.FileHandler.Instance.getLocalFilePath(),
                                                                            Library.FileHandler.Instance.GetRemotePath()));
                        break;
                }
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.DEFAULT, ex.ToString());
            } 
        }

        private void TaskPaneShutDown()
        {
            try
            {
                switch (ComponentType)
                {
                    case OfficeComponentType.EXCEL:
                        if (ExcelTaskPane != null)
                            ExcelTaskPane.ShutDown();
                        break;
                    case OfficeComponentType.WORD:
                        if (WordTaskPane != null)
                            WordTaskPane.ShutDown();
                        break;
                    case OfficeComponentType.POWERPOINT:
                        if (PowerPointTaskPane != null)
                            PowerPointTaskPane.ShutDown();
                        break;
                }
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.DEFAULT, ex.ToString());
            }
        }


        #endregion

        #region Events in module

        #region Events From Word Application

        private void adxWordAppEvents1_DocumentChange(object sender, object hostObj)
        {
            ZENLANIX.Common.Business.Logger.LogDebug("EVENT : Word Document Activate Event (Opened Document)");
            Activate();
        }

        #endregion

        #region Events From Excel Application

        private void adxExcelAppEvents1_WorkbookActivate(object sender, object hostObj)
        {
            ZENLANIX.Common.Business.Logger.LogDebug("EVENT : Excel Activate Event");
            Activate();
        }


        #endregion

        #region Events From Powerpoint Application

        private void adxPowerPointAppEvents1_WindowActivate(object sender, object hostObj, object window)
        {
            ZENLANIX.Common.Business.Logger.LogDebug("EVENT : PowerPoint Activate Event");
            Activate();
        }

        #endregion

        #region Events From Word Applicationa

        private void adxWordAppEvents1_DocumentBeforeClose(object sender, ADXHostBeforeActionEventArgs e)
        {
            ZENLANIX.Common.Business.Logger.LogDebug("EVENT : Word Document On Close Event");
            Microsoft.Office.Interop.Word.Document doc = e.HostObject as Microsoft.Office.Interop.Word.Document;
            doc.Activate();
            Library.FileHandler.Instance.SetLocalFilePath(doc.FullName);
            ShutDown();
        }

        #endregion

        #region Events From Excel Application

        private void adxExcelAppEvents1_WorkbookBeforeClose(object sender, ADXHostBeforeActionEventArgs e)
        {
            ZENLANIX.Common.Business.Logger.LogDebug("EVENT : Excel On Close Event");
            Microsoft.Office.Interop.Excel.Workbook doc = e.HostObject as Microsoft.Office.Interop.Excel.Workbook;
            doc.Activate();
            Library.FileHandler.Instance.SetLocalFilePath(doc.FullName);
            ShutDown();
        }

        #endregion

        #region Events From Powerpoint Application

        private void adxPowerPointAppEvents1_PresentationBeforeClose(object sender, ADXPowerPointPresentationBeforeCloseEventArgs e)
        {
            ZENLANIX.Common.Business.Logger.LogDebug("EVENT : PowerPoint On Close Event");
            Microsoft.Office.Interop.PowerPoint.Presentation doc = e.Presentation as Microsoft.Office.Interop.PowerPoint.Presentation;
            var windows = doc.Windows.Cast<Microsoft.Office.Interop.PowerPoint.DocumentWindow>();
            try
            {
                windows.First().Activate();
            }
            catch
            {
                ZENLANIX.Common.Business.Logger.LogDebug("Failed to faind main window. Attempting to find slideshow window");
                doc.SlideShowWindow.Activate();
            }
            Library.FileHandler.Instance.SetLocalFilePath(doc.FullName);
            ShutDown();
        }

        #endregion

        #region Events From Word Application

        private void adxWordAppEvents1_DocumentBeforeSave(object sender, ADXHostBeforeSaveEventArgs e)
        {
            ZENLANIX.Common.Business.Logger.LogDebug("EVENT : Word Document Save Event");
            if (e.SaveAsUI)
            {
                string remotePath = Library.FileHandler.Instance.GetRemotePath();
                ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_SAVE,
                                                    string.Format("Save As triggered from UI for {0} Attempting unlock", remotePath));
                HideAddin();
                ShutDown();
            }
            else
            {
                try
                {
                    ZENLANIX.Common.Schema.ClientApplicationType currentType = Library.Helper.GetCurrentClientApplicationType();
                    if (currentType == ZENLANIX.Common.Schema.ClientApplicationType.Drive || currentType == ZENLANIX.Common.Schema.ClientApplicationType.Sync)
                    {
                        string remotePath = Library.FileHandler.Instance.GetRemotePath();
                        Library.LockItem item = Library.LockQueue.Instance.Get(remotePath);
                        if (item != null && item.CanWrite == false)
                        {
                            e.Cancel = true;
                            Telerik.WinControls.RadMessageBox.Show(string.Format(ZENLANIX.Common.Translator.Translate.GetString("filelockedcannotsave"), item.LockedBy),
                                                                    ZENLANIX.Common.Translator.Translate.GetString("fcalerttitle"),
                                                                    System.Windows.Forms.MessageBoxButtons.OK,
                                                                    Telerik.WinControls.RadMessageIcon.Exclamation);
                        }
                        else
                        {
                            ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_SAVE,
                                                                string.Format("On Event DocumentBeforeSave {0}", CurrentLocalPath));
                        }
                    }
                }
                catch (Exception ex)
                {
                    ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.DEFAULT, ex.ToString());
                }
            }
        }

        #endregion

        #region Events From Excel Application

        private void adxExcelAppEvents1_WorkbookBeforeSave(object sender, ADXHostBeforeSaveEventArgs e)
        {
            ZENLANIX.Common.Business.Logger.LogDebug("EVENT : Excel Save Event");
            if (e.SaveAsUI)
            {
                string remotePath = Library.FileHandler.Instance.GetRemotePath();
                ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_SAVE,
                                                    string.Format("Save As triggered from UI for {0} Attempting unlock", remotePath));
                HideAddin();
                ShutDown();
            }
            else
            {
                try
                {
                    ZENLANIX.Common.Schema.ClientApplicationType currentType = Library.Helper.GetCurrentClientApplicationType();
                    if (currentType == ZENLANIX.Common.Schema.ClientApplicationType.Drive || currentType == ZENLANIX.Common.Schema.ClientApplicationType.Sync)
                    {
                        string remotePath = Library.FileHandler.Instance.GetRemotePath();
                        Library.LockItem item = Library.LockQueue.Instance.Get(remotePath);
                        if (item != null && item.CanWrite == false)
                        {
                            e.Cancel = true;
                            Telerik.WinControls.RadMessageBox.Show(string.Format(ZENLANIX.Common.Translator.Translate.GetString("filelockedcannotsave"), item.LockedBy),
                                                                    ZENLANIX.Common.Translator.Translate.GetString("fcalerttitle"),
                                                                    System.Windows.Forms.MessageBoxButtons.OK,
                                                                    Telerik.WinControls.RadMessageIcon.Exclamation);
                        }
                        else
                        {
                            ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_SAVE,
                                                                string.Format("On Event DocumentBeforeSave {0}", CurrentLocalPath));
                        }
                    }
                }
                catch (Exception ex)
                {
                    ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.DEFAULT, ex.ToString());
                }
            }
        }

        #endregion

        #region Events From Powerpoint Application

        private void adxPowerPointAppEvents1_PresentationBeforeSave(object sender, ADXHostBeforeActionEventArgs e)
        {
            try
            {
                ZENLANIX.Common.Business.Logger.LogDebug("EVENT : PowerPoint Before Save Event");
                ZENLANIX.Common.Schema.ClientApplicationType currentType = Library.Helper.GetCurrentClientApplicationType();
                if (currentType == ZENLANIX.Common.Schema.ClientApplicationType.Drive || currentType == ZENLANIX.Common.Schema.ClientApplicationType.Sync)
                {
                    string remotePath = Library.FileHandler.Instance.GetRemotePath();
                    Library.LockItem item = Library.LockQueue.Instance.Get(remotePath);
                    if (item != null && item.CanWrite == false)
                    {
                        e.Cancel = true;
                        Telerik.WinControls.RadMessageBox.Show(string.Format(ZENLANIX.Common.Translator.Translate.GetString("filelockedcannotsave"), item.LockedBy),
                                                                ZENLANIX.Common.Translator.Translate.GetString("fcalerttitle"),
                                                                System.Windows.Forms.MessageBoxButtons.OK,
                                                                Telerik.WinControls.RadMessageIcon.Exclamation);
                    }
                    else
                    {
                        ZENLANIX.Common.Business.Logger.LogDebug(ZENLANIX.Common.Business.LogCode.OFFICE_SAVE,
                                                            string.Format("On Event DocumentBeforeSave {0}", CurrentLocalPath));
                    }
                }
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.DEFAULT, ex.ToString());
            }
        }

        private void adxPowerPointAppEvents1_PresentationSave(object sender, object hostObj)
        {
            try
            {
                ZENLANIX.Common.Business.Logger.LogDebug("EVENT : PowerPoint Save Event");
                if (hostObj != null && ((Microsoft.Office.Interop.PowerPoint.Presentation)hostObj).FullName.Equals(CurrentLocalPath) == false)
                {
                    //SaveAs triggered
                    HideAddin();
                    if (Library.Helper.IfFileInsideAppFolder(CurrentLocalPath))
                    {
                        SendDesktopAlert(ZENLANIX.Common.Translator.Translate.GetString("fileinfofailed"), ZENLANIX.Common.Translator.Translate.GetString("fcalerttitle"));
                    }
                }
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.DEFAULT, ex.ToString());
            }
        }


        #endregion

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.adxWordTaskPanesManager1 = new AddinExpress.WD.ADXWordTaskPanesManager(this.components);
            this.adxWordTaskPanesCollectionItem1 = new AddinExpress.WD.ADXWordTaskPanesCollectionItem(this.components);
            this.adxWordAppEvents1 = new AddinExpress.MSO.ADXWordAppEvents(this.components);
            this.radDesktopAlert1 = new Telerik.WinControls.UI.RadDesktopAlert(this.components);
            this.adxExcelAppEvents1 = new AddinExpress.MSO.ADXExcelAppEvents(this.components);
            this.adxExcelTaskPanesManager1 = new AddinExpress.XL.ADXExcelTaskPanesManager(this.components);
            this.adxExcelTaskPanesCollectionItem1 = new AddinExpress.XL.ADXExcelTaskPanesCollectionItem(this.components);
            this.fluentTheme1 = new Telerik.WinControls.Themes.FluentTheme();
            this.adxPowerPointTaskPanesManager1 = new AddinExpress.PP.ADXPowerPointTaskPanesManager(this.components);
            this.adxPowerPointTaskPanesCollectionItem1 = new AddinExpress.PP.ADXPowerPointTaskPanesCollectionItem(this.components);
            this.adxPowerPointAppEvents1 = new AddinExpress.MSO.ADXPowerPointAppEvents(this.components);
            this.office2010SilverTheme1 = new Telerik.WinControls.Themes.Office2010SilverTheme();
            this.visualStudio2012LightTheme1 = new Telerik.WinControls.Themes.VisualStudio2012LightTheme();
            // 
            // adxWordTaskPanesManager1
            // 
            this.adxWordTaskPanesManager1.Items.Add(this.adxWordTaskPanesCollectionItem1);
            this.adxWordTaskPanesManager1.SetOwner(this);
            // 
            // adxWordTaskPanesCollectionItem1
            // 
            this.adxWordTaskPanesCollectionItem1.AllowedDropPositions = AddinExpress.WD.ADXWordAllowedDropPositions.All;
            this.adxWordTaskPanesCollectionItem1.AlwaysShowHeader = true;
            this.adxWordTaskPanesCollectionItem1.CloseButton = true;
            this.adxWordTaskPanesCollectionItem1.Position = AddinExpress.WD.ADXWordTaskPanePosition.msoCTPDockPositionBottom;
            this.adxWordTaskPanesCollectionItem1.TaskPaneClassName = "FC_OfficeHelper_AddIn.TaskPanes.ADXWordTaskPane1";
            // 
            // adxWordAppEvents1
            // 
            this.adxWordAppEvents1.DocumentBeforeClose += new AddinExpress.MSO.ADXHostBeforeAction_EventHandler(this.adxWordAppEvents1_DocumentBeforeClose);
            this.adxWordAppEvents1.DocumentBeforeSave += new AddinExpress.MSO.ADXHostBeforeSave_EventHandler(this.adxWordAppEvents1_DocumentBeforeSave);
            this.adxWordAppEvents1.DocumentChange += new System.EventHandler(this.adxWordAppEvents1_DocumentChange);
            // 
            // adxExcelAppEvents1
            // 
            this.adxExcelAppEvents1.WorkbookActivate += new AddinExpress.MSO.ADXHostActiveObject_EventHandler(this.adxExcelAppEvents1_WorkbookActivate);
            this.adxExcelAppEvents1.WorkbookBeforeClose += new AddinExpress.MSO.ADXHostBeforeAction_EventHandler(this.adxExcelAppEvents1_WorkbookBeforeClose);
            this.adxExcelAppEvents1.WorkbookBeforeSave += new AddinExpress.MSO.ADXHostBeforeSave_EventHandler(this.adxExcelAppEvents1_WorkbookBeforeSave);
            // 
            // adxExcelTaskPanesManager1
            // 
            this.adxExcelTaskPanesManager1.Items.Add(this.adxExcelTaskPanesCollectionItem1);
            this.adxExcelTaskPanesManager1.SetOwner(this);
            // 
            // adxExcelTaskPanesCollectionItem1
            // 
            this.adxExcelTaskPanesCollectionItem1.AllowedDropPositions = AddinExpress.XL.ADXExcelAllowedDropPositions.All;
            this.adxExcelTaskPanesCollectionItem1.AlwaysShowHeader = true;
            this.adxExcelTaskPanesCollectionItem1.CloseButton = true;
            this.adxExcelTaskPanesCollectionItem1.Position = AddinExpress.XL.ADXExcelTaskPanePosition.msoCTPDockPositionBottom;
            this.adxExcelTaskPanesCollectionItem1.TaskPaneClassName = "FC_OfficeHelper_AddIn.TaskPanes.ADXExcelTaskPane1";
            // 
            // adxPowerPointTaskPanesManager1
            // 
            this.adxPowerPointTaskPanesManager1.Items.Add(this.adxPowerPointTaskPanesCollectionItem1);
            this.adxPowerPointTaskPanesManager1.SetOwner(this);
            // 
            // adxPowerPointTaskPanesCollectionItem1
            // 
            this.adxPowerPointTaskPanesCollectionItem1.AllowedDropPositions = AddinExpress.PP.ADXPowerPointAllowedDropPositions.All;
            this.adxPowerPointTaskPanesCollectionItem1.AlwaysShowHeader = true;
            this.adxPowerPointTaskPanesCollectionItem1.CloseButton = true;
            this.adxPowerPointTaskPanesCollectionItem1.Position = AddinExpress.PP.ADXPowerPointTaskPanePosition.msoCTPDockPositionBottom;
            this.adxPowerPointTaskPanesCollectionItem1.TaskPaneClassName = "FC_OfficeHelper_AddIn.TaskPanes.ADXPowerPointTaskPane1";
            // 
            // adxPowerPointAppEvents1
            // 
            this.adxPowerPointAppEvents1.PresentationSave += new AddinExpress.MSO.ADXHostActiveObject_EventHandler(this.adxPowerPointAppEvents1_PresentationSave);
            this.adxPowerPointAppEvents1.WindowActivate += new AddinExpress.MSO.ADXHostWindow_EventHandler(this.adxPowerPointAppEvents1_WindowActivate);
            this.adxPowerPointAppEvents1.PresentationBeforeSave += new AddinExpress.MSO.ADXHostBeforeAction_EventHandler(this.adxPowerPointAppEvents1_PresentationBeforeSave);
            this.adxPowerPointAppEvents1.PresentationBeforeClose += new AddinExpress.MSO.ADXPowerPointPresentationBeforeClose_EventHandler(this.adxPowerPointAppEvents1_PresentationBeforeClose);
            // 
            // AddinName
            // 
            this.AddinName = "TalteRex DocIQ";
            // 
            // RegisterForAllUsers
            // 
            this.RegisterForAllUsers = true;
            // 
            // SupportedApps
            // 
            this.SupportedApps = ((AddinExpress.MSO.ADXOfficeHostApp)(((AddinExpress.MSO.ADXOfficeHostApp.ohaExcel | AddinExpress.MSO.ADXOfficeHostApp.ohaWord) 
            | AddinExpress.MSO.ADXOfficeHostApp.ohaPowerPoint)));
            this.OnSendMessage += new AddinExpress.MSO.ADXSendMessage_EventHandler(this.AddinModule_OnSendMessage);
        }

        #endregion


        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                Microsoft.Win32.SystemEvents.PowerModeChanged -= new Microsoft.Win32.PowerModeChangedEventHandler(OnPowerModeChanged);
                Microsoft.Win32.SystemEvents.SessionEnding -= new Microsoft.Win32.SessionEndingEventHandler(OnSessionEnding);
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
    }
}
