/*
 * Shows one share's link in a fixed-size dialog and lets the user copy it, open it, switch to the
 * advanced share dialog, or delete the share on the server. The constructor builds the layout
 * table, then the labels and buttons, then wires their handlers. After that, setShareDetail must
 * be called to fill the labels and store the share that the open, advanced and remove handlers
 * read from m_shareDetail. Deletion goes through ShareProxy, using the server URL and cookie read
 * from settings when the form is created.
 */
#region

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Proxy;
using ZENLANIX.Common.Schema;
using static ZENLANIX.Common.Translator;
using FC_OfficeHelper_AddIn.Properties;
using Telerik.WinControls;

#endregion

namespace FC_OfficeHelper_AddIn
{
    public class ShareBasicForm : Telerik.WinControls.UI.RadForm
    {
        /// <summary>
        /// Both values are read once, at construction, each through its own SettingsManager
        /// instance. They are only used to build the ShareProxy when a share is removed, so
        /// settings changed while the form is open are not picked up.
        /// </summary>
        string url = new SettingsManager().GetSettings().ServerUrl;
        string cookiestring = new SettingsManager().GetSettings().CookieString;
        #region Constructor
        public ShareBasicForm()
        {
            // The order matters: InitializeComponent creates tableLayoutPanel1, which InitializeUI
            // fills. AddEvents must come last because the buttons and link it subscribes to are
            // created in InitializeUI.
            InitializeComponent();
            InitializeUI();
            AddEvents();            
        }
        #endregion  
        private void AddEvents()
        {
            btnRemoveShare.Click += new System.EventHandler(btnRemoveShare_Click);
            btnAdvanced.Click += new System.EventHandler(btnAdvanced_Click);
            lnkUrl.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkUrl_LinkClicked);
            btnCopy.Click += new System.EventHandler(btnCopy_Click);
        }
        /// <summary>
        /// Copies the link label's text, which setShareDetail sets to ShareURL, then confirms the
        /// copy with a desktop alert.
        /// </summary>
        void btnCopy_Click(object sender, System.EventArgs e)
        {
            Clipboard.SetText(lnkUrl.Text);
            Library.Helper.CurrentModule.SendDesktopAlert(Translate.GetString("clipboardcopysuccess"), Translate.GetString("fcalerttitle"));
        }
        void lnkUrl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Hands the share URL to the shell, so it opens in whatever handler is registered for
            // it. This relies on setShareDetail having stored a share first.
            Process.Start(m_shareDetail.ShareURL);
        }
        #region Event Handling
        /// <summary>
        /// Passes the current share to a new ShareAdvanced form, shows it without blocking, then
        /// closes this dialog, so the advanced form takes its place.
        /// </summary>
        void btnAdvanced_Click(object sender, System.EventArgs e)
        {            
            ShareAdvanced obj = new ShareAdvanced();
            obj.setShareDetail(m_shareDetail);
            obj.Show();
            this.Close();
        }
        void btnRemoveShare_Click(object sender, System.EventArgs e)
        {
            // Nothing happens unless the user answers Yes. deleteShare is given the share ID, and
            // it fills message by reference with the detail used in the failure alert.
            if (MessageBox.Show(Translate.GetString("confirmremovesharemessage"), Translate.GetString("confirmremovesharetitle"), MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                ShareProxy shareProxy = new ShareProxy(url, cookiestring);
                string message = string.Empty;
                if (!shareProxy.deleteShare(m_shareDetail.ShareID, ref message))
                {
                    // SHAREINFO_REFRESH is sent on both outcomes, before the alert. On failure the
                    // dialog stays open so the user can try again.
                    Library.Helper.CurrentModule.SendMessage((int)Library.CommonMessageCode.SHAREINFO_REFRESH);
                    // The failure text is formatted with the share location as the first argument
                    // and the server message as the second.
                    Library.Helper.CurrentModule.SendDesktopAlert(string.Format(Translate.GetString("sharedeletefailedmessage"), m_shareDetail.ShareLocation, message), Translate.GetString("fcalerttitle"));
                }
                else
                {
                    Library.Helper.CurrentModule.SendMessage((int)Library.CommonMessageCode.SHAREINFO_REFRESH);
                    Library.Helper.CurrentModule.SendDesktopAlert(string.Format(Translate.GetString("sharedeletesuccessmessage"), m_shareDetail.ShareLocation), Translate.GetString("fcalerttitle"));
                    // The dialog closes only after a successful deletion.
                    this.Close();
                }              

            }
        }
        #endregion
        #region Initialize UI
        private void InitializeUI()
        {
            // Setting the minimum and maximum to the same 570x200 as Size locks the dialog size
            // and overrides the designer's 292x270 client size.
            this.Size = new Size(570, 200);
            // Turning off the application theme name lets this form keep the Fluent theme set on
            // the next line.
            this.ElementTree.EnableApplicationThemeName = false;
            this.ThemeName = "Fluent";
            this.Text = Translate.GetString("shareoptions");
            this.Icon = Resource1.talterex;
            this.MaximumSize = new Size(570, 200);
            this.MinimumSize = new Size(570, 200);
            this.MaximizeBox = false;
            this.MinimizeBox = false;


            // The heading label fills its table cell and aligns top-left, so long headings wrap
            // inside row 0 instead of resizing the form.
            lblShareLink = new Telerik.WinControls.UI.RadLabel();
            this.lblShareLink.AutoSize = false;
            this.lblShareLink.TextAlignment = ContentAlignment.TopLeft;
            this.lblShareLink.Dock = DockStyle.Fill;
            this.lblShareLink.Font = new Font("Segoe UI", 14, FontStyle.Regular);

            // An empty label with a 3D border and a height of 2 serves as a horizontal separator
            // line under the heading.
            Label sepLabel = new Label();
            sepLabel.Text = string.Empty;
            sepLabel.BorderStyle = BorderStyle.Fixed3D;
            sepLabel.AutoSize = false;
            sepLabel.Height = 2;
            sepLabel.Dock = DockStyle.Top;

            lnkUrl = new System.Windows.Forms.LinkLabel();
            this.lnkUrl.AutoSize = false;
            this.lnkUrl.Dock = DockStyle.Top;
            this.lnkUrl.Font = new Font("Segoe UI", 12, FontStyle.Regular);
            lnkUrl.ForeColor = Color.Blue;

            lblPassword = new Telerik.WinControls.UI.RadLabel();
            this.lblPassword.AutoSize = false;
            this.lblPassword.Dock = DockStyle.Top;            
            this.lblPassword.Font = new Font("Segoe UI", 12, FontStyle.Regular);

            // With right-to-left flow, the first control added sits at the right edge. Here Copy
            // Url ends up rightmost, Advanced in the middle and Remove Share leftmost.
            FlowLayoutPanel fp = new FlowLayoutPanel();
            fp.Dock = DockStyle.Fill;
            fp.FlowDirection = FlowDirection.RightToLeft;

            btnCopy = new Telerik.WinControls.UI.RadButton();
            btnCopy.Image = Resource1.copylink16;
            btnCopy.Text = "Copy Url";
           
            btnAdvanced = new Telerik.WinControls.UI.RadButton();            
            btnAdvanced.Image = Resource1.vsSettings;
            btnAdvanced.Text = "Advanced";
            

            btnRemoveShare = new Telerik.WinControls.UI.RadButton();
            btnRemoveShare.Image = Resource1.trash16;
            btnRemoveShare.Text = "Remove Share";
           

            fp.Controls.Add(btnCopy);           
            fp.Controls.Add(btnAdvanced);
            fp.Controls.Add(btnRemoveShare);
            
            // Rows 0 to 4 get heading, separator, link, password and buttons. They use the
            // designer's row percentages of 25, 10, 15, 15 and 35.
            this.tableLayoutPanel1.Controls.Add(this.lblShareLink, 0, 0);
            this.tableLayoutPanel1.Controls.Add(sepLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lnkUrl, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblPassword, 0, 3);
            this.tableLayoutPanel1.Controls.Add(fp, 0, 4);            
        }
        #endregion

        #region Set Share Detail
        public void setShareDetail(ShareDetail shareObj)
        {
            // A null share or one with an empty ID is rejected with a message box. In that case
            // the labels and m_shareDetail are left as they were.
            if (shareObj == null || Utility.IsEmpty(shareObj.ShareID))
            {
                RadMessageBox.Show(Translate.GetString("invalidshare"));
                return;
            }
           
            // The share is stored as the result of Clone cast with as. If that cast fails,
            // m_shareDetail becomes null.
            m_shareDetail = shareObj.Clone() as ShareDetail;
            string fileNameDir = shareObj.SharedObjectName;
            // Names longer than 20 characters are cut. For example, a 25-character name keeps its
            // first 20 characters followed by " ...", while a name of exactly 20 characters is
            // shown unchanged.
            if (fileNameDir.Length > 20)
                fileNameDir = shareObj.SharedObjectName.Substring(0, 20) + " ...";
            // The translated format gets "Folder" or "File" as its first argument and the possibly
            // shortened name as its second.
            lblShareLink.Text = string.Format(Translate.GetString("sharelinkfor"), shareObj.IsDir ? "Folder" : "File", fileNameDir);
            lnkUrl.Text = shareObj.ShareURL;
            if (shareObj.IsPasswordProtected)
            {
                lblPassword.Visible = true;
                // The password is shown as plain text after the translated label. The label is
                // hidden entirely for shares without a password.
                lblPassword.Text = Translate.GetString("Password") + " " + shareObj.SharePassword;
            }
            else
            {
                lblPassword.Visible = false;
            }
        }
        #endregion
        #region "Member Variables"
        private Telerik.WinControls.UI.RadLabel lblShareLink;
        private System.Windows.Forms.LinkLabel lnkUrl;
        private Telerik.WinControls.UI.RadLabel lblPassword;
        private ShareDetail m_shareDetail;
        private Telerik.WinControls.UI.RadButton btnCopy;
        private Telerik.WinControls.UI.RadButton btnAdvanced;
        private Telerik.WinControls.UI.RadButton btnRemoveShare;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        #endregion
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only designer-tracked components are disposed here. The controls in the table are
            // released by the base form's disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(292, 270);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // ShareBasicForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 270);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ShareBasicForm";
            this.RootElement.ApplyShapeToControl = true;
            this.Text = "ShareBasicForm";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
