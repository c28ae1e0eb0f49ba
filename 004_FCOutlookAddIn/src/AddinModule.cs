/*
 * Runs the Outlook add-in that puts a FileCloud group on the mail-compose ribbon, and carries each
 * request from click to result through a queued message code. Each of the four ribbon buttons
 * calls Authenticate, which checks the saved settings and the server's auth status. On success it
 * queues a MessageItem and calls SendMessage with the requested code; on failure it does the same
 * with AUTH_FAIL. AddinModule_OnSendMessage later takes the queued item back by code and opens a
 * form, uploads, shares, or shows a desktop alert. After a successful auth check, ProcessRmcCheck
 * runs any pending remote commands. When the AutoUpload setting is "1", Outlook window events
 * attach OutlookItemEvents to the mail item being viewed or composed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using AddinExpress.MSO;
using System.IO;
using System.Runtime.InteropServices;
using FC_Outlook_AddIn.Library;
using ZENLANIX.Common.Schema;
using System.Drawing;
using ZENLANIX.Common.Business;
using static ZENLANIX.Common.Translator;
using FC_Outlook_AddIn.Settings;
using ZENLANIX.Common.Proxy;
using ZENLANIX.Common.Data;
using System.Reflection;
using AddinExpress.OL;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace FC_Outlook_AddIn
{
    /// <summary>
    ///   Add-in Express Add-in Module
    /// </summary>
    [GuidAttribute("F2D37564-4517-4A6F-8AAD-E2891A496D78"),
    ProgId("FC_Outlook_AddIn.AddinModule")]
    public class AddinModule : ADXAddinModule
    {
        /// <summary>
        /// Cleared by adxOutlookEvents_ExplorerClose when no explorer windows remain. Once false,
        /// InspectorActivate no longer connects items, and nothing in this class sets it back to
        /// true.
        /// </summary>
        bool canConnect = true;

        /// <summary>
        /// Codes passed to SendMessage. AddinModule_OnSendMessage handles a code itself only when
        /// it lies strictly between 1900 and 2000, so a new code must stay in that range or it is
        /// forwarded to the active form instead.
        /// </summary>
        private enum MessageCode
        {
            UNDEFINED = 0,
            AUTH_OK = 1901,
            AUTH_FAIL = 1902,SHARE_FROM_FILECLOUD = 1903,UPLOAD_TO_FILECLOUD = 1904,
            SHOW_FILE_BROWSER = 1905,UPLOAD_SHARE = 1906,SETTINGS = 1907,UPLOAD_FAILED = 1908,
            RMC_MESSAGE = 1909,
            UPLOAD_COMPLETE = 1910,
            AUTHENTICATE = 1912
        }
        
        /// <summary>
        /// Created only in AddinStartupComplete, and only when AutoUpload is "1"; each event
        /// handler checks it for null before use.
        /// </summary>
        private FC_Outlook_AddIn.Library.OutlookItemEvents outlookItemEvents;
        private ADXOutlookAppEvents adxOutlookEvents;

        /// <summary>
        /// Set by TryLogin after its first login-prompt alert, so that alert appears at most once
        /// for the life of this module instance.
        /// </summary>
        bool shownMessage = false;

        /// <summary>
        /// The three form references are kept so IsFormOpen can stop a second window of the same
        /// kind from opening; it matches forms by Name, not by reference.
        /// </summary>
        FC_Outlook_AddIn.Settings.SettingsHome frmSettings;
        ShareForm sf;
        FileBrowser fb;

        private System.ComponentModel.IContainer components;
        
        /// <summary>
        /// InitializeComponent must run before the captions are set, because it creates the ribbon
        /// buttons. The culture must be set before Translate.GetString is called so the captions
        /// come back localized; they replace the designer's English captions.
        /// </summary>
        public AddinModule()
        {
            Application.EnableVisualStyles();
            InitializeComponent();
            this.SetApplicationType();

            Logger.LogDebug("Theme File Path: " + Utility.GetThemeFilePath("FileCloudGray.tssp"));

            // An empty theme path falls back to the built-in Office2010Silver theme instead of
            // loading the package file.
            String themeFilePath = Utility.GetThemeFilePath("FileCloudGray.tssp");
            // if the tssp file cannot be found use the default theme instead
            if (Utility.IsEmpty(themeFilePath))
            {
                Telerik.WinControls.ThemeResolutionService.ApplicationThemeName = "Office2010Silver";
            }
            else
            {
                Telerik.WinControls.ThemeResolutionService.LoadPackageFile(themeFilePath);
                Telerik.WinControls.ThemeResolutionService.ApplicationThemeName = "FileCloudGray";
            }

            SettingsManager sm = new SettingsManager();
            ZENLANIX.Common.Schema.Settings settings = sm.GetSettings();
            Translate.SetCulture(settings.LanguageCode);

            adxRibbonButton1.Caption = Translate.GetString("sharefromfilecloud");
            adxRibbonButton2.Caption = Translate.GetString("uploadandshare");
            adxRibbonButton3.Caption = Translate.GetString("settings");
            adxRibbonButton4.Caption = Translate.GetString("filebrowser");

            // Built on the components container, so Dispose releases it together with the ribbon
            // controls.
            adxOutlookEvents = new ADXOutlookAppEvents(this.components);
        }
        
        /// <summary>
        /// Clears the nodes of every side-panel instance that Add-in Express created. An exception
        /// from any instance ends the loop, leaving later instances uncleared, and is only logged
        /// at debug level.
        /// </summary>
        public void ClearNavigatorNodes()
        {
            
            try
            {
                // FormInstanceCount and FormInstances come from the forms collection item
                // configured in InitializeComponent, which hosts BrowserSidePanel.
                for (int counter = 0; counter < this.adxOlFormsCollectionItem1.FormInstanceCount; counter++)
                {
                    var form = this.adxOlFormsCollectionItem1.FormInstances(counter) as BrowserSidePanel;
                    form.ClearNodes();
                   
                }
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogDebug("EXCEPTION: " + ex.Message);
                   
            }
            
        }
        
        private void SetApplicationType()
        {
            // Sets a static client type on the shared AppConfig, so code elsewhere that reads it
            // sees this as the Outlook add-in.
            AppConfig.ClientApplicationType = ClientApplicationType.OUTLOOK_ADDIN;
        }
        /// <summary>
        /// Creates the container on first request if InitializeComponent has not already done so,
        /// so callers never get null.
        /// </summary>
        public override System.ComponentModel.IContainer GetContainer()
        {
            if (components == null)
                components = new System.ComponentModel.Container();
            return components;

        }
        /// <summary>
        /// COM registration hooks: regsvr-style registration and unregistration hand the type to
        /// Add-in Express, which writes or removes the Office add-in entries.
        /// </summary>
        [ComRegisterFunction()]
        public static void AddinRegister(Type t)
        {
            ADXAddinModule.ADXRegister(t);
        }
        [ComUnregisterFunction()]
        public static void AddinUnregister(Type t)
        {
            ADXAddinModule.ADXUnregister(t);
        }
        public override void UninstallControls()
        {

            base.UninstallControls();
            
        }
        /// <summary>
        /// Returns null if the running Add-in Express module is not this class.
        /// </summary>
        public static AddinModule CurrentInstance
        {
            get
            {
                return ADXAddinModule.CurrentInstance as AddinModule;
            }
        }
        /// <summary>
        /// Null when the host is not Outlook, which SupportedApps limits it to.
        /// </summary>
        public Outlook._Application OutlookApp
        {
            get
            {
                return HostApplication as Outlook._Application;
            }
        }
        /// <summary>
        /// Runs when SendMessage delivers a code. The sender must add a MessageItem under the same
        /// code to MessageQueue before calling SendMessage, because the item is fetched here by
        /// that code. UPLOAD_SHARE reads the "remotepath" and "localpath" params that UploadFile
        /// attached, and UPLOAD_FAILED, UPLOAD_COMPLETE and RMC_MESSAGE use item.Message.
        /// </summary>
        private void AddinModule_OnSendMessage(object sender, ADXSendMessageEventArgs e)
        {
            if (e.Message > 1900 && e.Message < 2000)
            {
                MessageItem item = MessageQueue.Instance.Get(e.Message);
                switch ((AddinModule.MessageCode)e.Message)
                {
                    case AddinModule.MessageCode.SHARE_FROM_FILECLOUD:
                        // The window's Name is set right after creation, so a second click finds
                        // it through IsFormOpen and opens no duplicate.
                        if (!IsFormOpen(sf))
                        {
                            sf = new ShareForm();
                            sf.Activate();
                            sf.Name = "Share From FileCloud";
                            sf.Show();
                        }
                        break;
                    case AddinModule.MessageCode.SHOW_FILE_BROWSER:
                        if (!IsFormOpen(fb))
                        {
                            fb = new FileBrowser();
                            fb.Activate();
                            fb.Name = "filebrowser";
                            fb.Show();
                        }
                        break;
                    case AddinModule.MessageCode.UPLOAD_TO_FILECLOUD:
                        UploadFile();
                        break;
                    case AddinModule.MessageCode.UPLOAD_SHARE:
                        ShareFile(item.GetParamValue("remotepath"), item.GetParamValue("localpath"));
                        break;
                    case AddinModule.MessageCode.UPLOAD_FAILED:
                        MessageBox.Show(item.Message);
                        break;
                    case AddinModule.MessageCode.AUTH_FAIL:
                        // A failed auth check first clears the stored account settings, then opens
                        // Settings so the user can log in again.
                        SettingsManager sm = new SettingsManager();
                        sm.ClearAccountSettings();
                        if (!IsFormOpen(frmSettings))
                        {
                            frmSettings = new FC_Outlook_AddIn.Settings.SettingsHome();
                            frmSettings.Name = "settings";
                            frmSettings.Show();
                        }
                        break;
                    case AddinModule.MessageCode.SETTINGS:
                        // The SETTINGS code arrives only after Authenticate succeeded; a failed
                        // check reaches the Settings window through AUTH_FAIL instead.
                        if (!IsFormOpen(frmSettings))
                        {
                            frmSettings = new FC_Outlook_AddIn.Settings.SettingsHome();
                            frmSettings.Name = "settings";
                            frmSettings.Activate();
                            frmSettings.Show();
                        }
                        break;
                    case AddinModule.MessageCode.UPLOAD_COMPLETE:
                        SendDesktopAlert(item.Message, Translate.GetString("fcalerttitle"));
                        break;
                    case AddinModule.MessageCode.RMC_MESSAGE:
                        SendDesktopAlert(item.Message, Translate.GetString("fcalerttitle"));
                        break;
                    case AddinModule.MessageCode.AUTHENTICATE:
                        TryLogin();
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Codes outside the add-in range go to the foreground form if it implements
                // IMessageHandler; if there is no such form, the message is dropped.
                Form f = GetActiveForm();
                IMessageHandler handler = f as IMessageHandler;
                if (handler != null)
                {
                    handler.ProcessMessage(e.Message);
                }
            }
        }
                
        /// <summary>
        /// Checks the auth status like Authenticate but queues no follow-up message. On success it
        /// only runs the remote-command check; on missing records or empty settings it shows the
        /// login prompt once, guarded by shownMessage.
        /// </summary>
        async void TryLogin()
        {
            SettingsManager sm = new SettingsManager();
            ZENLANIX.Common.Schema.Settings s = sm.GetSettings();

            // The first branch needs a stored password. The second accepts an empty password when
            // the username, server and cookie are present, which covers an existing session. A
            // value of 0 from Authenticated() is only logged, with no alert.
            if (s.Username != "" && s.Password != "" && s.ServerUrl != "" && s.CookieString != "")
            {
                // we have saved login information, so make sure we are authenticated
                CallbackWithMetaAndRecords<AuthRecord> authInfo = await UserProxy.GetAuthenticationInfoAsync();
                if (authInfo.Records.Count > 0)
                {
                    // Only the first auth record is consulted; any value other than 1 counts as
                    // not authenticated.
                    if (authInfo.Records[0].Authenticated() == 1)
                    {
                        Logger.LogDebug("GetAuthInfo Success. Authenticated");
                        ProcessRmcCheck();
                    }
                    else
                    {
                        Logger.LogDebug("GetAuthInfo Authenticated = 0");
                    }
                }
                else
                {
                    Logger.LogDebug("GetAuthentication Info Failed. No Records");
                    if (shownMessage == false)
                    {
                        this.SendDesktopAlert("Please log-in via Settings dialog in Compose window", Translate.GetString("fcalerttitle"));
                        shownMessage = true;
                    }
                }
            }
            else if (s.Username != "" && s.ServerUrl != "" && s.CookieString != "")
            {
                // we have an active login session so make sure we are authenticated
                CallbackWithMetaAndRecords<AuthRecord> authInfo = await UserProxy.GetAuthenticationInfoAsync();
                if (authInfo.Records.Count > 0)
                {
                    if (authInfo.Records[0].Authenticated() == 1)
                    {
                        Logger.LogDebug("GetAuthInfo Success. Authenticated");
                        ProcessRmcCheck();
                    }
                    else
                    {
                        Logger.LogDebug("GetAuthInfo Authenticated = 0");
                    }
                }
                else
                {
                    Logger.LogDebug("GetAuthentication Info Failed. No Records");
                    if (shownMessage == false)
                    {
                        this.SendDesktopAlert("Please log-in via Settings dialog in Compose window", Translate.GetString("fcalerttitle"));
                        shownMessage = true;
                    }
                }
            }
            else
            {
                Logger.LogDebug("GetAuthentication Info Failed. Settings are empty");
                if (shownMessage == false)
                {
                    this.SendDesktopAlert("Please log-in via Settings dialog in Compose window", Translate.GetString("fcalerttitle"));
                    shownMessage = true;
                }
            }
        }
        /// <summary>
        /// Gate for every ribbon button. The requested code is posted only when the server confirms
        /// auth; every other outcome posts AUTH_FAIL, which clears the account settings and opens
        /// Settings. For example, clicking Upload and Share with empty settings leads straight to
        /// the Settings window.
        /// </summary>
        async void Authenticate(AddinModule.MessageCode code)
        {

            SettingsManager sm = new SettingsManager();
            ZENLANIX.Common.Schema.Settings s = sm.GetSettings();

            if (s.Username != "" && s.Password != "" && s.ServerUrl != "" && s.CookieString != "")
            {
                // we have saved login information, so make sure we are authenticated
                CallbackWithMetaAndRecords<AuthRecord> authInfo = await UserProxy.GetAuthenticationInfoAsync();
                if (authInfo.Records.Count > 0)
                {
                    if (authInfo.Records[0].Authenticated() == 1)
                    {
                        Logger.LogDebug("GetAuthInfo Success. Authenticated");
                        ProcessRmcCheck();
                        // Queued before SendMessage so AddinModule_OnSendMessage can find the item
                        // when the message arrives.
                        MessageQueue.Instance.Add(new MessageItem((int)code));
                        this.SendMessage((int)code);
                    }
                    else
                    {
                        Logger.LogDebug("GetAuthInfo Authenticated = 0");
                        MessageQueue.Instance.Add(new MessageItem((int)AddinModule.MessageCode.AUTH_FAIL));
                        this.SendMessage((int)AddinModule.MessageCode.AUTH_FAIL);
                    }
                }
                else
                {
                    Logger.LogDebug("GetAuthentication Info Failed. No Records");
                    MessageQueue.Instance.Add(new MessageItem((int)AddinModule.MessageCode.AUTH_FAIL));
                    this.SendMessage((int)AddinModule.MessageCode.AUTH_FAIL);
                }
            }
            else if (s.Username != "" && s.ServerUrl != "" && s.CookieString != "")
            {
                // we have an active login session so make sure we are authenticated
                CallbackWithMetaAndRecords<AuthRecord> authInfo = await UserProxy.GetAuthenticationInfoAsync();
                if (authInfo.Records.Count > 0)
                {
                    if (authInfo.Records[0].Authenticated() == 1)
                    {
                        Logger.LogDebug("GetAuthInfo Success. Authenticated");
                        ProcessRmcCheck();
                        MessageQueue.Instance.Add(new MessageItem((int)code));
                        this.SendMessage((int)code);
                    }
                    else
                    {
                        Logger.LogDebug("GetAuthInfo Authenticated = 0");
                        MessageQueue.Instance.Add(new MessageItem((int)AddinModule.MessageCode.AUTH_FAIL));
                        this.SendMessage((int)AddinModule.MessageCode.AUTH_FAIL);
                    }
                }
                else
                {
                    Logger.LogDebug("GetAuthentication Info Failed. No Records");
                    MessageQueue.Instance.Add(new MessageItem((int)AddinModule.MessageCode.AUTH_FAIL));
                    this.SendMessage((int)AddinModule.MessageCode.AUTH_FAIL);
                }
            }
            else
            {
                Logger.LogDebug("GetAuthentication Info Failed. Settings are empty");
                MessageQueue.Instance.Add(new MessageItem((int)AddinModule.MessageCode.AUTH_FAIL));
                this.SendMessage((int)AddinModule.MessageCode.AUTH_FAIL);
            }
        }
        /// <summary>
        /// Handles UPLOAD_SHARE after an upload succeeds. With ShareMethod "attachment" the local
        /// file is attached to the mail. Any other value creates a quick share link on the uploaded
        /// copy and shows it in ShareBasicForm.
        /// </summary>
        private void ShareFile(String remotePath, String localPath)
        {

            SettingsManager manager = new SettingsManager();
            ZENLANIX.Common.Schema.Settings settings = manager.GetSettings();

            String filename = Utility.Normalize(Path.GetFileName(localPath));
            Logger.LogDebug("Share event received");

            if (settings.EmailSetting.ShareMethod == "attachment")
            {
                EmailManager.AddAttachment(localPath);

                SendDesktopAlert(String.Format(Translate.GetString("attachmentmessage"), filename), Translate.GetString("fcalerttitle"));
            }
            else
            {
                // The remote item path is the upload folder plus the normalized local file name.
                // For local file "C:\tmp\a.pdf" uploaded to "/u/docs", this gives "/u/docs/"
                // followed by Utility.Normalize("a.pdf").
                String shareFrom = remotePath + "/" + Utility.Normalize(Path.GetFileName(localPath));
                ShareProxy proxy = new ShareProxy();
                ShareDetail share = new ShareDetail();
                String msg = "";
                // quickShare fills share and msg through ref. On failure, msg is appended to the
                // alert text so the server's reason is shown.
                if (proxy.quickShare(shareFrom, ref share, ref msg))
                {
                    SendDesktopAlert(String.Format(Translate.GetString("sharelinkmessage"), filename), Translate.GetString("fcalerttitle"));

                    FC_OfficeHelper_AddIn.ShareBasicForm sb = new FC_OfficeHelper_AddIn.ShareBasicForm();
                    sb.setShareDetail(share);
                    sb.Show();
                }
                else
                {
                    SendDesktopAlert(string.Format(Translate.GetString("createsharefailed"),filename) + " " + msg, Translate.GetString("fcalerttitle"));
                }
            }
        }
        /// <summary>
        /// Lets the user pick a local file, then uploads and shares it. With no default upload path
        /// the folder picker is shown non-modally and this method returns. The upload then starts
        /// in Selector_OnFolderSelected, which reads openFileDialog1.FileName again, so the dialog
        /// must not be reused in between.
        /// </summary>
        private void UploadFile()
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                SettingsManager manager = new SettingsManager();
                ZENLANIX.Common.Schema.Settings settings = manager.GetSettings();

                if(Utility.IsEmpty(settings.UploadSetting.UploadPath))
                {
                    FolderSelector folderSelector = new FolderSelector();
                    folderSelector.Activate();
                    folderSelector.OnFolderSelected += new OnFolderSelectHandler(Selector_OnFolderSelected);
                    folderSelector.Show();
                }
                else
                {
                    UploadFile(settings.UploadSetting.UploadPath, openFileDialog1.FileName, true);
                }
            }
        }
        /// <summary>
        /// Uploads asynchronously, then reports through the message queue rather than directly.
        /// doShare=true posts UPLOAD_SHARE, which leads to ShareFile; false posts UPLOAD_COMPLETE,
        /// which only shows an alert, as the log upload from ProcessRmcCheck uses. A failure posts
        /// UPLOAD_FAILED, which shows a message box.
        /// </summary>
        private async void UploadFile(String remotePath, String localPath, bool doShare)
        {
            Logger.LogDebug("Upload file---Addin call");

            CallbackWithMessage ret = await UploadProxy.UploadFileAsync(remotePath, localPath);
            if (ret.Success)
            {
                int msgCode = (int)AddinModule.MessageCode.UPLOAD_SHARE;
                if (!doShare)
                {
                    msgCode = (int)AddinModule.MessageCode.UPLOAD_COMPLETE;
                }

                // The English format string itself is used as the translation key, and the local
                // path fills {0}.
                MessageItem message = new MessageItem(msgCode, string.Format(Translate.GetString("File Upload {0} Success"), localPath));
                List<KeyValuePair<String, String>> nameValues = new List<KeyValuePair<String, String>>();
                // The param names must match those read in AddinModule_OnSendMessage for
                // UPLOAD_SHARE.
                nameValues.Add(new KeyValuePair<string, string>("remotepath", remotePath));
                nameValues.Add(new KeyValuePair<string, string>("localpath", localPath));
                message.Params = nameValues;

                MessageQueue.Instance.Add(message);
                this.SendMessage(msgCode);
            }
            else
            {
                MessageQueue.Instance.Add(new MessageItem((int)AddinModule.MessageCode.UPLOAD_FAILED,
                    String.Format(Translate.GetString("File Upload {0} Failed"), localPath)));
                this.SendMessage((int)AddinModule.MessageCode.UPLOAD_FAILED); 
               
            }
        }
        
        /// <summary>
        /// Continues UploadFile() once a folder is chosen: args.Content is the chosen remote
        /// folder, and the file is the one still selected in openFileDialog1.
        /// </summary>
        void Selector_OnFolderSelected(object o, SetControlValueEventArgs args)
        {
            UploadFile(args.Content, openFileDialog1.FileName, true);
        }

        /// <summary>
        /// Fetches the pending remote commands for the saved username and RMC client ID, then acts
        /// on each one. The checks are separate if statements rather than an else chain, so each
        /// record is compared against every command type. All pending commands are cleared at the
        /// end, including types not handled here.
        /// </summary>
        void ProcessRmcCheck()
        {
            Logger.LogDebug("Getting RMC Commands ...");
            RmcClient rc = RmcClient.Instance;
            SettingsManager sm = new SettingsManager();
            ZENLANIX.Common.Schema.Settings settings = sm.GetSettings();
            String clientID = settings.RmcSetting.RmcClientID;
            String userName = settings.Username;
            rc.DoRmcCommandCheck(userName, clientID);

            if (rc.Commands.Count <= 0)
            {
                Logger.LogDebug("No RMC Commands Received");
            }

            // Iterates over a copy made by ToList, so changes that calls inside the loop make to
            // rc.Commands don't disturb the enumeration.
            foreach (RmcCommandRecord rcr in rc.Commands.ToList())
            {
                Logger.LogDebug("Received RMC Command " + rcr.getRemoteCommandId());

                // Order for wipe: clear the pending command, block login, wipe, then alert the
                // user through RMC_MESSAGE.
                if (rcr.getRemoteCommandId() == RmcCommandCode.REMOTE_WIPE_AND_ABORT_LOGIN)
                {
                    Logger.LogDebug("Processing RMC Command Remote Wipe and Abort Login");
                    rc.ClearPendingCommand(RmcCommandCode.REMOTE_WIPE_AND_ABORT_LOGIN);
                    rc.BlockLogin();
                    rc.DoRemoteWipe();
                    MessageQueue.Instance.Add(new MessageItem
                        ((int)AddinModule.MessageCode.RMC_MESSAGE,
                        Translate.GetString("rmcwipemessage"), Translate.GetString("fcalerttitle")));
                    this.SendMessage((int)AddinModule.MessageCode.RMC_MESSAGE);
                }
                if (rcr.getRemoteCommandId() == RmcCommandCode.BLOCK_LOGIN)
                {
                    Logger.LogDebug("Processing RMC Command Block Login");
                    rc.ClearPendingCommand(RmcCommandCode.BLOCK_LOGIN);
                    rc.BlockLogin();
                    MessageQueue.Instance.Add(new MessageItem
                        ((int)AddinModule.MessageCode.RMC_MESSAGE,
                        Translate.GetString("rmcblockmessage"), Translate.GetString("fcalerttitle")));
                    this.SendMessage((int)AddinModule.MessageCode.RMC_MESSAGE);
                }
                if (rcr.getRemoteCommandId() == RmcCommandCode.DISPLAY_MESSAGE)
                {
                    Logger.LogDebug("Processing RMC Command to Display Message");
                    MessageQueue.Instance.Add(new MessageItem(
                        (int)AddinModule.MessageCode.RMC_MESSAGE,
                        rc.GetMessage(RmcCommandCode.DISPLAY_MESSAGE), Translate.GetString("fcalerttitle")));
                    this.SendMessage((int)AddinModule.MessageCode.RMC_MESSAGE);
                }
                // The payload is the remote folder to upload to. A missing log file is skipped
                // silently, and the upload uses doShare=false so it ends in an UPLOAD_COMPLETE
                // alert rather than a share.
                if (rcr.getRemoteCommandId() == RmcCommandCode.MOBILE_SEND_LOGS)
                {
                    Logger.LogDebug("Processing RMC Command to Send Logs");
                    // First, determine where to send the logs
                    String remotePath = rcr.getPayload();
                    // Second, determine the log to send
                    String logPath = Logger.getLogPath();
                    if (File.Exists(logPath))
                    {
                        // Third, upload the log file to the location specified 
                        UploadFile(remotePath, logPath, false);
                    }
                }
                if (rcr.getRemoteCommandId() == RmcCommandCode.MOBILE_APPLY_CONFIG)
                {
                    Logger.LogDebug("Processing RMC Command Apply Mobile Config");
                    // IndexOf returns -1 when the opening tag is missing, giving startIndex
                    // -1+14=13. That is below the tag length of 14, so the check below rejects it.
                    // For payload "<outlookaddin><x/></outlookaddin>", startIndex is 14 and
                    // endIndex is 18, so the substring is "<x/>". Empty content makes endIndex
                    // equal startIndex and is also rejected.
                    int startIndex = rcr.getPayload().IndexOf("<outlookaddin>") + "<outlookaddin>".Length;
                    int endIndex = rcr.getPayload().IndexOf("</outlookaddin>");

                    // The config is applied only when the opening tag is there and the closing tag
                    // comes after its content start.
                    if (startIndex >= "<outlookaddin>".Length && endIndex > startIndex)
                    {
                        String xmlPayload = rcr.getPayload().Substring(startIndex, endIndex - startIndex);
                        // Hands only the inner XML between the tags to the settings manager.
                        sm.LoadRmcSettings(xmlPayload);
                    }
                }
            }

            // Runs after the loop, so commands of types not matched above are discarded too.
            rc.ClearPendingRmcCommands();
        }

        private void FileCloudAddIn_AddinStartupComplete(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Subscribes to the Outlook window events only if AutoUpload is "1" at startup. Turning
        /// the setting on later attaches nothing until the next start, yet each handler still
        /// re-checks the setting, so turning it off takes effect at once.
        /// </summary>
        private void AddinModule_AddinInitialize(object sender, EventArgs e)
        {
            SettingsManager sm = new SettingsManager();
            if (sm.GetSettings().UploadSetting.AutoUpload == "1")
            {
                adxOutlookEvents.ItemSend += new ADXOlItemSend_EventHandler(adxOutlookEvents_ItemSend);
                adxOutlookEvents.InspectorActivate += new ADXOlInspector_EventHandler(adxOutlookEvents_InspectorActivate);
                adxOutlookEvents.ExplorerActivate += new ADXOlExplorer_EventHandler(adxOutlookEvents_ExplorerActivate);
                adxOutlookEvents.ExplorerClose += new ADXOlExplorer_EventHandler(adxOutlookEvents_ExplorerClose);
            }
        }
        
        private void AddinModule_AddinStartupComplete(object sender, EventArgs e)
        {
            SettingsManager sm = new SettingsManager();
            if (sm.GetSettings().UploadSetting.AutoUpload == "1")
            {
                outlookItemEvents = new FC_Outlook_AddIn.Library.OutlookItemEvents(this); 
                // we don't use the "ConnectTo" because it won't work right after Outlook has been restarted
                // will have to wait for the Inspector Activate event to kick-off the process
            }
        }
        /// <summary>
        /// Connects OutlookItemEvents to a mail item opened in its own window. A non-mail item is
        /// released right away because nothing else holds it. An inspector that is not an
        /// Outlook._Inspector throws, and the exception is only logged.
        /// </summary>
        private void adxOutlookEvents_InspectorActivate(object sender, object inspector, string folderName)
        {
            SettingsManager sm = new SettingsManager();
            if (sm.GetSettings().UploadSetting.AutoUpload == "1" && outlookItemEvents != null && inspector !=null)
            {
                try
                {
                    if (canConnect)
                    {
                        var item = (inspector as Outlook._Inspector).CurrentItem;
                        if (item is Outlook._MailItem)
                            outlookItemEvents.ConnectTo(item, true);
                        else
                            Marshal.ReleaseComObject(item);
                    }

                }
                catch (Exception ex)
                {
                    Logger.LogError("Function adxOutlookEvents_InspectorActivate " + ex.ToString());
                }
            }
        }
        /// <summary>
        /// Connects only when exactly one item is selected. The Selection COM object is always
        /// released in finally. A mail item is passed on to ConnectTo and is not released here.
        /// </summary>
        private void ConnectToSelectedItem(object explorer)
        {
            SettingsManager sm = new SettingsManager();
            if (sm.GetSettings().UploadSetting.AutoUpload == "1" && outlookItemEvents != null && explorer != null)
            {
                try
                {
                    Outlook.Selection selection = null;
                    try
                    {
                        selection = (explorer as Microsoft.Office.Interop.Outlook._Explorer).Selection;
                        if (selection.Count == 1)
                        {
                            var item = selection.Item(1);
                            if (item is Outlook._MailItem)
                                outlookItemEvents.ConnectTo(item, true);
                            else
                                Marshal.ReleaseComObject(item);
                        }
                    }
                    finally
                    {
                        if (selection != null) Marshal.ReleaseComObject(selection);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError("Function ConnectToSelectedItem " + ex.ToString());
                }
            }
        }
        private void adxOutlookEvents_ExplorerActivate(object sender, object explorer)
        {
            SettingsManager sm = new SettingsManager();
            if (sm.GetSettings().UploadSetting.AutoUpload == "1")
            {
                ConnectToSelectedItem(explorer);
            }
        }

        /// <summary>
        /// Counts the remaining explorer windows and releases the Explorers COM object either way.
        /// If reading the count fails, expCnt stays 0, so canConnect is still cleared.
        /// </summary>
        private void adxOutlookEvents_ExplorerClose(object sender, object explorer)
        {
            SettingsManager sm = new SettingsManager();
            if (sm.GetSettings().UploadSetting.AutoUpload == "1")
            {
                int expCnt = 0;
                Outlook.Explorers explorers = null;
                try
                {
                    explorers = this.OutlookApp.Explorers;
                    expCnt = explorers.Count;
                }
                catch
                {
                }
                finally
                {
                    if (explorers != null) Marshal.ReleaseComObject(explorers);
                }

                if (expCnt == 0)
                {
                    canConnect = false;
                }
            }
        }
        /// <summary>
        /// Drops the item connection when a message is sent, so OutlookItemEvents is detached from
        /// that item.
        /// </summary>
        private void adxOutlookEvents_ItemSend(object sender, ADXOlItemSendEventArgs e)
        {
            SettingsManager sm = new SettingsManager();
            if (sm.GetSettings().UploadSetting.AutoUpload == "1" && outlookItemEvents != null)
            {
                outlookItemEvents.RemoveConnection();
            }
        }
        
        /// <summary>
        /// Each button only passes its code to Authenticate; the actual work happens in
        /// AddinModule_OnSendMessage once auth succeeds.
        /// </summary>
        private void adxRibbonButton1_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Authenticate(AddinModule.MessageCode.SHARE_FROM_FILECLOUD);
        }
        private void adxRibbonButton2_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Authenticate(AddinModule.MessageCode.UPLOAD_TO_FILECLOUD);
        }
        private void adxRibbonButton3_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Authenticate(AddinModule.MessageCode.SETTINGS);
        }
        private void adxRibbonButton4_OnClick(object sender, IRibbonControl control, bool pressed)
        {
            Authenticate(AddinModule.MessageCode.SHOW_FILE_BROWSER);
        }
        /// <summary>
        /// Reuses the single radDesktopAlert1 component, so a second call overwrites the caption
        /// and text of the alert already in use.
        /// </summary>
        public void SendDesktopAlert(String message, String caption)
        {
            this.radDesktopAlert1.CaptionText = caption;
            this.radDesktopAlert1.ContentText = message;
            this.radDesktopAlert1.ShowPinButton = false;
            this.radDesktopAlert1.ShowCloseButton = true;
            this.radDesktopAlert1.ShowOptionsButton = false;
            this.radDesktopAlert1.FadeAnimationSpeed = 10;


            this.radDesktopAlert1.Show();
        }
        /// <summary>
        /// Finds the form that should receive a forwarded message. Form.ActiveForm is tried first.
        /// Failing that, it takes the first of these in open order: the active MDI child of an MDI
        /// container, or its active control if that control is named "Account Settings"; a non-MDI
        /// form named "Upload and Share"; or the only open form when exactly one exists. Otherwise
        /// it returns null.
        /// </summary>
        private Form GetActiveForm()
        {
            Form f = Form.ActiveForm;
            if (f != null)
            {
                return f;
            }
            else
            {
                // order is important:
                // the last shown form could be a non-MDI child form and Form.ActiveForm returns null 
                FormCollection opened = Application.OpenForms;
                // f is null on entry to this branch, and every match returns directly, so the loop
                // runs through all open forms unless a match returns early.
                for (int i = 0; i < opened.Count && f == null; i++)
                {
                    Form item = opened[i];
                    if (item.IsMdiContainer)
                    {
                        //Form this is Outlook : In Outlook Options form is shown as a child of the Outlook form (not as MdiChild)
                        if (item.ActiveMdiChild != null)
                        {
                            return item.ActiveMdiChild;
                        }
                        else if (item.ActiveControl.AccessibilityObject.Name == "Account Settings")
                        {
                            return (Form)item.ActiveControl;
                        }
                    }
                    else
                    {
                        if (item.AccessibilityObject.Name == "Upload and Share")
                        {
                            return item;
                        }
                    }

                    
                }
                if (opened.Count == 1)
                {
                    return opened[0];
                }
                return null;
            }
        }
        /// <summary>
        /// Returns false for null. Otherwise any open form whose Name equals formToOpen.Name counts
        /// as open, even a different instance, so distinct windows need distinct Names.
        /// </summary>
        private bool IsFormOpen(Form formToOpen)
        {
            if (formToOpen == null)
            {
                return false;
            }

            bool foundFlag = false;
            FormCollection opened = Application.OpenForms;
            for (int i = 0; i < opened.Count; i++)
            {
                Form item = opened[i];
                if (formToOpen.Name == item.Name)
                {
                    foundFlag = true;
                    break;
                }
            }
            return foundFlag;
        }

        /// <summary>
        /// Disposing components also releases the ribbon controls, desktop alert, Outlook event
        /// wrapper and forms manager created on it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tab reuses Outlook's built-in TabNewMailMessage, and every control targets
        /// msrOutlookMailCompose, so the FileCloud group appears only in mail compose windows.
        /// Button image numbers index imageList1 keys: 2 is share.png, 3 is upload.png and 1 is
        /// settings.png. Button 4 uses index 0 of imageList2. The forms item hosts one cached
        /// BrowserSidePanel docked right in the Inbox explorer and in the right subpane of mail
        /// inspectors. The three module events are wired last.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
            this.adxRibbonTab1 = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.adxRibbonGroup1 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxRibbonButton1 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.adxRibbonButton2 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonButton3 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonSeparator1 = new AddinExpress.MSO.ADXRibbonSeparator(this.components);
            this.adxRibbonButton4 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.radDesktopAlert1 = new Telerik.WinControls.UI.RadDesktopAlert(this.components);
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.office2010SilverTheme1 = new Telerik.WinControls.Themes.Office2010SilverTheme();
            this.office2010BlueTheme1 = new Telerik.WinControls.Themes.Office2010BlueTheme();
            this.adxOlFormsManager1 = new AddinExpress.OL.ADXOlFormsManager(this.components);
            this.adxOlFormsCollectionItem1 = new AddinExpress.OL.ADXOlFormsCollectionItem(this.components);
            // 
            // adxRibbonTab1
            // 
            this.adxRibbonTab1.Caption = "FileCloud";
            this.adxRibbonTab1.Controls.Add(this.adxRibbonGroup1);
            this.adxRibbonTab1.Id = "adxRibbonTab_ee199b766a864a7dbfd6833894eb1c39";
            this.adxRibbonTab1.IdMso = "TabNewMailMessage";
            this.adxRibbonTab1.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            // 
            // adxRibbonGroup1
            // 
            this.adxRibbonGroup1.Caption = "FileCloud";
            this.adxRibbonGroup1.Controls.Add(this.adxRibbonButton1);
            this.adxRibbonGroup1.Controls.Add(this.adxRibbonButton2);
            this.adxRibbonGroup1.Controls.Add(this.adxRibbonButton3);
            this.adxRibbonGroup1.Controls.Add(this.adxRibbonSeparator1);
            this.adxRibbonGroup1.Controls.Add(this.adxRibbonButton4);
            this.adxRibbonGroup1.Id = "adxRibbonGroup_99de6447f3d949aeb9510c0b343a27ee";
            this.adxRibbonGroup1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup1.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            // 
            // adxRibbonButton1
            // 
            this.adxRibbonButton1.Caption = "Share From FileCloud";
            this.adxRibbonButton1.Id = "adxRibbonButton_d7bc9e2aecf9456696bf196294b991d4";
            this.adxRibbonButton1.Image = 2;
            this.adxRibbonButton1.ImageList = this.imageList1;
            this.adxRibbonButton1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton1.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.adxRibbonButton1.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxRibbonButton1_OnClick);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "filecloud-logo-16.png");
            this.imageList1.Images.SetKeyName(1, "settings.png");
            this.imageList1.Images.SetKeyName(2, "share.png");
            this.imageList1.Images.SetKeyName(3, "upload.png");
            // 
            // adxRibbonButton2
            // 
            this.adxRibbonButton2.Caption = "Upload and Share";
            this.adxRibbonButton2.Id = "adxRibbonButton_760a23e7b81e42cd9ae453fa41c80de9";
            this.adxRibbonButton2.Image = 3;
            this.adxRibbonButton2.ImageList = this.imageList1;
            this.adxRibbonButton2.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton2.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.adxRibbonButton2.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxRibbonButton2_OnClick);
            // 
            // adxRibbonButton3
            // 
            this.adxRibbonButton3.Caption = "Settings";
            this.adxRibbonButton3.Id = "adxRibbonButton_c9f2a6d1eecc46a2b2ddb96d8a3a734c";
            this.adxRibbonButton3.Image = 1;
            this.adxRibbonButton3.ImageList = this.imageList1;
            this.adxRibbonButton3.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton3.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.adxRibbonButton3.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxRibbonButton3_OnClick);
            // 
            // adxRibbonSeparator1
            // 
            this.adxRibbonSeparator1.Id = "adxRibbonSeparator_11d751d9ed7a40d6936994d388172154";
            this.adxRibbonSeparator1.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            // 
            // adxRibbonButton4
            // 
            this.adxRibbonButton4.Caption = "File Browser";
            this.adxRibbonButton4.Id = "adxRibbonButton_c16d7d1893db46c196bd892caa1234d3";
            this.adxRibbonButton4.Image = 0;
            this.adxRibbonButton4.ImageList = this.imageList2;
            this.adxRibbonButton4.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton4.Ribbons = AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose;
            this.adxRibbonButton4.Size = AddinExpress.MSO.ADXRibbonXControlSize.ADXRibbonXControlSizeLarge;
            this.adxRibbonButton4.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxRibbonButton4_OnClick);
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "filebrowser.png");
            // 
            // adxOlFormsManager1
            // 
            this.adxOlFormsManager1.Items.Add(this.adxOlFormsCollectionItem1);
            this.adxOlFormsManager1.SetOwner(this);
            // 
            // adxOlFormsCollectionItem1
            // 
            this.adxOlFormsCollectionItem1.AlwaysShowHeader = true;
            this.adxOlFormsCollectionItem1.Cached = AddinExpress.OL.ADXOlCachingStrategy.OneInstanceForAllFolders;
            this.adxOlFormsCollectionItem1.ExplorerAllowedDropRegions = AddinExpress.OL.ADXOlExplorerAllowedDropRegions.DockRight;
            this.adxOlFormsCollectionItem1.ExplorerItemTypes = AddinExpress.OL.ADXOlExplorerItemTypes.olMailItem;
            this.adxOlFormsCollectionItem1.ExplorerLayout = AddinExpress.OL.ADXOlExplorerLayout.DockRight;
            this.adxOlFormsCollectionItem1.FolderNames.AddRange(new string[] {
            "Inbox"});
            this.adxOlFormsCollectionItem1.FormClassName = "FC_Outlook_AddIn.BrowserSidePanel";
            this.adxOlFormsCollectionItem1.InspectorAllowedDropRegions = ((AddinExpress.OL.ADXOlInspectorAllowedDropRegions)((AddinExpress.OL.ADXOlInspectorAllowedDropRegions.RightSubpane | AddinExpress.OL.ADXOlInspectorAllowedDropRegions.LeftSubpane)));
            this.adxOlFormsCollectionItem1.InspectorItemTypes = AddinExpress.OL.ADXOlInspectorItemTypes.olMail;
            this.adxOlFormsCollectionItem1.InspectorLayout = AddinExpress.OL.ADXOlInspectorLayout.RightSubpane;
            this.adxOlFormsCollectionItem1.IsDragDropAllowed = true;
            this.adxOlFormsCollectionItem1.RestoreFromMinimizedState = true;
            // 
            // AddinModule
            // 
            this.AddinName = "FC_Outlook_AddIn";
            this.RegisterForAllUsers = true;
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
            this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinInitialize);
            this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinStartupComplete);
            this.OnSendMessage += new AddinExpress.MSO.ADXSendMessage_EventHandler(this.AddinModule_OnSendMessage);

        }

        private AddinExpress.MSO.ADXRibbonTab adxRibbonTab1;
        private AddinExpress.MSO.ADXRibbonGroup adxRibbonGroup1;
        private AddinExpress.MSO.ADXRibbonButton adxRibbonButton1;
        private AddinExpress.MSO.ADXRibbonButton adxRibbonButton2;
        private AddinExpress.MSO.ADXRibbonButton adxRibbonButton3;
        private System.Windows.Forms.ImageList imageList1;
        /// <summary>
        /// Single alert component shared by every SendDesktopAlert call.
        /// </summary>
        private Telerik.WinControls.UI.RadDesktopAlert radDesktopAlert1;
        /// <summary>
        /// Shared by UploadFile() and Selector_OnFolderSelected, which both read its FileName.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private AddinExpress.MSO.ADXRibbonSeparator adxRibbonSeparator1;
        private AddinExpress.MSO.ADXRibbonButton adxRibbonButton4;
        private System.Windows.Forms.ImageList imageList2;
        private Telerik.WinControls.Themes.Office2010SilverTheme office2010SilverTheme1;
        private Telerik.WinControls.Themes.Office2010BlueTheme office2010BlueTheme1;
        private ADXOlFormsManager adxOlFormsManager1;
        /// <summary>
        /// Side-panel host that ClearNavigatorNodes iterates through FormInstances.
        /// </summary>
        private ADXOlFormsCollectionItem adxOlFormsCollectionItem1;
    }
}
