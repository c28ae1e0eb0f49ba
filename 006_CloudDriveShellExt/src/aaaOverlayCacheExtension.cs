/*
 * Puts the cached overlay on files inside the mount that the local service reports as "cached".
 * OnShouldDisplayOverlayIcon fetches each item's status and keeps it in m_status.
 * OnGetOverlayIconFileAndIndex then reads that field to choose the icon file. Each status check
 * reads the registry and makes a blocking HTTP request.
 */
using System;
using System.Runtime.InteropServices;
using LogicNP.EZShellExtensions;

namespace CloudDriveShellExt
{
    [LogicNP.EZShellExtensions.RegistryKeyName("   aaaOverlayCacheExtension")]
    [Guid("4264425f-8215-4982-bcca-2c600398f83f")]
    [ComVisible(true)]
    public class aaaOverlayCacheExtension : OverlayIconExtension
    {
        /// <summary>
        /// Status of the last item checked. It starts as "none" and is shared between the two
        /// overrides.
        /// </summary>
        private string m_status;

        public aaaOverlayCacheExtension() : base()
        {
            m_status = "none";
        }

        protected override bool OnShouldDisplayOverlayIcon(string targetFile, int targetFileAttributes)
        {
            bool bsendoverlay = false;
            // Skips folders (0x10 is the Windows directory attribute) and paths of three
            // characters or fewer, such as "C:\".
            if (targetFile.Length > 3 && ((targetFileAttributes & 0x10) != 0x10))
            {
                m_status = getStatus(targetFile);
                if (m_status == "cached")
                {
                    bsendoverlay = true;
                }
            }
            return bsendoverlay;
        }

        /// <summary>
        /// Case-insensitive prefix match on the mount with a trailing backslash, as
        /// Utility.PathContainsMountPoint does. Each call does a registry read and a blocking HTTP
        /// request.
        /// </summary>
        private string getStatus(string path)
        {
            string syncstatus = "none";
            string mountpoint = Utility.getMountPoint();
            if (mountpoint != "" && path.ToLower().StartsWith((mountpoint + "\\").ToLower()))
            {
                WebServer w = new WebServer();

                syncstatus = w.getOverlayStatus(path);
            }
            return syncstatus;
        }

        /// <summary>
        /// Both branches give cached.ico from the assembly folder, e.g. "C:\Ext\cached.ico" when
        /// the assembly is in "C:\Ext". The method returns true without checking that the file
        /// exists.
        /// </summary>
        protected override bool OnGetOverlayIconFileAndIndex(IconFileAndIndexEventArgs e)
        {
            string resourceName;
            switch (m_status)
            {
                case "cached":
                    resourceName = Utility.getCurrentBasePath() + System.IO.Path.DirectorySeparatorChar + "cached.ico";
                    break;
                default:
                    resourceName = Utility.getCurrentBasePath() + System.IO.Path.DirectorySeparatorChar + "cached.ico";
                    break;
            }

            e.IconFile = resourceName;
            return true;
        }
    }
}
