/*
 * Builds one lazily created Settings object for the sync client. Its sources are an encrypted
 * settings record fetched over a loopback HTTP call, the client's local database, registry values,
 * and an XML config file in the user's roaming application-data folder. The constructor calls
 * ReadSettings once, and this class has no other call to it. Proxy and notification values come
 * from the XML file, while the server URL and client ID come from the database, whose folder is
 * given by the registry. A null record leaves every field at the defaults of a new Settings. The
 * failure paths of GetExConResponse return a record built from null instead, so the fields are
 * still filled.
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
using System.Security.AccessControl;

namespace ZENLANIX.Common.Business {
    public class SettingsSync {
        /// <summary>
        /// Volatile publication plus the syncRoot lock give one instance under concurrent first
        /// access.
        /// </summary>
        private static volatile SettingsSync instance;
        private static object syncRoot = new Object();

        public static SettingsSync Instance {
            get {
                if (instance == null) {
                    lock (syncRoot) {
                        if (instance == null)
                            instance = new SettingsSync();
                    }
                }

                return instance;
            }
        }
        /// <summary>
        /// Set only by ReadSettings and exposed without a setter through Setting.
        /// </summary>
        Settings m_setting;
        public Settings Setting {
            get {
                return m_setting;
            }
        }

        private SettingsSync() {
            ReadSettings();
        }

        /// <summary>
        /// The record is read first because its username, cookie, SSL and folder values feed most
        /// fields; the rest come from the database, the XML file and the registry. API level and
        /// app version are fixed.
        /// </summary>
        private void ReadSettings() {
            m_setting = new Settings();

            SettingsSyncRecord record = this.GetExConResponse();

            if (record != null) {
                m_setting.UserAgent = "Cloud Sync";
                m_setting.ServerUrl = ReadDb("url");
                m_setting.Username = System.Web.HttpUtility.UrlDecode(record.GetUsername());
                m_setting.LanguageCode = "en";
                // Turns the record's "hash#seed#user" value into a cookie string, or into empty
                // text when it does not have exactly three parts.
                m_setting.CookieString = GetCookieString(record.GetCookieString());

                m_setting.RmcSetting.RmcClientID = ReadDb("RMC_CLIENT_ID");
                m_setting.RmcSetting.RmcClientDisplayName = ReadDb("RMC_CLIENT_DISP_NAME");

                // Proxy values are looked up by name in the XML config file; a missing file or key
                // gives empty text.
                m_setting.Proxy.ProxyServer = ReadFile("httpproxyhost");
                m_setting.Proxy.ProxyPort = ReadFile("httpproxyport");
                m_setting.Proxy.ProxyUsername = ReadFile("httpproxyuser");
                m_setting.Proxy.ProxyPassword = ReadFile("httpproxypassword");

                // Only the exact value VERIFY_NONE disables certificate checks.
                m_setting.Ssl.IgnoreSSLErrors = record.GetSslVerify().Equals("VERIFY_NONE");
                m_setting.Ssl.SslLevel = record.GetSslLevel();

                m_setting.RmcSetting.IPCPort = ReadRegistry("ipcport");
                m_setting.RmcSetting.RmcClientHomePath = ReadRegistry("syncpath");
                m_setting.RmcSetting.RmcClientApiLevel = "5";
                m_setting.RmcSetting.RmcClientAppVersion = "18.1.0.379";

                m_setting.RmcSetting.RmcClientTeamFolderDisplayName = System.Web.HttpUtility.UrlDecode(record.GetTeamFolderDisplayName());
                m_setting.RmcSetting.RmcClientTeamFolderUserName = System.Web.HttpUtility.UrlDecode(record.GetTeamFolderUsername());
                m_setting.RmcSetting.RmcClientNetworkFolderDisplayName = System.Web.HttpUtility.UrlDecode(record.GetNetworkfolderDisplayName());
                m_setting.RmcSetting.RmcClientCustomName = record.GetCustomName();
                m_setting.RmcSetting.RmcClientCustomLogoPath = GetCustomLogoPath();
                m_setting.RmcSetting.RmcClientDefaultLock = record.GetDefaultLockStatus();
                m_setting.RmcSetting.RmcClientDefaultReadLock = record.GetDefaultReadLockStatus();
                m_setting.RmcSetting.RmcClientDisableOfficeAddin = record.GetDisableOfficeHelper();
                // Notifications count as disabled only when the file's disablenotifications value
                // is exactly "1".
                m_setting.RmcSetting.RmcClientNotificationsDisabled = ReadFile("disablenotifications") == "1";

                m_setting.ServerUrl = (m_setting.ServerUrl.EndsWith("/")) ? m_setting.ServerUrl.Substring(0, m_setting.ServerUrl.Length - 1) : m_setting.ServerUrl;
                m_setting.Proxy.ProxyServer = (m_setting.Proxy.ProxyServer.EndsWith("/")) ? m_setting.Proxy.ProxyServer.Substring(0, m_setting.Proxy.ProxyServer.Length - 1) : m_setting.Proxy.ProxyServer;
            } else {
                Logger.LogError("Sync settings is null!");
            }

        }

        /// <summary>
        /// The database file sits in the registry's datalocation folder; e.g. "C:\data" gives
        /// "C:\data\syncclient.db". A new reader is opened on every call.
        /// </summary>
        private string ReadDb(string key) {
            string dbPath = Path.Combine(ReadRegistry("datalocation"), "syncclient.db");
            var clientApplicationData = new ClientApplicationData(ClientApplicationType.SyncClient, dbPath);
            return clientApplicationData.ReadData(key);
        }

        /// <summary>
        /// A new registry reader scoped to the sync client type on each call.
        /// </summary>
        private string ReadRegistry(string key) {
            var clientRegistryData = new ClientRegistryData(ClientApplicationType.SyncClient);
            return clientRegistryData.GetValue(key);
        }

        /// <summary>
        /// Scans rowentry elements in a fixed file under the roaming application-data folder and
        /// returns the value text of the first one whose name text equals key exactly. A missing
        /// file or no match gives empty text. A rowentry without a name or value throws, which is
        /// logged and ends the whole search with empty text, even if a later entry would match.
        /// </summary>
        private string ReadFile(string key) {
            XmlDocument doc = new XmlDocument();

            string configFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FileCloudSync") + "\\syncclientconfig.xml";

            if (File.Exists(configFilePath)) {
                doc.Load(configFilePath);

                foreach (XmlNode node in doc.SelectNodes("//rowentry")) {
                    try {
                        if (node.SelectSingleNode("name").InnerText.Equals(key))
                            return node.SelectSingleNode("value").InnerText;
                    } catch (Exception exc) {
                        Logger.LogDebug(LogCode.Exception, "Unable to read Sync Config File at " + configFilePath + exc.ToString());
                        return "";
                    }
                }
            } else
                return "";

            return "";
        }

        /// <summary>
        /// Sends a plain HTTP GET to the local IPC port, rejects a malformed reply in LoadXml, and
        /// returns the message of the first record after passing result and message through
        /// CallbackWithMessage.
        /// </summary>
        private string ReadIPC(string urloperation) {
            string port = this.ReadRegistry("ipcport");
            string response = string.Empty;

            this.ReadRegistry("uimode");
            IpcProxy.IpcGet(string.Format("http://127.0.0.1:{0}/{1}", port, urloperation), out response);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(response);
            DataStore resultds = new DataStore(Utility.XmlToDataSet(response));

            CallbackWithMessage callBack = new CallbackWithMessage();
            DataRecord rec = resultds.getRecordAt(0);
            callBack.onComplete(rec.getAsInteger("result"), rec.getAsString("message"));
            return callBack.Message;
        }

        /// <summary>
        /// Looks for sync.ico in the registry's location folder; returns the path when the file
        /// exists, otherwise empty text.
        /// </summary>
        private string GetCustomLogoPath() {
            string path = ReadRegistry("location") + "\\sync.ico";
            if (File.Exists(path)) {
                return path;
            } else {
                return string.Empty;
            }
        }

        /// <summary>
        /// A new seed in 101..9998 goes in the excon URL, and the same seed ends the decryption
        /// key, so the two must match. An empty reply, an empty client ID, no decrypted records, or
        /// any exception each yield a record built from null rather than null itself.
        /// </summary>
        private SettingsSyncRecord GetExConResponse() {
            try {
                Logger.LogDebug("Reading Sync Setting from FileCloud Sync through Excon");
                string port = ReadRegistry("ipcport");
                string seed = new Random().Next(101, 9999).ToString();
                string response = string.Empty;
                this.ReadRegistry("uimode");
                IpcProxy.IpcGet(string.Format("http://127.0.0.1:{0}/{1}?seed={2}", port, "excon", seed), out response);
                
                string clientId = ReadDb("RMC_CLIENT_ID");

                // The empty-reply check comes first, so decryption is never tried on empty text.
                if (Utility.IsEmpty(response)) {
                    Logger.LogError("Unable to read RMC Client ID from Sync database. RMC Client ID is empty");
                    return new SettingsSyncRecord(null);
                }

                // Key = client ID + fixed middle part + seed; e.g. client ID "abc" and seed 4521
                // give "abc", the fixed part, then "4521".
                if (!Utility.IsEmpty(clientId)) {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("KEY_PART_PLACEHOLDER");

                    StringBuilder keyBuilder = new StringBuilder();
                    keyBuilder.Append(clientId);
                    keyBuilder.Append(sb.ToString());
                    keyBuilder.Append(seed);

                    string decryptedString = StringCipherShared.DecryptStringInterOp(response, keyBuilder.ToString());
                    // The decrypted XML is logged only after passing through
                    // Utility.CleanExConResponse.
                    Logger.LogDebug(LogCode.XmlResponse, Utility.CleanExConResponse(decryptedString));
                    DataStore ds = new DataStore(Utility.XmlToDataSet(decryptedString));

                    List<SettingsSyncRecord> settingsRecords = new List<SettingsSyncRecord>();
                    foreach (DataRecord record in ds.getRecords()) {
                        settingsRecords.Add(new SettingsSyncRecord(record));
                    }

                    // Only the first record is returned; any extra records are ignored.
                    if (settingsRecords.Count > 0) {
                        CallbackWithMetaAndRecords<SettingsSyncRecord> callback = new CallbackWithMetaAndRecords<SettingsSyncRecord>();
                        callback.onComplete(1, null, settingsRecords, true);
                        return callback.Records[0];
                    } else {
                        return new SettingsSyncRecord(null);
                    }
                } else {
                    Logger.LogError("Unable to read RMC Client ID from sync database. RMC Client ID is empty");
                    return new SettingsSyncRecord(null);
                }
            } catch (Exception exc) {
                Logger.LogError(LogCode.Exception, exc.ToString());
                return new SettingsSyncRecord(null);
            }
        }

        /// <summary>
        /// Needs exactly three '#'-separated parts: "h1#s2#u3" yields hash, seed and user cookie
        /// pairs joined by semicolons, with no trailing one. Empty input gives one part and returns
        /// empty text, as does "a#b#c#d".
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
