/*
 * A dialog for editing one server-side share: setShareDetail fills every control from a
 * ShareDetail and keeps a clone in m_shareObj, and the event handlers send each change to the
 * server through a new ShareProxy built from the stored server URL and cookie string. Access mode,
 * public permissions and guest or group rights are sent as soon as the user changes them. Share
 * Options fields are sent together only when Update Share is clicked. After most server calls,
 * refreshView fetches the share again, passes it back through setShareDetail and messages the
 * add-in module, so the dialog shows the server's state rather than the user's edits. The caller
 * must run setShareDetail before the dialog is used, because the handlers read the share's ID and
 * location from m_shareObj.
 */
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Proxy;
using ZENLANIX.Common.Schema;
using static ZENLANIX.Common.Translator;
using FC_OfficeHelper_AddIn.Common;
using FC_OfficeHelper_AddIn.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace FC_OfficeHelper_AddIn
{
    public partial class ShareAdvanced : RadForm
    {

        #region Private Variables
        /// <summary>
        /// Entry box for a guest email. Its TextValueChangedEvent carries the typed text to
        /// AddGuestWidget_TextValueChangedEvent, which adds that guest to the current share.
        /// </summary>
        TextBoxDialog addGuestWidget = new TextBoxDialog();
        /// <summary>
        /// Group picker that linkLabelAddGroup_LinkClicked fills from the server's group list. Its
        /// OnButtonClick passes the chosen groupid to AddGroupWidget_OnButtonClick.
        /// </summary>
        DropDownDialog addGroupWidget = new DropDownDialog();

        /// <summary>
        /// Null until setShareDetail runs. Every handler except the permissions combo reads ShareID
        /// or ShareLocation from it, so setShareDetail must be called before the dialog is shown.
        /// </summary>
        ShareDetail m_shareObj;
        /// <summary>
        /// Read once when the form is built. Each handler creates its own ShareProxy from this
        /// value and cookiestring, so later settings changes do not reach an open dialog.
        /// </summary>
        private string url = new SettingsManager().GetSettings().ServerUrl;
        private string cookiestring = new SettingsManager().GetSettings().CookieString;
        #endregion
        #region Constructor
        /// <summary>
        /// Wires events before setUI. Binding the permissions combo inside setUI therefore already
        /// raises its SelectedIndexChanged handler, which returns early while m_shareObj is null.
        /// </summary>
        public ShareAdvanced()
        {
            InitializeComponent();
            registerEvents();
            setUI();
            // Runs after setUI, so the window caption ends up as the "advancedshareoptionstitle"
            // string and replaces the one setUI set.
            SetTranslations();
        }

        #endregion

        #region Public Methods

        #endregion

        #region Private Methods
        private void AddEvents()
        {
        }

        /// <summary>
        /// Fills labels, radios, tabs and buttons from Translate keys, replacing the designer
        /// texts. For example, "Never Expires" becomes the "no" string.
        /// </summary>
        private void SetTranslations()
        {
            lblEmailFileChangeNotifications.Text = Translate.GetString("emailfilechangenotifications");
            lblFileFolderPermissions.Text = Translate.GetString("folderpermissions");
            lblShareExpires.Text = Translate.GetString("shareexpires");
            lblShareName.Text = Translate.GetString("sharename");
            lblSharePassword.Text = Translate.GetString("sharepassword");
            lblSharePath.Text = Translate.GetString("sharepath");
            lblSharePermissions.Text = Translate.GetString("sharepermissions");
            lblShareUrl.Text = Translate.GetString("shareurl");

            lblSizeNA.Text = Translate.GetString("notapplicable");
            lblTitle.Text = Translate.GetString("advancedshareoptionstitle");
            lblUploadSizeLimit.Text = Translate.GetString("uploadsizelimit");

            radExpiresNo.Text = Translate.GetString("no");
            radExpiresYes.Text = Translate.GetString("yes");
            radLimited.Text = Translate.GetString("limited");
            radNotificationNo.Text = Translate.GetString("no");
            radNotificationYes.Text = Translate.GetString("yes");
            radPrivateShare.Text = Translate.GetString("allowspecificusersgroups");
            radPublicShare.Text = Translate.GetString("alloweveryone");
            radSetPasswordNo.Text = Translate.GetString("no");
            radSetPasswordYes.Text = Translate.GetString("yes");
            radUnlimited.Text = Translate.GetString("unlimited");

            tabGroup.Text = Translate.GetString("group");
            tabGuest.Text = Translate.GetString("guest");
            tabPrivateShare.Text = Translate.GetString("privatesharesettings");
            tabPublicShare.Text = Translate.GetString("publicsharesettings");
            tabShareOptions.Text = Translate.GetString("shareoptions");

            btnRemoveShare.Text = Translate.GetString("removeshare");
            btnSave.Text = Translate.GetString("updateshare");
            btnAddLinkToEmail.Text = Translate.GetString("addsharelinktoemail");

            this.Text = Translate.GetString("advancedshareoptionstitle");
        }
                
        /// <summary>
        /// Register events to controls
        /// </summary>
        private void registerEvents()
        {
            //add extra widgets
            addGuestWidget.TextValueChangedEvent += AddGuestWidget_TextValueChangedEvent;
            addGroupWidget.OnButtonClick += AddGroupWidget_OnButtonClick;

            radPublicShare.CheckedChanged += radPublicShare_CheckedChanged;
            radPrivateShare.CheckedChanged += radPrivateShare_CheckedChanged;

            //guests and groups
            linkLabelAddUser.LinkClicked += linkLabelAddUser_LinkClicked;
            dgUser.CellContentClick += dgUser_CellContentClick;
            linkLabelAddGroup.LinkClicked += linkLabelAddGroup_LinkClicked;
            dgGroup.CellContentClick += dgGroup_CellContentClick;

            //share settings
            radExpiresNo.CheckedChanged += radExpiresNo_CheckedChanged;
            radExpiresYes.CheckedChanged += radExpiresYes_CheckedChanged;
            radUnlimited.CheckedChanged += radUnlimited_CheckedChanged;
            radLimited.CheckedChanged += radLimited_CheckedChanged;
            radSetPasswordYes.CheckedChanged += radSetPasswordYes_CheckedChanged;
            radSetPasswordNo.CheckedChanged += radSetPasswordNo_CheckedChanged;            
            cmbFileFolderPermissions.SelectedIndexChanged += cmbFileFolderPermissions_SelectedIndexChanged;


            btnSave.Click += btnSave_Click;
            btnRemoveShare.Click += btnRemoveShare_Click;
            btnAddLinkToEmail.Click += btnAddLinkToEmail_Click;

            // Hides the email button, so btnAddLinkToEmail_Click cannot be reached from the UI.
            btnAddLinkToEmail.Visible = false; //not implemented
        }

        /// <summary>
        /// Configure the UI
        /// </summary>
        private void setUI()
        {
            //this is needed for visual styles to be applied
            this.ElementTree.EnableApplicationThemeName = false;
            this.ThemeName = "Fluent";

            //font
            lblTitle.Font = new Font("Arial", 18, FontStyle.Regular);
            lblTitle.ForeColor = Color.FromArgb(19, 108, 173);
            this.Text = Translate.GetString("advancedshareoptions");
            this.Icon = Resource1.talterex;
            // These values must stay in step with the switch in
            // cmbFileFolderPermissions_SelectedIndexChanged and the flag mapping in setShareDetail.
            if (cmbFileFolderPermissions.Items.Count == 0)
            {
                var dataSource = new[]
                {
                    new { Text = "View + Download", Value = "vd" },
                    new { Text = "View + Download + Upload", Value = "vdu" },
                    new { Text = "View + Upload", Value = "vu" },
                    new { Text = "ViewOnly", Value = "v" },
                    new { Text = "UploadOnly", Value = "u" }
                };
                this.cmbFileFolderPermissions.DisplayMember = "Text";
                this.cmbFileFolderPermissions.ValueMember = "Value";
                this.cmbFileFolderPermissions.DataSource = dataSource;
                this.cmbFileFolderPermissions.SelectedValue = "vd";
            }
            // Only the guest widget gets a title here. The group widget's header is set each time
            // it opens.
            addGuestWidget.SetTitle(Translate.GetString("addguestemail"));
            btnAddLinkToEmail.Select();
        }
        #endregion
        #region Event Handler 
        /// <summary>
        /// args.Content is the text entered in the guest box and is sent unchanged as the guest to
        /// add. On failure the server message is shown and the view is left as it was. On success
        /// refreshView reloads the grids so the new guest row appears.
        /// </summary>
        private void AddGuestWidget_TextValueChangedEvent(object o, SetControlValueEventArgs args)
        {
            ShareProxy proxy = new ShareProxy(url, cookiestring);
            string message = "";

            if (!proxy.addUserToShare(m_shareObj.ShareID, args.Content, ref message))
            {
                MessageBox.Show(message);
                return;
            }

            refreshView();
        }

        /// <summary>
        /// Same flow as adding a guest, using the groupid value taken from the bound group table.
        /// </summary>
        private void AddGroupWidget_OnButtonClick(object sender, string groupid)
        {
            ShareProxy proxy = new ShareProxy(url, cookiestring);
            string message = "";

            if (!proxy.addGroupToShare(m_shareObj.ShareID, groupid, ref message))
            {
                MessageBox.Show(message);
                return;
            }

            refreshView();
        }

        /// <summary>
        /// Reloads the share by its location and passes it through setShareDetail, so every control
        /// ends up showing the server's state. The add-in module is then messaged.
        /// </summary>
        private void refreshView()
        {
            ShareProxy proxy = new ShareProxy(url, cookiestring);
            ShareDetail output = new ShareDetail();
            string message = "";

            // The return value and message are ignored. If the call fails, setShareDetail receives
            // whatever quickShare left in output, starting from a freshly constructed ShareDetail.
            proxy.quickShare(m_shareObj.ShareLocation, ref output, ref message);
            this.setShareDetail(output);
            Library.Helper.CurrentModule.SendMessage((int)Library.CommonMessageCode.SHAREINFO_REFRESH);
        }

        /// <summary>
        /// Setting share status
        /// </summary>
        /// <param name="share"></param>
        public void setShareDetail(ShareDetail share)
        {
            // The access and permission handlers would call the server on every programmatic
            // change below, so they are detached here. They must be re-attached at the end, or user
            // clicks stop taking effect.
            this.radPublicShare.CheckedChanged -= radPublicShare_CheckedChanged;
            this.radPrivateShare.CheckedChanged -= radPrivateShare_CheckedChanged;
            this.cmbFileFolderPermissions.SelectedIndexChanged -= cmbFileFolderPermissions_SelectedIndexChanged;

            // Keeps a clone, so changes the caller later makes to the object it passed do not
            // alter the ID and location the handlers use.
            m_shareObj = (ShareDetail)share.Clone();

            // Replaces the "advancedshareoptionstitle" text that SetTranslations gave the title
            // label with the "advancedshareoptions" string.
            lblTitle.Text = Translate.GetString("advancedshareoptions");

            linkLabelShareURL.Text = share.ShareURL;
            txtShareName.Text = share.ShareName;
            lblSharePath.Text = share.ShareLocation;

            // A radio is set only when it is not already in the wanted state, which avoids extra
            // CheckedChanged events. Either way, the matching settings tab is shown.
            if (share.AllowPublicAccess)
            {
                if (!radPublicShare.Checked)
                {
                    radPublicShare.Checked = true;
                    radPrivateShare.Checked = false;
                }
                showShareSettings(true);
            }
            else
            {
                if (!radPrivateShare.Checked)
                {
                    radPublicShare.Checked = false;
                    radPrivateShare.Checked = true;
                }
                showShareSettings(false);
            }

            // DateTime.MinValue means the share has no expiry. Any later value checks Expires and
            // loads the date picker.
            if (share.ValidityPeriod > DateTime.MinValue)
            {
                datePickerExpires.Value = share.ValidityPeriod;
                radExpiresYes.Checked = true;
                datePickerExpires.Visible = true;
            }
            else
            {
                datePickerExpires.Visible = false;
                radExpiresNo.Checked = true;
            }

            // A limit of 0 or below means unlimited. For example, a stored 7.256 is shown as
            // "7.26" with the Limited radio checked.
            if (share.ShareSizeLimit > 0)
            {
                txtUploadSizeLimit.Visible = true;
                txtUploadSizeLimit.Text = Math.Round(share.ShareSizeLimit, 2).ToString();
                radLimited.Checked = true;
            }
            else
            {
                txtUploadSizeLimit.Visible = false;
                txtUploadSizeLimit.Text = "";
                radUnlimited.Checked = true;
            }

            if (share.HideNotifications)
            {
                radNotificationNo.Checked = true;
            }
            else
            {
                radNotificationYes.Checked = true;
            }

            // AllowPublicUpload is tested first, so AllowPublicUploadOnly is only considered when
            // upload is off. Upload plus view-only gives "vu", upload alone gives "vdu", and no
            // flags at all give "vd". The mapping must stay the inverse of the switch in
            // cmbFileFolderPermissions_SelectedIndexChanged.
            if (share.AllowPublicUpload)
            {
                if (share.AllowPublicViewOnly)
                {
                    cmbFileFolderPermissions.SelectedValue = "vu";
                }
                else
                {
                    cmbFileFolderPermissions.SelectedValue = "vdu";
                }
            }
            else if (share.AllowPublicViewOnly)
            {
                cmbFileFolderPermissions.SelectedValue = "v";
            }
            else if (share.AllowPublicUploadOnly)
            {
                cmbFileFolderPermissions.SelectedValue = "u";
            }
            else
            {
                cmbFileFolderPermissions.SelectedValue = "vd";
            }


            // Shows the stored password in the text box when one is set. Otherwise the box is
            // cleared and hidden, so a save sends an empty password.
            if (share.IsPasswordProtected)
            {
                radSetPasswordYes.Checked = true;
                txtPassword.Text = share.SharePassword;
                txtPassword.Visible = true;
            }
            else
            {
                radSetPasswordNo.Checked = true;
                txtPassword.Text = "";
                txtPassword.Visible = false;
            }

            // The grids are rebound only for private shares, so a public share leaves whatever the
            // grids held before. For a file, the user upload and sync columns (3 and 5) and the
            // group upload and sync columns (4 and 6) are hidden. Group column 0, the groupid,
            // stays hidden in both cases, but its value can still be read.
            if (!share.AllowPublicAccess)
            {
                if (share.IsDir)
                {
                    dgUser.Columns[0].Visible = true;
                    dgUser.Columns[1].Visible = true;
                    dgUser.Columns[2].Visible = true;
                    dgUser.Columns[3].Visible = true;
                    dgUser.Columns[4].Visible = true;
                    dgUser.Columns[5].Visible = true;
                    dgGroup.Columns[0].Visible = false;
                    dgGroup.Columns[1].Visible = true;
                    dgGroup.Columns[2].Visible = true;
                    dgGroup.Columns[3].Visible = true;
                    dgGroup.Columns[4].Visible = true;
                    dgGroup.Columns[5].Visible = true;
                    dgGroup.Columns[6].Visible = true;
                }
                else
                {
                    dgUser.Columns[0].Visible = true;
                    dgUser.Columns[1].Visible = true;
                    dgUser.Columns[2].Visible = true;
                    dgUser.Columns[3].Visible = false;
                    dgUser.Columns[4].Visible = true;
                    dgUser.Columns[5].Visible = false;
                    dgGroup.Columns[0].Visible = false;
                    dgGroup.Columns[1].Visible = true;
                    dgGroup.Columns[2].Visible = true;
                    dgGroup.Columns[3].Visible = true;
                    dgGroup.Columns[4].Visible = false;
                    dgGroup.Columns[5].Visible = true;
                    dgGroup.Columns[6].Visible = false;
                }
                // With AutoGenerateColumns off, only the designer columns appear. They bind
                // through their DataPropertyName values: email, read, download, write, share and
                // sync, plus groupid and groupname for groups.
                dgUser.AutoGenerateColumns = false;
                dgUser.DataSource = share.ShareUsers;
                dgGroup.AutoGenerateColumns = false;
                dgGroup.DataSource = share.ShareGroups;
            }
            else
            {
                // Public permission choices can only be changed for a folder. For a file, the
                // combo shows the mapped value but is disabled.
                if (share.IsDir)
                {
                    this.cmbFileFolderPermissions.Enabled = true;
                }
                else
                {
                    this.cmbFileFolderPermissions.Enabled = false;
                }
            }

            // Upload size limits apply only to folders. For a file, the radios are hidden and the
            // "not applicable" label shows instead.
            if (share.IsDir)
            {
                radLimited.Visible = true;
                radUnlimited.Visible = true;
                lblSizeNA.Visible = false;
            }
            else
            {
                radLimited.Visible = false;
                radUnlimited.Visible = false;
                lblSizeNA.Visible = true;
            }

            // When the share's default forbids changing access, both access radios are disabled,
            // so the user cannot switch between public and private.
            if (share.DefaultDisallowShareChange)
            {
                radPrivateShare.Enabled = false;
                radPublicShare.Enabled = false;
            }
            else
            {
                radPrivateShare.Enabled = true;
                radPublicShare.Enabled = true;
            }

            // Re-attaching here restores the handlers that were detached at the top of this
            // method.
            this.radPublicShare.CheckedChanged += radPublicShare_CheckedChanged;
            this.radPrivateShare.CheckedChanged += radPrivateShare_CheckedChanged;
            this.cmbFileFolderPermissions.SelectedIndexChanged += cmbFileFolderPermissions_SelectedIndexChanged;
        }

        /// <summary>
        /// Both access radios sit in one panel, so checking one unchecks the other and both
        /// handlers fire. Each acts only for the radio that became checked.
        /// </summary>
        private void radPublicShare_CheckedChanged(object sender, EventArgs e)
        {
            if (radPublicShare.Checked)
            {
                ShareProxy proxy = new ShareProxy(url, cookiestring);
                string message = "";

                // Switching to public sends every permission flag false, which setShareDetail shows
                // as "View + Download".
                if (!proxy.setAllowPublicAccess(m_shareObj.ShareID, true, false, false, false, ref message))
                {
                    radPublicShare.Checked = false;
                    MessageBox.Show(message);
                    radPrivateShare.Checked = true;
                    return;
                }
                refreshView();
            }
        }

        private void radPrivateShare_CheckedChanged(object sender, EventArgs e)
        {
            if (radPrivateShare.Checked)
            {
                ShareProxy proxy = new ShareProxy(url, cookiestring);
                string message = "";

                // Turns public access off and sends all three permission flags as false. On
                // failure the radios are put back to public and the server message is shown.
                if (!proxy.setAllowPublicAccess(m_shareObj.ShareID, false, false, false, false, ref message))
                {
                    radPrivateShare.Checked = false;
                    MessageBox.Show(message);
                    radPublicShare.Checked = true;
                    return;
                }
                refreshView();
            }
        }

        /// <summary>
        /// Shows only the public or the private settings tab; the other is removed. Removed pages
        /// remain in their fields so they can be added back later. Add appends to the end, after
        /// Share Options. The Contains checks stop the same page from being added twice.
        /// </summary>
        private void showShareSettings(bool allowPublicAccess)
        {
            if (allowPublicAccess)
            {
                if (tabShareSettings.TabPages.Contains(tabPrivateShare))
                {
                    tabShareSettings.TabPages.Remove(tabPrivateShare);
                }
                if (!tabShareSettings.TabPages.Contains(tabPublicShare))
                {
                    tabShareSettings.TabPages.Add(tabPublicShare);
                }                
            }
            else
            {
                if (tabShareSettings.TabPages.Contains(tabPublicShare))
                {
                    tabShareSettings.TabPages.Remove(tabPublicShare);
                }
                if (!tabShareSettings.TabPages.Contains(tabPrivateShare))
                {
                    tabShareSettings.TabPages.Add(tabPrivateShare);
                }
            }
        }
        /// <summary>
        /// Only shows the guest entry box. The server call happens when the box raises
        /// TextValueChangedEvent.
        /// </summary>
        private void linkLabelAddUser_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            addGuestWidget.Show();
        }

        private void dgUser_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            MessageBox.Show("Clicked");
        }

        /// <summary>
        /// CellContentClick fires when a checkbox is clicked. EditedFormattedValue reads the
        /// checkbox's new state before the edit is committed. Clicks on the header row (index -1)
        /// or the Guest text column do nothing. The guest is identified by the email shown in
        /// column 0.
        /// </summary>
        private void dgUser_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            ShareProxy proxy = new ShareProxy(url, cookiestring);
            string guest;
            string message = "";
            bool status = false;
            guest = (string)dgUser[0, e.RowIndex].FormattedValue;

            // A click in column 1 removes the guest's access to the share completely instead of
            // setting a flag. A successful removal reloads the view, so the guest's row
            // disappears.
            if (e.ColumnIndex == 1)
            {
                //delete
                bool value = (bool)dgUser[1, e.RowIndex].EditedFormattedValue;
                status = proxy.deleteUserAccessForShare(m_shareObj.ShareID, guest, ref message);
                if (status)
                {
                    refreshView();
                }

            }
            else if (e.ColumnIndex == 2)
            {
                //download
                bool value = (bool)dgUser[2, e.RowIndex].EditedFormattedValue;
                // Columns 2 to 5 map to the server right names download, write, share and sync. On
                // success no reload happens, and the grid keeps the user's edit as it is.
                status = proxy.setUserAccessForShare(m_shareObj.ShareID, guest, "download", value, ref message);
            }
            else if (e.ColumnIndex == 3)
            {
                //upload
                bool value = (bool)dgUser[3, e.RowIndex].EditedFormattedValue;
                status = proxy.setUserAccessForShare(m_shareObj.ShareID, guest, "write", value, ref message);
            }
            else if (e.ColumnIndex == 4)
            {
                //share
                bool value = (bool)dgUser[4, e.RowIndex].EditedFormattedValue;
                status = proxy.setUserAccessForShare(m_shareObj.ShareID, guest, "share", value, ref message);
            }
            else if (e.ColumnIndex == 5)
            {
                //sync
                bool value = (bool)dgUser[5, e.RowIndex].EditedFormattedValue;
                status = proxy.setUserAccessForShare(m_shareObj.ShareID, guest, "sync", value, ref message);
            }
            else
            {
                return;
            }
            // On any failure the server message is shown and the view is reloaded, so the checkbox
            // returns to the server's value.
            if (!status)
            {
                MessageBox.Show(message);
                refreshView();
            }

        }

        private void linkLabelAddGroup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DataSet output = new DataSet();
            // If the search fails, or no table named "group" comes back, nothing is shown. The
            // picker displays groupname and returns groupid.
            if (GroupProxy.searchGroups(url, cookiestring, ref output))
            {
                foreach (DataTable attr in output.Tables)
                {
                    if (attr.TableName == "group")
                    {
                        addGroupWidget.Header = Translate.GetString("selectgroupname");
                        addGroupWidget.BindData(attr, "groupname", "groupid");
                        addGroupWidget.Show();
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the guest grid, but shifted by one column because column 0 holds the hidden
        /// groupid. Column 2 removes the group, and columns 3 to 6 set download, write, share and
        /// sync.
        /// </summary>
        private void dgGroup_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            ShareProxy proxy = new ShareProxy(url, cookiestring);
            string groupid;
            string message = "";
            bool status = false;
            // The group is identified by its hidden groupid cell, not by the visible name in
            // column 1.
            groupid = (string)dgGroup[0, e.RowIndex].FormattedValue;

            if (e.ColumnIndex == 2)
            {
                //delete
                bool value = (bool)dgGroup[2, e.RowIndex].EditedFormattedValue;
                status = proxy.deleteGroupAccessForShare(m_shareObj.ShareID, groupid, ref message);
                if (status)
                {
                    refreshView();
                }
            }
            else if (e.ColumnIndex == 3)
            {
                //download
                bool value = (bool)dgGroup[3, e.RowIndex].EditedFormattedValue;
                status = proxy.setGroupAccessForShare(m_shareObj.ShareID, groupid, "download", value, ref message);
            }
            else if (e.ColumnIndex == 4)
            {
                //upload
                bool value = (bool)dgGroup[4, e.RowIndex].EditedFormattedValue;
                status = proxy.setGroupAccessForShare(m_shareObj.ShareID, groupid, "write", value, ref message);
            }
            else if (e.ColumnIndex == 5)
            {
                //share
                bool value = (bool)dgGroup[5, e.RowIndex].EditedFormattedValue;
                status = proxy.setGroupAccessForShare(m_shareObj.ShareID, groupid, "share", value, ref message);
            }
            else if (e.ColumnIndex == 6)
            {
                //sync
                bool value = (bool)dgGroup[6, e.RowIndex].EditedFormattedValue;
                status = proxy.setGroupAccessForShare(m_shareObj.ShareID, groupid, "sync", value, ref message);
            }
            else
            {
                return;
            }
            if (!status)
            {
                MessageBox.Show(message);
                refreshView();
            }
        }

        /// <summary>
        /// The expiry, size-limit and password radios only change what is visible. Their values
        /// reach the server only through btnSave_Click.
        /// </summary>
        private void radExpiresNo_CheckedChanged(object sender, EventArgs e)
        {
            if (radExpiresNo.Checked)
            {
                datePickerExpires.Visible = false;
            }
        }

        private void radExpiresYes_CheckedChanged(object sender, EventArgs e)
        {
            if (radExpiresYes.Checked)
            {
                datePickerExpires.Visible = true;
            }
        }

        private void radUnlimited_CheckedChanged(object sender, EventArgs e)
        {
            if (radUnlimited.Checked)
            {
                txtUploadSizeLimit.Visible = false;
            }
        }

        private void radLimited_CheckedChanged(object sender, EventArgs e)
        {
            if (radLimited.Checked)
            {
                txtUploadSizeLimit.Visible = true;
            }
        }


        private void radSetPasswordYes_CheckedChanged(object sender, EventArgs e)
        {
            if (radSetPasswordYes.Checked)
            {
                txtPassword.Visible = true;
            }
        }

        private void radSetPasswordNo_CheckedChanged(object sender, EventArgs e)
        {
            if (radSetPasswordNo.Checked)
            {
                txtPassword.Visible = false;
            }
        }

        private void cmbFileFolderPermissions_SelectedIndexChanged(object sender, EventArgs e)
        {
            // m_shareObj is null before the first setShareDetail, including when setUI binds the
            // combo during construction.
            if (this.m_shareObj != null)
            {
                // Public access is always sent as true here, because the combo is used only for
                // public shares. Example: "vu" sets upload and view-only, which setShareDetail
                // maps back to "vu". "vd" falls to default, with every flag false.
                bool allowPublicAccess = true;
                bool allowPublicUpload = false;
                bool allowPublicViewOnly = false;
                bool allowPublicUploadOnly = false;
                string itemValue = cmbFileFolderPermissions.SelectedValue.ToString();
                switch (itemValue)
                {
                    case "vdu":
                        allowPublicUpload = true;
                        break;
                    case "vu":
                        allowPublicUpload = true;
                        allowPublicViewOnly = true;
                        break;
                    case "v":
                        allowPublicViewOnly = true;
                        break;
                    case "u":
                        allowPublicUploadOnly = true;
                        break;
                    default:
                        break;
                }

                ShareProxy shareProxy = new ShareProxy(url, cookiestring);
                string message = "";
                string status = shareProxy.setAllowPublicAccess(this.m_shareObj.ShareID, allowPublicAccess, allowPublicUpload, allowPublicViewOnly, allowPublicUploadOnly, ref message) ? "Updated" : "Update-Fail";

                if (status == "Update-Fail")
                {
                    MessageBox.Show(message);
                }

                // Runs whether the update worked or not, so after a failure the combo returns to
                // the server's setting.
                refreshView();
            }
        }

        /// <summary>
        /// Sends every Share Options field in one update; display and maxDownloads are fixed values.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            string id = m_shareObj.ShareID;
            string name = txtShareName.Text.Trim();
            string path = m_shareObj.ShareLocation;
            string display = "DEFAULT";
            string expiry = "";
            // Expiry is sent only when Expires is checked. It is the picker's date followed by the
            // fixed time in the format string; otherwise it is an empty string.
            if (radExpiresYes.Checked && datePickerExpires.Value > DateTime.MinValue)
            {
                expiry = datePickerExpires.Value.ToString("yyyy-MM-dd 23:36:00");
            }
            // updateShare takes whole numbers: a decimal such as the "12.35" setShareDetail shows is
            // rounded up, so a fractional limit is never sent as 0. A blank box or other text sends
            // 0, which setShareDetail shows as unlimited.
            int size = 0;
            if (radLimited.Checked && txtUploadSizeLimit.Text != "")
            {
                double size_limit = 0;
                if (double.TryParse(txtUploadSizeLimit.Text.Trim(), out size_limit))
                {
                    size = (int)Math.Ceiling(size_limit);
                }
            }
            int maxDownloads = 0;
            bool hideNotifications = radNotificationNo.Checked;
            // The password is sent only when Yes is checked and the box is not blank after
            // trimming. Otherwise an empty string is sent.
            string password = "";
            if (radSetPasswordYes.Checked && txtPassword.Text.Trim() != "")
            {
                password = txtPassword.Text.Trim();
            }
            //update the server
            ShareProxy proxy = new ShareProxy(url, cookiestring);
            string response = "";

            if (!proxy.updateShare(id, name, path, display, expiry, size, maxDownloads, hideNotifications, password, ref response))
            {
                // The formatted text, including the share name, is itself passed to
                // Translate.GetString as the key. The success format has one placeholder, so the
                // server response is not shown there.
                Library.Helper.CurrentModule.SendDesktopAlert(Translate.GetString(string.Format("Failed to update Share {0}. {1}", name, response)), Translate.GetString("Share Update Failed"));
            }
            else
            {
                Library.Helper.CurrentModule.SendDesktopAlert(Translate.GetString(string.Format("Updated Share {0} Successfully", name, response)), Translate.GetString("Share Update Success"));
            }

            // Reloads even after a failed update, which drops the user's unsaved edits in favour
            // of the server's values.
            refreshView();
        }

        private void btnRemoveShare_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(Translate.GetString("confirmremovesharemessage"), Translate.GetString("confirmremovesharetitle"), MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                ShareProxy proxy = new ShareProxy(url, cookiestring);
                string message = "";

                // On success the form is only hidden, not closed, and refreshView is not called
                // because the share is gone. Either way, once the user confirms, the module is
                // sent SHAREINFO_REFRESH after the attempt.
                if (!proxy.deleteShare(m_shareObj.ShareID, ref message))
                {
                    Library.Helper.CurrentModule.SendDesktopAlert(string.Format(Translate.GetString("sharedeletefailedmessage"), m_shareObj.ShareLocation, message), Translate.GetString("fcalerttitle"));
                }
                else
                {

                    Library.Helper.CurrentModule.SendDesktopAlert(string.Format(Translate.GetString("sharedeletesuccessmessage"), m_shareObj.ShareLocation), Translate.GetString("fcalerttitle"));
                    this.Hide();
                }
                Library.Helper.CurrentModule.SendMessage((int)Library.CommonMessageCode.SHAREINFO_REFRESH);
            }
        }

        private void btnAddLinkToEmail_Click(object sender, EventArgs e)
        {
        }
        #endregion

        private void linkLabelShareURL_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Hands the share URL from the last setShareDetail to Process.Start, which opens it
            // with the system's default handler.
            Process.Start(this.m_shareObj.ShareURL);
        }
    }
}
