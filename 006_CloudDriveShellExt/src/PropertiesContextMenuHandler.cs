/*
 * Carries out the properties menu command. It creates a WebServer and sends the path to the local
 * service's props endpoint; failures are only logged.
 */
using System;
using System.Reflection;
using LogicNP.EZShellExtensions;

namespace CloudDriveShellExt
{
    public class PropertiesContextMenuHandler
    {
        public PropertiesContextMenuHandler()
        {
        }

        /// <summary>
        /// Loads an embedded image by manifest name, makes pure magenta (255, 0, 255) pixels
        /// transparent, gives it to the menu item, then closes the stream and the bitmap.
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
        /// True means only that no exception escaped. The false that showProps returns after
        /// logging a failed request is not passed on.
        /// </summary>
        public bool execute(string path)
        {
            SimpleLogger.LogDebug("Showing Properties for path: "+path+"\n");
            try
            {
                WebServer w = new WebServer();
                w.showProps(path);
                
                return true;
            }
            catch (Exception ex)
            {
                SimpleLogger.LogError("Failed to get properties "+ex.Message);
                return false;
            }
        }
    }
}
