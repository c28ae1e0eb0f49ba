/*
 * Plain data classes that make up the add-in's saved settings. Settings is the root and owns one
 * instance each of the email, upload, proxy, SSL and RMC parts. Its constructor gives every string
 * a value and creates every nested part, so a fresh Settings needs no null checks on those
 * members. The nested classes set far fewer starting values. EmailSetting also builds the note
 * text used in an email from its stored form.
 */
using System;

namespace ZENLANIX.Common.Schema
{
    public class Settings
    {
        private string m_Username;
        private string m_Password;
        private string m_UserAgent;
        private string m_ServerUrl;
        private string m_CookieString;
        private string m_LoginMode;
        private EmailSetting m_EmailSetting;
        /// <summary>
        /// This resolves to the Proxy settings class below, not the ZENLANIX.Common.Proxy
        /// namespace, because types in the enclosing namespace are found first.
        /// </summary>
        private Proxy m_Proxy;
        private SSL m_Ssl;
        private UploadSettings m_UploadSetting;
        private string m_LanguageCode;
        private RmcSetting m_RmcDetail;

        public Settings()
        {
            m_Username = "";
            m_Password = "";
            m_UserAgent = "";
            m_ServerUrl = "";
            m_CookieString = "";
            // Login mode is kept as a string, with "0" as the default.
            m_LoginMode = "0";
            m_EmailSetting = new EmailSetting();
            m_UploadSetting = new UploadSettings();
            m_Proxy = new Proxy();
            m_Ssl = new SSL();
            // A fresh Settings uses "en" as its language code until one is assigned.
            m_LanguageCode = "en";
            m_RmcDetail = new RmcSetting();
        }

        public string Username
        {
            get { return m_Username; }
            set { m_Username = value; }
        }

        /// <summary>
        /// RmcClient.BlockLogin sets this and CookieString to empty strings and saves the settings
        /// again.
        /// </summary>
        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }
        public string LoginMode
        {
            get { return m_LoginMode; }
            set { m_LoginMode = value; }
        }

        public string UserAgent
        {
            get { return m_UserAgent; }
            set { m_UserAgent = value; }
        }

        public string ServerUrl
        {
            get { return m_ServerUrl; }
            set { m_ServerUrl = value; }
        }

        /// <summary>
        /// The session cookie is saved with the settings, next to the credentials.
        /// </summary>
        public string CookieString
        {
            get { return m_CookieString; }
            set { m_CookieString = value; }
        }

        public EmailSetting EmailSetting
        {
            get { return m_EmailSetting; }
            set { m_EmailSetting = value; }
        }

        /// <summary>
        /// The property shares its name with its type. Inside this class, Proxy refers to the
        /// property, and the setter replaces the whole nested object.
        /// </summary>
        public Proxy Proxy
        {
            get { return m_Proxy; }
            set { m_Proxy = value; }
        }

        public SSL Ssl
        {
            get { return m_Ssl; }
            set { m_Ssl = value; }
        }

        public UploadSettings UploadSetting
        {
            get { return m_UploadSetting; }
            set { m_UploadSetting = value; }
        }

