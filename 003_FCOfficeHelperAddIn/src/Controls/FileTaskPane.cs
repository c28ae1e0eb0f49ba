/*
 * Builds a side pane that shows, for the document currently open from the server, its file
 * details, share state, version history and comments in four collapsible sections. FileTaskPane
 * owns one control per section, passes a remote path to their loaders and routes numeric message
 * codes to them by range. ShareInfo and VersionInfo call server proxies asynchronously, put the
 * outcome into the shared MessageQueue as a MessageItem keyed by a message code, and then send
 * that code through AddinModule. Their ProcessMessage, given the code, reads the item back and
 * updates labels. A Windows Forms timer reloads every section periodically while the same local
 * file stays selected, and TaskPaneHeader is a separate command bar that reports its settings
 * button as an action name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using FC_OfficeHelper_AddIn.Library;
using ZENLANIX.Common.Schema;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.Layouts;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.Themes;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Proxy;
using ZENLANIX.Common.Data;
using Translator = ZENLANIX.Common.Translator;

namespace FC_OfficeHelper_AddIn.Controls
{
    public class FileTaskPane : UserControl 
    {
        private string m_RemotePath = "";
        /// <summary>
        /// The section controls are created once in InitializeUI, and every public method below
        /// assumes they exist, so the constructor must finish before any of them is called.
        /// </summary>
        private FileInfo fileinfo;
        private ShareInfo shareinfo;
        private VersionInfo versioninfo;
        private CommentInfo commentinfo;

        private RadCollapsiblePanel pnlCommentInfo;
        private RadCollapsiblePanel pnlVersionInfo;
        private RadCollapsiblePanel pnlShareInfo;
        private RadCollapsiblePanel pnlFileInfo;
        /// <summary>
        /// Null until InitializeTimer runs and again after StopTimer; InitializeTimer creates a
        /// timer only when this field is null.
        /// </summary>
        private System.Windows.Forms.Timer m_timer1;

        private System.ComponentModel.IContainer components = null;

        public FileTaskPane()
        {
            InitializeComponent();
            InitializeUI();

        }

        /// <summary>
        /// Reading returns the path FileHandler reports, not the stored value. Setting it reloads
        /// only the file and share sections, while LoadData reloads all four.
        /// </summary>
        public String RemotePath
        {
            get
            {
                return Library.FileHandler.Instance.GetRemotePath();
            }
            set
            {
                m_RemotePath = value;
                fileinfo.loadData(value);
                shareinfo.loadData(value);              
            }
        }

        private void InitializeUI()
        {
            // Leaves the pane holding only the panel built here.
            this.Controls.Clear();

            RadPanel taskpane = new RadPanel();
            taskpane.BackColor = System.Drawing.Color.White;
            taskpane.Dock = DockStyle.Fill;

            //comment info
            commentinfo = new CommentInfo();       
            // A height of 0 leaves the size unset, so the Fill-docked comments panel takes
            // whatever height the Top panels leave. It is added first because WinForms docks a
            // collection from its last member backwards: the Top panels added later stack from the
            // top (file info highest, then shares, then versions) before the Fill panel takes the
            // rest.
            pnlCommentInfo = new RadCollapsiblePanel();
            SetCollapsiblePanelProperties(pnlCommentInfo,"Comments",0,System.Windows.Forms.DockStyle.Fill);  
            pnlCommentInfo.Controls.Add(commentinfo);
            taskpane.Controls.Add(pnlCommentInfo);
     
            //versioninfo
            versioninfo = new VersionInfo();
            pnlVersionInfo = new RadCollapsiblePanel();
            // Each Top panel is its content's height plus 20 for the header. The version panel
            // starts at 90 + 20 = 110, and ProcessMessage repeats this sum when the content grows.
            SetCollapsiblePanelProperties(pnlVersionInfo, "Versions", versioninfo.Height + 20);
            pnlVersionInfo.Controls.Add(versioninfo);           
            taskpane.Controls.Add(pnlVersionInfo);
            
            //shareinfo
            shareinfo = new ShareInfo();
            // ShareInfo fixes its own height at 80, so its panel comes out at 100.
            shareinfo.AutoSize = false;
            pnlShareInfo = new RadCollapsiblePanel();
            SetCollapsiblePanelProperties(pnlShareInfo,"Shares",shareinfo.Height + 20);
            pnlShareInfo.Controls.Add(shareinfo);            
            taskpane.Controls.Add(pnlShareInfo);
           
            fileinfo = new FileInfo();
            pnlFileInfo = new RadCollapsiblePanel();
            // The header shows the version that Helper.GetVersion returns.
            SetCollapsiblePanelProperties(pnlFileInfo,"Information (v"+Library.Helper.GetVersion()+")",fileinfo.Height + 20);
            pnlFileInfo.Controls.Add(fileinfo);            
            taskpane.Controls.Add(pnlFileInfo);
            
            this.Controls.Add(taskpane);
        }

        /// <summary>
        /// Overload for the three stacked sections, which all dock to the top.
        /// </summary>
        private void SetCollapsiblePanelProperties(RadCollapsiblePanel panel,String headerText,int height)
        {
            SetCollapsiblePanelProperties(panel,headerText,height,DockStyle.Top);
        }

        /// <summary>
        /// Applies the shared header style. A height of zero or less leaves Size untouched, and the
        /// comments panel relies on that. The width is passed as 0 because docking sets it.
        /// </summary>
        private void SetCollapsiblePanelProperties(RadCollapsiblePanel panel, String headerText, int height,DockStyle dockStyle)
        {
            panel.HeaderText = headerText;
            panel.Dock = dockStyle;
            panel.ExpandDirection = Telerik.WinControls.UI.RadDirection.Down;
            panel.ControlsContainer.PanelElement.Border.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            panel.AutoSize = false;
            panel.AutoScroll = false;

            panel.CollapsiblePanelElement.HeaderElement.HeaderButtonElement.DrawFill = false;
            panel.CollapsiblePanelElement.HeaderElement.HeaderButtonElement.DrawBorder = false;
            panel.CollapsiblePanelElement.HeaderElement.HeaderButtonElement.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);

            panel.CollapsiblePanelElement.HeaderElement.HeaderTextElement.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);
            panel.CollapsiblePanelElement.HeaderElement.HeaderTextElement.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            panel.CollapsiblePanelElement.HeaderElement.HeaderTextElement.Font = new System.Drawing.Font("Segoe UI", 9.0f, System.Drawing.FontStyle.Bold);

            if (height > 0)
            {
                panel.Size = new System.Drawing.Size(0, height);
            }
        }

        private void PnlShareInfo_Expanding(object sender, CancelEventArgs e)
        {
           
        }

        private void FileTaskPane_Load(object sender, EventArgs e)
        {
            this.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Stops both refresh timers, this pane's and the file section's, so that neither one
        /// reloads the sections afterwards.
        /// </summary>
        public void ShutDown()
        {
            StopTimer();
            fileinfo.StopTimer();
        }

        /// <summary>
        /// Hands one path to all four loaders. ShareInfo swaps an empty path for FileHandler's, and
        /// VersionInfo returns at once on an empty one. The share and version loaders return before
        /// the server replies, so their labels change later through ProcessMessage.
        /// </summary>
        public void LoadData(String remotePath)
        {
            fileinfo.loadData(remotePath);
            shareinfo.loadData(remotePath);
            versioninfo.loadData(remotePath);
            commentinfo.LoadData(remotePath);
        }

        /// <summary>
        /// Bounds are exclusive, so 10000, 30000, 40000, 50000 and 60000 themselves, codes 10050
        /// through 30000, and codes of 70000 and up reach no section. For example, 40001 goes to
        /// the version section and then resizes its panel.
        /// </summary>
        public void ProcessMessage(int code)
        {
            // These are separate ifs rather than else-ifs, but the ranges don't overlap, so each
            // code reaches one handler.
            if (code > 10000 && code < 10050)
            {
                fileinfo.ProcessMessage(code);
            }

            if (code > 30000 && code < 40000)
            {
                shareinfo.ProcessMessage(code);
            }

            if (code > 40000 && code < 50000)
            {
                versioninfo.ProcessMessage(code);
                // The panel is resized to the control's height after the control has handled the
                // message, with the twenty pixels of the header, as where the panels are made.
                pnlVersionInfo.Size = new System.Drawing.Size(0, versioninfo.Height + 20);
            }

            if (code > 50000 && code < 60000)
            {
                commentinfo.ProcessMessage(code);
            }

            if (code > 60000 && code < 70000)
            {
                fileinfo.ProcessMessage(code);
            }

        }

        #region Timer methods

        /// <summary>
        /// Creates the timer only when none exists. Repeated calls keep the first timer and the
        /// file name it was tagged with, so call StopTimer first to tie it to another file.
        /// </summary>
        public void InitializeTimer()
        {
            try
            {
                if (m_timer1 == null)
                {
                    // The file selected now is the one the timer will refresh for.
                    String localfile = FileHandler.Instance.GetLocalFileName();

                    Logger.LogDebug(LogCode.REFRESH_TIMER, "Initialize Timer for File Info " + localfile);

                    //getting the refresh time from app.config
                    int refreshMillis = 300000; //5 mins

                    if (!Utility.IsEmpty(AppConfig.getValue(Key.REFRESHMILLIS)))
                    {
                        refreshMillis = Convert.ToInt32(AppConfig.getValue(Key.REFRESHMILLIS));

                    }

                    m_timer1 = new System.Windows.Forms.Timer();
                    m_timer1.Interval = refreshMillis;
                    m_timer1.Tick += new EventHandler(M_timer1_Tick);
                    // Each tick compares this tag with the current selection.
                    m_timer1.Tag = localfile;
                    m_timer1.Enabled = true;
                }
            }
            catch (Exception e)
            {
                Logger.LogError(LogCode.ERROR, e.ToString());
            }
        }

        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so LoadData can update controls
        /// directly. When the selected local file differs from the tag, the tick does nothing and
        /// the timer keeps running.
        /// </summary>
        private void M_timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Forms.Timer timer = (System.Windows.Forms.Timer)sender;
                String localfile = (String)timer.Tag;

                //verify if this tag matches with the current selected file
                if (localfile.Equals(FileHandler.Instance.GetLocalFileName()))
                {
                    Logger.LogDebug(LogCode.REFRESH_TIMER, "Auto Refresh File Info " + localfile);
                    String remotePath = FileHandler.Instance.GetRemotePath();
                    LoadData(remotePath);

                }

            }
            catch (Exception ex)
            {
                // Any failure disables the timer but keeps the reference. InitializeTimer will
                // therefore not create another one until StopTimer clears it.
                m_timer1.Enabled = false;
                Logger.LogError(LogCode.ERROR, "Stopping File Info timer on exception " + ex.ToString());
            }
        }

        /// <summary>
        /// Disabling, disposing and clearing the field let a later InitializeTimer start fresh.
        /// With no timer, it does nothing.
        /// </summary>
        public void StopTimer()
        {
            try
            {
                if (m_timer1 != null)
                {
                    String localfile = (String)m_timer1.Tag;
                    Logger.LogDebug(LogCode.REFRESH_TIMER, "Stop Timer for File Info " + localfile);
                    m_timer1.Enabled = false;
                    m_timer1.Dispose();
                    m_timer1 = null;
                }
            }
            catch (Exception e)
            {
                Logger.LogError(LogCode.ERROR, e.ToString());
            }
        }

        #endregion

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
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

    }

    /// <summary>
    /// Shows whether the current document has a share created by the user and offers a link to
    /// manage it or create one. It keeps the path from loadData and the detail from the last
    /// QuickShare.
    /// </summary>
    public class ShareInfo : UserControl , IMessageHandler
    {
        Telerik.WinControls.UI.RadLabel m_lblOwnerShareInfo;
        Telerik.WinControls.UI.RadLabel m_lblManageShareLink;
        private System.Windows.Forms.TableLayoutPanel m_tablePanel;
        private System.Windows.Forms.PictureBox pbIcon;

        private String m_remotePath = "";
        /// <summary>
        /// Starts empty and is replaced only by QuickShare. DisplayShareInfo does not fill it, so
        /// each click asks the server again.
        /// </summary>
        private ShareDetail m_shareDetail = new ShareDetail();

        bool shareexists = false;

        private System.ComponentModel.IContainer components = null;

        #region Constructor

        public ShareInfo()
        {
            InitializeComponent();
            InitializeUI();

        }

        /// <summary>
        /// Lays out a two-by-two grid: the icon at column 0 row 0, the owner text beside it, and
        /// the link under the text. The link stays hidden until a share result, success or failure,
        /// is shown.
        /// </summary>
        private void InitializeUI()
        {
            m_tablePanel = new System.Windows.Forms.TableLayoutPanel();
            m_tablePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_tablePanel.RowCount = 2;
            m_tablePanel.ColumnCount = 2;
            m_tablePanel.AutoSize = true;

            //share info label
            m_lblOwnerShareInfo = new RadLabel();
            m_lblOwnerShareInfo.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            m_lblOwnerShareInfo.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);
            m_lblOwnerShareInfo.Text = Translator.Translate.GetString("noownershareavailable");
            m_lblOwnerShareInfo.Font = new System.Drawing.Font("Segoe UI", 10.0f, System.Drawing.FontStyle.Regular);
            m_lblOwnerShareInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            m_lblOwnerShareInfo.AutoSize = false;
            m_lblOwnerShareInfo.TextAlignment = System.Drawing.ContentAlignment.TopLeft;

            //manage share link
            m_lblManageShareLink = new RadLabel();
            m_lblManageShareLink.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            m_lblManageShareLink.Padding = new System.Windows.Forms.Padding(0, 0, 0, 0);
            m_lblManageShareLink.Text = Translator.Translate.GetString("manage");
            m_lblManageShareLink.Font = new System.Drawing.Font("Segoe UI", 10.0f, System.Drawing.FontStyle.Regular);
            m_lblManageShareLink.ForeColor = System.Drawing.Color.FromArgb(62, 108, 176);
            m_lblManageShareLink.Cursor = Cursors.Hand;
            m_lblManageShareLink.Visible = false;
            m_lblManageShareLink.Click += M_lblManageShareLink_Click;
            
            this.BackColor = System.Drawing.Color.Transparent;
            this.Dock = DockStyle.Fill;
            this.AutoSize = false;
            // A fixed 80-pixel height; FileTaskPane sizes the surrounding panel to this plus 20.
            this.Size = new System.Drawing.Size(0, 80);
            this.AutoScroll = false;

            pbIcon = new System.Windows.Forms.PictureBox();
            pbIcon.Image = Properties.Resource1.rightarrow16;
            pbIcon.Size = new System.Drawing.Size(20, 35);

            m_tablePanel.Controls.Add(pbIcon,0,0);
            m_tablePanel.Controls.Add(m_lblOwnerShareInfo,1,0);

            m_tablePanel.Controls.Add(m_lblManageShareLink,1,1);

            this.Controls.Add(m_tablePanel);
        }

        private void M_lblManageShareLink_Click(object sender, EventArgs e)
        {
            String message = string.Empty;

            // QuickShare overwrites message and replaces m_shareDetail, with an empty one when the
            // proxy call fails. The ShareID check below therefore decides between alerting and
            // opening the manage form.
            QuickShare(ref message);
           
            if (Utility.IsEmpty(m_shareDetail.ShareID))
            {
                if (Utility.IsEmpty(message))
                {
                    AddinModule.CurrentInstance.SendDesktopAlert(Translator.Translate.GetString("invalidshare"), Translator.Translate.GetString("fcalerttitle"));
                }
                else
                {
                    AddinModule.CurrentInstance.SendDesktopAlert(message, Translator.Translate.GetString("fcalerttitle"));
                }
            }
            else //manage share
            {
                // The form gets the detail QuickShare just returned, not the state shown when the
                // section loaded.
                ShareBasicForm f = new ShareBasicForm();
                f.setShareDetail(m_shareDetail);
                f.Show();
            }
        }
        #endregion

        #region UIHandler methods

        /// <summary>
        /// An empty path is replaced by FileHandler's current remote path. If that is empty too,
        /// the section keeps its previous text. Otherwise the server lookup starts without blocking
        /// the caller.
        /// </summary>
        public void loadData(String remotePath)
        {
            if (remotePath == "")
            {
                remotePath = FileHandler.Instance.GetRemotePath();
            }

            m_remotePath = remotePath;

            if (m_remotePath != "")
            {
               loadOwnerShareInfo();
            }
        }

        /// <summary>
        /// Asks the server through ShareProxy.quickShare for a share on m_remotePath, filling sd
        /// and message. On success it stores sd and shows public or private text with the creation
        /// time, formatted as month abbreviation, day, year and a 12-hour clock with AM/PM. On
        /// failure it resets the detail, offers the create link and sends OWNERSHAREINFO_FAILED.
        /// </summary>
        private void QuickShare(ref String message)
        {         
            ShareDetail sd = new ShareDetail();

            // Cleared so the caller sees only what the proxy writes during this call.
            message = string.Empty;

            String serverurl = AddinController.Instance.Setting.ServerUrl;
            String cookie = AddinController.Instance.Setting.CookieString;

            ShareProxy proxy = new ShareProxy(serverurl, cookie);

            if(proxy.quickShare(m_remotePath,ref sd,ref message))
            {
                shareexists = true;
                m_shareDetail = sd;

                //common messages
                String allowpublictext = "";

                m_lblManageShareLink.Text = Translator.Translate.GetString("manage");
                m_lblManageShareLink.Visible = true;

                if (sd.AllowPublicAccess)
                {
                    pbIcon.Image = Properties.Resource1.sharepublic16;
              
                    allowpublictext = string.Format(Translator.Translate.GetString("publicshareinfo"),
                        Translator.Translate.GetString("you"), sd.CreatedOn.ToString("MMM d, yyyy hh:mm tt"));                  
                }
                else
                {                   
                    pbIcon.Image = Properties.Resource1.share16;
                    allowpublictext = string.Format(Translator.Translate.GetString("privateshareinfo"),
                        Translator.Translate.GetString("you"), sd.CreatedOn.ToString("MMM d, yyyy hh:mm tt"));                
                }

                m_lblOwnerShareInfo.Text = allowpublictext;              
            }
            else
            {
                shareexists = false;
                m_shareDetail = new ShareDetail();
                m_lblManageShareLink.Text = Translator.Translate.GetString("createshare"); ;
                m_lblManageShareLink.Visible = true;

                pbIcon.Image = Properties.Resource1.rightarrow16;
                m_lblOwnerShareInfo.Text = Translator.Translate.GetString("noownershareavailable");
                AddinModule.CurrentInstance.SendMessage((int)CommonMessageCode.OWNERSHAREINFO_FAILED);
            }
        }

        /// <summary>
        /// Being async void, it hands control back to the caller at the await and finishes when the
        /// reply arrives. Only the first record is used, and its fields travel as string params.
        /// The item is queued before the code is sent because ProcessMessage reads it back with
        /// MessageQueue.Get by that same code.
        /// </summary>
        private async void loadOwnerShareInfo()
        {
            String serverurl = AddinController.Instance.Setting.ServerUrl;
            String cookie = AddinController.Instance.Setting.CookieString;

            ShareProxy proxy = new ShareProxy(serverurl, cookie);

            var record = await proxy.GetShareForPathAsync(m_remotePath);

            if (record.Records.Count > 0)
            {
                MessageItem item = new MessageItem((int)CommonMessageCode.OWNERSHAREINFO_SUCCESS, "", Translator.Translate.GetString("fcalerttitle"));

                List<KeyValuePair<String, String>> paramList = new List<KeyValuePair<String, String>>();
                paramList.Add(new KeyValuePair<string, string>("shareid", record.Records[0].GetShareID()));
                paramList.Add(new KeyValuePair<string, string>("createdon", record.Records[0].GetCreatedDate()));
                // bool.ToString gives "True" or "False", which Convert.ToBoolean in
                // DisplayShareInfo parses back.
                paramList.Add(new KeyValuePair<string, string>("publicaccess", record.Records[0].AllowPublicAccess().ToString()));

                item.Params = paramList;

                MessageQueue.Instance.Add(item);
                AddinModule.CurrentInstance.SendMessage((int)CommonMessageCode.OWNERSHAREINFO_SUCCESS);
            }
            else
            {
                AddinModule.CurrentInstance.SendMessage((int)CommonMessageCode.OWNERSHAREINFO_FAILED);
            }
        }
        #endregion

        #region UIUpdate mesages

        /// <summary>
        /// Fetches the queued item for the code before switching, but only the success case reads
        /// it. A refresh reloads from FileHandler's current path, and the two share-update codes
        /// are accepted and ignored.
        /// </summary>
        public void ProcessMessage(int code)
        {
            CommonMessageCode c = (CommonMessageCode)code;

            //get the message item
            MessageItem item = MessageQueue.Instance.Get(code);

            switch (c)
            {
                case CommonMessageCode.SHAREINFO_REFRESH:
                    loadData(FileHandler.Instance.GetRemotePath());
                    break;               
                case CommonMessageCode.OWNERSHAREINFO_SUCCESS:
                    DisplayShareInfo(item);
                    break;
                case CommonMessageCode.OWNERSHAREINFO_FAILED:
                    DisplayShareInfoFailed();
                    break;              
                case CommonMessageCode.SHAREUPDATE_SUCCESS:
                    break;
                case CommonMessageCode.SHAREUPDATE_FAILED:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the section from the params queued by loadOwnerShareInfo. An empty createdon
        /// leaves createdOn at DateTime's default value, which is then printed as it is. An empty
        /// shareid falls back to the no-share display.
        /// </summary>
        private void DisplayShareInfo(MessageItem item)
        {
            String shareInfoText = "";

            m_lblManageShareLink.Text = Translator.Translate.GetString("manage");
            m_lblManageShareLink.Visible = true;

            bool allowpublicaccess = Convert.ToBoolean(item.GetParamValue("publicaccess"));
                      
            DateTime createdOn = new DateTime();

            if(!Utility.IsEmpty(item.GetParamValue("createdon")))
            {
                createdOn = Convert.ToDateTime(item.GetParamValue("createdon"));
            }

            if (item.GetParamValue("shareid") != string.Empty)
            {
                shareexists = true;

                if (allowpublicaccess)
                {
                    pbIcon.Image = Properties.Resource1.sharepublic16;
                    shareInfoText = String.Format(Translator.Translate.GetString("publicshareinfo"), Translator.Translate.GetString("you"),
                    createdOn.ToString("MMM d, yyyy hh:mm tt"));
                }
                else
                {
                    pbIcon.Image = Properties.Resource1.share16;
                    shareInfoText = String.Format(Translator.Translate.GetString("privateshareinfo"), Translator.Translate.GetString("you"),
                   createdOn.ToString("MMM d, yyyy hh:mm tt"));
                }

                m_lblOwnerShareInfo.Text = shareInfoText;
            }
            else
            {
                DisplayShareInfoFailed();

            }
        }

        /// <summary>
        /// Applies the same display as QuickShare's failure branch, but leaves m_shareDetail alone
        /// and sends no message.
        /// </summary>
        private void DisplayShareInfoFailed()
        {
            shareexists = false;
            m_lblManageShareLink.Text = Translator.Translate.GetString("createshare");
            m_lblManageShareLink.Visible = true;

            pbIcon.Image = Properties.Resource1.rightarrow16;
            m_lblOwnerShareInfo.Text = Translator.Translate.GetString("noownershareavailable");
        }

        #endregion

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
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

    }

    /// <summary>
    /// A single-row command bar whose strip holds the caption label and the settings button.
    /// Selections reach the owner through OnActionItemSelect as a name string.
    /// </summary>
    public class TaskPaneHeader : UserControl
    {
        public delegate void ActionItemSelected(object sender, string actionName);
        public event ActionItemSelected OnActionItemSelect;

        private System.ComponentModel.IContainer components = null;

        public TaskPaneHeader()
        {
            InitializeComponent();
            InitializeUI();
        }

        private void InitializeUI()
        {
            RadCommandBar commandBar = new RadCommandBar();
            commandBar.Dock = System.Windows.Forms.DockStyle.Fill;

            CommandBarRowElement rowElement = new CommandBarRowElement();
            commandBar.Rows.Add(rowElement);

            CommandBarStripElement firstStrip = new CommandBarStripElement();
            rowElement.Strips.Add(firstStrip);

            CommandBarLabel label1 = new CommandBarLabel();
            label1.Text = "TalteRex";
            label1.Font = new System.Drawing.Font("Segoe UI", 14.0f, System.Drawing.FontStyle.Bold);

            CommandBarButton btnOpenDoc = new CommandBarButton();
            btnOpenDoc.Image = Properties.Resource1.vsOpenFolder16;

            CommandBarButton btnSave = new CommandBarButton();
            btnSave.Image = Properties.Resource1.vsSave;
            
            CommandBarButton btnSaveAs = new CommandBarButton();
            btnSaveAs.Image = Properties.Resource1.vsSaveAs;

            CommandBarButton btnSettings = new CommandBarButton();
            btnSettings.Image = Properties.Resource1.vsSettings;
            btnSettings.Click += BtnSettings_Click;

            CommandBarDropDownList dropdown = new CommandBarDropDownList();
            dropdown.Items.Add(new Telerik.WinControls.UI.RadListDataItem("Detail", "detail"));
            dropdown.Items.Add(new Telerik.WinControls.UI.RadListDataItem("Activity", "activity"));
            dropdown.MinSize = new System.Drawing.Size(150, 0);


            firstStrip.Items.Add(label1);
            firstStrip.Items.Add(btnSettings);
            firstStrip.StretchHorizontally = true;
            firstStrip.OverflowButton.Visibility = ElementVisibility.Collapsed;

            // Height is the save image's height plus 20. The control takes the same size and docks
            // at the top, while the bar fills it.
            commandBar.Size = new System.Drawing.Size(300, FC_OfficeHelper_AddIn.Properties.Resource1.vsSave.Size.Height + 20);
            this.BackColor = System.Drawing.Color.Transparent;
            this.Size = commandBar.Size;
            this.Dock = DockStyle.Top;
            this.Controls.Add(commandBar);
           
        }

        #region EventHandlers

        /// <summary>
        /// With no subscriber the click does nothing; a subscriber receives the action name
        /// "comments".
        /// </summary>
        private void BtnSettings_Click(object sender, EventArgs e)
        {
            if(OnActionItemSelect != null)
            {
                OnActionItemSelect(sender, "comments");
            }
        }



        #endregion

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
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

    }
    
    /// <summary>
    /// Lists the document's versions in one label, one line each, using FileOpnProxy.GetVersions
    /// and the message queue, and grows to a fixed height when there is more than one.
    /// </summary>
    public class VersionInfo : UserControl, IMessageHandler
    {
        Telerik.WinControls.UI.RadLabel m_lblVersionInfo;

        private System.ComponentModel.IContainer components = null;

        #region Constructor

        public VersionInfo()
        {
            InitializeComponent();
            InitializeUI();

        }

        private void InitializeUI()
        {
            m_lblVersionInfo = new RadLabel();          
            m_lblVersionInfo.Text = "No version information available";
            m_lblVersionInfo.Font = new System.Drawing.Font("Segoe UI", 10.0f, System.Drawing.FontStyle.Regular);
            m_lblVersionInfo.AutoSize = false;
            m_lblVersionInfo.Dock = DockStyle.Fill;
            m_lblVersionInfo.TextAlignment = System.Drawing.ContentAlignment.TopLeft;
            m_lblVersionInfo.Padding = new System.Windows.Forms.Padding(10, 5, 0, 0);
           
            this.VScroll = false;
            // Starts 90 pixels tall; DisplayVersionInfo pins it at 120 once there is more than one
            // version.
            this.Size = new System.Drawing.Size(0, 90);

            this.BackColor = System.Drawing.Color.Transparent;
            this.Dock = DockStyle.Fill;
            this.AutoScroll = false;

            this.Controls.Add(m_lblVersionInfo);
        }

        #endregion

        #region UIHandler methods

        /// <summary>
        /// The try wraps the whole body, so a failure before or after the await is logged instead
        /// of escaping the async void method. An empty or null path returns at once.
        /// </summary>
        public async void loadData(String remotePath)
        {
            try
            {
                if (Utility.IsEmpty(remotePath))
                {
                    return;
                }

                // For "docs/team/plan.docx" the filename is "plan.docx" and remoteDir is
                // "docs/team". A path with no slash gives LastIndexOf -1, and Substring(0, -1)
                // then throws. The catch logs it and sends no code, so the label keeps its text.
                String filename = remotePath.Substring(remotePath.LastIndexOf("/") + 1);
                String remoteDir = remotePath.Substring(0, remotePath.LastIndexOf("/"));

                String currentUser = AddinController.Instance.Setting.Username;
                String serverurl = AddinController.Instance.Setting.ServerUrl;
                String cookie = AddinController.Instance.Setting.CookieString;

                var records = await FileOpnProxy.GetVersions(serverurl, cookie, remoteDir, filename);

                if (records.Records.Count > 0)
                {
                    MessageItem item = new MessageItem((int)CommonMessageCode.VERSIONINFO_SUCCESS, "", Translator.Translate.GetString("fcalerttitle"));
                    List<KeyValuePair<String, String>> paramList = new List<KeyValuePair<String, String>>();

                    int count = 0;
                    // Records without a created-on value are skipped and use up no key, so the
                    // keys run item0 to itemN-1 with no gaps. For example, three records where the
                    // second has no date yield item0, item1 and total 2.
                    foreach (var record in records.Records)
                    {
                        if (!Utility.IsEmpty(record.GetCreatedOn()))
                        {
                            // The creator is shown as the translated "You" only on exact,
                            // case-sensitive equality with the configured user name.
                            String createdBy = currentUser == record.GetCreatedBy() ? Translator.Translate.GetString("You") : record.GetCreatedBy();
                            String createdOn = Convert.ToDateTime(record.GetCreatedOn()).ToString("MMM d, yyyy hh:mm tt");

                            String record_message = String.Format(Translator.Translate.GetString("versioninfotext"),
                            createdBy, createdOn);

                            paramList.Add(new KeyValuePair<string, string>("item" + count.ToString(), record_message));
                            count++;
                        }
                    }

                    // total is added even when it is 0, and the success code is still sent.
                    // DisplayVersionInfo then clears the label and writes no lines.
                    paramList.Add(new KeyValuePair<string, string>("total", count.ToString()));

                    item.Params = paramList;

                    MessageQueue.Instance.Add(item);
                    AddinModule.CurrentInstance.SendMessage((int)CommonMessageCode.VERSIONINFO_SUCCESS);
                }
                else
                {
                    // No versions, or a failed reply: the failure code puts the default text back,
                    // so the label drops the list of the document shown before.
                    AddinModule.CurrentInstance.SendMessage((int)CommonMessageCode.VERSIONINFO_FAILED);
                }
         

            }
            catch (Exception e)
            {
                Logger.LogError(LogCode.ERROR, e.ToString());
            }

        }

        #endregion

        #region UIUpdate mesages

        /// <summary>
        /// VERSIONINFO_FAILED restores the default text; any other code is ignored.
        /// </summary>
        public void ProcessMessage(int code)
        {
            CommonMessageCode e = (CommonMessageCode)code;

            //get the message item
            MessageItem Item = MessageQueue.Instance.Get(code);

            switch (e)
            {
                case CommonMessageCode.VERSIONINFO_SUCCESS:
                    DisplayVersionInfo(Item);
                    break;
                case CommonMessageCode.VERSIONINFO_FAILED:
                    m_lblVersionInfo.Text = "No version information available";
                    break;
            }
        }

        /// <summary>
        /// When the item comes from loadData, Params includes total, so the label is cleared and
        /// refilled with one line per item key, each ending in a newline. For example, total 2
        /// gives two lines and triggers the fixed height below.
        /// </summary>
        private void DisplayVersionInfo(MessageItem messageitem)
        {
            if (messageitem.Params.Count > 0)
            {
                m_lblVersionInfo.Text = string.Empty;
            }          

            int total = Convert.ToInt32(messageitem.GetParamValue("total"));

            for(int i=0;i<total;i++)
            {
                m_lblVersionInfo.Text += messageitem.GetParamValue("item"+i.ToString());
                m_lblVersionInfo.Text += Environment.NewLine;
            }

            // Equal minimum and maximum sizes pin the height at 120. Top docking replaces Fill so
            // that the height holds, and AutoScroll lets longer lists scroll. FileTaskPane then
            // sizes the panel to 140. Nothing here undoes these settings for a later result with a
            // single version.
            if(total > 1)
            {
                //set height to 120
               int minheight = 120;
               this.MinimumSize = new System.Drawing.Size(0, minheight);
               this.MaximumSize = new System.Drawing.Size(0, minheight);
               this.Dock = DockStyle.Top;
               this.AutoScroll = true;
            }
        }

        #endregion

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
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
