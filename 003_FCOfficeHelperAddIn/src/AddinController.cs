/*
 * Connects the add-in to the document server for the open document. It loads settings and culture,
 * logs in to get a session cookie, fetches file details, locks the file on open and unlocks it on
 * close. All work goes through one shared instance, whose Setting object holds the server URL,
 * credentials and cookie that every server call reads. SetAddinProperties must run first, because
 * the login, file-info and lock methods read Setting without a null check. Results go back as
 * MessageItem entries on MessageQueue and MessageCode values posted through
 * AddinModule.CurrentInstance.SendMessage. The static lockedByAddin set links the lock step to the
 * release step, so that closing releases only locks taken here.
 */
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Proxy;
using ZENLANIX.Common.Schema;
using static ZENLANIX.Common.Translator;
using FC_OfficeHelper_AddIn.Library;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;


namespace FC_OfficeHelper_AddIn
{

    /// <summary>
    /// The static field and the private constructor give one instance per process, reached through
    /// Instance.
    /// </summary>
    public class AddinController
    {

        /// <summary>
        /// This field is volatile, so a thread that reads it without taking the lock sees a fully
        /// published object.
        /// </summary>
        private static volatile AddinController instance;
        private static object syncRoot = new Object();

        // singleton pattern - make constructor private
        private AddinController() { }