        public string LanguageCode
        {
            get { return m_LanguageCode; }
            set { m_LanguageCode = value; }
        }
        /// <summary>
        /// The property is named RmcSetting but is backed by m_RmcDetail.
        /// </summary>
        public RmcSetting RmcSetting
        {
            get { return m_RmcDetail; }
            set { m_RmcDetail = value; }
        }

    }

    /// <summary>
    /// Proxy connection details with no constructor: every string starts null and ProxySupport
    /// starts false. The port is stored as a string.
    /// </summary>
    public class Proxy
    {
        private string m_ProxyServer;
        private string m_ProxyUsername;
        private string m_ProxyPassword;
        private string m_ProxyPort;
        private bool m_ProxySupport;

        public string ProxyServer
        {
            get
            {
                return m_ProxyServer;
            }

            set
            {
                m_ProxyServer = value;
            }
        }

        public string ProxyUsername
        {
            get
            {
                return m_ProxyUsername;
            }

            set
            {
                m_ProxyUsername = value;
            }
        }

        public string ProxyPassword
        {
            get
            {
                return m_ProxyPassword;
            }

            set
            {
                m_ProxyPassword = value;
            }
        }

        public string ProxyPort
        {
            get
            {
                return m_ProxyPort;
            }

            set
            {
                m_ProxyPort = value;
            }
        }

        public bool ProxySupport
        {
            get
            {
                return m_ProxySupport;
            }

            set
            {
                m_ProxySupport = value;
            }
        }
    }

    /// <summary>
    /// Nothing sets these at construction, so IgnoreSSLErrors starts false and SslLevel starts
    /// null.
    /// </summary>
    public class SSL
    {
        private bool m_IgnoreSSLErrors;
        private string m_sslLevel;
        public bool IgnoreSSLErrors
        {
            get
            {
                return m_IgnoreSSLErrors;
            }

            set
            {
                m_IgnoreSSLErrors = value;
            }
        }
        public string SslLevel
        {
            get
            {
                return m_sslLevel;
            }

            set
            {
                m_sslLevel = value;
            }
        }
    }

    /// <summary>
    /// Everything here keeps its default: UploadPath and AutoUpload start null and AutoUploadSize
    /// starts at 0. AutoUpload is a string, not a bool.
    /// </summary>
    public class UploadSettings
    {
        private string m_UploadPath;

        public string UploadPath
        {
            get
            {
                return m_UploadPath;
            }

            set
            {
                m_UploadPath = value;
            }
        }
        public string AutoUpload { get; set; }
        public Int64 AutoUploadSize { get; set; }
    }

    public class EmailSetting
    {
        private string m_ShareMethod;
        private string m_MessageNote;
        private string m_InsertionPoint;

        /// <summary>
        /// Defaults are share method "link", an empty note, and insertion point "end".
        /// </summary>
        public EmailSetting()
        {
            m_ShareMethod = "link";
            m_MessageNote = "";
            m_InsertionPoint = "end";
        }
        public string ShareMethod
        {
            get
            {
                return m_ShareMethod;
            }

            set
            {
                m_ShareMethod = value;
            }
        }
        public string MessageNote
        {
            get
            {
                return m_MessageNote;
            }

            set
            {
                m_MessageNote = value;
            }
        }
        /// <summary>
        /// Read-only form of the note for an email body. An empty note stays empty. Otherwise two
        /// newlines go before it and each "|||" becomes a newline, so "Hi|||Thanks" gives two
        /// newlines, "Hi", a newline, then "Thanks". The stored note therefore uses "|||" to
        /// separate lines.
        /// </summary>
        public string MessageNoteOnEmail
        {
            get
            {
                if (m_MessageNote == "")
                {
                    return "";
                }

                return Environment.NewLine + Environment.NewLine + m_MessageNote.Replace("|||", Environment.NewLine);
            }
        }

        public string InsertionPoint
        {
            get
            {
                return m_InsertionPoint;
            }

            set
            {
                m_InsertionPoint = value;
            }
        }
    }

    /// <summary>
    /// Only the client id and display name get a starting value (empty). The app type takes the
    /// enum's default, the auto string properties start null, and the bool ones start false.
    /// </summary>
    public class RmcSetting
    {
        private string m_RmcClientID;
        private string m_RmcClientDisplayName;
        private ClientApplicationType m_RmcClientAppType;

        public RmcSetting()
        {
            this.m_RmcClientID = string.Empty;
            this.m_RmcClientDisplayName = string.Empty;
        }
        public string RmcClientID
        {
            get
            {
                return m_RmcClientID;
            }

            set
            {
                m_RmcClientID = value;
            }
        }
        public string RmcClientDisplayName
        {
            get
            {
                return m_RmcClientDisplayName;
            }

            set
            {
                m_RmcClientDisplayName = value;
            }
        }
        public ClientApplicationType RmcClientAppType
        {
            get
            {
                return m_RmcClientAppType;
            }

            set
            {
                m_RmcClientAppType = value;
            }
        }
        public string IPCPort { get; set; }
        public string RmcClientHomePath { get; set; }
        public string RmcClientApiLevel { get; set; }
        public string RmcClientAppVersion { get; set; }
        public string RmcClientProductName { get; set; }
        public string RmcClientTeamFolderUserName { get; set; }
        public string RmcClientTeamFolderDisplayName { get; set; }
        public string RmcClientNetworkFolderDisplayName { get; set; }
        public string RmcClientCustomName { get; set; }
        public string RmcClientCustomLogoPath { get; set; }
        public bool RmcClientDefaultLock { get; set; }
        public bool RmcClientDefaultReadLock { get; set; }
        public bool RmcClientDisableOfficeAddin { get; set; }
        public bool RmcClientUsername { get; set; }
        public bool RmcClientNotificationsDisabled { get; set; }
    }
}
