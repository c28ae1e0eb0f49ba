/*
 * Builds one lazily created Settings object for the drive client from three local sources:
 * registry values, the client's local database, and an encrypted settings record fetched over a
 * loopback HTTP or HTTPS call. The private constructor runs ReadSettings once, and this class has
 * no other call to it, so every later read of Setting returns the same populated object.
 * ReadSettingsDriveRecord sends a random seed with the excon request, then decrypts the reply with
 * a key built from the database client ID, a fixed middle part and that same seed. ReadDb and
 * ReadRegistry open a new reader on each call, so each field costs its own lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ZENLANIX.Common.Schema;
using System.Xml;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Proxy;

namespace ZENLANIX.Common.Business {
    public class SettingsDrive {
        /// <summary>
        /// Volatile so a thread that passes the unlocked null check in Instance sees a fully
        /// published reference; syncRoot serialises the one construction.
        /// </summary>
        private static volatile SettingsDrive instance;
        private static object syncRoot = new Object();

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops two threads that both saw null from each building one. The first
        /// caller pays for the registry, database and IPC reads in the constructor.
        /// </summary>
        public static SettingsDrive Instance {
            get {
                if (instance == null) {
                    lock (syncRoot) {
                        if (instance == null)
                            instance = new SettingsDrive();
                    }
                }

                return instance;
            }
        }
        /// <summary>
        /// Filled only by ReadSettings; Setting exposes it with no setter and no reload path.
        /// </summary>
        Settings m_setting;
        public Settings Setting {
            get {
                return m_setting;
            }
        }

        private SettingsDrive() {
            ReadSettings();
        }

        /// <summary>
        /// The decrypted record is fetched first, then fields are filled from it, the database and
        /// the registry. User agent, language "en", API level and app version are fixed values, and
        /// Password is always empty, so login relies on the cookie string built from the record.
        /// </summary>
        private void ReadSettings() {
            m_setting = new Settings();
            SettingsDriveRecord setting = this.ReadSettingsDriveRecord();
            m_setting.UserAgent = "FileCloud Drive";
            m_setting.ServerUrl = ReadDb("url");
            // The record holds names URL-encoded, so they are decoded; e.g. "a%40b+c" becomes "a@b
            // c", since UrlDecode also turns '+' into a space.
            m_setting.Username = System.Web.HttpUtility.UrlDecode(setting.GetUsername());
            m_setting.LanguageCode = "en";
            m_setting.Password = String.Empty;
            // The record's cookie value is in "hash#seed#user" form; GetCookieString turns it into
            // a header string, or into empty text when the shape differs.
            m_setting.CookieString = GetCookieString(setting.GetCookieString());
            m_setting.RmcSetting.RmcClientID = ReadDb("RMC_CLIENT_ID");
            m_setting.RmcSetting.RmcClientDisplayName = ReadDb("RMC_CLIENT_DISP_NAME");
            m_setting.Proxy.ProxyServer = ReadDb("httpproxyhost");
            m_setting.Proxy.ProxyPort = ReadDb("httpproxyport");
            m_setting.Proxy.ProxyUsername = ReadDb("httpproxyuser");
            m_setting.Proxy.ProxyPassword = ReadDb("httpproxypassword");
            // Only the exact, case-sensitive value VERIFY_NONE turns on ignoring SSL errors; any
            // other verify value keeps verification on.
            m_setting.Ssl.IgnoreSSLErrors = setting.GetSslVerify().Equals("VERIFY_NONE");
            m_setting.Ssl.SslLevel = setting.GetSslLevel();
            m_setting.RmcSetting.IPCPort = ReadRegistry("ipcport");
            m_setting.RmcSetting.RmcClientHomePath = ReadRegistry("location");
            m_setting.RmcSetting.RmcClientApiLevel = "5";
            m_setting.RmcSetting.RmcClientAppVersion = "18.1.0.605";
            m_setting.RmcSetting.RmcClientTeamFolderDisplayName = System.Web.HttpUtility.UrlDecode(setting.GetTeamFolderDisplayName());
            m_setting.RmcSetting.RmcClientTeamFolderUserName = System.Web.HttpUtility.UrlDecode(setting.GetTeamFolderUsername());
            m_setting.RmcSetting.RmcClientNetworkFolderDisplayName = System.Web.HttpUtility.UrlDecode(setting.GetNetworkfolderDisplayName());
            m_setting.RmcSetting.RmcClientCustomName = setting.GetCustomName();
            m_setting.RmcSetting.RmcClientCustomLogoPath = GetCustomLogoPath();
            m_setting.RmcSetting.RmcClientDefaultLock = setting.GetDefaultLockStatus();
            m_setting.RmcSetting.RmcClientDefaultReadLock = setting.GetDefaultReadLockStatus();
            m_setting.RmcSetting.RmcClientDisableOfficeAddin = setting.GetDisableOfficeHelper();
            // Notifications count as muted only when the stored value is exactly "1"; "true" or
            // "01" leave them on.
            m_setting.RmcSetting.RmcClientNotificationsDisabled = ReadDb("mutemessages") == "1";

            m_setting.ServerUrl = (m_setting.ServerUrl.EndsWith("/")) ? m_setting.ServerUrl.Substring(0, m_setting.ServerUrl.Length - 1) : m_setting.ServerUrl;
            m_setting.Proxy.ProxyServer = (m_setting.Proxy.ProxyServer.EndsWith("/")) ? m_setting.Proxy.ProxyServer.Substring(0, m_setting.Proxy.ProxyServer.Length - 1) : m_setting.Proxy.ProxyServer;

        }

        /// <summary>
        /// Rereads the dbpath registry value on every call and keeps only the text after the first
        /// "?\" marker; e.g. "\\?\C:\data\x.db" becomes "C:\data\x.db". An empty registry value
        /// skips the trimming.
        /// </summary>
        private string ReadDb(string key) {
            string dbPath = this.ReadRegistry("dbpath");
            if (dbPath != String.Empty) {
                dbPath = dbPath.Substring(dbPath.IndexOf("?\\") + 2);
            }

            var clientApplicationData = new ClientApplicationData(ClientApplicationType.DriveClient, dbPath);
            string value = clientApplicationData.ReadData(key);
            // Any key containing "password" has its value masked in the debug log; the caller
            // still gets the real value.
            string loggedValue = key.Contains("password") ? "********" : value;
            Logger.LogDebug("Key value read from db for " + key + " is " + loggedValue);
            return value;
        }

        /// <summary>
        /// A new registry reader scoped to the drive client type on every call; ReadSettings and
        /// ReadDb each trigger separate lookups.
        /// </summary>
        private string ReadRegistry(string key) {
            var clientRegistryData = new ClientRegistryData(ClientApplicationType.DriveClient);
            return clientRegistryData.GetValue(key);
        }

        /// <summary>
        /// Loads the XML file named by the configpath registry value and scans config elements. It
        /// returns the text of the value child of the first config node that has a child named key.
        /// A missing file, no match, or a throwing lookup (such as a matched node with no value
        /// child) gives empty text.
        /// </summary>
        private string ReadFile(string key) {
            XmlDocument doc = new XmlDocument();
            string path = ReadRegistry("configpath");

            if (File.Exists(path)) {
                doc.Load(path);
                foreach (XmlNode node in doc.SelectNodes("//config")) {
                    try {
                        if (node.SelectSingleNode(key) != null)
                            return node.SelectSingleNode("value").InnerText;
                    } catch (Exception) {
                        return "";
                    }
                }
            } else
                return "";

            return "";
        }

        /// <summary>
        /// Sends a GET to the local IPC port, over HTTPS when uimode is "el" and plain HTTP
        /// otherwise. LoadXml rejects a malformed reply before conversion. The reply is then turned
        /// into a DataStore, and the message of its first record is returned after result and
        /// message pass through CallbackWithMessage.
        /// </summary>
        private string ReadIPC(string urloperation) {
            string port=this.ReadRegistry("ipcport");
            string response=string.Empty;

            if (this.ReadRegistry("uimode") == "el") {
                SecureIpcProxy.SecureIpcGet(string.Format("https://127.0.0.1:{0}/{1}", port, urloperation), out response);
            } else {
                IpcProxy.IpcGet(string.Format("http://127.0.0.1:{0}/{1}", port, urloperation), out response);
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(response);
            DataStore resultds = new DataStore(Utility.XmlToDataSet(response));

            CallbackWithMessage callBack = new CallbackWithMessage();
            DataRecord rec = resultds.getRecordAt(0);
            callBack.onComplete(rec.getAsInteger("result"), rec.getAsString("message"));
            return callBack.Message;
        }

        /// <summary>
        /// Each call draws a new seed in 101..9998, since the upper bound of Random.Next is
        /// exclusive, and sends it in the URL. The reply is decrypted with a key ending in that
        /// same seed, so the two must match. Any exception, including a failed request or
        /// decryption, is logged and turned into a record built from null, so no exception leaves
        /// this method.
        /// </summary>
        private SettingsDriveRecord ReadSettingsDriveRecord() {
            try {
                Logger.LogDebug("Reading Settings from FileCloud Drive through excon");
                string port = ReadRegistry("ipcport");
                string seed = new Random().Next(101, 9999).ToString();
                string response = string.Empty;
                string uiMode = this.ReadRegistry("uimode");
                // HTTPS is chosen only when uimode is exactly "el"; the same test picks the proxy
                // call below.
                string url = uiMode == "el"
                    ? string.Format("https://127.0.0.1:{0}/{1}?seed={2}", port, "excon", seed)
                    : string.Format("http://127.0.0.1:{0}/{1}?seed={2}", port, "excon", seed);

                if (uiMode == "el") {
                    SecureIpcProxy.SecureIpcGet(url, out response);
                } else {
                    IpcProxy.IpcGet(url, out response);
                }

                // The client ID is read after the request; when it is empty the response is not
                // decrypted at all.
                string clientId = ReadDb("RMC_CLIENT_ID");
                if (!Utility.IsEmpty(clientId)) {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("KEY_PART_PLACEHOLDER");

                    // Key = client ID + fixed middle part + seed; e.g. client ID "abc" and seed
                    // 4521 give "abc", the fixed part, then "4521".
                    StringBuilder keyBuilder = new StringBuilder();
                    keyBuilder.Append(clientId);
                    keyBuilder.Append(sb.ToString());
                    keyBuilder.Append(seed);
                    DataStore ds = new DataStore(Utility.XmlToDataSet(StringCipherShared.DecryptStringInterOp(response, keyBuilder.ToString())));

                    List<SettingsDriveRecord> settingsRecords = new List<SettingsDriveRecord>();
                    foreach (DataRecord record in ds.getRecords()) {
                        settingsRecords.Add(new SettingsDriveRecord(record));
                    }

                    // Only the first decrypted record is used and any extras are ignored; the list
                    // passes through the callback with result 1 and is read back as Records[0].
                    if (settingsRecords.Count > 0) {
                        CallbackWithMetaAndRecords<SettingsDriveRecord> callback = new CallbackWithMetaAndRecords<SettingsDriveRecord>();
                        callback.onComplete(1, null, settingsRecords, true);
                        return callback.Records[0];
                    } else {
                        return new SettingsDriveRecord(null);
                    }

                } else {
                    Logger.LogError("Unable to read RMC Client ID from drive database. RMC Client ID is empty");
                    return new SettingsDriveRecord(null);
                }
            } catch (Exception exc) {
                Logger.LogError(LogCode.Exception, exc.ToString());
                return new SettingsDriveRecord(null);
            }
        }

        /// <summary>
        /// Looks for drive.ico in the install folder named in the registry; returns the full path
        /// when the file exists, otherwise empty text.
        /// </summary>
        private string GetCustomLogoPath() {
            string path = ReadRegistry("installfolder") + "\\drive.ico";
            if (File.Exists(path)) {
                return path;
            } else {
                return string.Empty;
            }
        }

        /// <summary>
        /// Needs exactly three '#'-separated parts: "h1#s2#u3" becomes three cookie pairs for hash
        /// h1, seed s2 and user u3, joined by semicolons with none at the end. Empty input splits
        /// into one part, and "a#b" into two; both return empty text.
        /// </summary>
        private string GetCookieString(string value) {
            var elements = value.Split('#');
            if (elements.Count() == 3) {
                StringBuilder sb = new StringBuilder();
                sb.Append(String.Format("tonido-login-hash={0};", elements[0]));
                sb.Append(String.Format("tonido-login-seed={0};", elements[1]));
                sb.Append(String.Format("tonido-login-user={0}", elements[2]));
                return sb.ToString();
            } else {
                return string.Empty;
            }
        }


    }
}
