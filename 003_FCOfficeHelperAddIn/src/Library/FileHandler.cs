/*
 * Moves documents between the Office host and a remote file store, and reports each outcome
 * through a message queue keyed by code. SaveFile and the DownloadComplete handler each store a
 * MessageItem in MessageQueue under a code and then call SendMessage with that same code.
 * ProcessMessage later reads the item back by code and shows a desktop alert; after a download it
 * also opens the file in the current host (Word, Excel or PowerPoint). Every open or upload
 * records a FileDetail through FileData. The path helpers map the active document's local path
 * under a sync or drive folder to a remote path, and map remote paths back to display paths.
 */
using ZENLANIX.Common;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Proxy;
using ZENLANIX.Common.Schema;
using static ZENLANIX.Common.Translator;
using FC_OfficeHelper_AddIn.Properties;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.IO;
using Document = Microsoft.Office.Interop.Word.Document;
using ZENLANIX.Common.Business;

namespace FC_OfficeHelper_AddIn.Library
{
    public class FileHandler : IMessageHandler
    {
        #region Singleton
        /// <summary>
        /// Created lazily by Instance under padlock; the private constructor stops other code from
        /// making a second one.
        /// </summary>
        private static FileHandler instance = null;
        private static readonly object padlock = new object();

        /// <summary>
        /// Set by SetLocalFilePath. When it is non-empty, getLocalFilePath returns it instead of
        /// asking the host for the active document's path.
        /// </summary>
        private string LocalPath { set; get; }

        FileHandler()
        {
        }

