/*
 * Hosts a FileTaskPane inside a PowerPoint task pane and runs the same show, hide and message
 * logic as the Excel task pane. Each time the host is about to show the pane, it is hidden and
 * shown again only for the TalteRexDrive or FileExplorer client types, and only when settings
 * exist and do not disable the add-in. ProcessMessage chains login, file-info settings and lock
 * settings, then loads file details and shows the pane. It raises alerts and hides the pane on
 * failures and forwards all other codes to the hosted FileTaskPane.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Forms;
using AddinExpress.PP;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Schema;
using static ZENLANIX.Common.Translator;
using FC_OfficeHelper_AddIn.Library;
using FC_OfficeHelper_AddIn.Properties;
using AddinExpress.Extensions;
using System.Drawing;
using FC_OfficeHelper_AddIn.Controls;

#endregion

namespace FC_OfficeHelper_AddIn.TaskPanes
{
    public class ADXPowerPointTaskPane1 : ADXPowerPointTaskPane
    {
        /// <summary>
        /// The hosted control fills the task pane. It is exposed through the FileTaskPane property
        /// and receives load, timer, message and shutdown calls.
        /// </summary>
        FileTaskPane pane;
        private System.ComponentModel.IContainer components;

        public ADXPowerPointTaskPane1()
        {
            InitializeComponent();
            InitializeUI();
        }
        public FileTaskPane FileTaskPane
        {
            get { return pane; }
        }
        /// <summary>
        /// The add-in properties are refreshed before the custom name is read. A name "X" yields "X
        /// DocIQ", and an empty name or any exception yields plain "DocIQ", with the exception
        /// logged.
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
            this.Text = GetCustomName();
            this.Icon = Resource1.talterex;
            this.Controls.Add(this.pane);


        }
        /// <summary>
        /// The built-in icon is applied first and then overwritten by the custom logo file unless
        /// the path equals string.Empty. A failure while loading that file is logged and skips
        /// Show, even though Visible is already true.
        /// </summary>
        public void ShowTalteRexPane()
        {
            try
            {
                this.Visible = true;
                this.Text = GetCustomName();
                this.Icon = Resource1.talterex;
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
            // Shutdown is passed straight to the hosted pane.
            this.FileTaskPane.ShutDown();

        }
        public void ProcessMessage(int code)
        {
            CommonMessageCode cmc = (CommonMessageCode)code;
            // The queued item is read for every code but used only when close settings complete.
            // Each success code starts the next initialization step, and the pane is shown only
            // once lock settings complete.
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
                    AddinModule.CurrentInstance.SendDesktopAlert(Translate.GetString("fileinfofailed"), Translate.GetString("fcalerttitle"));
                    HideTalteRexPane();
                    break;
                case CommonMessageCode.INITFILEINFOSETTINGS_NOINFO:
                    AddinModule.CurrentInstance.SendDesktopAlert(Translate.GetString("fileinfonoinfo"), Translate.GetString("fcalerttitle"));
                    break;
                case CommonMessageCode.INITLOCKSETTINGS_COMPLETE:
                    // The remote file's details are loaded before the pane becomes visible.
                    ShowFileDetails();
                    ShowTalteRexPane();
                   
                    break;
                case CommonMessageCode.USERLOGIN_FAILED:
                    AddinModule.CurrentInstance.SendDesktopAlert(Translate.GetString("loginfailed"), Translate.GetString("fcalerttitle"));
                    HideTalteRexPane();
                    break;
                case CommonMessageCode.CLOSESETTINGS_COMPLETE:

                    DisplayCloseMessages(item);
                    break;
                default:
                    // Codes handled nowhere above are forwarded to the hosted FileTaskPane.
                    this.FileTaskPane.ProcessMessage(code);
                    break;
            }
        }
        private void DisplayCloseMessages(MessageItem item)
        {
            // An empty queued message produces no alert. Otherwise the item's own title is used.
            if (!Utility.IsEmpty(item.Message))
                AddinModule.CurrentInstance.SendDesktopAlert(item.Message, item.Title);
        }
        private void ShowFileDetails()
        {
            // Data for the current file's remote path is loaded first, and only then is the pane's
            // timer started.
            string remotePath = FileHandler.Instance.GetRemotePath();
            FileTaskPane.LoadData(remotePath);
            FileTaskPane.InitializeTimer();
        }
        private void ADXPowerPointTaskPane1_ADXBeforeTaskPaneShow(object sender, ADXBeforeTaskPaneShowEventArgs e)
        {
            try
            {

                // Hiding first means the pane stays hidden unless the client type and settings
                // checks below all pass. Exceptions are logged without rethrowing.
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

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(300, 300);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "ADXPowerPointTaskPane1";
            this.Text = "ADXPowerPointTaskPane1";
            this.ADXBeforeTaskPaneShow += new AddinExpress.PP.ADXBeforeTaskPaneShowEventHandler(this.ADXPowerPointTaskPane1_ADXBeforeTaskPaneShow);
            this.ResumeLayout(false);
        }
    }
}
