/*
 * Lets an Office add-in open documents from a remote file store and upload the active document
 * back to it. After a download, the file chooser raises SelectFile. Its handler checks the size,
 * records the pairing of local and remote path through FileData, then opens the file in the host
 * (Excel, Word or PowerPoint) the add-in runs in. SaveFile finds the active document's recorded
 * remote path or the configured upload folder, refuses locked targets, and then uploads directly
 * or asks for a folder. OpenFile and SaveFile both first pass IsAuthenticated, which checks the
 * saved session and then runs rmcCheck, which can log out and delete the settings.
 */
using ZENLANIX.Office.Common;
using ZENLANIX.Office.Common.EventArguments;
using Microsoft.Office.Core;
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace FC_Office_AddIn
{
    internal class FileManager
    {
        /// <summary>
        /// A single chooser is created and subscribed once in the constructor, then reused by every
        /// OpenFile call, so each selected file arrives through the same handler.
        /// </summary>
        private FrmFileFolderChooser m_filefolderChooser;
        /// <summary>
        /// Read once at construction, so the host type is fixed for the life of this instance;
        /// every branch below depends on it.
        /// </summary>
        private ApplicationType m_applicationType;

        public FileManager()
        {
            this.m_applicationType = Constants.ApplicationType;
            this.m_filefolderChooser = new FrmFileFolderChooser();
            this.m_filefolderChooser.SelectFile += new SelectFileEventHandler(this.FilefolderChooser_SelectFile);
        }

        /// <summary>
        /// Gives the lowercase host name, or "unknown" for any other value. The handler below
        /// stores the same strings as the type in each FileDetail record.
        /// </summary>
        public string ApplicationTypeAsString
        {
            get
            {
                if (this.m_applicationType == ApplicationType.WORD)
                    return "word";
                if (this.m_applicationType == ApplicationType.EXCEL)
                    return "excel";
                if (this.m_applicationType == ApplicationType.POWERPOINT)
                    return "powerpoint";
                return "unknown";
            }
        }

        /// <summary>
        /// Runs after the chooser has downloaded a file. Example: args.Size 2048 with a 2000-byte
        /// local file logs a mismatch and shows a message, and nothing is recorded or opened.
        /// </summary>
        private void FilefolderChooser_SelectFile(object sender, FileFolderEventArgs args)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(args.LocalPath);
                // Makes Length reflect the file on disk as it is now. A missing file throws here,
                // and that exception reaches the catch below.
                fileInfo.Refresh();
                if (args.Size != fileInfo.Length)
                {
                    Logger.LogError(string.Format("Download File Failed {0}. Size mis-match.", args.RemotePath));
                    MessageBox.Show("Download File Failed.");
                }
                else
                {
                    FileData fileData;
                    if (this.m_applicationType == ApplicationType.EXCEL)
                    {
                        // The record is written before the open, so a failed open still leaves an
                        // entry stamped with the current time and the lock flag.
                        FileDetail fileDetail = new FileDetail(args.LocalPath, args.RemotePath, args.FileName, "excel", DateTime.Now, args.Locked);
                        fileData = new FileData();
                        fileData.upsertFile(fileDetail);
                        AddinModule.CurrentInstance.ExcelApp.Workbooks.Open(args.LocalPath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    }
                    else if (this.m_applicationType == ApplicationType.WORD)
                    {
                        FileDetail fileDetail = new FileDetail(args.LocalPath, args.RemotePath, args.FileName, "word", DateTime.Now, args.Locked);
                        fileData = new FileData();
                        fileData.upsertFile(fileDetail);
                        Microsoft.Office.Interop.Word.Documents documents = AddinModule.CurrentInstance.WordApp.Documents;
                        // Word's interop Documents.Open takes every argument by ref, so each
                        // argument needs its own local; Type.Missing leaves each optional
                        // parameter at its default.
                        object fileName = args.LocalPath;
                        object obj1 = Type.Missing;
                        object obj2 = Type.Missing;
                        object obj3 = Type.Missing;
                        object obj4 = Type.Missing;
                        object obj5 = Type.Missing;
                        object obj6 = Type.Missing;
                        object obj7 = Type.Missing;
                        object obj8 = Type.Missing;
                        object obj9 = Type.Missing;
                        object obj10 = Type.Missing;
                        object obj11 = Type.Missing;
                        object obj12 = Type.Missing;
                        documents.Open(ref fileName, ref obj1, ref obj2, ref obj3, ref obj4, ref obj5, ref obj6, ref obj7, ref obj8, ref obj9, ref obj10, ref obj11, ref obj12);
                    }
                    else
                    {
                        // For any other host nothing is recorded or opened.
                        if (this.m_applicationType != ApplicationType.POWERPOINT)
                            return;
                        FileDetail fileDetail = new FileDetail(args.LocalPath, args.RemotePath, args.FileName, "powerpoint", DateTime.Now, args.Locked);
                        fileData = new FileData();
                        fileData.upsertFile(fileDetail);
                        // Opens the file editable (ReadOnly false) under its own name (Untitled
                        // false) in a visible window (WithWindow true).
                        AddinModule.CurrentInstance.PowerPointApp.Presentations.Open(args.LocalPath, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here are only logged; the user sees no message for them.
                Logger.LogError("FileFolderChooser_SelectFile " + ex.Message);
            }
        }

        /// <summary>
        /// Does nothing unless authenticated. Show is non-modal, so this returns at once and the
        /// file opens later in FilefolderChooser_SelectFile.
        /// </summary>
        public void OpenFile()
        {
            if (!this.IsAuthenticated())
                return;
            this.m_filefolderChooser.ShareFromFileCloud("");
            this.m_filefolderChooser.Show();
        }

        /// <summary>
        /// The lock info is colon-separated text. A first field starting with "0" means unlocked.
        /// Otherwise field 1 names the lock owner, and the file counts as locked only when that
        /// owner differs from the decrypted saved username. Example: "1:userA:…" while signed in as
        /// userA gives false, so a user's own lock never blocks the save.
        /// </summary>
        private bool IsLocked(string remoteFilePath)
        {
            string[] lockInfo = HttpManager.FileLockInfo(remoteFilePath).Split(':');
            if (lockInfo[0].StartsWith("0"))
                return false;
            string username = StringCipher.Decrypt(Utility.ReadSettings().Username);
            string lockedBy = lockInfo[1];
            string readLock = lockInfo[2];
            return username != lockedBy;
        }

        /// <summary>
        /// With newRemotePath true the lookup and lock check are skipped and destRemotePath stays
        /// empty, so the folder chooser always opens. For an unknown host localFilePath stays empty
        /// and the save is cancelled with a message.
        /// </summary>
        public void SaveFile(bool newRemotePath = false)
        {
            try
            {
                if (!this.IsAuthenticated())
                    return;
                string localFilePath = "";
                if (this.m_applicationType == ApplicationType.EXCEL)
                    localFilePath = AddinModule.CurrentInstance.ExcelApp.ActiveWorkbook.FullName;
                else if (this.m_applicationType == ApplicationType.WORD)
                    localFilePath = AddinModule.CurrentInstance.WordApp.ActiveDocument.FullName;
                else if (this.m_applicationType == ApplicationType.POWERPOINT)
                    localFilePath = AddinModule.CurrentInstance.PowerPointApp.ActivePresentation.FullName;
                string destRemotePath = "";
                bool locked = false;
                if (!newRemotePath)
                {
                    // Looked up by local path; an empty remote path falls back to the upload
                    // folder stored in the settings.
                    destRemotePath = new FileData().GetFileDetail(localFilePath).RemotePath;
                    if (destRemotePath == "")
                        destRemotePath = StringCipher.Decrypt(Utility.ReadSettings().UploadPath);
                    // The lock checked is the upload target's: the recorded file, or the document's
                    // name in the upload folder. With neither, the folder chooser below asks.
                    locked = destRemotePath != "" && this.IsLocked(FrmProgressUploadAndShare.RemoteFile(destRemotePath, localFilePath));
                }
                if (locked)
                {
                    MessageBox.Show("File is locked for editing and cannot be saved. Upload Cancelled. Please use Save As to save the file with a different name or location in FileCloud");
                }
                else if (localFilePath != "")
                {
                    if (destRemotePath != "")
                    {
                        FrmProgressUploadAndShare uploadForm = new FrmProgressUploadAndShare();
                        // locked is always false on this branch, because locked files were turned
                        // away above.
                        uploadForm.UploadAndShare(destRemotePath, localFilePath, locked);
                        uploadForm.Show();
                    }
                    else
                    {
                        // The folder chooser is handed the local path and brought to the front:
                        // restored to Normal, activated and set TopMost, so it stays above the
                        // host's window.
                        FrmFolderChooser frmFolderChooser = new FrmFolderChooser();
                        frmFolderChooser.LocalFilePath = localFilePath;
                        frmFolderChooser.BrowseFolders("");
                        frmFolderChooser.Show();
                        frmFolderChooser.WindowState = FormWindowState.Normal;
                        frmFolderChooser.Activate();
                        frmFolderChooser.TopMost = true;
                    }
                }
                else
                {
                    MessageBox.Show("Cannot Save to Local Path. Upload Cancelled.");
                }
            }
            catch (Exception ex)
            {
                // Errors from the lookup, the lock check or setting up a form end the save here,
                // and are both logged and shown.
                Logger.LogError(ex.Message);
                MessageBox.Show("Upload Cancelled. " + ex.Message);
            }
        }

        /// <summary>
        /// All four settings must be non-empty before any request is made. The domain and the
        /// parsed cookie are stored as static state on HttpManager, so HttpManager calls made after
        /// this one use that session.
        /// </summary>
        private bool IsAuthenticated()
        {
            bool authenticated = false;
            Settings settings = Utility.ReadSettings();
            // Starts true so that incomplete settings skip the network message. With authenticated
            // still false, the settings form is shown instead and the method returns false.
            bool connected = true;
            if (settings.Username != "" && settings.Password != "" && settings.Domain != "" && settings.CookieString != "")
            {
                connected = false;
                HttpManager.STATICURL = settings.Domain;
                HttpManager.TONIDOCOOKIECOLLECTION = HttpManager.parseHeader(StringCipher.Decrypt(settings.CookieString));
                string baseURL = HttpManager.STATICURL + "/core/getauthenticationinfo";
                HttpPostCaller httpPostCaller = new HttpPostCaller(HttpManager.HttpPost);
                string response;
                // BeginInvoke followed at once by EndInvoke blocks until the post finishes, so
                // this call is synchronous. connected holds the post's result, and false here leads
                // to the network failure message.
                connected = httpPostCaller.EndInvoke(out response, httpPostCaller.BeginInvoke(baseURL, new NameValueCollection(), out response, null, null));
                DataSet data = new DataSet();
                // Authentication counts only when the response parses into a DataSet whose "info"
                // table has "1" in the first row's "authenticated" column. Any other value, or a
                // response that does not parse, leaves it false.
                if (Utility.XMLtoDataSet(response, ref data))
                {
                    string authenticatedValue = data.Tables["info"].Rows[0]["authenticated"].ToString();
                    string profile = data.Tables["info"].Rows[0]["profile"].ToString();
                    if (authenticatedValue == "1")
                        authenticated = true;
                }
            }
            // Three outcomes. Incomplete settings or a rejected session: the settings form opens,
            // rmcCheck still runs, and the result is false. Connected and authenticated: the
            // result is true only if rmcCheck also passes. Post failed: the message is shown,
            // rmcCheck is skipped, and the authenticated flag is returned.
            if (connected)
            {
                if (!authenticated)
                {
                    FrmSettingsNew settingsForm = FrmSettingsNew.getInstance;
                    settingsForm.EnableUISettings();
                    settingsForm.Show();
                }
                if (!this.rmcCheck())
                {
                    Logger.LogDebug("RMC Client : Check failed");
                    return false;
                }
                return authenticated;
            }
            MessageBox.Show("Network Connection Failed. Please use settings to Re-login.");
            return authenticated;
        }

        /// <summary>
        /// Returns false when no username is saved. Otherwise it builds an RmcClient from the
        /// decrypted username and client ID and shows any admin message it carries. It then acts on
        /// its flags.
        /// </summary>
        private bool rmcCheck()
        {
            Settings settings = Utility.ReadSettings();
            if (settings.Username != "")
            {
                RmcClient rmcClient = new RmcClient(StringCipher.Decrypt(settings.Username), Constants.RmcClientID);
                if (rmcClient.DisplayMessage != "")
                {
                    Logger.LogDebug("RMC Message " + rmcClient.DisplayMessage);
                    MessageBox.Show(rmcClient.DisplayMessage, "Remote Client Message from Admin");
                }
                // Checked before RemoteWipe, so a client flagged both ways is logged out and has
                // its settings deleted, but processRemoteWipe never runs.
                if (rmcClient.IsBlocked)
                {
                    FrmSettingsNew.getInstance.Logout();
                    Logger.LogDebug("RMC Command: Deviced blocked message issued on the client");
                    Utility.DeleteSettings();
                    return false;
                }
                if (rmcClient.RemoteWipe)
                {
                    FrmSettingsNew.getInstance.Logout();
                    Logger.LogDebug("RMC Command: Remote Wipe issued on the client");
                    // The wipe runs on the app folder before the settings are deleted; both happen
                    // after the logout.
                    rmcClient.processRemoteWipe(Utility.APPFOLDERNAME);
                    Utility.DeleteSettings();
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
