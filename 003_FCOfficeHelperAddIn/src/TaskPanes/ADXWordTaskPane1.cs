/*
 * Word task pane that wraps one FileTaskPane and steps the start-up chain. Login success starts
 * file info, file info success starts lock settings, and lock completion loads the remote path,
 * starts the pane's timer and shows the pane. Login and file-info failures raise a desktop alert
 * and hide the pane. Codes this pane does not handle go to FileTaskPane. Before each show the pane
 * hides itself and comes back only when the client type and settings allow.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using AddinExpress.WD;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Schema;
using static ZENLANIX.Common.Translator;
using FC_OfficeHelper_AddIn.Library;
using FC_OfficeHelper_AddIn.Properties;
using AddinExpress.Extensions;
using FC_OfficeHelper_AddIn.Controls;
using System.Drawing;

#endregion

namespace FC_OfficeHelper_AddIn.TaskPanes
{
    /// <summary>
    /// Word task pane that hosts a FileTaskPane. It is shown only when the document comes from the
    /// drive client or File Explorer and the add-in is not disabled in settings. It also drives the
    /// login and settings message sequence.
    /// </summary>
    public class ADXWordTaskPane1 : ADXWordTaskPane, IMessageHandler
    {
        FileTaskPane pane;
        private System.ComponentModel.IContainer components;
        public ADXWordTaskPane1()
        {
            InitializeComponent();
            InitializeUI();

        }
        public FileTaskPane FileTaskPane
        {
            get { return pane; }
        }
        /// <summary>
        /// Calls SetAddinProperties first so Setting is filled. An empty custom name gives "DocIQ"
        /// and a name X gives "X DocIQ"; any exception is logged and falls back to "DocIQ".
        /// </summary>
        private string GetCustomName()
        {
            try
            {
                AddinController.Instance.SetAddinProperties();
                string rmcClientCustomName = AddinController.Instance.Setting.RmcSetting.RmcClientCustomName;
                if (Utility.IsEmpty(rmcClientCustomName))
                    return "DocIQ";
                else
                    return rmcClientCustomName + " DocIQ";
            }
            catch (Exception)
            {
                Logger.LogError(LogCode.OFICEHELPERERROR, "Cannot get custom talterex name");
                return "DocIQ";
            }
        }
        private void InitializeUI()
        {
            this.pane = new FileTaskPane();
            this.pane.Dock = DockStyle.Fill;
            // Set here for the first display and again on every ShowTalteRexPane, so a changed
            // custom name shows up.
            this.Text = GetCustomName();
            this.Icon = Resource1.talterex;
            this.Controls.Add(this.pane);


        }

        private void ADXWordTaskPane1_ADXBeforeTaskPaneShow(object sender, ADXBeforeTaskPaneShowEventArgs e)
        {
            try
            {                
                // Hidden first, so a non-matching client type, a null Setting, a disabled add-in
                // or an exception all leave the pane hidden.
                HideTalteRexPane();
                ClientApplicationType type = Helper.GetCurrentClientApplicationType();
                if (type == ClientApplicationType.TalteRexDrive
                         || type == ClientApplicationType.FileExplorer)
                {
                    if (AddinController.Instance.Setting != null &&
                        !AddinController.Instance.Setting.RmcSetting.RmcClientDisableOfficeAddin)
                    {
                        ShowTalteRexPane();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCode.OFICEHELPERERROR, ex.ToString());
            }
        }
        public void ShowTalteRexPane()
        {
            try
            {
                this.Visible = true;
                this.Text = GetCustomName();
                this.Icon = Resource1.talterex;
                // An empty path keeps the built-in icon. Any other value is loaded as an icon
                // file, and an error there is logged by the catch below without reaching Show.
                if (AddinController.Instance.Setting.RmcSetting.RmcClientCustomLogoPath == string.Empty)
                {
                    this.Icon = Resource1.talterex;
                }
                else
                {

                    this.Icon = new Icon(AddinController.Instance.Setting.RmcSetting.RmcClientCustomLogoPath);
                }
                this.Show();
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCode.OFICEHELPERERROR, ex.ToString());
            }
        }
        public void HideTalteRexPane()
        {
            this.Visible = false;
            this.Hide();
        }
        public void ShutDown()
        {
            this.FileTaskPane.ShutDown();

        }
        public void ProcessMessage(int code)
        {
            CommonMessageCode cmc = (CommonMessageCode)code;
            // Read for every code, though only CLOSESETTINGS_COMPLETE uses the item here.
            MessageItem item = MessageQueue.Instance.Get(code);

            switch (cmc)
            {
                case CommonMessageCode.USERLOGIN_SUCCESS:
                    AddinController.Instance.InitializeFileInfoSettings();
                    break;
                case CommonMessageCode.INITFILEINFOSETTINGS_SUCCESS:
                    AddinController.Instance.InitializeLockSettings();
                    break;
                case CommonMessageCode.INITFILEINFOSETTINGS_FAILED:
                    // A file-info failure ends the chain here: no lock step is started and the
                    // pane is hidden.
                    AddinModule.CurrentInstance.SendDesktopAlert(Translate.GetString("fileinfofailed"), Translate.GetString("fcalerttitle"));
                    HideTalteRexPane();
                    break;
                // Both lock outcomes in MessageCode map to this code, so a failed lock still shows
                // the pane with the file details.
                case CommonMessageCode.INITLOCKSETTINGS_COMPLETE:
                    ShowFileDetails();
                    ShowTalteRexPane();

                    break;
                case CommonMessageCode.INITFILEINFOSETTINGS_NOINFO:
                    // No-info only raises an alert; it neither starts the lock step nor changes
                    // visibility.
                    AddinModule.CurrentInstance.SendDesktopAlert(Translate.GetString("fileinfonoinfo"), Translate.GetString("fcalerttitle"));
                    break;
                case CommonMessageCode.USERLOGIN_FAILED:
                    AddinModule.CurrentInstance.SendDesktopAlert(Translate.GetString("loginfailed"), Translate.GetString("fcalerttitle"));
                    HideTalteRexPane();
                    break;
                case CommonMessageCode.CLOSESETTINGS_COMPLETE:

                    // An empty message shows no alert; otherwise the item's title heads the alert.
                    DisplayCloseMessages(item);
                    break;
                default:
                    // The file, lock, share, version and comment ranges are handled by
                    // FileTaskPane.
                    this.FileTaskPane.ProcessMessage(code);
                    break;
            }



        }
        private void DisplayCloseMessages(MessageItem item)
        {
            if (!Utility.IsEmpty(item.Message))
                AddinModule.CurrentInstance.SendDesktopAlert(item.Message, item.Title);
        }

        private void ShowFileDetails()
        {
            // The path shown in the pane comes from FileHandler, not from the active document
            // object.
            string remotePath = FileHandler.Instance.GetRemotePath();
            // The pane gets the remote path before its timer starts, and both happen before
            // ShowTalteRexPane in the lock-complete case.
            FileTaskPane.LoadData(remotePath);
            FileTaskPane.InitializeTimer();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs before InitializeUI in the constructor, whose custom title replaces the placeholder
        /// Text set here. It also hooks the before-show handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ClientSize = new System.Drawing.Size(300, 300);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "ADXWordTaskPane1";
            this.Text = "ADXWordTaskPane1";
            this.ADXBeforeTaskPaneShow += new AddinExpress.WD.ADXBeforeTaskPaneShowEventHandler(this.ADXWordTaskPane1_ADXBeforeTaskPaneShow);
            this.ResumeLayout(false);
        }
    }
}
