/*
 * Static helpers for the add-in. They pick a list icon from a file extension and classify the
 * active document's path as belonging to the sync client, the drive client or neither, using root
 * folders read from registry data. They also read the product version of the running assembly and
 * check whether a path shares a drive root with the active document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FC_OfficeHelper_AddIn.Properties;
using System.Drawing;
using System.Web;
using ZENLANIX.Common.Schema;
using ZENLANIX.Common.Data;
using ZENLANIX.Common;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using ZENLANIX.Common.Business;

namespace FC_OfficeHelper_AddIn.Library
{
    public class Helper
    {
        /// <summary>
        /// Folders get the folder icon. Files are matched by the lower-cased text after the last
        /// dot; audio, video and image use exact lists, and the rest use prefix tests, so "docx"
        /// and "xlsm" match "doc" and "xls". Example: "Report.PDF" gives "pdf" and the pdf icon. A
        /// name without a dot is used whole as its extension.
        /// </summary>
        public static Bitmap GetIconResource(string fileName, string type)
        {
            if (type == "dir")
            {
                return Resource1.folder;
            }

            string strext = fileName.Substring(fileName.LastIndexOf(".") + 1).ToLower();
            List<string> listAudio = new List<string>();
            listAudio.Add("mp3");
            listAudio.Add("flac");
            listAudio.Add("ogg");
            listAudio.Add("wav");
            listAudio.Add("wma");
            List<string> listVideo = new List<string>() {"mp4", "mov"};
            List<string> listImage = new List<string>() {"jpg", "jpeg", "gif", "png", "bmp"};

            if (listAudio.Contains(strext))
            {
                return Resource1.audio;
            }
            else if (listVideo.Contains(strext))
            {
                return Resource1.video;
            }
            else if (listImage.Contains(strext))
            {
                return Resource1.pic;
            }
            else if (strext.StartsWith("doc"))
            {
                return Resource1.doc;
            }
            else if(strext.StartsWith("xls"))
            {
                return Resource1.cbxls;
            }
            else if (strext.StartsWith("ppt"))
            {
                return Resource1.ppt;
            }
            else if (strext.StartsWith("txt"))
            {
                return Resource1.file;
            }
            else if (strext.StartsWith("pdf"))
            {
                return Resource1.pdf;
            }
            else if (strext.StartsWith("zip"))
            {
                return Resource1.zip;
            }
            else if (strext.StartsWith("csv"))
            {
                return Resource1.csv;
            }
            else
            {
                return Resource1.file;
            }
        }

        /// <summary>
        /// When a sync folder is set, sync is tested before drive; otherwise only the drive roots
        /// are tried. The network root here is a backslash plus the product name with spaces
        /// removed, so "My Drive" gives "\MyDrive". An empty local path gives UNKNOWN_CLIENT.
        /// </summary>
        public static ClientApplicationType GetCurrentClientApplicationType()
        {
            string localpath = FileHandler.Instance.getLocalFilePath();

            var syncFolder = new ClientRegistryData(ClientApplicationType.SYNC_CLIENT).GetValue("syncfolder");
            var syncLocalfolder = new ClientRegistryData(ClientApplicationType.SYNC_CLIENT).GetValue("datalocation");
            var driveLocalFolder = new ClientRegistryData(ClientApplicationType.DRIVE_CLIENT).GetValue("location");
            var driveProduct = new ClientRegistryData(ClientApplicationType.DRIVE_CLIENT).GetValue("productname");
            var driveLocalNetworkFolder = @"\" + driveProduct;
            driveLocalNetworkFolder = driveLocalNetworkFolder.Replace(" ", "");

            if (localpath == null || localpath == String.Empty)
            {
                return ClientApplicationType.UNKNOWN_CLIENT;
            }

            if (syncFolder != string.Empty)
            {
                // A path under either the sync folder or its data location counts as sync.
                if (localpath.StartsWith(syncFolder) || localpath.StartsWith(syncLocalfolder))
                {
                    return ClientApplicationType.SYNC_CLIENT;
                }
                else if (driveLocalFolder != string.Empty && (localpath.StartsWith(driveLocalFolder) || localpath.StartsWith(driveLocalNetworkFolder)))
                {
                    return ClientApplicationType.DRIVE_CLIENT;
                }
            }
            else if (driveLocalFolder != string.Empty)
            {
                if (localpath.StartsWith(driveLocalFolder) || localpath.StartsWith(driveLocalNetworkFolder))
                {
                    return ClientApplicationType.DRIVE_CLIENT;
                }
                else if (syncFolder != string.Empty)
                {
                    if (localpath.StartsWith(syncFolder) || localpath.StartsWith(syncLocalfolder))
                    {
                        return ClientApplicationType.SYNC_CLIENT;
                    }
                }
            }

            return ClientApplicationType.UNKNOWN_CLIENT;
        }

        /// <summary>
        /// Returns a display label. Any other value, including UNKNOWN_CLIENT, gives "Unknown
        /// Client".
        /// </summary>
        public static string GetClientApplicationTypeToString(ClientApplicationType appType)
        {
            switch (appType)
            {
                case ClientApplicationType.SYNC_CLIENT:
                    return "Sync Client";
                case ClientApplicationType.DRIVE_CLIENT:
                    return "Drive Client";
                default:
                    return "Unknown Client";
            }
        }

        /// <summary>
        /// The running add-in's module: the Office helper's, or the Outlook add-in's, which shows
        /// the share dialogs too. Both have SendMessage and SendDesktopAlert(message, caption).
        /// </summary>
        public static dynamic CurrentModule
        {
            get { return AddinExpress.MSO.ADXAddinModule.CurrentInstance; }
        }

        /// <summary>
        /// Returns ProductVersion from the version resource of this assembly's file on disk.
        /// </summary>
        public static string GetVersion()
        {
            string path = Assembly.GetExecutingAssembly().Location;
            System.Diagnostics.FileVersionInfo fvi =
                System.Diagnostics.FileVersionInfo.GetVersionInfo(path);
            return fvi.ProductVersion;
        }

        /// <summary>
        /// Compares path roots only. Example: "D:\a\x.docx" against an active document at
        /// "D:\b\y.xlsx" gives true, because both roots are "D:\". The result is false when either
        /// path is empty.
        /// </summary>
        public static bool IfFileInsideAppFolder(string filePath)
        {
            string docLocalPath = FileHandler.Instance.getLocalFilePath();
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(docLocalPath)) return false;

            var localPathInfo = new FileInfo(filePath);
            var docLocalPathInfo = new FileInfo(docLocalPath);
            var localPathRoot = Path.GetPathRoot(localPathInfo.FullName);
            var docLocalPathRoot = Path.GetPathRoot(docLocalPathInfo.FullName);

            return localPathRoot == docLocalPathRoot;
        }
    }
}
