using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using ZENLANIX.Office.Common;

namespace FC_Office_AddIn
{
    /// <summary>
    /// Uploads a document and shows the progress and the outcome. A successful upload is recorded
    /// as the document's remote path, so the next Save goes to the same place.
    /// </summary>
    public class FrmProgressUploadAndShare : System.Windows.Forms.Form
    {
        private ProgressBar progressBar1;
        private Label lblStatus;
        private Button btnClose;

        public FrmProgressUploadAndShare()
        {
            InitializeComponent();
            // The outcome is marshalled through BeginInvoke, which needs the handle even before
            // the form is shown.
            IntPtr handle = this.Handle;
        }

        /// <summary>
        /// The remote file localPath is uploaded to. remotePath is either that file itself (a
        /// downloaded document keeps its remote name) or the folder to upload into.
        /// </summary>
        public static string RemoteFile(string remotePath, string localPath)
        {
            string fileName = Path.GetFileName(localPath);
            string folder = remotePath.TrimEnd('/');
            if (folder.Substring(folder.LastIndexOf('/') + 1) == fileName)
                folder = folder.Substring(0, folder.LastIndexOf('/'));
            return folder + "/" + fileName;
        }

        /// <summary>
        /// Uploads to RemoteFile(remotePath, localPath). A document locked by another user is not
        /// uploaded.
        /// </summary>
        public void UploadAndShare(string remotePath, string localPath, bool locked)
        {
            string fileName = Path.GetFileName(localPath);
            string remoteFile = RemoteFile(remotePath, localPath);
            string folder = remoteFile.Substring(0, remoteFile.LastIndexOf('/'));
            if (locked)
            {
                ShowOutcome(false, "The file is locked by another user.");
                return;
            }

            lblStatus.Text = "Uploading " + fileName + " to " + folder;
            string url = HttpManager.STATICURL + "/upload?appname=explorer&path=" + Utility.Encode(folder) + "&filename=" + Utility.Encode(fileName);
            string appType = Constants.ApplicationType.ToString().ToLower();
            new Thread(() =>
            {
                string message = "";
                bool uploaded = HttpManager.HttpUpload(url, localPath, ref message);
                if (uploaded)
                    new FileData().upsertFile(new FileDetail(localPath, remoteFile, fileName, appType, DateTime.Now, false));
                this.BeginInvoke((MethodInvoker)delegate
                {
                    ShowOutcome(uploaded, uploaded ? "Uploaded to " + remoteFile : message);
                });
            }).Start();
        }

        private void ShowOutcome(bool uploaded, string message)
        {
            progressBar1.Style = ProgressBarStyle.Continuous;
            progressBar1.Value = uploaded ? 100 : 0;
            lblStatus.Text = uploaded ? message : "Upload Failed. " + message;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.progressBar1 = new ProgressBar();
            this.lblStatus = new Label();
            this.btnClose = new Button();
            this.SuspendLayout();
            this.progressBar1.Location = new System.Drawing.Point(12, 12);
            this.progressBar1.Size = new System.Drawing.Size(400, 20);
            this.progressBar1.Style = ProgressBarStyle.Marquee;
            this.lblStatus.Location = new System.Drawing.Point(12, 42);
            this.lblStatus.Size = new System.Drawing.Size(400, 40);
            this.btnClose.Location = new System.Drawing.Point(325, 88);
            this.btnClose.Size = new System.Drawing.Size(87, 25);
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnClose);
            this.ClientSize = new System.Drawing.Size(424, 125);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FrmProgressUploadAndShare";
            this.Text = "Upload";
            this.ResumeLayout(false);
        }
    }
}
