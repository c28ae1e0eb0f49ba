using System;
using System.IO;
using FC_Outlook_AddIn.Forms;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Proxy;
using ZENLANIX.Common.Schema;
using static ZENLANIX.Common.Translator;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace FC_Outlook_AddIn.Library
{
    /// <summary>
    /// Follows the mail the user is writing (AddinModule connects it) and watches the files
    /// attached to it. With auto-upload on, a file larger than AutoUploadSize MB brings up the
    /// attachment warning: the user may upload it to the default upload folder (else the home
    /// folder) and get a share link in the mail instead, attach it anyway, or leave it out.
    /// DisableEvents is set while the add-in attaches files itself.
    /// </summary>
    public class OutlookItemEvents : AddinExpress.MSO.ADXOutlookItemEvents
    {
        public static bool DisableEvents = false;

        public OutlookItemEvents(AddinModule module) : base(module)
        {
        }

        public override void ProcessBeforeAttachmentAdd(object attachment, AddinExpress.MSO.ADXCancelEventArgs e)
        {
            Outlook.Attachment file = attachment as Outlook.Attachment;
            ZENLANIX.Common.Schema.Settings settings = new SettingsManager().GetSettings();
            if (DisableEvents || file == null || settings.UploadSetting.AutoUpload != "1"
                || file.Size <= settings.UploadSetting.AutoUploadSize * 1024 * 1024)
            {
                return;
            }
            using (AttachmentWarning warning = new AttachmentWarning(file.FileName, file.Size))
            {
                switch (warning.ShowDialog())
                {
                    case System.Windows.Forms.DialogResult.Yes:
                        e.Cancel = true;
                        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                        Directory.CreateDirectory(folder);
                        string localPath = Path.Combine(folder, file.FileName);
                        file.SaveAsFile(localPath);
                        UploadAndShare(Utility.IsEmpty(settings.UploadSetting.UploadPath) ? "/" + settings.Username : settings.UploadSetting.UploadPath, localPath);
                        break;
                    case System.Windows.Forms.DialogResult.No:
                        break;
                    default:
                        e.Cancel = true;
                        break;
                }
            }
        }

        private async void UploadAndShare(string remotePath, string localPath)
        {
            string name = Utility.Normalize(Path.GetFileName(localPath));
            CallbackWithMessage upload = await UploadProxy.UploadFileAsync(remotePath, localPath);
            ShareDetail share = new ShareDetail();
            string message = upload.Message;
            if (!upload.Success || !new ShareProxy().quickShare(remotePath + "/" + name, ref share, ref message))
            {
                AddinModule.CurrentInstance.SendDesktopAlert(Translate.GetString("uploadfailed") + " " + message, Translate.GetString("fcalerttitle"));
                return;
            }
            EmailManager.AppendTextToEmail(Helper.FormatShareLink(name, share.ShareURL, share.SharePassword));
            AddinModule.CurrentInstance.SendDesktopAlert(String.Format(Translate.GetString("sharelinkmessage"), name), Translate.GetString("fcalerttitle"));
        }
    }
}
