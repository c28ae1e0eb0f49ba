/*
 * Builds the settings window as an MDI container. The account page is docked in as a maximized
 * child, and a scrolling panel below it holds the e-mail, upload, proxy and language groups. Table
 * and AddRow are shared with AccountSettings, so both pages lay out groups the same way.
 * ShowSettings copies stored values into the controls once at construction, and SaveSettings
 * copies them back on Save. Both must agree on the encodings: "attachment"/"link", "top"/"end",
 * "1"/"0", "|||" for line breaks, and encrypted proxy credentials. The password-share flag lives
 * in a separate key-value store, not in the settings object.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FC_Outlook_AddIn.Library;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Data;
using static ZENLANIX.Common.Translator;

namespace FC_Outlook_AddIn.Settings
{
    /// <summary>
    /// The add-in's settings: the account page, then e-mail (share method, insertion point,
    /// message note, password-protected shares), upload (default folder, auto-upload of large
    /// attachments and its size in MB), proxy and language. Save writes them through
    /// SettingsManager. The account page is its MDI child, where AddinModule.GetActiveForm finds
    /// it; messages that come to this form go to that page.
    /// </summary>
    public class SettingsHome : Form, IMessageHandler
    {
        /// <summary>
        /// This field is created before the constructor body runs, so accountSettings.Height
        /// already reflects its laid-out group when the content panel is sized.
        /// </summary>
        private readonly AccountSettings accountSettings = new AccountSettings();
        private readonly RadioButton rbLink = new RadioButton { Text = Translate.GetString("sendaslink"), AutoSize = true };
        private readonly RadioButton rbAttachment = new RadioButton { Text = Translate.GetString("sendasattachment"), AutoSize = true };
        private readonly RadioButton rbTop = new RadioButton { Text = "Top of the message", AutoSize = true };
        private readonly RadioButton rbEnd = new RadioButton { Text = "End of the message", AutoSize = true };
        private readonly CheckBox chkPasswordShare = new CheckBox { Text = Translate.GetString("passwordprotectedshare"), AutoSize = true };
        private readonly TextBox txtMessageNote = new TextBox { Width = 260, Height = 50, Multiline = true };
        private readonly TextBox txtUploadPath = new TextBox { Width = 180 };
        private readonly CheckBox chkAutoUpload = new CheckBox { Text = Translate.GetString("autouploadattachments"), AutoSize = true };
        /// <summary>
        /// Minimum stays at the default 0. A saved size of 0 makes OutlookItemEvents warn for any
        /// attachment larger than 0 bytes when auto-upload is on.
        /// </summary>
        private readonly NumericUpDown numAutoUploadSize = new NumericUpDown { Maximum = 100000, Width = 80 };
        private readonly CheckBox chkProxy = new CheckBox { Text = Translate.GetString("proxy"), AutoSize = true };
        private readonly TextBox txtProxyHost = new TextBox { Width = 260 };
        private readonly TextBox txtProxyPort = new TextBox { Width = 80 };
        private readonly TextBox txtProxyUser = new TextBox { Width = 260 };
        private readonly TextBox txtProxyPassword = new TextBox { Width = 260, UseSystemPasswordChar = true };
        /// <summary>
        /// DropDownList allows only the four listed codes, so SelectedItem is always one of them
        /// once ShowSettings has set it.
        /// </summary>
        private readonly ComboBox cmbLanguage = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        public SettingsHome()
        {
            Text = Translate.GetString("settings");
            IsMdiContainer = true;
            ClientSize = new Size(470, 600);
            StartPosition = FormStartPosition.CenterScreen;
            // The scrolling panel gets 545 pixels minus the account page's height. With a
            // 450-pixel account page it would be 95 pixels tall, and the groups scroll inside it.
            FlowLayoutPanel content = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 545 - accountSettings.Height, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };

            // Each Table call adds a new group box to content, so the groups appear top-down in
            // the order they are created here.
            TableLayoutPanel email = Table(content, Translate.GetString("sharesettings"));
            // Choice puts each radio pair in its own panel. Radio buttons are mutually exclusive
            // per container, so link/attachment and top/end toggle independently.
            AddRow(email, Translate.GetString("sendfileshareas"), Choice(rbLink, rbAttachment));
            AddRow(email, Translate.GetString("insertsharedetailat"), Choice(rbTop, rbEnd));
            AddRow(email, "", chkPasswordShare);
            AddRow(email, "Message note", txtMessageNote);

            TableLayoutPanel upload = Table(content, Translate.GetString("uploadsettings"));
            FlowLayoutPanel uploadPath = new FlowLayoutPanel { AutoSize = true };
            Button btnBrowse = new Button { Text = Translate.GetString("browse"), AutoSize = true };
            btnBrowse.Click += (sender, e) => BrowseUploadPath();
            uploadPath.Controls.Add(txtUploadPath);
            uploadPath.Controls.Add(btnBrowse);
            AddRow(upload, Translate.GetString("defaultuploadfolder"), uploadPath);
            AddRow(upload, "", chkAutoUpload);
            AddRow(upload, Translate.GetString("attachsettingsmaxsizelabel") + " (MB)", numAutoUploadSize);

            TableLayoutPanel proxy = Table(content, Translate.GetString("proxysettings"));
            AddRow(proxy, "", chkProxy);
            AddRow(proxy, Translate.GetString("proxyhost"), txtProxyHost);
            AddRow(proxy, Translate.GetString("proxyport"), txtProxyPort);
            AddRow(proxy, Translate.GetString("proxyusername"), txtProxyUser);
            AddRow(proxy, Translate.GetString("proxypassword"), txtProxyPassword);

            TableLayoutPanel language = Table(content, "Language");
            cmbLanguage.Items.AddRange(new object[] { "en", "de", "fr", "es" });
            AddRow(language, "Language", cmbLanguage);

            // Cancel is added first in a right-to-left row, so Save appears to its left. Cancel
            // only closes the form and writes nothing.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            Button btnSave = new Button { Text = Translate.GetString("save"), AutoSize = true };
            btnSave.Click += (sender, e) => SaveSettings();
            Button btnCancel = new Button { Text = Translate.GetString("cancel"), AutoSize = true };
            btnCancel.Click += (sender, e) => Close();
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnSave);
            Controls.Add(buttons);
            Controls.Add(content);

            // ShowSettings fills the controls before the form is shown, so no stored value is
            // overwritten by control defaults.
            ShowSettings();
            // Setting MdiParent works only because IsMdiContainer was set to true earlier in the
            // constructor. The child is shown in Load, once the parent window exists.
            accountSettings.MdiParent = this;
            Load += (sender, e) =>
            {
                accountSettings.WindowState = FormWindowState.Maximized;
                accountSettings.Show();
            };
        }

        /// <summary>A titled group of label and control rows, added to parent.</summary>
        internal static TableLayoutPanel Table(Control parent, string title)
        {
            // The group gets no size here; AddRow sets it after each row is added.
            GroupBox group = new GroupBox { Text = title };
            TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill };
            group.Controls.Add(table);
            parent.Controls.Add(group);
            return table;
        }

        /// <summary>
        /// Adds a label and a control as the next row of the two-column table, then resizes the
        /// enclosing group box. The width is fixed at 440, and the height is the table's preferred
        /// height plus 24 for the group's caption and border, recomputed on every call so the box
        /// always fits all rows.
        /// </summary>
        internal static void AddRow(TableLayoutPanel table, string label, Control control)
        {
            // MaximumSize width 150 with height 0 wraps long labels onto more lines instead of
            // widening the column. The top padding of 5 lines the text up with the control beside
            // it.
            table.Controls.Add(new Label { Text = label, AutoSize = true, MaximumSize = new Size(150, 0), Padding = new Padding(0, 5, 0, 0) });
            table.Controls.Add(control);
            table.Parent.Size = new Size(440, table.GetPreferredSize(Size.Empty).Height + 24);
        }

        private static Control Choice(RadioButton first, RadioButton second)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown };
            panel.Controls.Add(first);
            panel.Controls.Add(second);
            return panel;
        }

        private void ShowSettings()
        {
            ZENLANIX.Common.Schema.Settings settings = new SettingsManager().GetSettings();
            // Any stored value other than "attachment" shows as link, and any value other than
            // "top" shows as end. Exactly one button of each pair is checked.
            rbAttachment.Checked = settings.EmailSetting.ShareMethod == "attachment";
            rbLink.Checked = !rbAttachment.Checked;
            rbTop.Checked = settings.EmailSetting.InsertionPoint == "top";
            rbEnd.Checked = !rbTop.Checked;
            chkPasswordShare.Checked = new KeyValueData().getKeyValue("sharetype") == "1";
            // Line breaks are stored as "|||". "a|||b" shows as two lines, and a null note shows
            // as empty.
            txtMessageNote.Text = (settings.EmailSetting.MessageNote ?? "").Replace("|||", Environment.NewLine);
            txtUploadPath.Text = settings.UploadSetting.UploadPath;
            chkAutoUpload.Checked = settings.UploadSetting.AutoUpload == "1";
            // NumericUpDown.Value throws outside Minimum..Maximum, so a stored 250000 is shown as
            // 100000.
            numAutoUploadSize.Value = Math.Min(settings.UploadSetting.AutoUploadSize, (long)numAutoUploadSize.Maximum);
            chkProxy.Checked = settings.Proxy.ProxySupport;
            txtProxyHost.Text = settings.Proxy.ProxyServer;
            txtProxyPort.Text = settings.Proxy.ProxyPort;
            txtProxyUser.Text = StringCipher.Decrypt(settings.Proxy.ProxyUsername ?? "");
            txtProxyPassword.Text = StringCipher.Decrypt(settings.Proxy.ProxyPassword ?? "");
            // A stored code that is not one of the four listed falls back to "en".
            cmbLanguage.SelectedItem = cmbLanguage.Items.Contains(settings.LanguageCode) ? settings.LanguageCode : "en";
        }

        private void BrowseUploadPath()
        {
            // The selector is shown modelessly, so Show returns at once. The text box changes
            // later, when OnFolderSelected fires with the chosen path in Content.
            FolderSelector selector = new FolderSelector();
            selector.Text = Translate.GetString("defaultuploadfolder");
            selector.OnFolderSelected += (sender, args) => txtUploadPath.Text = args.Content;
            selector.Show();
        }

        private void SaveSettings()
        {
            SettingsManager manager = new SettingsManager();
            // Starting from the stored settings keeps the fields this form does not edit, such as
            // the account and the Rmc values.
            ZENLANIX.Common.Schema.Settings settings = manager.GetSettings();
            settings.EmailSetting.ShareMethod = rbAttachment.Checked ? "attachment" : "link";
            settings.EmailSetting.InsertionPoint = rbTop.Checked ? "top" : "end";
            // This reverses ShowSettings, so two typed lines "a" and "b" are stored as "a|||b".
            settings.EmailSetting.MessageNote = txtMessageNote.Text.Replace(Environment.NewLine, "|||");
            settings.UploadSetting.UploadPath = txtUploadPath.Text;
            settings.UploadSetting.AutoUpload = chkAutoUpload.Checked ? "1" : "0";
            settings.UploadSetting.AutoUploadSize = (long)numAutoUploadSize.Value;
            settings.Proxy.ProxySupport = chkProxy.Checked;
            settings.Proxy.ProxyServer = txtProxyHost.Text;
            settings.Proxy.ProxyPort = txtProxyPort.Text;
            // Proxy credentials are kept encrypted, as the proxies read them.
            settings.Proxy.ProxyUsername = Utility.IsEmpty(txtProxyUser.Text) ? "" : StringCipher.Encrypt(txtProxyUser.Text);
            // An empty credential is saved as "" rather than as an encrypted empty string, which
            // matches the "" that ShowSettings decrypts for a missing value.
            settings.Proxy.ProxyPassword = Utility.IsEmpty(txtProxyPassword.Text) ? "" : StringCipher.Encrypt(txtProxyPassword.Text);
            settings.LanguageCode = (string)cmbLanguage.SelectedItem;
            manager.SetSettings(settings);
            // The password-share flag is written to the key-value store after the main settings,
            // as "1" or "0".
            new KeyValueData().upsertKeyValue("sharetype", chkPasswordShare.Checked ? "1" : "0");
            Close();
        }

        public void ProcessMessage(int code)
        {
            // Every code goes to the account page, which changes its status only for its own three
            // codes.
            accountSettings.ProcessMessage(code);
        }
    }
}
