/*
 * A Windows Forms dialog that browses a remote file listing, downloads the chosen file into a
 * local folder and then raises SelectFile with its details. A listing request runs through an
 * asynchronous HttpPostCaller delegate, and its reply arrives on a worker thread. The reply is
 * marshalled to the UI thread, parsed into a DataSet and copied into the dt table that the grid is
 * bound to. Double-clicking a "dir" row, Back or Home requests another listing. Select checks the
 * lock state of a "file" row and starts a download on the shared WebClient. The completion handler
 * hides the form and raises SelectFile with the arguments kept in m_filefolderargs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;

using AddinExpress.MSO;

using ZENLANIX.Office.Common;
using ZENLANIX.Office.Common.EventArguments;

namespace FC_Office_AddIn
{
    /// <summary>
    /// Signature of SelectFile, which carries the name, remote path, size, local path and lock flag
    /// of the downloaded file.
    /// </summary>
    public delegate void SelectFileEventHandler(object sender, FileFolderEventArgs args);

    public class FrmFileFolderChooser : System.Windows.Forms.Form
    {

        /// <summary>
        /// Parent of the listing most recently bound. Back requests it, and an empty value is the
        /// same path Home requests.
        /// </summary>
        string m_ParentPath = "";
        DataSet fileList = new DataSet();
        /// <summary>
        /// Table shown in the grid. It is reused across listings. Handlers look rows up by the
        /// grid's row index, which relies on grid rows matching dt rows one to one.
        /// </summary>
        DataTable dt = new DataTable();
        WebClient client = new WebClient();
        /// <summary>
        /// Supplies the icons that grdFileList_CellFormatting puts into the image column.
        /// </summary>
        ImageListWrapper iw = new ImageListWrapper();
        private FileFolderEventArgs m_filefolderargs;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Button btnHome;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.DataGridView grdFileList;
        private System.Windows.Forms.DataGridViewImageColumn imgColumn;


        /// <summary>
        /// Raised on the UI thread, after the form is hidden, only when a download completes
        /// without error or cancellation.
        /// </summary>
        public event SelectFileEventHandler SelectFile;

        public FrmFileFolderChooser()
        {
            InitializeComponent();
            // The listing reply is marshalled through BeginInvoke, which needs the handle even
            // before the form is shown.
            IntPtr handle = this.Handle;
            // Subscribed once: the shared WebClient serves every download of this chooser.
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(client_DownloadFileCompleted);
            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
        }

        /// <summary>
        /// Copying the delegate to a local keeps an unsubscribe between the null check and the call
        /// from leaving it null.
        /// </summary>
        public virtual void onFileSelected(FileFolderEventArgs args)
        {
            SelectFileEventHandler handler = SelectFile;
            if (handler != null) handler(this, args);
        }

        public void SelectUploadPath(string localFilePath, string path)
        {
            var collection = new System.Collections.Specialized.NameValueCollection();
            // A path of "/" is sent as empty, so the root and Home send the same request.
            collection.Add("path", (path == "/") ? "" : path);
            collection.Add("start", "0");
            collection.Add("limit", "-1");

            string apiname = HttpManager.STATICURL + "/core/getfilelist";
            string result;
            var Caller = new HttpPostCaller(HttpManager.HttpPost);
            
            // The delegate's BeginInvoke runs HttpPost on a thread-pool thread, and result is not
            // filled here. Caller is passed as the state so CallbackMethod can call EndInvoke on
            // it to read the reply.
            Caller.BeginInvoke(apiname, collection, out result, CallbackMethod, Caller);
            
            // The busy indicator stays visible until SetFormControls hides it.
            pictureBox1.Visible = true;
        }



        /// <summary>
        /// Navigation entry point shared by Back, Home and double-clicking a folder row.
        /// </summary>
        public void ShareFromFileCloud(string path)
        {
            var collection = new System.Collections.Specialized.NameValueCollection();
            collection.Add("path", (path == "/") ? "" : path);
            collection.Add("start", "0");
            collection.Add("limit", "-1");

            string apiname = HttpManager.STATICURL + "/core/getfilelist";
            string result;
            var Caller = new HttpPostCaller(HttpManager.HttpPost);
            
            Caller.BeginInvoke(apiname, collection, out result, CallbackMethod, Caller);
            
            pictureBox1.Visible = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread. Controls may only be touched on the UI thread, so the
        /// reply is passed on with the form's BeginInvoke.
        /// </summary>
        private void CallbackMethod(IAsyncResult ar)
        {

            string response;

            var caller = (HttpPostCaller)ar.AsyncState;
            caller.EndInvoke(out response, ar);
            BeginInvoke(new SetFormControlsDelegate(SetFormControls), response);
        }


        private delegate void SetFormControlsDelegate(string responseString);

        private void SetFormControls(string responseString)
        {
            // Hidden before the empty check, so the indicator is cleared even when the method
            // throws.
            pictureBox1.Visible = false;

            if (responseString == null || responseString == "")
            {
                throw new Exception("Error : Empty Response Received");
            }

            fileList = new DataSet();
            // BindData reads table 0 for folder details and table 1 for the entries.
            Utility.XMLtoDataSet(responseString, ref fileList);

            BindData(fileList);
        }

        /// <summary>
        /// When the DataSet has only one table, dt is still cleared, so a grid already bound to it
        /// shows an empty folder.
        /// </summary>
        private void BindData(DataSet ds)
        {
            if (ds.Tables.Count == 0)
            {
                throw new Exception("Error : Binding Empty DataSet");
            }

            // Columns are created only on the first bind. Later listings reuse them, and the grid
            // keeps its column settings.
            if (dt.Columns.Count == 0)
            {
                dt.Columns.Add("path"); // For Double Click Event
                dt.Columns.Add("File Name");
                dt.Columns.Add("Modified Date");
                dt.Columns.Add("Size");
                dt.Columns.Add("fullsize");
                dt.Columns.Add("type");
            }

            // Clearing first keeps rows of the previous listing out of the new one.
            dt.Clear();


            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                var cols = ds.Tables[0].Columns;
                if (cols.Contains("parentpath"))
                {
                    m_ParentPath = ds.Tables[0].Rows[0]["parentpath"].ToString();
                    // For example, parentpath "/a" with teamfolderroot "1" leaves m_ParentPath
                    // empty, so Back requests the same listing as Home.
                    if (cols.Contains("teamfolderroot") && ds.Tables[0].Rows[0]["teamfolderroot"].ToString().Equals("1"))
                    {
                        m_ParentPath = ""; // this sets the back to home folder
                    }

                }
            }


            if (ds.Tables.Count == 2)
            {
                foreach (DataRow dr in ds.Tables[1].Rows)
                {
                    DataRow row = dt.NewRow();
                    // filename is displayed under column.
                    row["File Name"] = Convert.ToString(dr["name"]);
                    row["path"] = Convert.ToString(dr["path"]);
                    // Optional source columns. A missing one leaves its cell DBNull, which reads
                    // back as "" through ToString.
                    if (dr.Table.Columns.Contains("size"))
                        row["size"] = Convert.ToString(dr["size"]);
                    if (dr.Table.Columns.Contains("fullsize"))
                        row["fullsize"] = Convert.ToString(dr["fullsize"]);


                    if (dr.Table.Columns.Contains("modified"))
                        row["Modified Date"] = Convert.ToString(dr["modified"]);
                    if (dr.Table.Columns.Contains("type"))
                        row["type"] = Convert.ToString(dr["type"]);
                    dt.Rows.Add(row);
                }

                grdFileList.DataSource = dt;
                // The hidden columns only carry data for the click, select and formatting
                // handlers.
                grdFileList.Columns["path"].Visible = false;
                grdFileList.Columns["type"].Visible = false;
                grdFileList.Columns["fullsize"].Visible = false;
                grdFileList.Columns["File Name"].Width = 290;
                grdFileList.Columns["Modified Date"].Width = 150;
                grdFileList.Columns["Size"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            }
        }

        /// <summary>
        /// Only rows typed "dir" navigate. Double-clicking a file row does nothing.
        /// </summary>
        private void grdFileList_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            DataRow rw = dt.Rows[e.RowIndex];
            if ((Convert.ToString(rw["type"])) == "dir")
            {
                ShareFromFileCloud(rw["path"].ToString());
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            ShareFromFileCloud(m_ParentPath);
        }

        private void btnHome_Click(object sender, EventArgs e)
        {
            ShareFromFileCloud("");
        }

        private void grdFileList_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            DataRow rw = dt.Rows[e.RowIndex];
            if ((Convert.ToString(rw["type"])) == "dir")
            {
                ShareFromFileCloud(rw["path"].ToString());
            }
        }

        /// <summary>
        /// Takes the current row. A "file" row is checked for locks, given a local target path, and
        /// then downloaded or refused depending on who holds the lock and how.
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            if (grdFileList.Rows.Count > 0)
            {
                // The current cell's row index doubles as the dt row index.
                DataRow rw = dt.Rows[grdFileList.CurrentCell.RowIndex];
                string filetype = rw["type"].ToString();
                string path = rw["path"].ToString();
                string filename = rw["File Name"].ToString();

                if (filetype == "file")
                {
                    //filecloud file is selected
                    // first check if the file is locked.
                    string lockresponse = HttpManager.FileLockInfo(path);
                    Int64 fullsize = Convert.ToInt64(rw["fullsize"].ToString());

                    var args = new FileFolderEventArgs();
                    args.FileName = filename;
                    args.RemotePath = path;
                    args.Size = fullsize;
                    // Passing a fresh GUID to Utility.GetDownloadPath gives each selection its own
                    // download folder.
                    var guid = Guid.NewGuid().ToString();
                    // A null result means the file name would not yield a file inside that folder.
                    string localPath = GetLocalDownloadPath(Utility.GetDownloadPath(guid), filename);
                    if (localPath == null)
                    {
                        MessageBox.Show("Invalid Selection. Select a valid File.");
                        return;
                    }
                    args.LocalPath = localPath;

                    // The stored username is decrypted so it can be compared with the lock holder.
                    string current_username = StringCipher.Decrypt(Utility.ReadSettings().Username);
                    string lockuser = "";
                    string lockway = "";
                    // Locked is set only when someone other than the current user holds the lock.
                    if (lockresponse.StartsWith("1"))
                    {
                        string[] lockinfo = lockresponse.Split(':');
                        lockuser = lockinfo[1];
                        lockway = lockinfo[2];

                        if (current_username != lockuser)
                        {
                            args.Locked = true;
                        }
                        else
                        {
                            args.Locked = false;
                        }
                    }
                    else //no locking
                    {
                        args.Locked = false;
                    }

                    // Any reply not starting with "0" takes the lock branch. For example, an
                    // unrecognised reply leaves lockuser and lockway empty, so it reaches the
                    // "locked for viewing" message.
                    if (lockresponse.StartsWith("0"))
                    {
                        // no locking
                        downloadFile(args);
                    }
                    else // People hold lock
                    {
                        if (lockuser != current_username) // lock by other people
                        {
                            // Mode "0" offers a read-only open. Any other mode refuses the file.
                            if (lockway == "0")
                            {
                                if (MessageBox.Show(String.Format("This file is locked for editing by {0}. Open the file Read-Only?", lockuser), "Confirm ReadOnly", MessageBoxButtons.YesNo) == DialogResult.Yes)
                                {
                                    downloadFile(args);
                                }
                                else
                                {
                                    MessageBox.Show("Cancelled Opening File");
                                }
                            }


                            else
                            {
                                Logger.LogDebug("File is locked for viewing by " + lockuser);
                                MessageBox.Show(String.Format("Cannot open the file. The file is locked for viewing by {0}", lockuser), "Locked File");
                            }
                        }
                        else // if self lock, goes ahead
                        {
                            downloadFile(args);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Invalid Selection. Select a valid File.");
                }
            }
            else
            {
                MessageBox.Show("Invalid Selection. Select a valid File");
            }
        }

        /// <summary>
        /// Path.GetFileName removes directory parts, and the full-path check then requires a file
        /// strictly inside the folder. For example, "a/b/x.docx" becomes "x.docx". A name of ".."
        /// resolves to the parent folder and gives null. An empty name resolves to the folder
        /// itself, fails the length test and gives null.
        /// </summary>
        private static string GetLocalDownloadPath(string downloadFolder, string filename)
        {
            string localPath = downloadFolder + @"\" + Path.GetFileName(filename);
            string baseFolder = Path.GetFullPath(downloadFolder + @"\");
            string fullPath = Path.GetFullPath(localPath);
            if (!fullPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase) || fullPath.Length <= baseFolder.Length)
                return null;
            return localPath;
        }

        private void downloadFile(FileFolderEventArgs args)
        {
            var collection = new System.Collections.Specialized.NameValueCollection();
            // Remote path and name are encoded before being joined into the query string of a GET
            // download URL.
            collection.Add("filepath", Utility.Encode(args.RemotePath));
            collection.Add("filename", Utility.Encode(args.FileName));
            collection.Add("disposition", "attachment");

            string url = HttpManager.STATICURL + "/core/downloadfile";
            url += Utility.ToQueryString(collection);
            downloadFileAsync(url, args);
        }

        private void downloadFileAsync(string address, FileFolderEventArgs args)
        {
            // The completion handler reads this field, so it always reports the most recent
            // selection. Select stays disabled until then, since the shared WebClient takes one
            // download at a time.
            m_filefolderargs = args;
            btnSelect.Enabled = false;
            // The download is started from a plain thread, which has no synchronization context.
            // The WebClient events then arrive off the UI thread, which is why both handlers use
            // BeginInvoke.
            new Thread(() =>
            {
                Uri uri = new Uri(address);
                // The session cookie goes on the shared WebClient so the download request is
                // authenticated like the listing calls; it replaces the one of an earlier download.
                client.Headers[HttpRequestHeader.Cookie] = HttpManager.cookieString(HttpManager.TONIDOCOOKIECOLLECTION);
                client.DownloadFileAsync(uri, args.LocalPath);

            }).Start();

        }

        /// <summary>
        /// Only re-shows the busy indicator. The progress values are not read.
        /// </summary>
        void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            this.BeginInvoke((MethodInvoker)delegate
            {
                pictureBox1.Visible = true;
            });
        }

        void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            this.BeginInvoke((MethodInvoker)delegate
            {
                pictureBox1.Visible = false;
                btnSelect.Enabled = true;
                // A failed download raises no SelectFile, and the chooser stays for another choice.
                if (e.Error != null || e.Cancelled)
                {
                    MessageBox.Show("Download File Failed.");
                    return;
                }
                // The form is hidden before subscribers run, so they act with the dialog already
                // closed.
                this.Hide();
                onFileSelected(m_filefolderargs);
            });
        }

        private void shareAsEmail(string name, string path)
        {
            this.Hide();
        }

        private void CreateShare(string name, string path)
        {
            this.Hide();
        }

        /// <summary>
        /// Hiding rather than closing keeps the form, its listing and m_ParentPath for the next
        /// time it is shown.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// Column 0 is imgColumn, which the designer adds before any data binding. Its icon is
        /// chosen by Utility.iconName from the file name and the type, then looked up by key in the
        /// image list.
        /// </summary>
        private void grdFileList_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Bound text columns are left to format normally.
            if (e.ColumnIndex == 0)
            {
                DataRow rw = dt.Rows[e.RowIndex];
                string filetype = "";
                if (rw.Table.Columns.Contains("type"))
                {
                    filetype = rw["type"].ToString();
                }

                string iconname = Utility.iconName(rw["File Name"].ToString(), filetype);
                e.Value = iw.ImageListItem.Images[iconname];

            }
        }

        /// <summary>
        /// Only the components container needs disposing here. Controls added to the form are
        /// disposed by the base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The grid is read-only, has no column headers, and allows a single
        /// full-row selection. Bound columns are appended after the pre-added image column.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle alternatingRowStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle rowStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmFileFolderChooser));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSelect = new System.Windows.Forms.Button();
            this.grdFileList = new System.Windows.Forms.DataGridView();
            this.imgColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.btnHome = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.grdFileList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(399, 388);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 23);
            this.btnCancel.TabIndex = 16;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(264, 388);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(87, 23);
            this.btnSelect.TabIndex = 15;
            this.btnSelect.Text = "Select";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // grdFileList
            // 
            this.grdFileList.AllowUserToAddRows = false;
            this.grdFileList.AllowUserToDeleteRows = false;
            alternatingRowStyle.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.grdFileList.AlternatingRowsDefaultCellStyle = alternatingRowStyle;
            this.grdFileList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.grdFileList.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.grdFileList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdFileList.ColumnHeadersVisible = false;
            this.grdFileList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.imgColumn});
            this.grdFileList.Location = new System.Drawing.Point(25, 83);
            this.grdFileList.MultiSelect = false;
            this.grdFileList.Name = "grdFileList";
            this.grdFileList.ReadOnly = true;
            this.grdFileList.RowHeadersVisible = false;
            rowStyle.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grdFileList.RowsDefaultCellStyle = rowStyle;
            this.grdFileList.RowTemplate.Height = 40;
            this.grdFileList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grdFileList.Size = new System.Drawing.Size(700, 287);
            this.grdFileList.TabIndex = 12;
            this.grdFileList.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdFileList_CellContentDoubleClick);
            this.grdFileList.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdFileList_CellDoubleClick);
            this.grdFileList.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.grdFileList_CellFormatting);
            // 
            // imgColumn
            // 
            this.imgColumn.HeaderText = "";
            this.imgColumn.Name = "imgColumn";
            this.imgColumn.ReadOnly = true;
            this.imgColumn.Width = 25;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(25, 17);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(182, 19);
            this.pictureBox1.TabIndex = 17;
            this.pictureBox1.TabStop = false;
            // 
            // btnHome
            // 
            this.btnHome.Image = ((System.Drawing.Image)(resources.GetObject("btnHome.Image")));
            this.btnHome.Location = new System.Drawing.Point(119, 42);
            this.btnHome.Name = "btnHome";
            this.btnHome.Size = new System.Drawing.Size(88, 29);
            this.btnHome.TabIndex = 14;
            this.btnHome.UseVisualStyleBackColor = true;
            this.btnHome.Click += new System.EventHandler(this.btnHome_Click);
            // 
            // btnBack
            // 
            this.btnBack.Image = ((System.Drawing.Image)(resources.GetObject("btnBack.Image")));
            this.btnBack.Location = new System.Drawing.Point(25, 42);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(88, 29);
            this.btnBack.TabIndex = 13;
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // FrmFileFolderChooser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(751, 428);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.btnHome);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.grdFileList);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmFileFolderChooser";
            this.Text = "Select a File to Open";
            ((System.ComponentModel.ISupportInitialize)(this.grdFileList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

    }
}
