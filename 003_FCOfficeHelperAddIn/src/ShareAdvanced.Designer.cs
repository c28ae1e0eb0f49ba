namespace FC_OfficeHelper_AddIn
{
    partial class ShareAdvanced
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.radSetPasswordYes = new System.Windows.Forms.RadioButton();
            this.tabPrivateShare = new System.Windows.Forms.TabPage();
            this.tabPrivateShareHolder = new System.Windows.Forms.TabControl();
            this.tabGuest = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.dgUser = new System.Windows.Forms.DataGridView();
            this.dgUserColUsername = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgUserColView = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgUserColDownload = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgUserColUpload = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgUserColShare = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgUserColSync = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.linkLabelAddUser = new System.Windows.Forms.LinkLabel();
            this.tabGroup = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.dgGroup = new System.Windows.Forms.DataGridView();
            this.groupid = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgGroupColGroupName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgGroupColView = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgGroupColDownload = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgGroupColUpload = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgGroupColShare = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dgGroupColSync = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.linkLabelAddGroup = new System.Windows.Forms.LinkLabel();
            this.cmbFileFolderPermissions = new System.Windows.Forms.ComboBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnAddLinkToEmail = new Telerik.WinControls.UI.RadButton();
            this.btnSave = new Telerik.WinControls.UI.RadButton();
            this.linkLabelShareURL = new System.Windows.Forms.LinkLabel();
            this.flowLayoutPanel6 = new System.Windows.Forms.FlowLayoutPanel();
            this.radPublicShare = new System.Windows.Forms.RadioButton();
            this.radPrivateShare = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.radSetPasswordNo = new System.Windows.Forms.RadioButton();
            this.flowLayoutPanel7 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblSharePath = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblShareUrl = new System.Windows.Forms.Label();
            this.lblSharePermissions = new System.Windows.Forms.Label();
            this.tabShareSettings = new System.Windows.Forms.TabControl();
            this.tabShareOptions = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.lblEmailFileChangeNotifications = new System.Windows.Forms.Label();
            this.lblShareExpires = new System.Windows.Forms.Label();
            this.lblShareName = new System.Windows.Forms.Label();
            this.txtShareName = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.radExpiresNo = new System.Windows.Forms.RadioButton();
            this.radExpiresYes = new System.Windows.Forms.RadioButton();
            this.datePickerExpires = new System.Windows.Forms.DateTimePicker();
            this.lblUploadSizeLimit = new System.Windows.Forms.Label();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.radUnlimited = new System.Windows.Forms.RadioButton();
            this.radLimited = new System.Windows.Forms.RadioButton();
            this.txtUploadSizeLimit = new System.Windows.Forms.TextBox();
            this.lblSizeNA = new System.Windows.Forms.Label();
            this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
            this.radNotificationYes = new System.Windows.Forms.RadioButton();
            this.radNotificationNo = new System.Windows.Forms.RadioButton();
            this.tabPublicShare = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.lblSharePassword = new System.Windows.Forms.Label();
            this.lblFileFolderPermissions = new System.Windows.Forms.Label();
            this.flowLayoutPanel5 = new System.Windows.Forms.FlowLayoutPanel();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnRemoveShare = new Telerik.WinControls.UI.RadButton();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.tabPrivateShare.SuspendLayout();
            this.tabPrivateShareHolder.SuspendLayout();
            this.tabGuest.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgUser)).BeginInit();
            this.tabGroup.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgGroup)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddLinkToEmail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSave)).BeginInit();
            this.flowLayoutPanel6.SuspendLayout();
            this.flowLayoutPanel7.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tabShareSettings.SuspendLayout();
            this.tabShareOptions.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel4.SuspendLayout();
            this.tabPublicShare.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.flowLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoveShare)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // radSetPasswordYes
            // 
            this.radSetPasswordYes.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radSetPasswordYes.AutoSize = true;
            this.radSetPasswordYes.Location = new System.Drawing.Point(3, 9);
            this.radSetPasswordYes.Name = "radSetPasswordYes";
            this.radSetPasswordYes.Size = new System.Drawing.Size(40, 17);
            this.radSetPasswordYes.TabIndex = 0;
            this.radSetPasswordYes.TabStop = true;
            this.radSetPasswordYes.Text = "Yes";
            this.radSetPasswordYes.UseVisualStyleBackColor = true;
            // 
            // tabPrivateShare
            // 
            this.tabPrivateShare.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPrivateShare.Controls.Add(this.tabPrivateShareHolder);
            this.tabPrivateShare.Location = new System.Drawing.Point(4, 22);
            this.tabPrivateShare.Name = "tabPrivateShare";
            this.tabPrivateShare.Padding = new System.Windows.Forms.Padding(3);
            this.tabPrivateShare.Size = new System.Drawing.Size(703, 146);
            this.tabPrivateShare.TabIndex = 1;
            this.tabPrivateShare.Text = "Private Share Settings";
            // 
            // tabPrivateShareHolder
            // 
            this.tabPrivateShareHolder.Controls.Add(this.tabGuest);
            this.tabPrivateShareHolder.Controls.Add(this.tabGroup);
            this.tabPrivateShareHolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPrivateShareHolder.Location = new System.Drawing.Point(3, 3);
            this.tabPrivateShareHolder.Name = "tabPrivateShareHolder";
            this.tabPrivateShareHolder.SelectedIndex = 0;
            this.tabPrivateShareHolder.Size = new System.Drawing.Size(697, 140);
            this.tabPrivateShareHolder.TabIndex = 0;
            // 
            // tabGuest
            // 
            this.tabGuest.Controls.Add(this.tableLayoutPanel3);
            this.tabGuest.Location = new System.Drawing.Point(4, 22);
            this.tabGuest.Name = "tabGuest";
            this.tabGuest.Padding = new System.Windows.Forms.Padding(3);
            this.tabGuest.Size = new System.Drawing.Size(689, 114);
            this.tabGuest.TabIndex = 0;
            this.tabGuest.Text = "Guest";
            this.tabGuest.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.Controls.Add(this.dgUser, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.linkLabelAddUser, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 85F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(683, 108);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // dgUser
            // 
            this.dgUser.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgUser.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgUserColUsername,
            this.dgUserColView,
            this.dgUserColDownload,
            this.dgUserColUpload,
            this.dgUserColShare,
            this.dgUserColSync});
            this.dgUser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgUser.Location = new System.Drawing.Point(3, 19);
            this.dgUser.Name = "dgUser";
            this.dgUser.Size = new System.Drawing.Size(677, 86);
            this.dgUser.TabIndex = 2;
            // 
            // dgUserColUsername
            // 
            this.dgUserColUsername.DataPropertyName = "email";
            this.dgUserColUsername.HeaderText = "Guest";
            this.dgUserColUsername.Name = "dgUserColUsername";
            this.dgUserColUsername.ReadOnly = true;
            // 
            // dgUserColView
            // 
            this.dgUserColView.DataPropertyName = "read";
            this.dgUserColView.HeaderText = "Allow View";
            this.dgUserColView.Name = "dgUserColView";
            // 
            // dgUserColDownload
            // 
            this.dgUserColDownload.DataPropertyName = "download";
            this.dgUserColDownload.HeaderText = "Allow Download";
            this.dgUserColDownload.Name = "dgUserColDownload";
            // 
            // dgUserColUpload
            // 
            this.dgUserColUpload.DataPropertyName = "write";
            this.dgUserColUpload.HeaderText = "Allow Upload";
            this.dgUserColUpload.Name = "dgUserColUpload";
            // 
            // dgUserColShare
            // 
            this.dgUserColShare.DataPropertyName = "share";
            this.dgUserColShare.HeaderText = "Allow Share";
            this.dgUserColShare.Name = "dgUserColShare";
            // 
            // dgUserColSync
            // 
            this.dgUserColSync.DataPropertyName = "sync";
            this.dgUserColSync.HeaderText = "Allow Sync";
            this.dgUserColSync.Name = "dgUserColSync";
            // 
            // linkLabelAddUser
            // 
            this.linkLabelAddUser.AutoSize = true;
            this.linkLabelAddUser.Location = new System.Drawing.Point(3, 0);
            this.linkLabelAddUser.Name = "linkLabelAddUser";
            this.linkLabelAddUser.Size = new System.Drawing.Size(61, 13);
            this.linkLabelAddUser.TabIndex = 0;
            this.linkLabelAddUser.TabStop = true;
            this.linkLabelAddUser.Text = "Add Guest";
            // 
            // tabGroup
            // 
            this.tabGroup.Controls.Add(this.tableLayoutPanel2);
            this.tabGroup.Location = new System.Drawing.Point(4, 22);
            this.tabGroup.Name = "tabGroup";
            this.tabGroup.Padding = new System.Windows.Forms.Padding(3);
            this.tabGroup.Size = new System.Drawing.Size(689, 114);
            this.tabGroup.TabIndex = 1;
            this.tabGroup.Text = "Group";
            this.tabGroup.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.dgGroup, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.linkLabelAddGroup, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 85F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(683, 108);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // dgGroup
            // 
            this.dgGroup.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgGroup.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.groupid,
            this.dgGroupColGroupName,
            this.dgGroupColView,
            this.dgGroupColDownload,
            this.dgGroupColUpload,
            this.dgGroupColShare,
            this.dgGroupColSync});
            this.dgGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgGroup.Location = new System.Drawing.Point(3, 19);
            this.dgGroup.Name = "dgGroup";
            this.dgGroup.Size = new System.Drawing.Size(677, 86);
            this.dgGroup.TabIndex = 3;
            // 
            // groupid
            // 
            this.groupid.DataPropertyName = "groupid";
            this.groupid.HeaderText = "GroupID";
            this.groupid.Name = "groupid";
            this.groupid.Visible = false;
            // 
            // dgGroupColGroupName
            // 
            this.dgGroupColGroupName.DataPropertyName = "groupname";
            this.dgGroupColGroupName.HeaderText = "Group";
            this.dgGroupColGroupName.Name = "dgGroupColGroupName";
            this.dgGroupColGroupName.ReadOnly = true;
            // 
            // dgGroupColView
            // 
            this.dgGroupColView.DataPropertyName = "read";
            this.dgGroupColView.HeaderText = "Allow View";
            this.dgGroupColView.Name = "dgGroupColView";
            // 
            // dgGroupColDownload
            // 
            this.dgGroupColDownload.DataPropertyName = "download";
            this.dgGroupColDownload.HeaderText = "Allow Download";
            this.dgGroupColDownload.Name = "dgGroupColDownload";
            // 
            // dgGroupColUpload
            // 
            this.dgGroupColUpload.DataPropertyName = "write";
            this.dgGroupColUpload.HeaderText = "Allow Upload";
            this.dgGroupColUpload.Name = "dgGroupColUpload";
            // 
            // dgGroupColShare
            // 
            this.dgGroupColShare.DataPropertyName = "share";
            this.dgGroupColShare.HeaderText = "Allow Share";
            this.dgGroupColShare.Name = "dgGroupColShare";
            // 
            // dgGroupColSync
            // 
            this.dgGroupColSync.DataPropertyName = "sync";
            this.dgGroupColSync.HeaderText = "Allow Sync";
            this.dgGroupColSync.Name = "dgGroupColSync";
            // 
            // linkLabelAddGroup
            // 
            this.linkLabelAddGroup.AutoSize = true;
            this.linkLabelAddGroup.Location = new System.Drawing.Point(3, 0);
            this.linkLabelAddGroup.Name = "linkLabelAddGroup";
            this.linkLabelAddGroup.Size = new System.Drawing.Size(64, 13);
            this.linkLabelAddGroup.TabIndex = 0;
            this.linkLabelAddGroup.TabStop = true;
            this.linkLabelAddGroup.Text = "Add Group";
            // 
            // cmbFileFolderPermissions
            // 
            this.cmbFileFolderPermissions.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cmbFileFolderPermissions.FormattingEnabled = true;
            this.cmbFileFolderPermissions.Location = new System.Drawing.Point(247, 6);
            this.cmbFileFolderPermissions.Name = "cmbFileFolderPermissions";
            this.cmbFileFolderPermissions.Size = new System.Drawing.Size(204, 21);
            this.cmbFileFolderPermissions.TabIndex = 4;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Controls.Add(this.btnAddLinkToEmail);
            this.flowLayoutPanel1.Controls.Add(this.btnSave);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(364, 357);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 2, 10, 0);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(364, 32);
            this.flowLayoutPanel1.TabIndex = 20;
            // 
            // btnAddLinkToEmail
            // 
            this.btnAddLinkToEmail.Location = new System.Drawing.Point(162, 5);
            this.btnAddLinkToEmail.Name = "btnAddLinkToEmail";
            this.btnAddLinkToEmail.Size = new System.Drawing.Size(189, 24);
            this.btnAddLinkToEmail.TabIndex = 4;
            this.btnAddLinkToEmail.Text = "Add Share Link To Email";
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(46, 5);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(110, 24);
            this.btnSave.TabIndex = 3;
            this.btnSave.Text = "Update Share";
            // 
            // linkLabelShareURL
            // 
            this.linkLabelShareURL.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.linkLabelShareURL.AutoSize = true;
            this.linkLabelShareURL.Location = new System.Drawing.Point(260, 72);
            this.linkLabelShareURL.Name = "linkLabelShareURL";
            this.linkLabelShareURL.Size = new System.Drawing.Size(0, 13);
            this.linkLabelShareURL.TabIndex = 22;
            this.linkLabelShareURL.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelShareURL_LinkClicked);
            // 
            // flowLayoutPanel6
            // 
            this.flowLayoutPanel6.Controls.Add(this.radPublicShare);
            this.flowLayoutPanel6.Controls.Add(this.radPrivateShare);
            this.flowLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel6.Location = new System.Drawing.Point(260, 140);
            this.flowLayoutPanel6.Name = "flowLayoutPanel6";
            this.flowLayoutPanel6.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.flowLayoutPanel6.Size = new System.Drawing.Size(468, 33);
            this.flowLayoutPanel6.TabIndex = 23;
            // 
            // radPublicShare
            // 
            this.radPublicShare.AutoSize = true;
            this.radPublicShare.Location = new System.Drawing.Point(3, 8);
            this.radPublicShare.Name = "radPublicShare";
            this.radPublicShare.Size = new System.Drawing.Size(103, 17);
            this.radPublicShare.TabIndex = 0;
            this.radPublicShare.TabStop = true;
            this.radPublicShare.Text = "Allow Everyone";
            this.radPublicShare.UseVisualStyleBackColor = true;
            // 
            // radPrivateShare
            // 
            this.radPrivateShare.AutoSize = true;
            this.radPrivateShare.Location = new System.Drawing.Point(112, 8);
            this.radPrivateShare.Name = "radPrivateShare";
            this.radPrivateShare.Size = new System.Drawing.Size(169, 17);
            this.radPrivateShare.TabIndex = 1;
            this.radPrivateShare.TabStop = true;
            this.radPrivateShare.Text = "Allow Specific Users/Groups";
            this.radPrivateShare.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label5.Location = new System.Drawing.Point(3, 37);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(719, 2);
            this.label5.TabIndex = 1;
            // 
            // radSetPasswordNo
            // 
            this.radSetPasswordNo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radSetPasswordNo.AutoSize = true;
            this.radSetPasswordNo.Location = new System.Drawing.Point(49, 9);
            this.radSetPasswordNo.Name = "radSetPasswordNo";
            this.radSetPasswordNo.Size = new System.Drawing.Size(40, 17);
            this.radSetPasswordNo.TabIndex = 1;
            this.radSetPasswordNo.TabStop = true;
            this.radSetPasswordNo.Text = "No";
            this.radSetPasswordNo.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel7
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.flowLayoutPanel7, 2);
            this.flowLayoutPanel7.Controls.Add(this.lblTitle);
            this.flowLayoutPanel7.Controls.Add(this.label5);
            this.flowLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel7.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel7.Location = new System.Drawing.Point(3, 3);
            this.flowLayoutPanel7.Name = "flowLayoutPanel7";
            this.flowLayoutPanel7.Size = new System.Drawing.Size(725, 53);
            this.flowLayoutPanel7.TabIndex = 24;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(10, 12);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(10, 12, 3, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(65, 25);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "label4";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.21505F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 64.78495F));
            this.tableLayoutPanel1.Controls.Add(this.lblSharePath, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblShareUrl, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblSharePermissions, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.tabShareSettings, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.linkLabelShareURL, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel6, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel7, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnRemoveShare, 0, 5);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(10);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 45F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(731, 397);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // lblSharePath
            // 
            this.lblSharePath.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSharePath.AutoSize = true;
            this.lblSharePath.Location = new System.Drawing.Point(267, 111);
            this.lblSharePath.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.lblSharePath.Name = "lblSharePath";
            this.lblSharePath.Size = new System.Drawing.Size(72, 13);
            this.lblSharePath.TabIndex = 18;
            this.lblSharePath.Text = "lblSharePath";
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 111);
            this.label3.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(62, 13);
            this.label3.TabIndex = 17;
            this.label3.Text = "Share Path";
            // 
            // lblShareUrl
            // 
            this.lblShareUrl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblShareUrl.AutoSize = true;
            this.lblShareUrl.Location = new System.Drawing.Point(10, 72);
            this.lblShareUrl.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.lblShareUrl.Name = "lblShareUrl";
            this.lblShareUrl.Size = new System.Drawing.Size(54, 13);
            this.lblShareUrl.TabIndex = 0;
            this.lblShareUrl.Text = "Share Url";
            // 
            // lblSharePermissions
            // 
            this.lblSharePermissions.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSharePermissions.AutoSize = true;
            this.lblSharePermissions.Location = new System.Drawing.Point(10, 150);
            this.lblSharePermissions.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.lblSharePermissions.Name = "lblSharePermissions";
            this.lblSharePermissions.Size = new System.Drawing.Size(99, 13);
            this.lblSharePermissions.TabIndex = 15;
            this.lblSharePermissions.Text = "Share Permissions";
            // 
            // tabShareSettings
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.tabShareSettings, 2);
            this.tabShareSettings.Controls.Add(this.tabShareOptions);
            this.tabShareSettings.Controls.Add(this.tabPublicShare);
            this.tabShareSettings.Controls.Add(this.tabPrivateShare);
            this.tabShareSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabShareSettings.Location = new System.Drawing.Point(10, 179);
            this.tabShareSettings.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.tabShareSettings.Name = "tabShareSettings";
            this.tabShareSettings.SelectedIndex = 0;
            this.tabShareSettings.Size = new System.Drawing.Size(711, 172);
            this.tabShareSettings.TabIndex = 19;
            // 
            // tabShareOptions
            // 
            this.tabShareOptions.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabShareOptions.Controls.Add(this.tableLayoutPanel4);
            this.tabShareOptions.Location = new System.Drawing.Point(4, 22);
            this.tabShareOptions.Name = "tabShareOptions";
            this.tabShareOptions.Size = new System.Drawing.Size(703, 146);
            this.tabShareOptions.TabIndex = 2;
            this.tabShareOptions.Text = "Share Options";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34.59384F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65.40617F));
            this.tableLayoutPanel4.Controls.Add(this.lblEmailFileChangeNotifications, 0, 3);
            this.tableLayoutPanel4.Controls.Add(this.lblShareExpires, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.lblShareName, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.txtShareName, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.flowLayoutPanel2, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.lblUploadSizeLimit, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.flowLayoutPanel3, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.flowLayoutPanel4, 1, 3);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 4;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 48.19277F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 51.80723F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(703, 146);
            this.tableLayoutPanel4.TabIndex = 1;
            // 
            // lblEmailFileChangeNotifications
            // 
            this.lblEmailFileChangeNotifications.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblEmailFileChangeNotifications.AutoSize = true;
            this.lblEmailFileChangeNotifications.Location = new System.Drawing.Point(10, 120);
            this.lblEmailFileChangeNotifications.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.lblEmailFileChangeNotifications.Name = "lblEmailFileChangeNotifications";
            this.lblEmailFileChangeNotifications.Size = new System.Drawing.Size(167, 13);
            this.lblEmailFileChangeNotifications.TabIndex = 6;
            this.lblEmailFileChangeNotifications.Text = "Email File Change Notifications";
            // 
            // lblShareExpires
            // 
            this.lblShareExpires.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblShareExpires.AutoSize = true;
            this.lblShareExpires.Location = new System.Drawing.Point(10, 47);
            this.lblShareExpires.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.lblShareExpires.Name = "lblShareExpires";
            this.lblShareExpires.Size = new System.Drawing.Size(98, 13);
            this.lblShareExpires.TabIndex = 2;
            this.lblShareExpires.Text = "Expires (Optional)";
            // 
            // lblShareName
            // 
            this.lblShareName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblShareName.AutoSize = true;
            this.lblShareName.Location = new System.Drawing.Point(10, 11);
            this.lblShareName.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.lblShareName.Name = "lblShareName";
            this.lblShareName.Size = new System.Drawing.Size(68, 13);
            this.lblShareName.TabIndex = 0;
            this.lblShareName.Text = "Share Name";
            // 
            // txtShareName
            // 
            this.txtShareName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.txtShareName.Location = new System.Drawing.Point(246, 7);
            this.txtShareName.Name = "txtShareName";
            this.txtShareName.Size = new System.Drawing.Size(202, 20);
            this.txtShareName.TabIndex = 1;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.radExpiresNo);
            this.flowLayoutPanel2.Controls.Add(this.radExpiresYes);
            this.flowLayoutPanel2.Controls.Add(this.datePickerExpires);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(246, 38);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(454, 31);
            this.flowLayoutPanel2.TabIndex = 3;
            // 
            // radExpiresNo
            // 
            this.radExpiresNo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radExpiresNo.AutoSize = true;
            this.radExpiresNo.Location = new System.Drawing.Point(3, 4);
            this.radExpiresNo.Name = "radExpiresNo";
            this.radExpiresNo.Size = new System.Drawing.Size(93, 17);
            this.radExpiresNo.TabIndex = 0;
            this.radExpiresNo.TabStop = true;
            this.radExpiresNo.Text = "Never Expires";
            this.radExpiresNo.UseVisualStyleBackColor = true;
            // 
            // radExpiresYes
            // 
            this.radExpiresYes.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radExpiresYes.AutoSize = true;
            this.radExpiresYes.Location = new System.Drawing.Point(102, 4);
            this.radExpiresYes.Name = "radExpiresYes";
            this.radExpiresYes.Size = new System.Drawing.Size(61, 17);
            this.radExpiresYes.TabIndex = 1;
            this.radExpiresYes.TabStop = true;
            this.radExpiresYes.Text = "Expires";
            this.radExpiresYes.UseVisualStyleBackColor = true;
            // 
            // datePickerExpires
            // 
            this.datePickerExpires.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.datePickerExpires.Location = new System.Drawing.Point(169, 3);
            this.datePickerExpires.Name = "datePickerExpires";
            this.datePickerExpires.Size = new System.Drawing.Size(200, 20);
            this.datePickerExpires.TabIndex = 2;
            // 
            // lblUploadSizeLimit
            // 
            this.lblUploadSizeLimit.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblUploadSizeLimit.AutoSize = true;
            this.lblUploadSizeLimit.Location = new System.Drawing.Point(10, 83);
            this.lblUploadSizeLimit.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.lblUploadSizeLimit.Name = "lblUploadSizeLimit";
            this.lblUploadSizeLimit.Size = new System.Drawing.Size(121, 13);
            this.lblUploadSizeLimit.TabIndex = 4;
            this.lblUploadSizeLimit.Text = "Upload Size Limit (MB)";
            // 
            // flowLayoutPanel3
            // 
            this.flowLayoutPanel3.Controls.Add(this.radUnlimited);
            this.flowLayoutPanel3.Controls.Add(this.radLimited);
            this.flowLayoutPanel3.Controls.Add(this.txtUploadSizeLimit);
            this.flowLayoutPanel3.Controls.Add(this.lblSizeNA);
            this.flowLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel3.Location = new System.Drawing.Point(246, 75);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new System.Drawing.Size(454, 30);
            this.flowLayoutPanel3.TabIndex = 5;
            // 
            // radUnlimited
            // 
            this.radUnlimited.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radUnlimited.AutoSize = true;
            this.radUnlimited.Location = new System.Drawing.Point(3, 4);
            this.radUnlimited.Name = "radUnlimited";
            this.radUnlimited.Size = new System.Drawing.Size(75, 17);
            this.radUnlimited.TabIndex = 2;
            this.radUnlimited.TabStop = true;
            this.radUnlimited.Text = "Unlimited";
            this.radUnlimited.UseVisualStyleBackColor = true;
            // 
            // radLimited
            // 
            this.radLimited.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radLimited.AutoSize = true;
            this.radLimited.Location = new System.Drawing.Point(84, 4);
            this.radLimited.Name = "radLimited";
            this.radLimited.Size = new System.Drawing.Size(62, 17);
            this.radLimited.TabIndex = 3;
            this.radLimited.TabStop = true;
            this.radLimited.Text = "Limited";
            this.radLimited.UseVisualStyleBackColor = true;
            // 
            // txtUploadSizeLimit
            // 
            this.txtUploadSizeLimit.Location = new System.Drawing.Point(152, 3);
            this.txtUploadSizeLimit.Name = "txtUploadSizeLimit";
            this.txtUploadSizeLimit.Size = new System.Drawing.Size(132, 20);
            this.txtUploadSizeLimit.TabIndex = 4;
            // 
            // lblSizeNA
            // 
            this.lblSizeNA.AutoSize = true;
            this.lblSizeNA.Location = new System.Drawing.Point(290, 3);
            this.lblSizeNA.Margin = new System.Windows.Forms.Padding(3);
            this.lblSizeNA.Name = "lblSizeNA";
            this.lblSizeNA.Size = new System.Drawing.Size(83, 13);
            this.lblSizeNA.TabIndex = 5;
            this.lblSizeNA.Text = "Not Applicable";
            // 
            // flowLayoutPanel4
            // 
            this.flowLayoutPanel4.Controls.Add(this.radNotificationYes);
            this.flowLayoutPanel4.Controls.Add(this.radNotificationNo);
            this.flowLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel4.Location = new System.Drawing.Point(246, 111);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            this.flowLayoutPanel4.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.flowLayoutPanel4.Size = new System.Drawing.Size(454, 32);
            this.flowLayoutPanel4.TabIndex = 7;
            // 
            // radNotificationYes
            // 
            this.radNotificationYes.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radNotificationYes.AutoSize = true;
            this.radNotificationYes.Location = new System.Drawing.Point(3, 5);
            this.radNotificationYes.Name = "radNotificationYes";
            this.radNotificationYes.Size = new System.Drawing.Size(40, 17);
            this.radNotificationYes.TabIndex = 4;
            this.radNotificationYes.TabStop = true;
            this.radNotificationYes.Text = "Yes";
            this.radNotificationYes.UseVisualStyleBackColor = true;
            // 
            // radNotificationNo
            // 
            this.radNotificationNo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.radNotificationNo.AutoSize = true;
            this.radNotificationNo.Location = new System.Drawing.Point(49, 5);
            this.radNotificationNo.Name = "radNotificationNo";
            this.radNotificationNo.Size = new System.Drawing.Size(40, 17);
            this.radNotificationNo.TabIndex = 5;
            this.radNotificationNo.TabStop = true;
            this.radNotificationNo.Text = "No";
            this.radNotificationNo.UseVisualStyleBackColor = true;
            // 
            // tabPublicShare
            // 
            this.tabPublicShare.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPublicShare.Controls.Add(this.tableLayoutPanel5);
            this.tabPublicShare.Location = new System.Drawing.Point(4, 22);
            this.tabPublicShare.Name = "tabPublicShare";
            this.tabPublicShare.Padding = new System.Windows.Forms.Padding(3);
            this.tabPublicShare.Size = new System.Drawing.Size(703, 146);
            this.tabPublicShare.TabIndex = 0;
            this.tabPublicShare.Text = "Public Share Settings";
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 2;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34.59384F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65.40617F));
            this.tableLayoutPanel5.Controls.Add(this.lblSharePassword, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this.lblFileFolderPermissions, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.flowLayoutPanel5, 1, 1);
            this.tableLayoutPanel5.Controls.Add(this.cmbFileFolderPermissions, 1, 0);
            this.tableLayoutPanel5.Location = new System.Drawing.Point(3, 1);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 2;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 48.19277F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 51.80723F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(708, 72);
            this.tableLayoutPanel5.TabIndex = 2;
            // 
            // lblSharePassword
            // 
            this.lblSharePassword.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblSharePassword.AutoSize = true;
            this.lblSharePassword.Location = new System.Drawing.Point(10, 46);
            this.lblSharePassword.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.lblSharePassword.Name = "lblSharePassword";
            this.lblSharePassword.Size = new System.Drawing.Size(107, 13);
            this.lblSharePassword.TabIndex = 2;
            this.lblSharePassword.Text = "Set Share Password";
            // 
            // lblFileFolderPermissions
            // 
            this.lblFileFolderPermissions.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblFileFolderPermissions.AutoSize = true;
            this.lblFileFolderPermissions.Location = new System.Drawing.Point(10, 10);
            this.lblFileFolderPermissions.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.lblFileFolderPermissions.Name = "lblFileFolderPermissions";
            this.lblFileFolderPermissions.Size = new System.Drawing.Size(125, 13);
            this.lblFileFolderPermissions.TabIndex = 0;
            this.lblFileFolderPermissions.Text = "File/Folder Permissions";
            // 
            // flowLayoutPanel5
            // 
            this.flowLayoutPanel5.Controls.Add(this.radSetPasswordYes);
            this.flowLayoutPanel5.Controls.Add(this.radSetPasswordNo);
            this.flowLayoutPanel5.Controls.Add(this.txtPassword);
            this.flowLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel5.Location = new System.Drawing.Point(247, 37);
            this.flowLayoutPanel5.Name = "flowLayoutPanel5";
            this.flowLayoutPanel5.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.flowLayoutPanel5.Size = new System.Drawing.Size(458, 32);
            this.flowLayoutPanel5.TabIndex = 3;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(95, 8);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(173, 20);
            this.txtPassword.TabIndex = 2;
            // 
            // btnRemoveShare
            // 
            this.btnRemoveShare.Location = new System.Drawing.Point(10, 364);
            this.btnRemoveShare.Margin = new System.Windows.Forms.Padding(10, 10, 3, 3);
            this.btnRemoveShare.Name = "btnRemoveShare";
            this.btnRemoveShare.Size = new System.Drawing.Size(110, 24);
            this.btnRemoveShare.TabIndex = 25;
            this.btnRemoveShare.Text = "Remove Share";
            // 
            // ShareAdvanced
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(731, 397);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShareAdvanced";
            // 
            // 
            // 
            this.RootElement.ApplyShapeToControl = true;
            this.Text = "ShareAdvanced";
            this.tabPrivateShare.ResumeLayout(false);
            this.tabPrivateShareHolder.ResumeLayout(false);
            this.tabGuest.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgUser)).EndInit();
            this.tabGroup.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgGroup)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnAddLinkToEmail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnSave)).EndInit();
            this.flowLayoutPanel6.ResumeLayout(false);
            this.flowLayoutPanel6.PerformLayout();
            this.flowLayoutPanel7.ResumeLayout(false);
            this.flowLayoutPanel7.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tabShareSettings.ResumeLayout(false);
            this.tabShareOptions.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            this.tabPublicShare.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.flowLayoutPanel5.ResumeLayout(false);
            this.flowLayoutPanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoveShare)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RadioButton radSetPasswordYes;
        private System.Windows.Forms.TabPage tabPrivateShare;
        private System.Windows.Forms.TabControl tabPrivateShareHolder;
        private System.Windows.Forms.TabPage tabGuest;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.DataGridView dgUser;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgUserColUsername;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dgUserColView;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dgUserColDownload;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dgUserColUpload;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dgUserColShare;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dgUserColSync;
        private System.Windows.Forms.LinkLabel linkLabelAddUser;
        private System.Windows.Forms.TabPage tabGroup;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.DataGridView dgGroup;
        private System.Windows.Forms.DataGridViewTextBoxColumn groupid;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgGroupColGroupName;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dgGroupColView;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dgGroupColDownload;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dgGroupColUpload;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dgGroupColShare;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dgGroupColSync;
        private System.Windows.Forms.LinkLabel linkLabelAddGroup;
        private System.Windows.Forms.ComboBox cmbFileFolderPermissions;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.LinkLabel linkLabelShareURL;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel6;
        private System.Windows.Forms.RadioButton radPublicShare;
        private System.Windows.Forms.RadioButton radPrivateShare;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.RadioButton radSetPasswordNo;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel7;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblSharePath;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblShareUrl;
        private System.Windows.Forms.Label lblSharePermissions;
        private System.Windows.Forms.TabControl tabShareSettings;
        private System.Windows.Forms.TabPage tabShareOptions;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Label lblEmailFileChangeNotifications;
        private System.Windows.Forms.Label lblShareExpires;
        private System.Windows.Forms.Label lblShareName;
        private System.Windows.Forms.TextBox txtShareName;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.RadioButton radExpiresNo;
        private System.Windows.Forms.RadioButton radExpiresYes;
        private System.Windows.Forms.DateTimePicker datePickerExpires;
        private System.Windows.Forms.Label lblUploadSizeLimit;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
        private System.Windows.Forms.RadioButton radUnlimited;
        private System.Windows.Forms.RadioButton radLimited;
        private System.Windows.Forms.TextBox txtUploadSizeLimit;
        private System.Windows.Forms.Label lblSizeNA;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
        private System.Windows.Forms.RadioButton radNotificationYes;
        private System.Windows.Forms.RadioButton radNotificationNo;
        private System.Windows.Forms.TabPage tabPublicShare;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.Label lblSharePassword;
        private System.Windows.Forms.Label lblFileFolderPermissions;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel5;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblTitle;
        private Telerik.WinControls.UI.RadButton btnSave;
        private Telerik.WinControls.UI.RadButton btnRemoveShare;
        private Telerik.WinControls.UI.RadButton btnAddLinkToEmail;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
    }
}