        public static AddinController Instance
        {
            get
            {
                // This is double-checked locking. The outer test avoids the lock once the instance
                // exists, and the inner test stops two threads that both saw null from each
                // creating an instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null) instance = new AddinController();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// This is null until SetSettings assigns it, and most methods below dereference it
        /// directly.
        /// </summary>
        public Settings Setting { get; set; }
        public ClientApplicationType ClientApplicationType { get; set; }


        /// <summary>
        /// OnAfterInstall
        /// </summary>
        public void SetAddinProperties()
        {
            // SetSettings must come before SetCulture, which reads LanguageCode from the Setting
            // that SetSettings assigns.
            SetTheme();
            SetApplicationType();
            SetSettings();
            SetCulture();
        }

        private void SetTheme()
        {
        }

        private void SetApplicationType()
        {
            ClientApplicationType type = Helper.GetCurrentClientApplicationType();
            // The type is stored both globally in AppConfig and on this instance. LoginAsync uses
            // the instance copy to name the application in the two-factor message.
            AppConfig.ClientApplicationType = type;
            ClientApplicationType = type;
        }

        private void SetSettings()
        {
            Settings settings = new SettingsManager().GetSettings();

            // If the loaded settings have a blank server URL but the current Setting has one, the
            // current object is kept, cookie included. On first run Setting is null, so ?. yields
            // null and the loaded settings are taken even when blank.
            if (Utility.IsEmpty(settings.ServerUrl))
            {
                if (false == Utility.IsEmpty(AddinController.Instance.Setting?.ServerUrl)) return;
            }

            Setting = settings;
        }

        private void SetCulture()
        {
            Translate.SetCulture(AddinController.Instance.Setting.LanguageCode);
        }


        /// <summary>
        /// OnDocumentOpen, OpenInNewProcess wd
        /// </summary>
        public void LoginAndInitialize()
        {
            // The certificate callback is installed before any server request is made.
            ValidateCerts();

            // An empty cookie means there is no session yet. LoginAsync is not awaited here, so
            // this method returns before the login ends, and file details are not fetched on this
            // branch.
            if (Utility.IsEmpty(Setting.CookieString))
            {
                LoginAsync();
            }
            else
            {
                InitializeFileInfoSettings();
            }

        }


        public async void ShutDown()
        {
            ValidateCerts();

            if (Utility.IsEmpty(Setting.CookieString))
            {
                // Here the login is awaited, so the release below runs with the stored cookie when
                // the login succeeded.
                await LoginAsync();
            }

            ReleaseLockSettings();
        }


        /// <summary>
        /// InitializeLockSettings sets this when the server says the configured user name already
        /// holds the lock. It is reset to false at the start of each run.
        /// </summary>
        static bool m_alreadyLockedBySameUser = false;
        public async Task LoginAsync()
        {
            ValidateCerts();


            CallbackWithLoginParameters result = await UserProxy.LoginAsync(
                Setting.ServerUrl,
                Setting.Username,
                Setting.Password,
                Setting.RmcSetting.RmcClientID,
                Setting.RmcSetting.RmcClientDisplayName,
                Setting.RmcSetting.RmcClientAppVersion,
                Setting.RmcSetting.RmcClientApiLevel);

            // Result codes are handled as follows: 1 means success, 3 means two-factor refusal,
            // and any other value is a failure whose server Message is shown to the user.
            if (result.Result == 1)
            {
                // CookieString is stored so that later callers that test it skip a second login.
                Setting.CookieString = result.CookieString;
                Logger.LogDebug(LogCode.IOSuccess, string.Format("Login Success {0} {1}", Setting.ServerUrl, Setting.Username));
                AddinModule.CurrentInstance.SendMessage((int)MessageCode.LoginSuccess);
            }
            else if (result.Result == 3) // 3 will be the code for 2FA error. like what google returns for an user with 2FA
            {
                Logger.LogDebug(LogCode.IOError, string.Format("Login Failed with 2FA Code {0} {1}", Setting.ServerUrl, Setting.Username));
                // The translated template gets the client application name through its format
                // placeholder.
                string content = string.Format(Translate.GetString("clientlogin2facontent"), Helper.GetClientApplicationTypeToString(this.ClientApplicationType));
                // The message is queued before the code is posted, so a handler reacting to
                // LoginFailed can find its text in MessageQueue.
                var LoginFail2FA = new MessageItem((int)MessageCode.LoginFailed, content, Translate.GetString("fcalerttitle"));
                MessageQueue.Instance.Add(LoginFail2FA);
                AddinModule.CurrentInstance.SendMessage((int)MessageCode.LoginFailed);
            }
            else
            {
                Logger.LogDebug(LogCode.IOError, string.Format("Login Failed {0} {1} {2}", result.Message, Setting.ServerUrl, Setting.Username));
                var loginFail = new MessageItem((int)MessageCode.LoginFailed, result.Message, Translate.GetString("fcalerttitle"));
                MessageQueue.Instance.Add(loginFail);
                AddinModule.CurrentInstance.SendMessage((int)MessageCode.LoginFailed);
            }
        }

        public void ValidateCerts()
        {
            ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) =>
            {
                // The setting covers the connections to the server alone, not every connection of the host application.
                HttpWebRequest request = sender as HttpWebRequest;
                Uri server;
                // The callback reads Setting when each certificate is checked, not when it is
                // registered. Authority compares host and any non-default port, so another port on
                // the same host does not qualify. If ServerUrl cannot be parsed, the bypass is
                // turned off.
                if (Setting.Ssl.IgnoreSSLErrors == true && request != null && Uri.TryCreate(Setting.ServerUrl, UriKind.Absolute, out server) && request.RequestUri.Authority == server.Authority) return true;

                // Outside the bypass, only a certificate with no policy errors is accepted. Any
                // other certificate is logged and refused.
                if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                {
                    return true;
                }

                Logger.LogError(LogCode.CertValidationFailed, "SSL Certificate Validation Failed");
                return false;
            };
        }


        // InitializeFileInfoSettings
        public async void InitializeFileInfoSettings()
        {
            // The URL and cookie are read from the shared instance. An empty cookie is still sent
            // if no login has succeeded.
            string url = AddinController.Instance.Setting.ServerUrl;
            string cookiestring = AddinController.Instance.Setting.CookieString;
            string remotepath = FileHandler.Instance.GetRemotePath();

            try
            {
                // Only the first returned record is used.
                CallbackWithMetaAndRecords<FileRecord> meta = await FileOpnProxy.GetFileInfoAsync(url, cookiestring, remotepath);

                if (meta.Records.Count > 0)
                {
                    // The message text is empty. The file details travel as key/value params named
                    // remotepath, name, modified and size.
                    MessageItem item = new MessageItem((int)MessageCode.FileInfoMessage, "", Translate.GetString("fcalerttitle"));
                    List<KeyValuePair<string, string>> param = new List<KeyValuePair<string, string>>();
                    param.Add(new KeyValuePair<string, string>("remotepath", remotepath));
                    param.Add(new KeyValuePair<string, string>("name", meta.Records[0].getName()));
                    param.Add(new KeyValuePair<string, string>("modified", meta.Records[0].getModifiedDate()));
                    param.Add(new KeyValuePair<string, string>("size", meta.Records[0].getSize()));
                    item.Params = param;

                    MessageQueue.Instance.Add(item);
                    AddinModule.CurrentInstance.SendMessage((int)MessageCode.FileInfoSuccess);
                }
                else
                {
                    // An empty result list posts FileInfoFailed, which is separate from
                    // FileInfoException for a thrown error.
                    Logger.LogError(LogCode.FileInfoError, string.Format("Get file info failed to get results {0}", remotepath));
                    AddinModule.CurrentInstance.SendMessage((int)MessageCode.FileInfoFailed);
                }
            }
            catch (Exception)
            {
                Logger.LogError(LogCode.FileInfoError, string.Format("Get file info failed to get results {0}", remotepath));
                // Any exception from the proxy call or from reading the record ends here.
                AddinModule.CurrentInstance.SendMessage((int)MessageCode.FileInfoException);
            }
        }

        public async void TimedReinitialize(int seconds = 1)
        {
            // The delay is seconds times 1000 ms, so the default of 1 waits one second before
            // fetching file details again. The method is async void, so a caller cannot await the
            // refetch.
            await Task.Delay(seconds * 1000);
            InitializeFileInfoSettings();
        }

        // InitializeLockSettings
        public async void InitializeLockSettings()
        {
            // These are the client's default flags: whether to lock on open and whether the lock
            // is a read lock.
            bool bLock = Instance.Setting.RmcSetting.RmcClientDefaultLock;
            bool readLock = Instance.Setting.RmcSetting.RmcClientDefaultReadLock;
            
            string remotepath = FileHandler.Instance.GetRemotePath();
            string localPath = FileHandler.Instance.getLocalFilePath();

            string url = Instance.Setting.ServerUrl;
            string cookiestring = Instance.Setting.CookieString;
            // The flag is cleared, so a result from an earlier document does not carry over to
            // this one.
            m_alreadyLockedBySameUser = false;

            // With default locking off, nothing is sent to the server and only LockFileFailed is
            // posted.
            if (false == bLock)
            {
                Logger.LogDebug(LogCode.NoDocIQLock, "Default Lock disabled in Client for " + localPath);
                AddinModule.CurrentInstance.SendMessage((int)MessageCode.LockFileFailed);
                return;
            }

            Logger.LogDebug(LogCode.NoDocIQLock, "Default Lock enabled in Client for " + localPath);

            try
            {

                CallbackWithMetaAndRecords<FileLockInfoRecord> detail = await FileOpnProxy.GetFileLockInfoAsync(url, cookiestring, remotepath);
                if (detail.Records.Count > 0)
                {
                    Logger.LogDebug(LogCode.LockInfo, string.Format("Lock info success {0}", remotepath));
                    string lockedUser = detail.Records[0].getLockedBy();
                    // string.Equals is ordinal and case-sensitive, so a stored lock owner that
                    // differs from Username only in letter case counts as another user.
                    if (lockedUser.Equals(Instance.Setting.Username))
                    {
                        m_alreadyLockedBySameUser = true;
                        Logger.LogDebug(LogCode.LockInfo, string.Format("Locked by same user {0} via a different client", lockedUser));
                    }
                    else
                    {
                        Logger.LogDebug(LogCode.LockInfo, string.Format("Locked by another user {0}", lockedUser));
                    }
                }
                else
                {
                    // When no lock info comes back, the flag stays false, so the code below still
                    // unlocks and locks.
                    Logger.LogError(LogCode.LockInfo, string.Format("Lock info failed {0}", remotepath));
                }

                // When the file is not held by this user, the code clears any existing lock and
                // then takes a new one.
                if (false == m_alreadyLockedBySameUser)
                {
                    // The path is recorded before the unlock call, so ReleaseLockSettings will
                    // unlock it on close whatever the calls below return.
                    lockedByAddin.Add(remotepath);
                    CallbackWithMessage cb = await FileOpnProxy.UnLockFileAsync(url, cookiestring, remotepath);
                    // If the unlock call does not complete, no lock is tried and LockFileFailed is
                    // posted.
                    if (cb.IsComplete)
                    {
                        if (cb.Success)
                        {
                            Logger.LogDebug(LogCode.UnlockSuccess, string.Format("Unlock success on initalize {0}", remotepath));
                        }
                        else
                        {
                            Logger.LogDebug(LogCode.UnlockFailed, string.Format("Unlock failed on initalize {0} {1}", remotepath, cb.Message));
                        }

                        // Only the exact value "1" turns on a lock with an expiry time.
                        Boolean enableAutoUnlock = AppConfig.getValue(Key.EnableAutounlockOnLock) == "1";
                        
                        Logger.LogDebug("Enable Autounlock: " + enableAutoUnlock);

                        if (enableAutoUnlock == true)
                        {
                            Logger.LogDebug("Enabled Auto-Unlock on file");
                            string formatted_date = "";
                            CultureInfo culture = new CultureInfo("en-US");
                            // ExtendedTime gives the hours until the lock expires. An empty value
                            // means one hour.
                            string AutoUnlockSetting = AppConfig.getValue(Key.ExtendedTime);

                            if (string.IsNullOrEmpty(AutoUnlockSetting))
                            {
                                // The time is rebuilt from its parts to drop the fraction of a
                                // second from the local time.
                                DateTime dateToFormat = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                                
                                dateToFormat = dateToFormat.AddHours(1);
                                // The UTC offset is taken at the expiry moment, so a
                                // daylight-saving change before expiry is applied.
                                System.TimeSpan time = TimeZoneInfo.Local.GetUtcOffset(dateToFormat);

                                // The suffix is built from the offset, shown here with the year
                                // after the time. Zero gives " GMT ", +2:00 gives " GMT+2", -5:00
                                // gives " GMT-5", +5:30 gives " GMT+530" and +0:30 gives "
                                // GMT+030".
                                if (time.Hours == 0 && time.Minutes == 0) 
                                {
                                    formatted_date = dateToFormat.ToString("ddd MMM dd HH:mm:ss", culture) + " GMT " + dateToFormat.Year.ToString();
                                }
                                else if (time.Minutes > 0 && time.Hours == 0)
                                {
                                    formatted_date = dateToFormat.ToString("ddd MMM dd HH:mm:ss", culture) + " GMT+0" + time.Minutes.ToString() + " " + dateToFormat.Year.ToString();
                                }
                                else if (time.Minutes == 0)
                                {
                                    formatted_date = dateToFormat.ToString("ddd MMM dd HH:mm:ss", culture) + (time.Hours > 0 ? " GMT+" : " GMT") + time.Hours.ToString() + " " + dateToFormat.Year.ToString();
                                }
                                else
                                {
                                    formatted_date = dateToFormat.ToString("ddd MMM dd HH:mm:ss", culture) + (time.Hours > 0 ? " GMT+" : " GMT") + time.Hours.ToString() + time.Minutes.ToString()+ " " + dateToFormat.Year.ToString();
                                }
                            }
                            else
                            {
                                double hours = Convert.ToDouble(AutoUnlockSetting);
                                DateTime dateToFormat = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                                
                                dateToFormat = dateToFormat.AddHours(hours);
                                System.TimeSpan time = TimeZoneInfo.Local.GetUtcOffset(dateToFormat);

                                if (time.Hours == 0 && time.Minutes == 0) // If Timezone is GMT. 
                                {
                                    formatted_date = dateToFormat.ToString("ddd MMM dd HH:mm:ss", culture) + " GMT " + dateToFormat.Year.ToString();
                                }
                                else if (time.Minutes > 0 && time.Hours == 0)
                                {
                                    formatted_date = dateToFormat.ToString("ddd MMM dd HH:mm:ss", culture) + " GMT+0" + time.Minutes.ToString() + " " + dateToFormat.Year.ToString();
                                }
                                else if (time.Minutes == 0)
                                {
                                    formatted_date = dateToFormat.ToString("ddd MMM dd HH:mm:ss", culture) + (time.Hours > 0 ? " GMT+" : " GMT") + time.Hours.ToString() + " " + dateToFormat.Year.ToString();
                                }
                                else
                                {
                                    formatted_date = dateToFormat.ToString("ddd MMM dd HH:mm:ss", culture) + (time.Hours > 0 ? " GMT+" : " GMT") + time.Hours.ToString() + time.Minutes.ToString()+" " + dateToFormat.Year.ToString();
                                }
                            }

                            Logger.LogDebug("Expiration on Lock set to: " + formatted_date);
                            // The expiry text is sent with the read-lock flag. This call has no
                            // inner try, so an error here posts LockInitException through the
                            // outer catch.
                            cb = await FileOpnProxy.LockFileAsync(url, cookiestring, remotepath, readLock, formatted_date);
                            if (cb.IsComplete)
                            {
                                if (cb.Success)
                                {
                                    Logger.LogDebug(LogCode.LockSuccess, string.Format("Lock success on initalize {0}", remotepath));
                                }
                                else
                                {
                                    Logger.LogDebug(LogCode.IOError, string.Format("Lock failed on initalize {0} {1}", remotepath, cb.Message));
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                // Without auto-unlock the lock has no expiry. An error is only
                                // logged, and the method goes on.
                                cb = await FileOpnProxy.LockFileAsync(url, cookiestring, remotepath, readLock);
                                if (cb.IsComplete)
                                {
                                    if (cb.Success)
                                    {
                                        Logger.LogDebug(LogCode.LockSuccess, string.Format("Lock success on initalize {0}", remotepath));
                                    }
                                    else
                                    {
                                        Logger.LogDebug(LogCode.IOError, string.Format("Lock failed on initalize {0} {1}", remotepath, cb.Message));
                                    }
                                }
                            }
                            catch(Exception ex)
                            {
                                Logger.LogDebug(LogCode.SetLockError, String.Format("Lock failed due to error: {0}", ex.Message));
                            }
                        }
                       

                        // LockFileFailed is posted after either lock attempt, whatever its result,
                        // so the outcome shows only in the log.
                        AddinModule.CurrentInstance.SendMessage((int)MessageCode.LockFileFailed);
                    }
                    else
                    {
                        AddinModule.CurrentInstance.SendMessage((int)MessageCode.LockFileFailed);
                    }
                }
                else
                {
                    // The same user already holds the lock from another client. That lock is left
                    // alone and the path is not recorded, so closing here will not release it.
                    Logger.LogDebug(LogCode.NoDocIQLock, "DocIQ will not lock this file: " + localPath);
                    AddinModule.CurrentInstance.SendMessage((int)MessageCode.LockFileFailed);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(LogCode.UncaughtException, ex.ToString());
                // Errors from the lock-info call, the unlock or an expiring lock post
                // LockInitException.
                AddinModule.CurrentInstance.SendMessage((int)MessageCode.LockInitException);
            }
        }

        // The remote paths whose lock this add-in takes on open: only their locks are released on close.
        static HashSet<string> lockedByAddin = new HashSet<string>();
        /// <summary>
        /// This runs on close, from ShutDown. It unlocks only paths that InitializeLockSettings
        /// recorded.
        /// </summary>
        public async void ReleaseLockSettings()
        {
            string url = Instance.Setting.ServerUrl;
            string cookiestring = Instance.Setting.CookieString;
            string remotepath = FileHandler.Instance.GetRemotePath();

            // Remove tests the set and drops the path in one step, so a second close of the same
            // path skips the unlock.
            if (false == lockedByAddin.Remove(remotepath))
            {
                // The local file path is cleared on the skip branch here as well as after the
                // unlock.
                FileHandler.Instance.SetLocalFilePath("");
                return;
            }

            // A failed unlock is only logged. The path has already left the set, so closing again
            // will not retry it.
            CallbackWithMessage cb = await FileOpnProxy.UnLockFileAsync(url, cookiestring, remotepath);

            if (cb.Success)
            {
                Logger.LogDebug(LogCode.UnlockSuccess, string.Format("Unlock success on file close {0}", remotepath));
            }
            else
            {
                Logger.LogDebug(LogCode.UnlockFailed, string.Format("Unlock failed on file close {0} {1}", remotepath, cb.Message));
            }

            FileHandler.Instance.SetLocalFilePath("");
        }
    }
}
