/*
 * Shows a server file tree beside a file list. On confirm, it either creates a quick share and
 * writes its text into the mail being written, or downloads the file into a fresh temp folder and
 * attaches it. InMail decides which mail receives the text or attachment: the one in the open
 * inspector, or else the inline reply. Errors from the share and the download are reported as
 * desktop alerts, and the form stays open in those cases.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FC_Outlook_AddIn.Controls;
using FC_Outlook_AddIn.Library;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Proxy;
using ZENLANIX.Common.Schema;
using static ZENLANIX.Common.Translator;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace FC_Outlook_AddIn
{
    /// <summary>
    /// Picks a file or folder on the server and puts it into the mail being written, the one in
    /// the open inspector or else the reply inline in the explorer. By default it creates a share
    /// and inserts the share text (Helper.FormatShareLink, then the message note) at the
    /// insertion point; with the share method "attachment" it downloads the file and attaches it.
    /// </summary>
    public class ShareForm : Form
    {
        private readonly Navigator navigator = new Navigator();
        private readonly FileList fileList = new FileList();
        private readonly bool m_attach;

        public ShareForm()
        {
            // The share method is read once here, so changing it in the settings affects only
            // forms opened afterwards.
            m_attach = new SettingsManager().GetSettings().EmailSetting.ShareMethod == "attachment";
            Text = Translate.GetString("sendfileshareas");
            ClientSize = new Size(720, 440);
            StartPosition = FormStartPosition.CenterScreen;

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = Translate.GetString("cancel"), AutoSize = true };
            btnCancel.Click += (sender, e) => Close();
            Button btnShare = new Button { Text = Translate.GetString(m_attach ? "Add" : "addsharelinktoemail"), AutoSize = true };
            btnShare.Click += (sender, e) => ShareSelected();
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnShare);
            buttons.Controls.Add(new Label { Text = Translate.GetString("selectitemtoshare"), AutoSize = true, Padding = new Padding(0, 6, 20, 0) });
            Controls.Add(fileList.BesideTree(navigator));
            Controls.Add(buttons);
        }

        private void ShareSelected()
        {
            FileRecordSimple item = fileList.SelectedItem;
            // In attach mode a folder ("dir") is refused, because only files can be downloaded and
            // attached. In share mode a folder may be shared.
            if (item == null || (m_attach && item.getType() == "dir"))
            {
                MessageBox.Show(Translate.GetString(m_attach ? "nofileselected" : "selectitemtoshare"));
                return;
            }
            if (m_attach)
            {
                AttachFile(item);
                return;
            }
            ShareDetail share = new ShareDetail();
            string message = "";
            // On failure, message holds the server's reason, which is appended to the alert text.
            if (!new ShareProxy().quickShare(item.Path, ref share, ref message))
            {
                AddinModule.CurrentInstance.SendDesktopAlert(Translate.GetString("createsharefailed") + " " + message, Translate.GetString("fcalerttitle"));
                return;
            }
            // The message note comes after the link text and password.
            string text = Helper.FormatShareLink(item.Name, share.ShareURL, share.SharePassword)
                + new SettingsManager().GetSettings().EmailSetting.MessageNoteOnEmail;
            InMail(() => EmailManager.AppendTextToEmail(text), () => EmailManager.AppendTextToResponseItem(text));
            Close();
        }

        private void AttachFile(FileRecordSimple item)
        {
            // A new GUID-named folder lets the file keep its own name without clashing with
            // earlier downloads of the same name.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // GetFileName drops any directory parts, so "docs/a.pdf" is saved as a.pdf.
            string localPath = Path.Combine(folder, Path.GetFileName(item.Name));
            DownloadProxy download = new DownloadProxy();
            // The handler is attached before DownloadFile starts, so completion is not missed. The
            // form closes only after a successful download has been attached.
            download.DownloadComplete += (sender, e) =>
            {
                if (!e.Success)
                {
                    AddinModule.CurrentInstance.SendDesktopAlert(Translate.GetString("downloadfailed") + " " + e.Message, Translate.GetString("fcalerttitle"));
                    return;
                }
                InMail(() => EmailManager.AddAttachment(localPath), () => EmailManager.AddAttachmentToResponseItem(localPath));
                Close();
            };
            download.DownloadFile(item.Path, item.Name, localPath);
        }

        /// <summary>Runs toInspector when an inspector is open, else toInlineResponse.</summary>
        internal static void InMail(Action toInspector, Action toInlineResponse)
        {
            // ActiveInspector returns null when no compose or read window is open; that case
            // routes to the inline reply.
            Outlook.Inspector inspector = AddinModule.CurrentInstance.OutlookApp.ActiveInspector();
            try
            {
                if (inspector != null)
                {
                    // Only the inspector's presence matters here, so its COM reference is released
                    // at once. EmailManager gets its own reference.
                    Marshal.ReleaseComObject(inspector);
                    toInspector();
                }
                else
                {
                    toInlineResponse();
                }
            }
            catch (Exception e)
            {
                // An error inside either action is logged and not shown, and the caller still
                // closes the form.
                Logger.LogError(e.ToString());
            }
        }
    }
}
