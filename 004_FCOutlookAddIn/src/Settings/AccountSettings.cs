/*
 * Lays out the account fields in a group built by SettingsHome's static helpers, fills them from
 * the saved settings, and runs login and logout asynchronously. Each outcome is queued in
 * MessageQueue under a code and then announced through AddinModule.SendMessage. That route ends in
 * ProcessMessage here, which reads the queued item back and updates the status label. Only a
 * successful login writes the server URL, user, encrypted password and session cookie to the
 * settings.
 */
using System.Drawing;
using System.Windows.Forms;
using FC_Outlook_AddIn.Library;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Proxy;
using static ZENLANIX.Common.Translator;

namespace FC_Outlook_AddIn.Settings
{
    /// <summary>
    /// The account page of SettingsHome: server, user and password, login and logout. It is
    /// SettingsHome's MDI child, named "Account Settings", where AddinModule.GetActiveForm finds
    /// it; the login and logout results come back to it as messages.
    /// </summary>
    public class AccountSettings : Form, IMessageHandler
    {
        /// <summary>
        /// These are the three codes this page queues and sends. ProcessMessage casts any incoming
        /// code to this type and acts only on these values.
        /// </summary>
        private enum MessageCode
        {
            LOGINSUCCESS = 5101,
            LOGINFAILED = 5102,
            LOGGEDOUT = 5103
        }

        private readonly TextBox txtServerUrl = new TextBox { Width = 260 };
        private readonly TextBox txtUsername = new TextBox { Width = 260 };
        private readonly TextBox txtPassword = new TextBox { Width = 260, UseSystemPasswordChar = true };
        private readonly Label lblStatus = new Label { AutoSize = true };

        public AccountSettings()
        {
            // The page has no border or caption of its own, since SettingsHome shows it maximized
            // inside its MDI area.
            FormBorderStyle = FormBorderStyle.None;
            // Set on the accessibility object itself, which Mono does not fill from AccessibleName.
            AccessibilityObject.Name = "Account Settings";
            Text = Translate.GetString("accountsettings");

            // Table puts its group box on this form, and each AddRow resizes that box. After the
            // last row, table.Parent therefore has the full page size.
            TableLayoutPanel table = SettingsHome.Table(this, Text);
            SettingsHome.AddRow(table, Translate.GetString("serverurl"), txtServerUrl);
            SettingsHome.AddRow(table, "Username", txtUsername);
            SettingsHome.AddRow(table, Translate.GetString("password"), txtPassword);
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true };
            Button btnLogin = new Button { Text = Translate.GetString("connect"), AutoSize = true };
            btnLogin.Click += (sender, e) => Login();
            Button btnLogout = new Button { Text = "Logout", AutoSize = true };
            btnLogout.Click += (sender, e) => Logout();
            buttons.Controls.Add(btnLogin);
            buttons.Controls.Add(btnLogout);
            SettingsHome.AddRow(table, "", buttons);
            SettingsHome.AddRow(table, "", lblStatus);
            // Sizing the form to its group gives SettingsHome a real Height to subtract when it
            // sizes the sections below this page.
            ClientSize = table.Parent.Size;

            ZENLANIX.Common.Schema.Settings settings = new SettingsManager().GetSettings();
            txtServerUrl.Text = settings.ServerUrl;
            txtUsername.Text = settings.Username;
            // A stored cookie is what marks the account as logged in. An empty cookie shows the
            // logged-out text.
            lblStatus.Text = Utility.IsEmpty(settings.CookieString) ? Translate.GetString("loggedout") : "Logged in as " + settings.Username;
        }

        private async void Login()
        {
            string url = txtServerUrl.Text.Trim().TrimEnd('/');
            if (Utility.IsEmpty(url) || Utility.IsEmpty(txtUsername.Text))
            {
                MessageBox.Show(Translate.GetString("accountrequired"));
                return;
            }
            // The prefix check is case-sensitive.
            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            {
                MessageBox.Show(Translate.GetString("urlstartwith"));
                return;
            }
            SettingsManager manager = new SettingsManager();
            ZENLANIX.Common.Schema.Settings settings = manager.GetSettings();
            CallbackWithLoginParameters result = await UserProxy.LoginAsync(url, txtUsername.Text, txtPassword.Text,
                settings.RmcSetting.RmcClientID, settings.RmcSetting.RmcClientDisplayName,
                settings.RmcSetting.RmcClientAppVersion, settings.RmcSetting.RmcClientApiLevel);
            MessageCode code = MessageCode.LOGINFAILED;
            // Result 1 means success. Any other value leaves the code at LOGINFAILED and leaves
            // the saved settings untouched.
            if (result.Result == 1)
            {
                settings.ServerUrl = url;
                settings.Username = txtUsername.Text;
                // The password is stored encrypted; the plain text stays only in the text box.
                settings.Password = StringCipher.Encrypt(txtPassword.Text);
                settings.CookieString = result.CookieString;
                manager.SetSettings(settings);
                code = MessageCode.LOGINSUCCESS;
            }
            // The item must be queued before SendMessage, because ProcessMessage fetches it by the
            // same code.
            MessageQueue.Instance.Add(new MessageItem((int)code, result.Message));
            AddinModule.CurrentInstance.SendMessage((int)code);
        }

        private async void Logout()
        {
            // The server session is ended first, then the local account settings and the
            // navigator's nodes are cleared.
            await UserProxy.LogOutAsync();
            new SettingsManager().ClearAccountSettings();
            AddinModule.CurrentInstance.ClearNavigatorNodes();
            MessageQueue.Instance.Add(new MessageItem((int)MessageCode.LOGGEDOUT));
            AddinModule.CurrentInstance.SendMessage((int)MessageCode.LOGGEDOUT);
        }

        public void ProcessMessage(int code)
        {
            // LOGGEDOUT is queued without a message; only the LOGINFAILED branch reads
            // item.Message.
            MessageItem item = MessageQueue.Instance.Get(code);
            switch ((MessageCode)code)
            {
                case MessageCode.LOGINSUCCESS:
                    lblStatus.Text = "Logged in as " + txtUsername.Text;
                    AddinModule.CurrentInstance.SendDesktopAlert(Translate.GetString("loginsuccesscontent"), Translate.GetString("fcalerttitle"));
                    break;
                case MessageCode.LOGINFAILED:
                    lblStatus.Text = Translate.GetString("loginfailed") + ": " + item.Message;
                    break;
                case MessageCode.LOGGEDOUT:
                    txtPassword.Text = "";
                    lblStatus.Text = Translate.GetString("loggedout");
                    break;
            }
        }
    }
}