        public static FileHandler Instance
        {
            get
            {
                // The whole check-and-create runs under the lock, so concurrent first calls share
                // one instance; the cost is a lock on every read.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new FileHandler();
                    }
                    return instance;
                }
            }
        }
        #endregion

        private AddinModule AddinModule
        {
            get { return AddinModule.CurrentInstance; }
        }

        /// <summary>
        /// Chooses the host API that every branch below uses. For a type that is not Word, Excel or
        /// PowerPoint, the branching methods do nothing.
        /// </summary>
        private OfficeComponentType ComponentType
        {
            get { return AddinModule.ComponentType; }
        }

        #region message code
        /// <summary>
        /// These codes are posted with SendMessage and also serve as MessageQueue keys;
        /// ProcessMessage ignores any code outside 5001 to 5998.
        /// </summary>
        private enum MessageCode
        {
            UNDEFINED = 0,
            DOWNLOADFILE_SUCCESS = 5001,
            DOWNLOADFILE_FAILED = 5002,
            UPLOAD_SUCCESS = 5003,
            UPLOAD_FAILED = 5004,
            STATUS_LOCKED = 5005,
            STATUS_NOTLOCKED = 5006
        }
        #endregion

        /// <summary>
        /// Records the file, uploads it into the remote folder that holds remotePath, then queues
        /// the result and signals its code; ProcessMessage shows the alert later. Example:
        /// remotePath "/alice/docs/a.docx" gives remotedirPath "/alice/docs". remotePath must
        /// contain a "/", because LastIndexOf returns -1 otherwise and Substring then throws.
        /// </summary>
        public async void SaveFile(string localPath, string remotePath)
        {
            string fileName = Utility.Normalize(System.IO.Path.GetFileName(localPath));
            string remotedirPath = remotePath.Substring(0, remotePath.LastIndexOf("/"));
            FileDetail fileDetail = new FileDetail(localPath, remotePath, fileName, DateTime.Now);
            // The FileDetail is stored before the upload starts, so the record exists even when
            // the upload fails.
            new FileData().upsertFile(fileDetail);
            CallbackWithMessage result = await UploadProxy.UploadFileAsync(remotedirPath, localPath);
            if (result.Success)
            {
                string msg = String.Format("Uploaded {0} to {1} OK", fileName, remotedirPath);
                // The item goes into the queue before SendMessage so that ProcessMessage can find
                // it by code. A later item with the same code replaces it.
                MessageQueue.Instance.Add(new MessageItem((int)MessageCode.UPLOAD_SUCCESS, msg, fileName));
                AddinModule.CurrentInstance.SendMessage((int)MessageCode.UPLOAD_SUCCESS);
            }
            else
            {
                MessageQueue.Instance.Add(new MessageItem((int)MessageCode.UPLOAD_FAILED, result.Message, fileName));
                AddinModule.CurrentInstance.SendMessage((int)MessageCode.UPLOAD_FAILED);
            }
        }

        /// <summary>
        /// A read lock stops the open after an alert. A write lock only warns, and the download
        /// still goes ahead.
        /// </summary>
        public void OpenFile(FileRecord record, string localPath)
        {
            //pre-handle when openfile with lock status
            if (record.isLocked())
            {
                string lockedby = record.LockUserId();
                if (record.isReadLock())
                {
                    // The alert text gets the full file name and the user holding the lock.
                    AddinModule.CurrentInstance.SendDesktopAlert(string.Format(Translate.GetString("readlockedtext"), record.getFullFileName(), lockedby), Translate.GetString("fcalerttitle"));
                    return;
                }
                else
                {
                    AddinModule.CurrentInstance.SendDesktopAlert(string.Format(Translate.GetString("writelockedtext"), record.getFullFileName(), lockedby), Translate.GetString("fcalerttitle"));
                }
            }

            DownloadProxy downloadproxy = new DownloadProxy();
            // The DownloadComplete handler is attached before the download starts, so a download
            // that ends at once is seen too.
            downloadproxy.DownloadComplete += (sender, e) =>
            {
                if (e.Success)
                {
                    // The success item carries localpath, remotepath and name as params;
                    // ProcessMessage reads them back to open the downloaded file.
                    string msg = String.Format(Translate.GetString("downloadsuccess") + " from {0}", e.RemotePath);
                    var messageItem = new MessageItem((int)MessageCode.DOWNLOADFILE_SUCCESS, msg, Translate.GetString("fcalerttitle"));
                    var messageparams = new List<KeyValuePair<string, string>>();
                    messageparams.Add(new KeyValuePair<string, string>("localpath", e.LocalPath));
                    messageparams.Add(new KeyValuePair<string, string>("remotepath", e.RemotePath));
                    messageparams.Add(new KeyValuePair<string, string>("name", e.FileName));
                    messageItem.Params = messageparams;
                    MessageQueue.Instance.Add(messageItem);
                    AddinModule.CurrentInstance.SendMessage((int)MessageCode.DOWNLOADFILE_SUCCESS);
                }
                else
                {
                    string msg = String.Format(Translate.GetString("downloadfailed") + " from {0}", e.RemotePath);
                    var messageItem = new MessageItem((int)MessageCode.DOWNLOADFILE_FAILED, msg, Translate.GetString("fcalerttitle"));
                    MessageQueue.Instance.Add(messageItem);
                    AddinModule.CurrentInstance.SendMessage((int)MessageCode.DOWNLOADFILE_FAILED);
                }
            };
            // Starts the download after the handler is attached; the outcome is reported only
            // through that handler.
            downloadproxy.DownloadFile(record.getFullFileName(), record.getName(), localPath);
        }

        /// <summary>
        /// Handles only codes from 5001 to 5998. When nothing is queued for a code, Get returns an
        /// empty MessageItem, so the alert shows empty text instead of throwing.
        /// </summary>
        public void ProcessMessage(int code)
        {
            if (code > 5000 && code < 5999)
            {
                MessageItem messageItem = MessageQueue.Instance.Get(code);
                switch (code)
                {
                    case (int)MessageCode.DOWNLOADFILE_SUCCESS:
                        AddinModule.CurrentInstance.SendDesktopAlert(messageItem.Message, messageItem.Title);
                        // Opens the file using the params that the DownloadComplete handler stored
                        // with this item.
                        OpenFile(messageItem.GetParamValue("localpath"), messageItem.GetParamValue("remotepath"), messageItem.GetParamValue("name"));
                        break;
                    case (int)MessageCode.DOWNLOADFILE_FAILED:
                        AddinModule.CurrentInstance.SendDesktopAlert(messageItem.Message, messageItem.Title);
                        break;
                    case (int)MessageCode.UPLOAD_SUCCESS:
                        messageItem = MessageQueue.Instance.Get(code);
                        AddinModule.CurrentInstance.SendDesktopAlert("Upload Success " + messageItem.Message, messageItem.Title);
                        break;
                    case (int)MessageCode.UPLOAD_FAILED:
                        AddinModule.CurrentInstance.SendDesktopAlert("Upload Failed " + messageItem.Message, messageItem.Title);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Records the file and opens it in the current host. PowerPoint's Open gets ReadOnly
        /// false, Untitled false and WithWindow true, so the presentation opens editable in its own
        /// window.
        /// </summary>
        public void OpenFile(string localPath, string remotePath, string fileName)
        {
            if (ComponentType == OfficeComponentType.WORD)
            {
                FileDetail fileDetail = new FileDetail(localPath, remotePath, fileName, DateTime.Now);
                new FileData().upsertFile(fileDetail);
                Documents docs = AddinModule.CurrentInstance.WordApp.Documents;
                docs.Open(localPath);
            }
            else if (ComponentType == OfficeComponentType.EXCEL)
            {
                FileDetail fileDetail = new FileDetail(localPath, remotePath, fileName, DateTime.Now);
                new FileData().upsertFile(fileDetail);
                AddinModule.CurrentInstance.ExcelApp.Workbooks.Open(localPath);
            }
            else if (ComponentType == OfficeComponentType.POWERPOINT)
            {
                FileDetail fileDetail = new FileDetail(localPath, remotePath, fileName, DateTime.Now);
                new FileData().upsertFile(fileDetail);
                AddinModule.CurrentInstance.PowerPointApp.Presentations.Open(localPath, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
            }
        }

        /// <summary>
        /// Each host exposes its active document through a different property, so ComponentType
        /// picks the branch; the document is saved in place at its current path.
        /// </summary>
        public void SaveActiveDocument()
        {
            if (ComponentType == OfficeComponentType.WORD)
            {
                AddinModule.WordApp.ActiveDocument.Save();
            }
            else if (ComponentType == OfficeComponentType.EXCEL)
            {
                AddinModule.ExcelApp.ActiveWorkbook.Save();
            } 
            else if (ComponentType == OfficeComponentType.POWERPOINT)
            {
                AddinModule.PowerPointApp.ActivePresentation.Save();
            }
        }

        /// <summary>
        /// Word's SaveAs takes the file name by ref as an object, hence the boxed copy. For
        /// PowerPoint, SaveCopyAs leaves the open presentation tied to its old file, so the copy is
        /// opened afterwards in a new editable window.
        /// </summary>
        public void SaveActiveDocumentAs(string fullFileName)
        {
            if (ComponentType == OfficeComponentType.WORD)
            {
                Document wordDoc = AddinModule.WordApp.ActiveDocument;
                object fn = fullFileName;
                wordDoc.SaveAs(ref fn);
            }
            else if (ComponentType == OfficeComponentType.EXCEL)
            {
                AddinModule.ExcelApp.ActiveWorkbook.SaveAs(fullFileName);
            } 
            else if (ComponentType == OfficeComponentType.POWERPOINT)
            {
                AddinModule.PowerPointApp.ActivePresentation.SaveCopyAs(fullFileName);
                AddinModule.PowerPointApp.Presentations.Open(fullFileName, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
            }
        }

        /// <summary>
        /// Returns the active document's name. The result is an empty string when no host branch
        /// matches or the host call throws, for example when no document is open.
        /// </summary>
        public string GetLocalFileName()
        {
            string strActiveFileName = "";
            try 
            {
                if (ComponentType == OfficeComponentType.WORD)
                {
                    strActiveFileName = AddinModule.CurrentInstance.WordApp.ActiveDocument.Name;
                }
                else if (ComponentType == OfficeComponentType.EXCEL)
                {
                    strActiveFileName = AddinModule.CurrentInstance.ExcelApp.ActiveWorkbook.Name;
                }
                else if (ComponentType == OfficeComponentType.POWERPOINT)
                {
                    strActiveFileName = AddinModule.CurrentInstance.PowerPointApp.ActivePresentation.Name;
                }
                // Turns every pair of backslash characters into a single backslash.
                strActiveFileName = strActiveFileName.Replace("\\\\", "\\");
            }
            catch (Exception) { }

            return strActiveFileName;
        }

        /// <summary>
        /// A path set through SetLocalFilePath takes priority; otherwise the full path comes from
        /// the host's active document. Any exception leaves the result empty. GetRemotePath,
        /// GetCurrentClientApplicationType and IfFileInsideAppFolder all start from this value.
        /// </summary>
        public string getLocalFilePath()
        {
            string strActiveFilePath = "";
            try
            {
                if (!Utility.IsEmpty(LocalPath))
                {
                    strActiveFilePath = LocalPath;
                }
                else if (ComponentType == OfficeComponentType.WORD)
                {
                    strActiveFilePath = AddinModule.CurrentInstance.WordApp.ActiveDocument.FullName;
                }
                else if (ComponentType == OfficeComponentType.EXCEL)
                {
                    strActiveFilePath = AddinModule.CurrentInstance.ExcelApp.ActiveWorkbook.FullName;
                }
                else if (ComponentType == OfficeComponentType.POWERPOINT)
                {
                    strActiveFilePath = AddinModule.CurrentInstance.PowerPointApp.ActivePresentation.FullName;
                }
                strActiveFilePath = strActiveFilePath.Replace("\\\\", "\\");
            }
            catch (Exception) { }

            return strActiveFilePath;
        }

        /// <summary>
        /// Stores path as the override that getLocalFilePath reads. Passing an empty path clears
        /// it, so the host's active document is used again.
        /// </summary>
        public void SetLocalFilePath(string path)
        {
            string strActiveFilePath = path;
            if (Utility.IsEmpty(path))
            {
                try
                {
                    if (ComponentType == OfficeComponentType.WORD)
                    {
                        strActiveFilePath = AddinModule.CurrentInstance.WordApp.ActiveDocument.FullName;
                    }
                    else if (ComponentType == OfficeComponentType.EXCEL)
                    {
                        strActiveFilePath = AddinModule.CurrentInstance.ExcelApp.ActiveWorkbook.FullName;
                    }
                    else if (ComponentType == OfficeComponentType.POWERPOINT)
                    {
                        strActiveFilePath = AddinModule.CurrentInstance.PowerPointApp.ActivePresentation.FullName;
                    }

                    strActiveFilePath = strActiveFilePath.Replace("\\\\", "\\");
                }
                catch (Exception) { }
            }

            LocalPath = path;
        }

        /// <summary>
        /// Builds the remote path for a file opened from the sync client's data folder. It reads
        /// editinfo.xml in the file's folder, takes the value of the first rowentry whose name is
        /// "path", and appends "/" and the file name. Example: "C:\data\x\a.docx" with value
        /// "/alice/docs" gives "/alice/docs/a.docx". It returns "" when the XML file is missing or
        /// has no such entry, and when an entry lacks a name or value node.
        /// </summary>
        private string GetWebEditRemotePath(string filePath)
        {
            System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
            // With no resolver set, the loader fetches no external DTDs or entities.
            xmldoc.XmlResolver = null;
            // filePath must contain a backslash; otherwise LastIndexOf returns -1 and Substring
            // throws.
            var dirPath = filePath.Substring(0, filePath.LastIndexOf("\\"));
            //check editfile info
            var editFilePath = dirPath + @"\editinfo.xml";
            Logger.LogDebug("EditInfo path: " + editFilePath);
            var currentfolder = filePath.Substring(0, filePath.LastIndexOf("\\"));
            // The remainder still starts with the separator, which the next line removes, leaving
            // only the file name.
            var fileNameWithPath = filePath.Substring(currentfolder.Length);
            fileNameWithPath = fileNameWithPath.Replace(@"\", "");
            Logger.LogDebug("File name: " + fileNameWithPath);


            if (File.Exists(editFilePath))
            {
                xmldoc.Load(editFilePath);
                System.Xml.XmlNodeList nodeList = xmldoc.SelectNodes("//rowentry");
                foreach (System.Xml.XmlNode xmlNode in nodeList)
                {
                    try
                    {
                        // For a rowentry without a name child, SelectSingleNode returns null. The
                        // resulting exception is caught below, and the search ends with an empty
                        // string.
                        if (xmlNode.SelectSingleNode("name").InnerText.Equals("path"))
                        {
                            Logger.LogDebug("File name: " + xmlNode.SelectSingleNode("value").InnerText + "/" + fileNameWithPath);
                            return xmlNode.SelectSingleNode("value").InnerText + "/" + fileNameWithPath;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogDebug(LogCode.BASE_MISSING_INFO, "Unable to read Webedit info File at " + filePath + ex.ToString());
                        return "";
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Maps the active document's local path to a remote path. A file under the sync data
        /// folder uses the editinfo.xml lookup. A file under the sync folder, the drive folder or
        /// the drive network folder has that root cut off, and GetRemotePathFromLocalPathSuffix
        /// translates the rest. Any other path, or an empty one, gives an empty string.
        /// </summary>
        public string GetRemotePath()
        {
            Logger.LogDebug("At GetRemotePath - Entry point");

            var localPath = Instance.getLocalFilePath();
            Logger.LogDebug(String.Format("Local file path {0}", Instance.getLocalFilePath()));

            var syncFolder = new ClientRegistryData(ClientApplicationType.SYNC_CLIENT).GetValue("syncfolder");
            var syncLocalfolder = new ClientRegistryData(ClientApplicationType.SYNC_CLIENT).GetValue("datalocation");
            var driveLocalFolder = new ClientRegistryData(ClientApplicationType.DRIVE_CLIENT).GetValue("location");
            var driveProduct = new ClientRegistryData(ClientApplicationType.DRIVE_CLIENT).GetValue("productname");
            // Example: product name "My Drive" gives the network root "\MyDrive\MyDrive" once
            // spaces are removed.
            var driveLocalNetworkFolder = @"\" + driveProduct + @"\" + driveProduct;
            driveLocalNetworkFolder = driveLocalNetworkFolder.Replace(" ", "");

            string localPathSuffix = "";
            //handle when file is opened from webedit
            if (syncLocalfolder != string.Empty && localPath.StartsWith(syncLocalfolder))
            {
                Logger.LogDebug("Get web edit path");
                // The data location is tested first, so a file there takes the editinfo.xml route
                // even when it also lies under another root.
                return GetWebEditRemotePath(localPath);
            }

            if (localPath == null || localPath == string.Empty)
            {
                return string.Empty;
            }

            // The sync folder is tested before the drive folders, so a path that matches both is
            // treated as a sync path.
            if (syncFolder != string.Empty && localPath.StartsWith(syncFolder))
            {
                localPathSuffix = localPath.Substring(syncFolder.Length);
                Logger.LogDebug(String.Format("Suffix for Sync: {0}", localPathSuffix));

            }
            else if (driveLocalFolder != string.Empty && localPath.StartsWith(driveLocalFolder))
            {
                localPathSuffix = localPath.Substring(driveLocalFolder.Length);
                Logger.LogDebug(String.Format("Suffix for Drive: {0}", localPathSuffix));

            }
            else if (driveLocalFolder != string.Empty && localPath.StartsWith(driveLocalNetworkFolder))
            {
                localPathSuffix = localPath.Substring(driveLocalNetworkFolder.Length);
                Logger.LogDebug(String.Format("Suffix for Drive Network: {0}", localPathSuffix));

            }
            else
            {
                return string.Empty;
            }
            return GetRemotePathFromLocalPathSuffix(localPathSuffix);
        }

        /// <summary>
        /// Turns a path relative to a client root into a server path. Backslashes become slashes,
        /// and then the leading display folder is replaced: "/My Files" by "/" plus the user name,
        /// "/Shared with Me" by "/SHARED", the team folder by "/SHARED/" plus its login name, and
        /// the network folder by "/EXTERNAL". Example: user "alice" and suffix "\My Files\a.docx"
        /// give "/alice/a.docx".
        /// </summary>
        private string GetRemotePathFromLocalPathSuffix(string localPathSuffix)
        {

            Logger.LogDebug("At GetRemotePathFromLocalPathSuffix - Entry point");

            string remotePath = "";
            string userName = AddinController.Instance.Setting.Username;
            string rmcFolderDisplayName = AddinController.Instance.Setting.RmcSetting.RmcClientTeamFolderDisplayName;
            string rmcFolderLoginUserName = AddinController.Instance.Setting.RmcSetting.RmcClientTeamFolderUserName;
            string rmcNetworkDisplayName = AddinController.Instance.Setting.RmcSetting.RmcClientNetworkFolderDisplayName;
            // Slashes are normalised first so that the prefix tests below match Windows-style
            // suffixes.
            localPathSuffix = localPathSuffix.Replace("\\", "/");

            // Only the leading root folder is rewritten, so a subfolder with the same name stays.
            if (localPathSuffix.StartsWith("/My Files"))
            { //My Files
                remotePath = "/" + userName + localPathSuffix.Substring("/My Files".Length);
            }
            else if (localPathSuffix.StartsWith("/Shared with Me"))
            { //Shared with me
                remotePath = "/SHARED" + localPathSuffix.Substring("/Shared with Me".Length);
            }
            else if (rmcFolderDisplayName != string.Empty && localPathSuffix.StartsWith("/" + rmcFolderDisplayName))
            { //rmc mounted path
                // Substring skips the slash plus the display name, so the rest keeps its own
                // leading slash. Example: display name "Team" and login "t1" turn "/Team/x" into
                // "/SHARED/t1/x".
                remotePath = "/SHARED/" + rmcFolderLoginUserName + localPathSuffix.Substring(rmcFolderDisplayName.Length + 1);
            }
            else
            { //network path
                // Example: network display name "Net" turns "/Net/z" into "/EXTERNAL/z". A suffix
                // that matches no root is returned unchanged apart from the slashes.
                remotePath = rmcNetworkDisplayName != string.Empty && localPathSuffix.StartsWith("/" + rmcNetworkDisplayName) ? "/EXTERNAL" + localPathSuffix.Substring(rmcNetworkDisplayName.Length + 1) : localPathSuffix;
            }

            Logger.LogDebug(String.Format("Remote path: {0}", remotePath));
            return remotePath;
        }

        /// <summary>
        /// Reverses the server-path mapping for display, replacing server roots with the folder
        /// names the user sees. Example: with team login "t1" and display name "Team",
        /// "/SHARED/t1/x" becomes "/Team/x", while "/SHARED/y" becomes "/Shared with Me/y".
        /// </summary>
        public string GetReadableRemotePath(string remotePath)
        {
            string userName = AddinController.Instance.Setting.Username;
            string rmcFolderDisplayName = AddinController.Instance.Setting.RmcSetting.RmcClientTeamFolderDisplayName;
            string rmcFolderLoginUserName = AddinController.Instance.Setting.RmcSetting.RmcClientTeamFolderUserName;
            string rmcNetworkDisplayName = AddinController.Instance.Setting.RmcSetting.RmcClientNetworkFolderDisplayName;
            string nativePath = remotePath;
            if (remotePath.StartsWith("/SHARED"))
            {
                // The team folder is tested first inside "/SHARED", so only the other shared paths
                // fall through to Shared with Me.
                if (remotePath.StartsWith("/SHARED/" + rmcFolderLoginUserName))
                { //rmc mounted path
                    nativePath = "/" + rmcFolderDisplayName + remotePath.Substring(("/SHARED/" + rmcFolderLoginUserName).Length);
                }
                else
                { //shared with me
                    nativePath = "/Shared with Me" + remotePath.Substring("/SHARED".Length);
                }
            }
            else if (remotePath.StartsWith("/EXTERNAL"))
            { //network path
                // Example: network display name "Net" turns "/EXTERNAL/z" into "/Net/z".
                nativePath = "/" + rmcNetworkDisplayName + remotePath.Substring("/EXTERNAL".Length);
            }
            else if (remotePath.StartsWith("/" + userName))
            { //User Files
                // Only the leading "/userName" is shown as My Files; a path under no known root
                // stays as it is.
                nativePath = "/My Files" + remotePath.Substring(userName.Length + 1);
            }

            return nativePath;
        }
    }
}
