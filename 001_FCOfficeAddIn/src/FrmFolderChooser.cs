/*
 * Lets the user browse remote folders and upload LocalFilePath into one of them. BrowseFolders
 * posts a getfilelist request on a pool thread through the HttpPostCaller delegate, and
 * CallbackMethod collects the reply and hands it to the UI thread. ShowFolders then fills the list
 * from the reply's two tables. Double-click, Back and Home list the selected folder, the stored
 * parent or the root, and Upload gives the chosen folder to a new FrmProgressUploadAndShare and
 * closes this form.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Windows.Forms;

using ZENLANIX.Office.Common;

namespace FC_Office_AddIn
{
    /// <summary>
    /// Picks the remote folder for a document that has no remote path yet. Folders are listed
    /// the way FrmFileFolderChooser lists files; Upload sends LocalFilePath into the selected
    /// folder, or into the folder shown when none is selected.
    /// </summary>
    public class FrmFolderChooser : System.Windows.Forms.Form
    {
        /// <summary>
        /// The folder whose listing is shown, "" for the root; it changes only when a reply is
        /// parsed.
        /// </summary>
        string m_Path = "";
        /// <summary>
        /// Path of the latest request, copied into m_Path or named in the error text when its reply
        /// arrives.
        /// </summary>
        string m_RequestedPath = "";
        /// <summary>
        /// The folder Back goes to; it is "" when the reply gives no parent or marks a team folder
        /// root, so Back then lists the root.
        /// </summary>
        string m_ParentPath = "";
        /// <summary>
        /// Holds the remote path of each folder in lstFolders at the same index; both are cleared
        /// and filled together.
        /// </summary>
        List<string> m_FolderPaths = new List<string>();

        private Label lblPath;
        private ListBox lstFolders;
        private Button btnBack;
        private Button btnHome;
        private Button btnUpload;
        private Button btnCancel;

        public FrmFolderChooser()
        {
            InitializeComponent();
            // The listing reply is marshalled through BeginInvoke, which needs the handle even
            // before the form is shown.
            IntPtr handle = this.Handle;
        }

        public string LocalFilePath { get; set; }

        public void BrowseFolders(string path)
        {
            var collection = new NameValueCollection();
            // "/" is sent as "" so both ask for the root, but m_RequestedPath keeps the value as
            // given.
            collection.Add("path", (path == "/") ? "" : path);
            collection.Add("start", "0");
            collection.Add("limit", "-1");

            string apiname = HttpManager.STATICURL + "/core/getfilelist";
            string result;
            m_RequestedPath = path;
            lblPath.Text = "Loading...";
            var Caller = new HttpPostCaller(HttpManager.HttpPost);
            // The reply is read in CallbackMethod through EndInvoke, not from this out argument;
            // Caller is passed as the async state so that the same delegate instance can be ended.
            Caller.BeginInvoke(apiname, collection, out result, CallbackMethod, Caller);
        }

        private void CallbackMethod(IAsyncResult ar)
        {
            string result;
            var caller = (HttpPostCaller)ar.AsyncState;
            caller.EndInvoke(out result, ar);
            // This runs on a pool thread, so the controls are touched only after BeginInvoke moves
            // ShowFolders to the UI thread.
            BeginInvoke(new Action<string>(ShowFolders), result);
        }

        private void ShowFolders(string responseString)
        {
            DataSet ds = new DataSet();
            // A reply that is not XML, or that lacks the two tables, leaves the shown folder and
            // the list unchanged.
            if (!Utility.XMLtoDataSet(responseString, ref ds) || ds.Tables.Count != 2)
            {
                lblPath.Text = "Cannot list " + m_RequestedPath;
                return;
            }
            m_Path = m_RequestedPath;
            m_ParentPath = "";
            DataRow meta = ds.Tables[0].Rows[0];
            if (ds.Tables[0].Columns.Contains("parentpath") && !(ds.Tables[0].Columns.Contains("teamfolderroot") && meta["teamfolderroot"].ToString() == "1"))
                m_ParentPath = meta["parentpath"].ToString();

            lstFolders.Items.Clear();
            m_FolderPaths.Clear();
            foreach (DataRow dr in ds.Tables[1].Rows)
            {
                // Only rows typed dir are listed; files in the folder are skipped.
                if (dr.Table.Columns.Contains("type") && dr["type"].ToString() == "dir")
                {
                    lstFolders.Items.Add(dr["name"].ToString());
                    m_FolderPaths.Add(dr["path"].ToString());
                }
            }
            lblPath.Text = (m_Path == "") ? "/" : m_Path;
        }

        private void lstFolders_DoubleClick(object sender, EventArgs e)
        {
            if (lstFolders.SelectedIndex >= 0)
                BrowseFolders(m_FolderPaths[lstFolders.SelectedIndex]);
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            BrowseFolders(m_ParentPath);
        }

        private void btnHome_Click(object sender, EventArgs e)
        {
            BrowseFolders("");
        }

        private void btnUpload_Click(object sender, EventArgs e)
        {
            // A selected folder wins over the shown one: with /a shown and nothing selected, the
            // upload goes into /a.
            string folder = (lstFolders.SelectedIndex >= 0) ? m_FolderPaths[lstFolders.SelectedIndex] : m_Path;
            if (folder == "")
            {
                MessageBox.Show("Select a folder to upload to.");
                return;
            }
            FrmProgressUploadAndShare uploadForm = new FrmProgressUploadAndShare();
            // locked is passed as false, so the upload is never refused as locked; this form
            // closes once the progress form is shown.
            uploadForm.UploadAndShare(folder, LocalFilePath, false);
            uploadForm.Show();
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private Button AddButton(string text, int left, int top, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.Location = new System.Drawing.Point(left, top);
            button.Size = new System.Drawing.Size(87, 25);
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.btnBack = AddButton("Back", 12, 12, new System.EventHandler(this.btnBack_Click));
            this.btnHome = AddButton("Home", 105, 12, new System.EventHandler(this.btnHome_Click));
            this.lblPath = new Label();
            this.lblPath.Location = new System.Drawing.Point(200, 17);
            this.lblPath.Size = new System.Drawing.Size(300, 20);
            this.Controls.Add(this.lblPath);
            this.lstFolders = new ListBox();
            this.lstFolders.Location = new System.Drawing.Point(12, 45);
            this.lstFolders.Size = new System.Drawing.Size(488, 260);
            this.lstFolders.DoubleClick += new System.EventHandler(this.lstFolders_DoubleClick);
            this.Controls.Add(this.lstFolders);
            this.btnUpload = AddButton("Upload", 318, 315, new System.EventHandler(this.btnUpload_Click));
            this.btnCancel = AddButton("Cancel", 413, 315, new System.EventHandler(this.btnCancel_Click));
            this.ClientSize = new System.Drawing.Size(512, 352);
            this.Name = "FrmFolderChooser";
            this.Text = "Select a Folder to Upload to";
            this.ResumeLayout(false);
        }
    }
}
