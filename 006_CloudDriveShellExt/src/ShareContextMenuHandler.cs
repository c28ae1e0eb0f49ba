/*
 * Carries out the share menu command. It creates a WebServer and asks the local service's share
 * endpoint for a link to the path; failures are written to the log.
 */
using System;
using System.Reflection;
using LogicNP.EZShellExtensions;

namespace CloudDriveShellExt
{
    public class ShareContextMenuHandler
    {
        private string productName { get; set; }
        public string verb { get; set; }

        public ShareContextMenuHandler()
        {

        }

        /// <summary>
        /// Loads an embedded image by manifest name, makes pure magenta (255, 0, 255) pixels
        /// transparent, passes it to the menu item, then closes the stream and the bitmap.
        /// </summary>
        private void SetMenuBitmap(ShellMenuItem smi, string filename)
        {
            System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(filename);
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(stream);
            image.MakeTransparent(System.Drawing.Color.FromArgb(255, 0, 255));
            smi.SetBitmap(image);
            stream.Close();
            image.Dispose();
        }

        /// <summary>
        /// True means only that no exception escaped. quickShare's false result after a failed
        /// request is not returned.
        /// </summary>
        public bool execute(string path)
        {
            SimpleLogger.LogDebug("Sharing for path: "+path+"\n");
            try
            {
                WebServer w = new WebServer();
                w.quickShare(path);

                return true;
            }
           catch (Exception ex)
           {
               SimpleLogger.LogError("Failed to create share "+ex.Message);
               return false;
           }
        }
    }
}
