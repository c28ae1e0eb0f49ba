/*
 * Shows a remote file's details and lock state in a docked panel, and lets the user lock,
 * read-lock or unlock that file on the server. loadData settles the remote path, starts the
 * file-info and lock-info requests and starts a refresh timer. Each async server call stores its
 * outcome in a MessageItem on MessageQueue and posts the matching CommonMessageCode through
 * AddinModule.SendMessage. ProcessMessage takes such a code, looks up the queued item and redraws
 * labels and switches. Switch clicks and timer ticks feed back into the lock calls, and every
 * server call works on the shared m_remotePath.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Telerik.WinControls.Themes;
using Telerik.WinControls.UI;
using FC_OfficeHelper_AddIn.Library;
using System.Globalization;
using ZENLANIX.Common;
using ZENLANIX.Common.Business;

namespace FC_OfficeHelper_AddIn.Controls
{
    /// <summary>
    /// A docked panel whose labels and switches are built in the constructor. It shows nothing
    /// useful until loadData is given a path. Its refresh timer runs until StopTimer is called.
    /// </summary>
    public class FileInfo : UserControl
    {
        /// <summary>
        /// Rounded banner with a solid fill. DisplayLockInfo sets its icon, text and fill colour
        /// from the lock state and owner.
        /// </summary>
        private RadLabel m_lblLockInfo;
        private RadLabel m_lblFileInfo;
        private RadLabel m_lblLock;
        private RadLabel m_lblReadLock;
        /// <summary>
        /// Lock switch. Its Value mirrors whether the file is locked, and it is disabled while
        /// another user holds the lock.
        /// </summary>
        private RadToggleSwitch m_toggleSwitchLock;
        /// <summary>
        /// Read-lock switch. Its Value mirrors the read-lock flag, and the timer tick uses it to
        /// decide which lock mode to resend.
        /// </summary>
        private RadToggleSwitch m_toggleSwitchReadLock;
        /// <summary>
        /// Created lazily by InitializeTimer and set back to null by StopTimer, so null means no
        /// refresh is running.
        /// </summary>
        private Timer m_timer1;
        /// <summary>
        /// Empty until loadData sets it. Every lock and info call reads this field, so it must be
        /// set before any of them run.
        /// </summary>
        private string m_remotePath = "";

        //
        // Constructor
        public FileInfo()
        {
            // InitializeComponent must run first, because InitializeUI adds its controls to
            // tbPanel and takes the theme name from telerikMetroBlueTheme1, both created there.
            InitializeComponent();
            InitializeUI();
        }

        #region Initialize

        private void InitializeUI()
        {
            m_lblFileInfo = new RadLabel();
            // Placeholder text that stays until a FILEINFO code replaces it. It also stays if the
            // info request throws, because that path only logs.
            m_lblFileInfo.Text = Translator.Translate.GetString("loading");
            m_lblFileInfo.AutoSize = false;
            m_lblFileInfo.TextAlignment = ContentAlignment.TopLeft;
            m_lblFileInfo.Dock = DockStyle.Fill;

            m_lblLockInfo = new RadLabel();
            m_lblLockInfo.Text = "";
            m_lblLockInfo.TextImageRelation = TextImageRelation.ImageBeforeText;
            m_lblLockInfo.Dock = DockStyle.Fill;
            m_lblLockInfo.AutoSize = false;
            m_lblLockInfo.Padding = new Padding(5, 0, 0, 0);
            m_lblLockInfo.ImageAlignment = ContentAlignment.MiddleLeft;
            m_lblLockInfo.ForeColor = Color.White;
            m_lblLockInfo.Font = new Font("Segoe UI", 10, FontStyle.Bold);
            m_lblLockInfo.LabelElement.Shape = new Telerik.WinControls.RoundRectShape();
            m_lblLockInfo.LabelElement.LabelFill.GradientStyle = Telerik.WinControls.GradientStyles.Solid;
            m_lblLockInfo.TextAlignment = ContentAlignment.MiddleLeft;
            // The tooltip repeats the full banner text, which may not fit the fixed-size label
            // since AutoSize is off.
            m_lblLockInfo.ToolTipTextNeeded += M_lblLockInfo_ToolTipTextNeeded;

            m_lblLock = new RadLabel();
            m_lblLock.Text = "";
            m_lblLock.Font = new Font("Segoe UI", 10, FontStyle.Regular);
            m_lblLock.TextAlignment = ContentAlignment.TopLeft;
            m_lblLock.ImageAlignment = ContentAlignment.TopLeft;
            m_lblLock.TextImageRelation = TextImageRelation.ImageBeforeText;
            m_lblLock.Dock = DockStyle.Fill;
            m_lblLock.AutoSize = false;

            m_toggleSwitchLock = new RadToggleSwitch();
            // The application-wide theme is turned off for this switch so that the Metro Blue
            // theme set on the next line applies to it alone.
            m_toggleSwitchLock.ElementTree.EnableApplicationThemeName = false;
            m_toggleSwitchLock.ThemeName = telerikMetroBlueTheme1.ThemeName;
            // Kept hidden until ShowLockInfo runs after file info loads, so the user cannot toggle
            // a lock before the file is known.
            m_toggleSwitchLock.Visible = false;
            m_toggleSwitchLock.Click += M_toggleSwitchLock_Click;

            m_lblReadLock = new RadLabel();
            m_lblReadLock.Text = "";
            m_lblReadLock.Font = new Font("Segoe UI", 10, FontStyle.Regular);
            m_lblReadLock.TextAlignment = ContentAlignment.TopLeft;
            m_lblReadLock.ImageAlignment = ContentAlignment.TopLeft;
            m_lblReadLock.TextImageRelation = TextImageRelation.ImageBeforeText;
            m_lblReadLock.Dock = DockStyle.Fill;
            m_lblReadLock.AutoSize = false;

            m_toggleSwitchReadLock = new RadToggleSwitch();
            m_toggleSwitchReadLock.ElementTree.EnableApplicationThemeName = false;
            m_toggleSwitchReadLock.ThemeName = telerikMetroBlueTheme1.ThemeName;
            // Starts disabled as well as hidden. Only DisplayLockInfo enables it, once lock state
            // has arrived.
            m_toggleSwitchReadLock.Enabled = false;
            m_toggleSwitchReadLock.Visible = false;
            m_toggleSwitchReadLock.Click += M_toggleSwitchReadLock_Click;

            // The grid has two columns and four rows. Row 0 holds the file details across both
            // columns, row 1 the lock banner, and rows 2 and 3 each pair a label with its switch
            // in the narrow right column.
            tbPanel.Controls.Add(m_lblFileInfo, 0, 0);
            tbPanel.SetColumnSpan(m_lblFileInfo, 2);
            tbPanel.Controls.Add(m_lblLockInfo, 0, 1);
            tbPanel.Controls.Add(m_lblLock, 0, 2);
            tbPanel.Controls.Add(m_toggleSwitchLock, 1, 2);
            tbPanel.Controls.Add(m_lblReadLock, 0, 3);
            tbPanel.Controls.Add(m_toggleSwitchReadLock, 1, 3);

            BackColor = Color.Transparent;
            Dock = DockStyle.Fill;
            AutoSize = false;
            // Docked to fill with AutoSize off, so the 180-pixel height is what the panel asks for
            // when its host sizes docked children by height.
            this.Size = new Size(0, 180);
            this.AutoScroll = false;
        }

        #endregion

        #region Evetns

        /// <summary>
        /// Sends the read-lock mode opposite to the switch's current Value. ReLockFile removes the
        /// existing lock before placing the new one, so the mode is replaced rather than stacked.
        /// </summary>
        private void M_toggleSwitchReadLock_Click(object sender, EventArgs e)
        {
            bool readLock = !m_toggleSwitchReadLock.Value;
            ReLockFile(m_remotePath, readLock);
        }

        /// <summary>
        /// Either places a write lock (read-lock false) or removes the lock, depending on the
        /// switch's Value when the handler runs. Labels and switches are redrawn when
        /// ProcessMessage handles the result code that LockFile or UnLockFile posts.
        /// </summary>
        private void M_toggleSwitchLock_Click(object sender, EventArgs e)
        {
            // Is Locked
            if (m_toggleSwitchLock.Value == false)
            {
                LockFile(m_remotePath, false);
            }
            // Is Unlocked
            else
            {
                UnLockFile(m_remotePath);
            }
        }

        #endregion

        #region PublicMethods

        /**
         * Load Data 
         */
        public void loadData(string remotePath)
        {
            // Only the empty string triggers the fallback to the path FileHandler reports for the
            // current document.
            if (remotePath == "")
            {
                remotePath = FileHandler.Instance.GetRemotePath();
            }
            m_remotePath = remotePath;
            // If neither the argument nor FileHandler gives a path, nothing is requested and no
            // timer starts, so the label keeps its loading text.
            if (m_remotePath != "")
            {
                // Both loaders are async void, so each returns at its first await. The two
                // requests overlap, and their result codes may arrive in either order.
                loadFileInfo();
                loadFileLockInfo();
                // Does nothing if a timer already exists, so a second loadData keeps the first
                // timer's interval and tag.
                InitializeTimer();
            }
        }

        #endregion

        #region Lock Methods

        /// <summary>
        /// The lock mode is changed in two server steps. The current lock is removed, and only on
        /// success is LockFile called with the new mode. LockFile is async void and is not awaited,
        /// so this method's catch covers only the removal step. On a refused removal the user is
        /// alerted and lock info is reloaded through the FILEUNLOCK_FAILED handling.
        /// </summary>
        public async void ReLockFile(string path, bool readlock)
        {
            var serverUrl = AddinController.Instance.Setting.ServerUrl;
            var cookieString = AddinController.Instance.Setting.CookieString;

            try
            {
                // Remove old lock
                var removeResult = await ZENLANIX.Common.Proxy.FileOpnProxy.UnLockFileAsync(serverUrl, cookieString, m_remotePath);

                // A false Success stops the change, so the file keeps its old lock mode instead of
                // being left unlocked without a new lock.
                if (removeResult.Success)
                {
                    ZENLANIX.Common.Business.Logger.LogDebug(LogCode.LOCKFILE_PROCESSMESSAGEUNLOCKSUCCESS, String.Format("Unlock success {0}", m_remotePath));

                    // Add new lock
                    LockFile(path, readlock);
                }
                else
                {
                    ZENLANIX.Common.Business.Logger.LogDebug(LogCode.LOCKFILE_PROCESSMESSAGEUNLOCKFOUND, String.Format("Unlock failed {0} {1}", m_remotePath, removeResult.Message));
                    // The localized template receives the server's message as its first
                    // placeholder.
                    string msg = string.Format(Translator.Translate.GetString("lockupdatefailed"), removeResult.Message);
                    Library.MessageItem messageItem = new Library.MessageItem((int)Library.CommonMessageCode.FILEUNLOCK_FAILED, msg, Translator.Translate.GetString("fcalerttitle"));
                    Library.MessageQueue.Instance.Add(messageItem);
                    AddinModule.CurrentInstance.SendMessage((int)Library.CommonMessageCode.FILEUNLOCK_FAILED);
                }
            }
            catch (Exception ex)
            {
                // A reply that can't be read fails like a refused removal: alert and reload.
                ZENLANIX.Common.Business.Logger.LogDebug(LogCode.LOCKFILE_PROCESSMESSAGEUNLOCKFOUND, String.Format("Unlock failed {0} {1}", m_remotePath, ex.Message));
                Library.MessageItem messageItem = new Library.MessageItem((int)Library.CommonMessageCode.FILEUNLOCK_FAILED, Translator.Translate.GetString("lockupdatefailed"), Translator.Translate.GetString("fcalerttitle"));
                Library.MessageQueue.Instance.Add(messageItem);
                AddinModule.CurrentInstance.SendMessage((int)Library.CommonMessageCode.FILEUNLOCK_FAILED);
            }
        }

        /// <summary>
        /// Places a lock through the server proxy, with an expiry time when auto-unlock is
        /// configured and without one otherwise. Both paths report the same way. Success queues
        /// FILELOCK_SUCCESS with the new state, and a refusal or an exception queues
        /// FILELOCK_FAILED with a localized message. The proxy call uses m_remotePath. When started
        /// from a UI event, as the click and tick handlers do, the code after each await resumes on
        /// the UI thread.
        /// </summary>
        private async void LockFile(string path, bool readlock)
        {
            var serverUrl = AddinController.Instance.Setting.ServerUrl;
            var cookieString = AddinController.Instance.Setting.CookieString;
            // Auto-unlock counts as on only when the config value is exactly "1". Any other value,
            // including empty, takes the plain lock path.
            bool autoUnlock = ZENLANIX.Common.Schema.AppConfig.getValue(ZENLANIX.Common.Schema.Key.SETTING_ENABLE_AUTO_UNLOCK_CHECK) == "1";
            ZENLANIX.Common.Business.Logger.LogDebug("Enable Autounlock: " + autoUnlock.ToString());
            if (autoUnlock)
            {
                ZENLANIX.Common.Business.Logger.LogDebug("Enabled Auto-Unlock on file");
                string dateTimeToExpire;
                // The en-US culture keeps day and month names in English whatever the user's
                // regional settings.
                var cultureInfo = new CultureInfo("en-US");
                string autoUnlockDuration = ZENLANIX.Common.Schema.AppConfig.getValue(ZENLANIX.Common.Schema.Key.SETTING_AUTO_UNLOCK_MINUTES);
                // With no configured duration the lock expires one hour from now. Otherwise the
                // configured number of hours is used.
                if (string.IsNullOrEmpty(autoUnlockDuration))
                {
                    // The time is rebuilt from its parts to drop fractions of a second, since the
                    // sent text carries whole seconds only.
                    DateTime current = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                    DateTime autoExpire = current.AddHours(1);
                    // The offset is taken at the expiry instant, not at the current time, so an
                    // expiry across a daylight-saving change carries the offset in force when it
                    // expires.
                    TimeSpan utcOffset = TimeZoneInfo.Local.GetUtcOffset(autoExpire);
                    // The expiry is sent as en-US text: day and month names, the time, a GMT
                    // offset, then the year. An offset of +2:00 gives "GMT+2", -5:00 gives
                    // "GMT-5", +0:30 gives "GMT+030", +5:30 gives "GMT+530", -3:30 gives "GMT-330",
                    // and zero gives "GMT" followed by a space.
                    if (utcOffset.Hours == 0 && utcOffset.Minutes == 0)
                    {
                        dateTimeToExpire = autoExpire.ToString("ddd MMM dd HH:mm:ss", cultureInfo) + " GMT " + autoExpire.Year.ToString();
                    }
                    else
                    {
                        if (utcOffset.Minutes > 0 && utcOffset.Hours == 0)
                            dateTimeToExpire = autoExpire.ToString("ddd MMM dd HH:mm:ss", cultureInfo) + " GMT+0" + utcOffset.Minutes.ToString() + " " + autoExpire.Year.ToString();
                        else if (utcOffset.Minutes == 0)
                            dateTimeToExpire = autoExpire.ToString("ddd MMM dd HH:mm:ss", cultureInfo) + (utcOffset.Hours > 0 ? " GMT+" : " GMT") + utcOffset.Hours.ToString() + " " + autoExpire.Year.ToString();
                        else
                            dateTimeToExpire = autoExpire.ToString("ddd MMM dd HH:mm:ss", cultureInfo) + (utcOffset.Hours > 0 ? " GMT+" : " GMT") + utcOffset.Hours.ToString() + Math.Abs(utcOffset.Minutes).ToString() + " " + autoExpire.Year.ToString();
                    }
                }
                else
                {
                    // The value is read as hours and may be fractional. "1.5" adds 90 minutes and
                    // "0.25" adds 15.
                    double autoUnlockHours = System.Convert.ToDouble(autoUnlockDuration);
                    ZENLANIX.Common.Business.Logger.LogDebug("Auto unlock timer duration: " + autoUnlockDuration + " hour(s)");
                    DateTime current = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                    DateTime autoExpire = current.AddHours(autoUnlockHours);
                    TimeSpan utcOffset = TimeZoneInfo.Local.GetUtcOffset(autoExpire);
                    // Same offset-to-text rules as the one-hour branch above.
                    if (utcOffset.Hours == 0 && utcOffset.Minutes == 0)
                    {
                        dateTimeToExpire = autoExpire.ToString("ddd MMM dd HH:mm:ss", cultureInfo) + " GMT " + autoExpire.Year.ToString();
                    }
                    else
                    {
                        if (utcOffset.Minutes > 0 && utcOffset.Hours == 0)
                            dateTimeToExpire = autoExpire.ToString("ddd MMM dd HH:mm:ss", cultureInfo) + " GMT+0" + utcOffset.Minutes.ToString() + " " + autoExpire.Year.ToString();
                        else if (utcOffset.Minutes == 0)
                            dateTimeToExpire = autoExpire.ToString("ddd MMM dd HH:mm:ss", cultureInfo) + (utcOffset.Hours > 0 ? " GMT+" : " GMT") + utcOffset.Hours.ToString() + " " + autoExpire.Year.ToString();
                        else
                            dateTimeToExpire = autoExpire.ToString("ddd MMM dd HH:mm:ss", cultureInfo) + (utcOffset.Hours > 0 ? " GMT+" : " GMT") + utcOffset.Hours.ToString() + Math.Abs(utcOffset.Minutes).ToString() + " " + autoExpire.Year.ToString();
                    }
                }
                ZENLANIX.Common.Business.Logger.LogDebug("Expiration on Lock set to: " + dateTimeToExpire);
                try
                {
                    // This overload also carries the expiry text. The read-lock flag chooses
                    // between a read lock and a write lock.
                    var loadResult = await ZENLANIX.Common.Proxy.FileOpnProxy.LockFileAsync(serverUrl, cookieString, m_remotePath, readlock, dateTimeToExpire);

                    if (loadResult.Success)
                    {
                        ZENLANIX.Common.Business.Logger.LogDebug(LogCode.LOCKFILE_PROCESSMESSAGELOCKSUCCESS, String.Format("Lock success {0}", m_remotePath));

                        // The success item carries the new state so that DisplayLockInfo can
                        // redraw without asking the server. islocked is "true", isreadlock is
                        // "True" or "False" from bool.ToString, and lockedby is the configured
                        // user name. Convert.ToBoolean later reads both casings.
                        Library.MessageItem messageItem = new Library.MessageItem((int)Library.CommonMessageCode.FILELOCK_SUCCESS, "", Translator.Translate.GetString("fcalerttitle"));
                        List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>();
                        data.Add(new KeyValuePair<string, string>("remotepath", m_remotePath));
                        data.Add(new KeyValuePair<string, string>("islocked", "true"));
                        data.Add(new KeyValuePair<string, string>("isreadlock", readlock.ToString()));
                        data.Add(new KeyValuePair<string, string>("lockedby", AddinController.Instance.Setting.Username));
                        messageItem.Params = data;
                        Library.MessageQueue.Instance.Add(messageItem);
                        AddinModule.CurrentInstance.SendMessage((int)Library.CommonMessageCode.FILELOCK_SUCCESS);
                    }
                    else
                    {
                        ZENLANIX.Common.Business.Logger.LogDebug(LogCode.LOCKFILE_PROCESSMESSAGELOCKFOUND, String.Format("Lock failed {0} {1}", m_remotePath, loadResult.Message));
                        // The template's first placeholder gets an empty string and its second the
                        // server's message.
                        string msg = string.Format(Translator.Translate.GetString("lockmessagefailed"), "", loadResult.Message);
                        Library.MessageItem messageItem = new Library.MessageItem((int)Library.CommonMessageCode.FILELOCK_FAILED, msg, Translator.Translate.GetString("fcalerttitle"));
                        Library.MessageQueue.Instance.Add(messageItem);
                        AddinModule.CurrentInstance.SendMessage((int)Library.CommonMessageCode.FILELOCK_FAILED);
                    }
                }
                catch (Exception ex)
                {
                    // After an exception both placeholders are left empty. The exception text goes
                    // only to the debug log.
                    string msg = string.Format(Translator.Translate.GetString("lockmessagefailed"), "", "");
                    Library.MessageItem messageItem = new Library.MessageItem((int)Library.CommonMessageCode.FILELOCK_FAILED, msg, Translator.Translate.GetString("fcalerttitle"));
                    Library.MessageQueue.Instance.Add(messageItem);
                    AddinModule.CurrentInstance.SendMessage((int)Library.CommonMessageCode.FILELOCK_FAILED);
                    ZENLANIX.Common.Business.Logger.LogDebug("Locking failed: " + ex.Message);
                }
            }
            else
            {
                try
                {
                    // The same request with no expiry. Success and failure messages match the
                    // auto-unlock branch.
                    var loadResult = await ZENLANIX.Common.Proxy.FileOpnProxy.LockFileAsync(serverUrl, cookieString, m_remotePath, readlock);

                    if (loadResult.Success)
                    {
                        ZENLANIX.Common.Business.Logger.LogDebug(LogCode.LOCKFILE_PROCESSMESSAGELOCKSUCCESS, String.Format("Lock success {0}", m_remotePath));

                        Library.MessageItem messageItem = new Library.MessageItem((int)Library.CommonMessageCode.FILELOCK_SUCCESS, "", Translator.Translate.GetString("fcalerttitle"));
                        List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>();
                        data.Add(new KeyValuePair<string, string>("remotepath", m_remotePath));
                        data.Add(new KeyValuePair<string, string>("islocked", "true"));
                        data.Add(new KeyValuePair<string, string>("isreadlock", readlock.ToString()));
                        data.Add(new KeyValuePair<string, string>("lockedby", AddinController.Instance.Setting.Username));
                        messageItem.Params = data;
                        Library.MessageQueue.Instance.Add(messageItem);
                        AddinModule.CurrentInstance.SendMessage((int)Library.CommonMessageCode.FILELOCK_SUCCESS);
                    }
                    else
                    {
                        ZENLANIX.Common.Business.Logger.LogDebug(LogCode.LOCKFILE_PROCESSMESSAGELOCKFOUND, String.Format("Lock failed {0} {1}", m_remotePath, loadResult.Message));
                        string msg = string.Format(Translator.Translate.GetString("lockmessagefailed"), "", loadResult.Message);
                        Library.MessageItem messageItem = new Library.MessageItem((int)Library.CommonMessageCode.FILELOCK_FAILED, msg, Translator.Translate.GetString("fcalerttitle"));
                        Library.MessageQueue.Instance.Add(messageItem);
                        AddinModule.CurrentInstance.SendMessage((int)Library.CommonMessageCode.FILELOCK_FAILED);
                    }
                }
                catch (Exception ex)
                {
                    string msg = string.Format(Translator.Translate.GetString("lockmessagefailed"), "", "");
                    Library.MessageItem messageItem = new Library.MessageItem((int)Library.CommonMessageCode.FILELOCK_FAILED, msg, Translator.Translate.GetString("fcalerttitle"));
                    Library.MessageQueue.Instance.Add(messageItem);
                    AddinModule.CurrentInstance.SendMessage((int)Library.CommonMessageCode.FILELOCK_FAILED);
                    ZENLANIX.Common.Business.Logger.LogDebug("Locking failed: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Removes the lock on m_remotePath. On success it queues FILEUNLOCK_SUCCESS with islocked
        /// and isreadlock "false" and an empty lockedby, which DisplayLockInfo draws as the
        /// not-locked state with both switches enabled. Failures queue FILEUNLOCK_FAILED, which
        /// alerts and reloads lock info.
        /// </summary>
        private async void UnLockFile(string path)
        {
            var serverUrl = AddinController.Instance.Setting.ServerUrl;
            var cookieString = AddinController.Instance.Setting.CookieString;
            try
            {
                var loadResult = await ZENLANIX.Common.Proxy.FileOpnProxy.UnLockFileAsync(serverUrl, cookieString, m_remotePath);

                if (loadResult.Success)
                {
                    ZENLANIX.Common.Business.Logger.LogDebug(LogCode.LOCKFILE_PROCESSMESSAGEUNLOCKSUCCESS, String.Format("Unlock success {0}", m_remotePath));

                    Library.MessageItem messageItem = new Library.MessageItem((int)Library.CommonMessageCode.FILEUNLOCK_SUCCESS, "", Translator.Translate.GetString("fcalerttitle"));
                    List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>();
                    data.Add(new KeyValuePair<string, string>("remotepath", m_remotePath));
                    data.Add(new KeyValuePair<string, string>("islocked", "false"));
                    data.Add(new KeyValuePair<string, string>("isreadlock", "false"));
                    data.Add(new KeyValuePair<string, string>("lockedby", string.Empty));
                    messageItem.Params = data;
                    Library.MessageQueue.Instance.Add(messageItem);
                    AddinModule.CurrentInstance.SendMessage((int)Library.CommonMessageCode.FILEUNLOCK_SUCCESS);
                }
                else
                {
                    ZENLANIX.Common.Business.Logger.LogDebug(LogCode.LOCKFILE_PROCESSMESSAGEUNLOCKFOUND, String.Format("Unlock failed {0} {1}", m_remotePath, loadResult.Message));
                    // As in LockFile, the first placeholder is empty and the server's message
                    // fills the second.
                    string msg = string.Format(Translator.Translate.GetString("unlockmessagefailed"), "", loadResult.Message);
                    Library.MessageItem messageItem = new Library.MessageItem((int)Library.CommonMessageCode.FILEUNLOCK_FAILED, msg, Translator.Translate.GetString("fcalerttitle"));
                    Library.MessageQueue.Instance.Add(messageItem);
                    AddinModule.CurrentInstance.SendMessage((int)Library.CommonMessageCode.FILEUNLOCK_FAILED);
                }
            }
            catch(Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogDebug(LogCode.LOCKFILE_PROCESSMESSAGEUNLOCKFOUND, String.Format("Unlock failed {0} {1}", m_remotePath, ex.Message));
                // On an exception the template is used unformatted.
                string msg = Translator.Translate.GetString("unlockmessagefailed");
                Library.MessageItem messageItem = new Library.MessageItem((int)Library.CommonMessageCode.FILEUNLOCK_FAILED, msg, Translator.Translate.GetString("fcalerttitle"));
                Library.MessageQueue.Instance.Add(messageItem);
                AddinModule.CurrentInstance.SendMessage((int)Library.CommonMessageCode.FILEUNLOCK_FAILED);
            }
        }

        /// <summary>
        /// Fetches file details and queues name, modified date and size from the first record only.
        /// An empty record list posts FILEINFO_FAILED without queuing an item, and an exception is
        /// only logged and posts no code at all.
        /// </summary>
        private async void loadFileInfo()
        {
            try
            {
                var serverUrl = AddinController.Instance.Setting.ServerUrl;
                var cookieString = AddinController.Instance.Setting.CookieString;

                var loadResult = await ZENLANIX.Common.Proxy.FileOpnProxy.GetFileInfoAsync(serverUrl, cookieString, m_remotePath);

                // Zero records counts as "file not found". ProcessMessage handles that code
                // without reading the item.
                if (loadResult.Records.Count > 0)
                {
                    Library.MessageItem messageItem = new Library.MessageItem((int)Library.CommonMessageCode.FILEINFO_SUCCESS, "", Translator.Translate.GetString("fcalerttitle"));
                    List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>();
                    data.Add(new KeyValuePair<string, string>("remotepath", m_remotePath));
                    data.Add(new KeyValuePair<string, string>("name", loadResult.Records[0].getName()));
                    data.Add(new KeyValuePair<string, string>("modified", loadResult.Records[0].getModifiedDate()));
                    data.Add(new KeyValuePair<string, string>("size", loadResult.Records[0].getSize()));
                    messageItem.Params = data;
                    Library.MessageQueue.Instance.Add(messageItem);
                    AddinModule.CurrentInstance.SendMessage((int)Library.CommonMessageCode.FILEINFO_SUCCESS);
                }
                else
                {
                    ZENLANIX.Common.Business.Logger.LogError(LogCode.CONTROLFILEINFO_LOADNOFILEINFO, String.Format("Get file info failed to get results {0}", m_remotePath));
                    AddinModule.CurrentInstance.SendMessage((int)Library.CommonMessageCode.FILEINFO_FAILED);
                }
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogError(LogCode.GENERAL_ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Asks the server for the current lock state and queues it as FILELOCKINFO_SUCCESS, taking
        /// the first record only. The timer, the lock-failure handlers and loadData all call this
        /// to resync the switches with the server. An empty result posts FILELOCKINFO_FAILED, and
        /// an exception is only logged.
        /// </summary>
        private async void loadFileLockInfo()
        {
            try
            {
                var serverUrl = AddinController.Instance.Setting.ServerUrl;
                var cookieString = AddinController.Instance.Setting.CookieString;

                var loadResult = await ZENLANIX.Common.Proxy.FileOpnProxy.GetFileLockInfoAsync(serverUrl, cookieString, m_remotePath);
                if (loadResult.Records.Count > 0)
                {
                    ZENLANIX.Common.Business.Logger.LogDebug(LogCode.CONTROLFILEINFO_LOADNOLOCKDATA, String.Format("Lock info success {0}", m_remotePath));

                    Library.MessageItem messageItem = new Library.MessageItem((int)Library.CommonMessageCode.FILELOCKINFO_SUCCESS, "", Translator.Translate.GetString("fcalerttitle"));
                    List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>();
                    data.Add(new KeyValuePair<string, string>("remotepath", m_remotePath));
                    // bool.ToString gives "True" or "False", which Convert.ToBoolean in
                    // DisplayLockInfo and AddToLockQueue parses back.
                    data.Add(new KeyValuePair<string, string>("islocked", loadResult.Records[0].isLocked().ToString()));
                    data.Add(new KeyValuePair<string, string>("isreadlock", loadResult.Records[0].isReadLock().ToString()));
                    data.Add(new KeyValuePair<string, string>("lockedby", loadResult.Records[0].getLockedBy()));
                    messageItem.Params = data;
                    Library.MessageQueue.Instance.Add(messageItem);
                    // Only server-read lock state is copied to LockQueue. Results from this
                    // control's own lock and unlock calls are not.
                    AddToLockQueue(messageItem);
                    AddinModule.CurrentInstance.SendMessage((int)Library.CommonMessageCode.FILELOCKINFO_SUCCESS);
                }
                else
                {
                    ZENLANIX.Common.Business.Logger.LogError(LogCode.CONTROLFILEINFO_LOADNOLOCKDATA, String.Format("Lock info failed {0}", m_remotePath));
                    AddinModule.CurrentInstance.SendMessage((int)Library.CommonMessageCode.FILELOCKINFO_FAILED);
                }
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogError(LogCode.GENERAL_ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// Redraws from a posted result code. The item is fetched by that same code before the
        /// switch. For FILEINFO_FAILED and FILELOCKINFO_FAILED no item is queued, and those
        /// branches do not read it. Codes outside the listed cases are ignored.
        /// </summary>
        public void ProcessMessage(int code)
        {
            Library.CommonMessageCode messageCode = (Library.CommonMessageCode)code;
            Library.MessageItem messageItem = Library.MessageQueue.Instance.Get(code);

            switch (messageCode)
            {
                case Library.CommonMessageCode.FILEINFO_SUCCESS:
                    // The lock controls are shown only once the file is known to exist. They keep
                    // whatever state the last lock-info result drew.
                    DisplayFileInfo(messageItem);
                    ShowLockInfo();
                    break;

                case Library.CommonMessageCode.FILEINFO_FAILED:
                    // Missing files hide all lock controls, so no lock can be toggled on a file
                    // the server did not return.
                    m_lblFileInfo.Text = "File not found.  ";
                    HideLockInfo();
                    break;

                case Library.CommonMessageCode.FILELOCKINFO_SUCCESS:
                // All three success codes carry the same four keys (remotepath, islocked,
                // isreadlock, lockedby), so one renderer serves them.
                case Library.CommonMessageCode.FILELOCK_SUCCESS:
                case Library.CommonMessageCode.FILEUNLOCK_SUCCESS:
                    DisplayLockInfo(messageItem);
                    break;

                case Library.CommonMessageCode.FILELOCKINFO_FAILED:
                    // The banner text is set even though HideLockInfo hides it on the next line,
                    // so it appears if ShowLockInfo runs later.
                    m_lblLockInfo.Text = "Failed";
                    HideLockInfo();
                    break;

                case Library.CommonMessageCode.FILELOCK_FAILED:
                    // Both failure kinds alert and then reload the server's lock state. That
                    // resets any switch the user flipped to the real state.
                    DisplayLockFailed(messageItem);
                    break;

                case Library.CommonMessageCode.FILEUNLOCK_FAILED:
                    DisplayUnlockFailed(messageItem);
                    break;
            }
        }

        /// <summary>
        /// Renders name, readable path, modified date and size as Telerik HTML-like markup, and
        /// keeps the readable path in Tag for the tooltip.
        /// </summary>
        private void DisplayFileInfo(Library.MessageItem item)
        {
            string name = item.GetParamValue("name");
            string remotepath = Library.FileHandler.Instance.GetReadableRemotePath(item.GetParamValue("remotepath"));
            string modified = item.GetParamValue("modified");
            string size = item.GetParamValue("size");

            // Placeholder {0} is the line break. The name shows at size 13 on the first line, the
            // path at size 10 on the second, and modified date and size separated by a space on
            // the third.
            string html = string.Format("<html><size=13>{1}{0}<size=10>{2}{0}{3} {4}</html>", System.Environment.NewLine, name, remotepath, modified, size);
            m_lblFileInfo.Text = html;
            m_lblFileInfo.Tag = remotepath;
            m_lblFileInfo.ToolTipTextNeeded += M_lblFileInfo_ToolTipTextNeeded;
        }

        private void M_lblFileInfo_ToolTipTextNeeded(object sender, Telerik.WinControls.ToolTipTextNeededEventArgs e)
        {
            // Returns the readable path stored in Tag by DisplayFileInfo, so the full path shows
            // even if the label clips it.
            e.ToolTipText = (String)m_lblFileInfo.Tag;
        }

        /// <summary>
        /// Copies lock state into the shared LockQueue. The path comes from FileHandler's current
        /// remote path, not from the item's remotepath value.
        /// </summary>
        private void AddToLockQueue(Library.MessageItem item)
        {
            bool islocked = System.Convert.ToBoolean(item.GetParamValue("islocked"));
            bool isreadlock = System.Convert.ToBoolean(item.GetParamValue("isreadlock"));
            string lockedby = item.GetParamValue("lockedby");
            string remotepath = Library.FileHandler.Instance.GetRemotePath();


            Library.LockItem lockItem = new Library.LockItem(islocked, isreadlock, lockedby, remotepath);
            Library.LockQueue.Instance.Add(lockItem);
        }

        #region Lock Formatting

        /// <summary>
        /// Chooses only between the locked and unlocked icons. The owner plays no part in the
        /// choice.
        /// </summary>
        private Image GetLockIcon(bool islocked, string lockedby)
        {
            if (islocked)
            {
                return Properties.Resource1.locked16;
            }

            return Properties.Resource1.unlocked16;
        }

        /// <summary>
        /// Gives three banner fills: one for a lock held by the configured user, one for another
        /// user's lock, and one when unlocked. The owner check is an exact, case-sensitive string
        /// comparison.
        /// </summary>
        private Color GetLockInfoColor(bool islocked, string lockedby)
        {
            if (islocked)
            {
                // Locked by Current User
                if (lockedby == AddinController.Instance.Setting.Username)
                {
                    return Color.FromArgb(24, 169, 75);
                }
                // Locked by Other User
                else
                {
                    return Color.FromArgb(249, 197, 44);
                }
            }
            // Not Locked
            else
            {
                return Color.FromArgb(109, 116, 124);
            }
        }

        /// <summary>
        /// Only another user's lock makes the switches read-only. An unlocked file or the user's
        /// own lock keeps them editable.
        /// </summary>
        private bool EnableLockEdit(bool islocked, string lockedby)
        {
            if (islocked)
            {
                // Locked by Current User
                if (lockedby == AddinController.Instance.Setting.Username)
                {
                    return true;
                }
                // Locked by Other User
                else
                {
                    return false;
                }
            }
            // Not Locked
            else
            {
                return true;
            }
        }

        #endregion

        /// <summary>
        /// Hides all five lock controls together, so no switch is left visible without its label.
        /// </summary>
        private void HideLockInfo()
        {
            m_lblLockInfo.Visible = false;
            m_lblReadLock.Visible = false;
            m_lblLock.Visible = false;
            m_toggleSwitchReadLock.Visible = false;
            m_toggleSwitchLock.Visible = false;
        }

        /// <summary>
        /// The reverse of HideLockInfo. It shows all five lock controls together.
        /// </summary>
        private void ShowLockInfo()
        {
            m_lblLockInfo.Visible = true;
            m_lblReadLock.Visible = true;
            m_lblLock.Visible = true;
            m_toggleSwitchReadLock.Visible = true;
            m_toggleSwitchLock.Visible = true;
        }

        /// <summary>
        /// Turns lock state from an item into banner icon, colour and text, switch values and
        /// switch enablement. There are three cases: read lock, write lock, and not locked.
        /// isreadlock counts only when islocked is true, so islocked false with isreadlock true is
        /// drawn as not locked.
        /// </summary>
        private void DisplayLockInfo(Library.MessageItem item)
        {
            bool islocked = System.Convert.ToBoolean(item.GetParamValue("islocked"));
            bool isreadlock = System.Convert.ToBoolean(item.GetParamValue("isreadlock"));
            string lockedby = item.GetParamValue("lockedby");
            string tempLockedBy = lockedby;

            // The "you" substitution compares against the name from a fresh SettingsManager. The
            // colour and enable checks compare against AddinController's setting.
            string currentUser = new ZENLANIX.Common.Business.SettingsManager().GetSettings().Username;
            if(lockedby == currentUser)
            {
                // Only the displayed owner text changes. lockedby keeps the raw name for the
                // colour and enable checks below.
                tempLockedBy = Translator.Translate.GetString("you");
            }

            m_lblReadLock.Image = Properties.Resource1.download16;
            m_lblReadLock.Text = Translator.Translate.GetString("preventdownload");
            m_lblReadLock.LabelElement.ToolTipText = Translator.Translate.GetString("preventdownloadhelp");

            m_lblLock.Image = Properties.Resource1.check16;
            m_lblLock.Text = Translator.Translate.GetString("lockitem");

            // Fill and lock-switch enablement are reset before the branch so that no state from
            // the previous redraw carries over. Every branch then sets them again.
            m_lblLockInfo.LabelElement.LabelFill.BackColor = Color.Transparent;
            m_toggleSwitchLock.Enabled = true;

            // Locked - Read Lock
            if (islocked == true && isreadlock == true)
            {
                // Read lock: both switches are on, and they are disabled when another user holds
                // the lock. Example: "alice" holds it while the settings user is "bob", so both
                // switches are disabled and the banner reads the read-lock text with "alice".
                m_lblLockInfo.Image = GetLockIcon(islocked, lockedby);
                m_lblLockInfo.LabelElement.LabelFill.BackColor = GetLockInfoColor(islocked, lockedby);
                m_toggleSwitchLock.Value = true;
                m_toggleSwitchReadLock.Value = true;
                m_toggleSwitchLock.Enabled = EnableLockEdit(islocked, lockedby);
                m_toggleSwitchReadLock.Enabled = EnableLockEdit(islocked, lockedby);
                m_lblLockInfo.Text = " " + String.Format(Translator.Translate.GetString("readlockinfotext"), tempLockedBy);
            }
            // Locked - Write Lock
            else if (islocked == true && isreadlock == false)
            {
                // Write lock: the lock switch is on and the read-lock switch is off.
                m_lblLockInfo.Image = GetLockIcon(islocked, lockedby); 
                m_lblLockInfo.LabelElement.LabelFill.BackColor = GetLockInfoColor(islocked, lockedby);
                m_toggleSwitchLock.Value = true;
                m_toggleSwitchReadLock.Value = false;
                m_toggleSwitchLock.Enabled = EnableLockEdit(islocked, lockedby);
                m_toggleSwitchReadLock.Enabled = EnableLockEdit(islocked, lockedby);
                m_lblLockInfo.Text = " " + String.Format(Translator.Translate.GetString("writelockinfotext"), tempLockedBy);
            }
            // Not Locked
            else
            {
                // Not locked: both switches are off and enabled, since EnableLockEdit returns true
                // for unlocked files.
                m_lblLockInfo.Image = GetLockIcon(islocked, lockedby); 
                m_lblLockInfo.LabelElement.LabelFill.BackColor = GetLockInfoColor(islocked, lockedby);
                m_toggleSwitchLock.Value = false;
                m_toggleSwitchReadLock.Value = false;
                m_toggleSwitchLock.Enabled = EnableLockEdit(islocked, lockedby);
                m_toggleSwitchReadLock.Enabled = EnableLockEdit(islocked, lockedby);
                m_lblLockInfo.Text = " " + String.Format(Translator.Translate.GetString("nolockinfotext"));
            }
        }

        private void M_lblLockInfo_ToolTipTextNeeded(object sender, Telerik.WinControls.ToolTipTextNeededEventArgs e)
        {
            // Shows the full banner text, which may not fit the fixed-size label.
            e.ToolTipText = m_lblLockInfo.Text;
        }

        /// <summary>
        /// Alerts with the item's message and title, then reloads lock info so the switches show
        /// the server's actual state.
        /// </summary>
        private void DisplayLockFailed(Library.MessageItem item)
        {
            AddinModule.CurrentInstance.SendDesktopAlert(item.Message, item.Title);
            loadFileLockInfo();
        }

        /// <summary>
        /// Same as DisplayLockFailed. It alerts, then reloads lock info.
        /// </summary>
        private void DisplayUnlockFailed(Library.MessageItem item)
        {
            AddinModule.CurrentInstance.SendDesktopAlert(item.Message, item.Title);
            loadFileLockInfo();
        }

        #endregion

        #region Lock Toggle

        /// <summary>
        /// Starts a single periodic lock refresh. If a timer already exists the call does nothing.
        /// Any exception is logged and leaves no timer running.
        /// </summary>
        public void InitializeTimer()
        {
            try
            {
                if (m_timer1 == null)
                {
                    string filename = Library.FileHandler.Instance.GetLocalFileName();
                    ZENLANIX.Common.Business.Logger.LogDebug(LogCode.OFFICETIMER_INITALIIZE, "Initialize Timer for Lock Info " + filename);
                    // The default interval is 30000 milliseconds, which is 30 seconds.
                    int autoRefreshDuration = 30000;
                    if (!ZENLANIX.Common.Business.Utility.IsEmpty(ZENLANIX.Common.Schema.AppConfig.getValue(ZENLANIX.Common.Schema.Key.SETTING_LOCKREFRESH_DURATION)))
                    {
                        // The configured value is in milliseconds, since it is assigned straight
                        // to Interval. A non-numeric value throws here and no timer is created.
                        autoRefreshDuration = System.Convert.ToInt32(ZENLANIX.Common.Schema.AppConfig.getValue(ZENLANIX.Common.Schema.Key.SETTING_LOCKREFRESH_DURATION));
                    }
                    // Integer division truncates in the log. 30000 logs 30 seconds and 1500 logs 1
                    // second.
                    ZENLANIX.Common.Business.Logger.LogDebug(string.Format("Timer is now set to: {0} seconds", (autoRefreshDuration / 1000)));
                    m_timer1 = new Timer();
                    m_timer1.Interval = autoRefreshDuration;
                    m_timer1.Tick += M_timer1_Tick;
                    // The local file name is kept in Tag only for log messages in the tick and
                    // StopTimer.
                    m_timer1.Tag = filename;
                    m_timer1.Enabled = true;
                    m_timer1.Start();
                }
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogError(LogCode.GENERAL_ERROR, ex.ToString());
            }
        }

        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so the switches can be read directly.
        /// While either switch shows a lock that the user may change (not another user's, which
        /// disables the switch), the lock is sent again in the shown mode; otherwise only lock info
        /// is reloaded.
        /// </summary>
        private void M_timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                string filename = (string)((Timer)sender).Tag;

                bool wasLocked = m_toggleSwitchLock.Value;
                bool wasReadLock = m_toggleSwitchReadLock.Value;
                if ((wasLocked || wasReadLock) && m_toggleSwitchLock.Enabled)
                {
                    LockFile(m_remotePath, wasReadLock);
                }
                else
                {
                    loadFileLockInfo();
                }
            }
            catch (Exception ex)
            {
                // An exception turns the timer off, so a failing tick is not retried every
                // interval.
                m_timer1.Enabled = false;
                ZENLANIX.Common.Business.Logger.LogError(LogCode.GENERAL_ERROR, "Stopping Lock Info timer on exception " + ex.ToString());
            }
        }

        /// <summary>
        /// Disposes the timer and clears the field, so a later InitializeTimer, for example through
        /// loadData, creates a fresh one with the current configured interval.
        /// </summary>
        public void StopTimer()
        {
            try
            {
                if (m_timer1 != null)
                {
                    string filename = (string)m_timer1.Tag;
                    ZENLANIX.Common.Business.Logger.LogDebug(LogCode.OFFICETIMER_INITALIIZE, "Stop Timer for Lock Info " + filename);
                    m_timer1.Enabled = false;
                    m_timer1.Dispose();
                    m_timer1 = null;
                }
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogError(LogCode.GENERAL_ERROR, ex.ToString());
            }
        }

        #endregion

        #region Private class members

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only the components container is disposed here. Child controls in Controls are disposed
        /// by the base call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.TableLayoutPanel tbPanel;
        private Telerik.WinControls.Themes.TelerikMetroBlueTheme telerikMetroBlueTheme1;

        /// <summary>
        /// Builds the two-column grid (80/20 percent) with four rows (46/20/17/17 percent) that
        /// InitializeUI fills, and creates the Metro Blue theme whose name the switches use.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbPanel = new System.Windows.Forms.TableLayoutPanel();
            this.telerikMetroBlueTheme1 = new Telerik.WinControls.Themes.TelerikMetroBlueTheme();
            this.SuspendLayout();

            this.tbPanel.ColumnCount = 2;
            this.tbPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 80F));
            this.tbPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tbPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbPanel.Location = new System.Drawing.Point(0, 0);
            this.tbPanel.Name = "tbPanel";
            this.tbPanel.RowCount = 4;
            this.tbPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 46F));
            this.tbPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tbPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 17F));
            this.tbPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 17F));
            this.tbPanel.Size = new System.Drawing.Size(150, 150);
            this.tbPanel.TabIndex = 0;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbPanel);
            this.Name = "FileInfo";

            this.ResumeLayout(false);
        }

        #endregion
    }
}
