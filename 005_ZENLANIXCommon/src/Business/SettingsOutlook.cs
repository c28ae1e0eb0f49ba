/*
 * Keeps one lazily created Settings object for the mail add-in client, filled from the
 * SettingsData key-value store, with DefaultConfig supplying a value whenever a stored one is
 * empty. Besides reading, the class writes: SetSettings persists a Settings object, while
 * DeleteSettings and ClearAccountSettings remove keys and then rebuild m_setting through
 * ReadSettings. LoadRmcSettings imports an XML settings document into the store, encrypting the
 * proxy fields with StringCipher. ExportRmcSettings writes the in-memory settings out as XML and
 * decrypts those same proxy fields. Share type and share text live in a separate KeyValueData
 * store, which both import and export use.
 */
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Schema;
using System;
using System.Security;
using System.Xml;

namespace ZENLANIX.Common.Business {
    public class SettingsOutlook {
        /// <summary>
        /// Volatile so the unlocked null check in Instance sees a fully constructed object;
        /// syncRoot guards the single creation.
        /// </summary>
        private static volatile SettingsOutlook instance;
        private static object syncRoot = new Object();

        /// <summary>
        /// Double-checked locking: the inner check stops two threads that both saw null from each
        /// constructing one, and the outer check avoids the lock afterwards.
        /// </summary>
        public static SettingsOutlook Instance {
            get {
                if (instance == null) {
                    lock (syncRoot) {
                        if (instance == null)
                            instance = new SettingsOutlook();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Each ReadSettings call replaces this with a new object, so a reference taken from
        /// Setting before DeleteSettings or ClearAccountSettings keeps the old values.
        /// </summary>
        Settings m_setting;
        public Settings Setting {
            get {
                return m_setting;
            }
        }

        private SettingsOutlook() {
            ReadSettings();
        }

        /// <summary>
        /// Every stored field goes through GetValue, so an empty stored value falls back to
        /// DefaultConfig, and keys with no default fall back to empty text. Client ID, display
        /// name, app type, API level and version are not stored but computed or fixed on each
        /// rebuild. The display name embeds the machine name, e.g. machine PC01 gives the fixed
        /// label followed by "(PC01)".
        /// </summary>
        private void ReadSettings() {
            m_setting = new Settings();

            m_setting.UserAgent = "MS-Outlook";
            m_setting.Username = GetInterpolateUserName();
            m_setting.ServerUrl = GetValue("serverurl");
            m_setting.Password = GetValue("password");
            m_setting.CookieString = GetValue("cookiestring");
            m_setting.LanguageCode = GetValue("languagecode");
            m_setting.LoginMode = GetValue("loginmode");
            // Convert.ToBoolean accepts only "True" or "False" (any case, surrounding spaces
            // allowed), and empty text throws. An empty stored value still parses, because
            // GetDefaultConfig returns one of those two words for both ignoresslerrors and
            // proxysupport.
            m_setting.Ssl.IgnoreSSLErrors = Convert.ToBoolean(GetValue("ignoresslerrors"));
            m_setting.Ssl.SslLevel = GetValue("ssllevel");
            m_setting.Proxy.ProxyPassword = GetValue("proxypassword");
            m_setting.Proxy.ProxyPort = GetValue("proxyport");
            m_setting.Proxy.ProxyServer = GetValue("proxyserver");
            m_setting.Proxy.ProxySupport = Convert.ToBoolean(GetValue("proxysupport"));
            m_setting.Proxy.ProxyUsername = GetValue("proxyusername");
            m_setting.UploadSetting.UploadPath = GetValue("uploadpath");
            m_setting.UploadSetting.AutoUpload = GetValue("autoupload");
            m_setting.UploadSetting.AutoUploadSize = Utility.ParseInt64(GetValue("autouploadsize"));
            m_setting.EmailSetting.InsertionPoint = GetValue("insertionpoint");
            m_setting.EmailSetting.MessageNote = GetValue("messagenote");
            m_setting.EmailSetting.ShareMethod = GetValue("sharemethod");
            // The client ID comes from Utility.GetRemoteClientID with a fixed key, not from the
            // store, and SetSettings never writes it.
            m_setting.RmcSetting.RmcClientID = Utility.GetRemoteClientID("outlook-guid");
            m_setting.RmcSetting.RmcClientDisplayName = String.Format("MS Outlook ({0})", Environment.MachineName);
            m_setting.RmcSetting.RmcClientAppType = ClientApplicationType.OutlookClient;
            m_setting.RmcSetting.RmcClientApiLevel = "5";
            m_setting.RmcSetting.RmcClientAppVersion = "15.1.2.3";

            m_setting.ServerUrl = (m_setting.ServerUrl.EndsWith("/")) ? m_setting.ServerUrl.Substring(0, m_setting.ServerUrl.Length - 1) : m_setting.ServerUrl;
            m_setting.Proxy.ProxyServer = (m_setting.Proxy.ProxyServer.EndsWith("/")) ? m_setting.Proxy.ProxyServer.Substring(0, m_setting.Proxy.ProxyServer.Length - 1) : m_setting.Proxy.ProxyServer;
        }

        /// <summary>
        /// Stored values win unless Utility.IsEmpty reports them empty, in which case the default
        /// is used. So once DeleteKey or DeleteAll leaves a key reporting empty, its default shows
        /// through on the next read.
        /// </summary>
        private string GetValue(string key) {
            SettingsData settingsData = SettingsData.Instance;
            if (Utility.IsEmpty(settingsData.GetValue(key))) {
                return GetDefaultConfig(key);
            } else {
                return settingsData.GetValue(key);
            }
        }

        /// <summary>
        /// Maps setting keys to DefaultConfig fields. Three keys are derived rather than copied:
        /// proxysupport is "True" only when the default proxy host is non-empty, ssllevel passes
        /// through only the exact value TLSV1_2_CLIENT_USE and is otherwise empty, and
        /// ignoresslerrors is "True" only for VERIFY_NONE. Keys without a case, such as password,
        /// cookiestring or languagecode, yield empty text.
        /// </summary>
        private string GetDefaultConfig(string key) {
            DefaultConfig defaultConfig = DefaultConfig.Instance;
            switch (key) {
                case "username":
                    return defaultConfig.Profile;
                case "serverurl":
                    return defaultConfig.Url;
                case "proxyserver":
                    return defaultConfig.HttpProxyHost;
                case "proxyport":
                    return defaultConfig.HttpProxyPort;
                case "proxyusername":
                    return defaultConfig.HttpProxyUser;
                case "proxypassword":
                    return defaultConfig.HttpProxyPassword;
                case "proxysupport":
                    // HttpProxyHost must be non-null here, since Equals is called on it; an empty
                    // host gives "False".
                    return defaultConfig.HttpProxyHost.Equals("") ? "False" : "True";
                case "ssllevel":
                    return defaultConfig.SslLevel.Equals("TLSV1_2_CLIENT_USE") ? "TLSV1_2_CLIENT_USE" : "";
                case "ignoresslerrors":
                    return defaultConfig.SslVerify.Equals("VERIFY_NONE") ? "True" : "False";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Upserts each persisted field as its own key. Booleans go through Convert.ToString, so
        /// true is stored as "True", which ReadSettings' Convert.ToBoolean reads back. m_setting is
        /// not rebuilt here; Setting shows the stored values only after ReadSettings runs again,
        /// which DeleteSettings and ClearAccountSettings do.
        /// </summary>
        public void SetSettings(Settings setting) {
            SettingsData settingsData = SettingsData.Instance;
            settingsData.UpsertKeyValue("username", setting.Username);
            settingsData.UpsertKeyValue("password", setting.Password);
            settingsData.UpsertKeyValue("serverurl", setting.ServerUrl);
            settingsData.UpsertKeyValue("cookiestring", setting.CookieString);
            settingsData.UpsertKeyValue("languagecode", setting.LanguageCode);
            settingsData.UpsertKeyValue("ignoresslerrors", Convert.ToString(setting.Ssl.IgnoreSSLErrors));
            settingsData.UpsertKeyValue("ssllevel", setting.Ssl.SslLevel);
            settingsData.UpsertKeyValue("proxyserver", setting.Proxy.ProxyServer);
            settingsData.UpsertKeyValue("proxyusername", setting.Proxy.ProxyUsername);
            settingsData.UpsertKeyValue("proxypassword", setting.Proxy.ProxyPassword);
            settingsData.UpsertKeyValue("proxyport", setting.Proxy.ProxyPort);
            settingsData.UpsertKeyValue("proxysupport", Convert.ToString(setting.Proxy.ProxySupport));
            settingsData.UpsertKeyValue("uploadpath", setting.UploadSetting.UploadPath);
            settingsData.UpsertKeyValue("autoupload", Convert.ToString(setting.UploadSetting.AutoUpload));
            settingsData.UpsertKeyValue("autouploadsize", Convert.ToString(setting.UploadSetting.AutoUploadSize));
            settingsData.UpsertKeyValue("insertionpoint", setting.EmailSetting.InsertionPoint);
            settingsData.UpsertKeyValue("messagenote", setting.EmailSetting.MessageNote);
            settingsData.UpsertKeyValue("sharemethod", setting.EmailSetting.ShareMethod);
        }

        /// <summary>
        /// Wipes the whole store and then rebuilds, so Setting afterwards holds only DefaultConfig
        /// values and the computed client fields.
        /// </summary>
        public void DeleteSettings() {
            Logger.LogDebug("All Settings Deleted");
            SettingsData.Instance.DeleteAll();
            ReadSettings();
        }

        /// <summary>
        /// Removes only the four login keys and rebuilds, so proxy, SSL, upload and email settings
        /// stay. Username and server URL then fall back to their defaults, while password and
        /// cookie string become empty because GetDefaultConfig has no case for them.
        /// </summary>
        public void ClearAccountSettings() {
            Logger.LogDebug("Account Settings Deleted");
            SettingsData settingsData = SettingsData.Instance;
            settingsData.DeleteKey("username");
            settingsData.DeleteKey("password");
            settingsData.DeleteKey("serverurl");
            settingsData.DeleteKey("cookiestring");
            ReadSettings();
        }

        /// <summary>
        /// Imports settings from an XML string into the store; makeTables runs first so the tables
        /// exist before any upsert. A malformed string makes LoadXml throw before anything is
        /// written. Elements that are absent leave their stored values untouched, except
        /// proxysupport, which is always rewritten.
        /// </summary>
        public void LoadRmcSettings(string xmldata) {
            SettingsData settingsData = SettingsData.Instance;
            settingsData.makeTables();

            KeyValueData kvData = new KeyValueData();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmldata);

            // The absolute path /settings matches only when the document's root element is
            // settings; any other root yields an empty list, and the loop writes nothing.
            XmlNodeList setNodes = xmlDoc.DocumentElement.SelectNodes("/settings");
            Settings settings = new SettingsManager().GetSettings();
            foreach (XmlNode node in setNodes) {
                if (node.SelectSingleNode("serverurl") != null) {
                    Logger.LogDebug(node.SelectSingleNode("serverurl").InnerText);
                    settingsData.UpsertKeyValue("serverurl", node.SelectSingleNode("serverurl").InnerText);
                    settings.ServerUrl = node.SelectSingleNode("serverurl").InnerText;
                }
                if (node.SelectSingleNode("username") != null) {
                    settingsData.UpsertKeyValue("username", node.SelectSingleNode("username").InnerText);
                    settings.Username = node.SelectSingleNode("username").InnerText;
                }
                // A proxy server counts only when its element exists and is non-empty. Its value
                // is stored encrypted, and proxysupport follows it: "True" when set, "False"
                // otherwise.
                if (node.SelectSingleNode("proxyserver") != null && !Utility.IsEmpty(node.SelectSingleNode("proxyserver").InnerText)) {
                    settingsData.UpsertKeyValue("proxyserver", StringCipher.Encrypt(node.SelectSingleNode("proxyserver").InnerText));
                    settingsData.UpsertKeyValue("proxysupport", "True");
                    settings.Proxy.ProxySupport = true;
                    settings.Proxy.ProxyServer = StringCipher.Encrypt(node.SelectSingleNode("proxyserver").InnerText);
                } else {
                    settingsData.UpsertKeyValue("proxysupport", "False");
                    settings.Proxy.ProxySupport = false;
                }
                // Port, user and password are encrypted like the server and written only when
                // present and non-empty, so an empty element keeps the old stored value.
                if (node.SelectSingleNode("proxyport") != null && !Utility.IsEmpty(node.SelectSingleNode("proxyport").InnerText)) {
                    settingsData.UpsertKeyValue("proxyport", StringCipher.Encrypt(node.SelectSingleNode("proxyport").InnerText));
                    settings.Proxy.ProxyPort = StringCipher.Encrypt(node.SelectSingleNode("proxyport").InnerText);
                }
                if (node.SelectSingleNode("proxyusername") != null && !Utility.IsEmpty(node.SelectSingleNode("proxyusername").InnerText)) {
                    settingsData.UpsertKeyValue("proxyusername", StringCipher.Encrypt(node.SelectSingleNode("proxyusername").InnerText));
                    settings.Proxy.ProxyUsername = StringCipher.Encrypt(node.SelectSingleNode("proxyusername").InnerText);
                }
                if (node.SelectSingleNode("proxypassword") != null && !Utility.IsEmpty(node.SelectSingleNode("proxypassword").InnerText)) {
                    settingsData.UpsertKeyValue("proxypassword", StringCipher.Encrypt(node.SelectSingleNode("proxypassword").InnerText));
                    settings.Proxy.ProxyPassword = StringCipher.Encrypt(node.SelectSingleNode("proxypassword").InnerText);
                }
                // In this XML the ssllevel element carries the verify mode: exactly VERIFY_NONE
                // stores ignoresslerrors as "True", and any other text stores "False".
                if (node.SelectSingleNode("ssllevel") != null) {
                    string value = node.SelectSingleNode("ssllevel").InnerText;
                    settingsData.UpsertKeyValue("ignoresslerrors", value.Equals("VERIFY_NONE") ? "True" : "False");
                    settings.Ssl.IgnoreSSLErrors = value.Equals("VERIFY_NONE") ? true : false;
                }
                // The sslverify element carries the TLS level, stored under the ssllevel key;
                // anything other than exactly TLSV1_2_CLIENT_USE is stored as empty text.
                if (node.SelectSingleNode("sslverify") != null) {
                    string value = node.SelectSingleNode("sslverify").InnerText;
                    Logger.LogDebug(value);
                    Logger.LogDebug(value.Equals("TLSV1_2_CLIENT_USE").ToString());
                    settingsData.UpsertKeyValue("ssllevel", value.Equals("TLSV1_2_CLIENT_USE") ? "TLSV1_2_CLIENT_USE" : "");
                    settings.Ssl.SslLevel = value.Equals("TLSV1_2_CLIENT_USE") ? "TLSV1_2_CLIENT_USE" : "";
                }
                if (node.SelectSingleNode("languagecode") != null) {
                    settingsData.UpsertKeyValue("languagecode", node.SelectSingleNode("languagecode").InnerText);
                    settings.LanguageCode = node.SelectSingleNode("languagecode").InnerText;
                }
                if (node.SelectSingleNode("sharetype") != null) {
                    kvData.upsertKeyValue("sharetype", node.SelectSingleNode("sharetype").InnerText);
                }
                if (node.SelectSingleNode("sharetext") != null) {
                    // Share text is trimmed before it is stored, while share type is stored as
                    // given.
                    kvData.upsertKeyValue("sharetext", node.SelectSingleNode("sharetext").InnerText.Trim());
                }
                // Auto-upload is imported only when autoupload trims to "1" and an autouploadsize
                // element exists. The store is written before the size is parsed, so the old
                // in-memory values are saved first; if Int64.Parse throws (e.g. "10MB"), both the
                // store and m_setting are put back. For " 2048 ", the stored text is "2048" and
                // AutoUploadSize becomes 2048.
                if (node.SelectSingleNode("autoupload") != null && node.SelectSingleNode("autoupload").InnerText.Trim() == "1" && node.SelectSingleNode("autouploadsize") != null) {
                    string tempAutoUpload = this.m_setting.UploadSetting.AutoUpload;
                    long tempAutoUploadSize = this.m_setting.UploadSetting.AutoUploadSize;
                    try {
                        settingsData.UpsertKeyValue("autoupload", "1");
                        settingsData.UpsertKeyValue("autouploadsize", node.SelectSingleNode("autouploadsize").InnerText.Trim());
                        this.m_setting.UploadSetting.AutoUpload = "1";
                        this.m_setting.UploadSetting.AutoUploadSize = Int64.Parse(node.SelectSingleNode("autouploadsize").InnerText.Trim());
                    } catch (Exception) {
                        settingsData.UpsertKeyValue("autoupload", tempAutoUpload);
                        settingsData.UpsertKeyValue("autouploadsize", tempAutoUploadSize.ToString());
                        this.m_setting.UploadSetting.AutoUpload = tempAutoUpload;
                        this.m_setting.UploadSetting.AutoUploadSize = tempAutoUploadSize;
                    }
                }
            }
        }

        /// <summary>
        /// Builds XML by string concatenation from m_setting and the KeyValueData store.
        /// SecurityElement.Escape escapes XML special characters, e.g. "a&amp;b" becomes
        /// "a&amp;amp;b", while sharetext goes unescaped inside CDATA. Proxy fields are written
        /// only when non-empty, decrypted from their stored form. As in the import, ssllevel holds
        /// VERIFY_NONE or VERIFY_STRICT from IgnoreSSLErrors, and sslverify holds the TLS level as
        /// is.
        /// </summary>
        public string ExportRmcSettings() {
            Settings settings = this.m_setting;
            KeyValueData kvData = new KeyValueData();
            string xml = "<outlookaddin><settings>";
            xml = xml + "<serverurl>" + SecurityElement.Escape(settings.ServerUrl) + "</serverurl>";
            xml = xml + "<sharetype>" + SecurityElement.Escape(kvData.getKeyValue("sharetype")) + "</sharetype>";
            xml = xml + "<sharetext><![CDATA[" + kvData.getKeyValue("sharetext") + "]]></sharetext>";
            if (!Utility.IsEmpty(settings.Proxy.ProxyServer)) {
                xml = xml + "<proxyserver>" + SecurityElement.Escape(StringCipher.Decrypt(settings.Proxy.ProxyServer)) + "</proxyserver>";
            }
            if (!Utility.IsEmpty(settings.Proxy.ProxyUsername)) {
                xml = xml + "<proxyusername>" + SecurityElement.Escape(StringCipher.Decrypt(settings.Proxy.ProxyUsername)) + "</proxyusername>";
            }
            if (!Utility.IsEmpty(settings.Proxy.ProxyPassword)) {
                xml = xml + "<proxypassword>" + SecurityElement.Escape(StringCipher.Decrypt(settings.Proxy.ProxyPassword)) + "</proxypassword>";
            }
            if (!Utility.IsEmpty(settings.Proxy.ProxyPort)) {
                xml = xml + "<proxyport>" + SecurityElement.Escape(StringCipher.Decrypt(settings.Proxy.ProxyPort)) + "</proxyport>";
            }
            xml = xml + "<ssllevel>" + (settings.Ssl.IgnoreSSLErrors ? "VERIFY_NONE" : "VERIFY_STRICT") + "</ssllevel>";
            xml = xml + "<sslverify>" + settings.Ssl.SslLevel + "</sslverify>";
            xml += "</settings></outlookaddin>";
            return xml;
        }

        private string GetInterpolateUserName() {
            string user = GetValue("username");
            string env = System.Environment.UserName;
            return user.Replace("${USER}", env);
        }
    }
}
