/*
 * Keeps one settings form for the add-in, filled from the stored settings when it is built. Login
 * stores the server, upload folder and proxy and clears the stored credentials before posting the
 * login. On success it stores the encrypted username, password and session cookie. Logout ends the
 * stored session on the server and clears the password and cookie. A non-empty stored cookie
 * counts as logged in and decides which fields are editable. Close and Esc only hide the form, so
 * getInstance keeps returning it.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Net;
using System.Windows.Forms;

using ZENLANIX.Office.Common;

namespace FC_Office_AddIn
{
    /// <summary>
    /// The add-in's settings: server, account, default upload folder and proxy. Login posts to
    /// /core/loginguest and keeps the session cookie. Everything is stored through
    /// Utility.SaveSettings: the server address plain, the other values encrypted.
    /// </summary>
    public class FrmSettingsNew : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared by every caller of getInstance; replaced only once the form has been disposed.
        /// </summary>
        private static FrmSettingsNew m_instance;

        private TextBox txtDomain;
        private TextBox txtUsername;
        private TextBox txtPassword;
        private TextBox txtUploadPath;
        private CheckBox chkProxy;
        private TextBox txtProxyServer;
        private TextBox txtProxyPort;
        private TextBox txtProxyUsername;
        private TextBox txtProxyPassword;
        private Button btnLogin;
        private Button btnLogout;
        private Button btnClose;
        private Label lblStatus;

        /// <summary>
        /// The one settings form; a new one is made when the last was closed.
        /// </summary>
        public static FrmSettingsNew getInstance
        {
            get
            {
                // A disposed form can't be shown again, so a new one, loaded afresh from the
                // stored settings, takes its place.
                if (m_instance == null || m_instance.IsDisposed)
                {
                    m_instance = new FrmSettingsNew();
                }
                return m_instance;
            }
        }

        private FrmSettingsNew()
        {
            InitializeComponent();
            LoadSettings();
        }

        /// <summary>
        /// Opens the fields for a new login, as when the stored session is no longer valid.
        /// </summary>
        public void EnableUISettings()
        {
            // Only the fields change; the stored cookie stays, so a later LoadSettings shows
            // logged in again until Logout or a new login clears it.
            lblStatus.Text = "Please log in.";
            SetLoggedIn(false);
        }

        /// <summary>
        /// Ends the session on the server and forgets the password and the cookie.
        /// </summary>
        public void Logout()
        {
            Settings settings = Utility.ReadSettings();
            // The stored cookie is loaded into the shared collection so that the locksession post
            // carries the session; with no cookie there is nothing to end.
            if (settings.CookieString != "")
            {
                HttpManager.STATICURL = settings.Domain;
                HttpManager.TONIDOCOOKIECOLLECTION = HttpManager.parseHeader(StringCipher.Decrypt(settings.CookieString));
                string response;
                // The reply is not checked: the local session is cleared either way.
                HttpManager.HttpPost(settings.Domain + "/core/locksession", new NameValueCollection(), out response);
            }
            // An empty collection keeps later requests from sending the old session.
            HttpManager.TONIDOCOOKIECOLLECTION = new CookieCollection();
            settings.Password = "";
            settings.CookieString = "";
            Utility.SaveSettings(settings);
            // The username stays stored and shown; only the password and the cookie are gone.
            LoadSettings();
        }

        private static string Encrypt(string value)
        {
            // Empty stays empty rather than becoming cipher text, so checks such as CookieString
            // != "" still see an empty value.
            return value == "" ? "" : StringCipher.Encrypt(value);
        }

        private void LoadSettings()
        {
            Settings settings = Utility.ReadSettings();
            txtDomain.Text = settings.Domain;
            txtUsername.Text = StringCipher.Decrypt(settings.Username);
            // The stored password is never put back in the box.
            txtPassword.Text = "";
            txtUploadPath.Text = StringCipher.Decrypt(settings.UploadPath);
            chkProxy.Checked = settings.ProxySupport == "1";
            txtProxyServer.Text = StringCipher.Decrypt(settings.ProxyServer);
            txtProxyPort.Text = StringCipher.Decrypt(settings.ProxyPort);
            txtProxyUsername.Text = StringCipher.Decrypt(settings.ProxyUsername);
            txtProxyPassword.Text = StringCipher.Decrypt(settings.ProxyPassword);
            // Logged in means a stored cookie exists; the session is not checked with the server
            // here.
            bool loggedIn = settings.CookieString != "";
            lblStatus.Text = loggedIn ? "Logged in as " + txtUsername.Text : "Not logged in";
            SetLoggedIn(loggedIn);
        }

        private void SetLoggedIn(bool loggedIn)
        {
            // While logged in, the server and account fields are locked, but the upload folder and
            // proxy fields stay editable.
            txtDomain.Enabled = !loggedIn;
            txtUsername.Enabled = !loggedIn;
            txtPassword.Enabled = !loggedIn;
            btnLogin.Enabled = !loggedIn;
            btnLogout.Enabled = loggedIn;
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            // The server address and the proxy are stored first: HttpPost reads the proxy from the
            // stored settings.
            Settings settings = Utility.ReadSettings();
            // A trailing / is cut so that appending /core/loginguest gives a single slash.
            settings.Domain = txtDomain.Text.Trim().TrimEnd('/');
            // The credentials are cleared before the attempt, so a failed login leaves the store
            // logged out.
            settings.Username = "";
            settings.Password = "";
            settings.CookieString = "";
            settings.UploadPath = Encrypt(txtUploadPath.Text.Trim());
            settings.ProxySupport = chkProxy.Checked ? "1" : "0";
            settings.ProxyServer = Encrypt(txtProxyServer.Text.Trim());
            settings.ProxyPort = Encrypt(txtProxyPort.Text.Trim());
            settings.ProxyUsername = Encrypt(txtProxyUsername.Text.Trim());
            // Passwords are kept exactly as typed; the other fields are trimmed.
            settings.ProxyPassword = Encrypt(txtProxyPassword.Text);
            Utility.SaveSettings(settings);

            HttpManager.STATICURL = settings.Domain;
            NameValueCollection postData = new NameValueCollection();
            postData.Add("userid", txtUsername.Text.Trim());
            postData.Add("password", txtPassword.Text);
            string response;
            HttpManager.HttpPost(settings.Domain + "/core/loginguest", postData, out response);

            DataSet ds = new DataSet();
            // If the reply isn't XML, ds has no command table, so parseCommand returns false and
            // the message shown is empty.
            Utility.XMLtoDataSet(response, ref ds);
            string message;
            if (Utility.parseCommand(ds, out message))
            {
                settings.Username = Encrypt(txtUsername.Text.Trim());
                settings.Password = Encrypt(txtPassword.Text);
                // The cookie string is built from HttpManager.TONIDOCOOKIECOLLECTION after the
                // login post and stored encrypted.
                settings.CookieString = Encrypt(HttpManager.cookieString(HttpManager.TONIDOCOOKIECOLLECTION));
                Utility.SaveSettings(settings);
                LoadSettings();
            }
            else
            {
                lblStatus.Text = message;
                MessageBox.Show(message, "Login Failed");
            }
        }

        private void btnLogout_Click(object sender, EventArgs e)
        {
            Logout();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Hiding keeps the instance for getInstance; CancelButton sends Esc here too.
            this.Hide();
        }

        private TextBox AddField(string caption, int top, bool password)
        {
            Label label = new Label();
            label.Text = caption;
            label.Location = new System.Drawing.Point(12, top + 3);
            label.Size = new System.Drawing.Size(110, 20);
            TextBox textBox = new TextBox();
            textBox.Location = new System.Drawing.Point(130, top);
            textBox.Size = new System.Drawing.Size(260, 23);
            textBox.UseSystemPasswordChar = password;
            this.Controls.Add(label);
            this.Controls.Add(textBox);
            return textBox;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.txtDomain = AddField("Server URL", 12, false);
            this.txtUsername = AddField("Username", 42, false);
            this.txtPassword = AddField("Password", 72, true);
            this.txtUploadPath = AddField("Upload Folder", 102, false);
            this.chkProxy = new CheckBox();
            this.chkProxy.Text = "Use a proxy server";
            this.chkProxy.Location = new System.Drawing.Point(130, 132);
            this.chkProxy.Size = new System.Drawing.Size(260, 22);
            this.Controls.Add(this.chkProxy);
            this.txtProxyServer = AddField("Proxy Server", 160, false);
            this.txtProxyPort = AddField("Proxy Port", 190, false);
            this.txtProxyUsername = AddField("Proxy Username", 220, false);
            this.txtProxyPassword = AddField("Proxy Password", 250, true);
            this.btnLogin = new Button();
            this.btnLogin.Text = "Login";
            this.btnLogin.Location = new System.Drawing.Point(130, 285);
            this.btnLogin.Size = new System.Drawing.Size(87, 25);
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            this.btnLogout = new Button();
            this.btnLogout.Text = "Logout";
            this.btnLogout.Location = new System.Drawing.Point(225, 285);
            this.btnLogout.Size = new System.Drawing.Size(87, 25);
            this.btnLogout.Click += new System.EventHandler(this.btnLogout_Click);
            this.btnClose = new Button();
            this.btnClose.Text = "Close";
            this.btnClose.Location = new System.Drawing.Point(303, 330);
            this.btnClose.Size = new System.Drawing.Size(87, 25);
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            this.lblStatus = new Label();
            this.lblStatus.Location = new System.Drawing.Point(12, 320);
            this.lblStatus.Size = new System.Drawing.Size(285, 40);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.btnLogout);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblStatus);
            this.AcceptButton = this.btnLogin;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(404, 365);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FrmSettingsNew";
            this.Text = "Settings";
            this.ResumeLayout(false);
        }
    }
}
