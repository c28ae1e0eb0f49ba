using System;
using System.Reflection;
using LogicNP.EZShellExtensions;
using CloudDriveShellExt.Translations;

namespace CloudDriveShellExt
{
    public class SearchContextMenuHandler
    {
        private string productName { get; set; }
        public string verb { get; set; }

        public SearchContextMenuHandler()
        {
        }

        /// <summary>
        /// False when no mount point is configured. Reading the mount point also loads the
        /// language that AddMenu uses, as in the folder menu's OnInitialize.
        /// </summary>
        public bool InitializeShellInstanceVariables()
        {
            productName = Utility.getProductName();
            return Utility.getMountPoint() != "";
        }

        public bool PathContainsMountPoint(string path)
        {
            return Utility.PathContainsMountPoint(path);
        }

        /// <summary>
        /// Adds the search item with the caption of the current language, as the folder menu does,
        /// and keeps its verb for OnExecuteMenuItem.
        /// </summary>
        public void AddMenu(GetMenuitemsEventArgs e)
        {
            string language = Utility.getLanguage();
            language = language == "english" ? "" : language.Substring(0, 2);
            verb = "fcdsearch";
            e.Menu.AddItem("").Separator = true;
            e.Menu.AddItem(Translation.ResourceManager.GetString("searchsite" + language, Translation.Culture), verb, "Search");
        }

        /// <summary>
        /// A Bitmap read from a stream needs that stream open while in use, so both are released
        /// only after SetBitmap. Pixels of exactly this colour become transparent.
        /// </summary>
        private void SetMenuBitmap(ShellMenuItem smi, string filename)
        {
            System.IO.Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(filename);
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(stream);
            image.MakeTransparent(System.Drawing.Color.FromArgb(252, 1, 254));
            smi.SetBitmap(image);
            stream.Close();
            image.Dispose();
        }

        /// <summary>
        /// Returns true even when the request fails, because search's result is not checked. False
        /// means an exception escaped it.
        /// </summary>
        public bool execute(string path)
        {
            SimpleLogger.LogDebug("Searching in path: " + path + "\n");
            try
            {
                WebServer w = new WebServer();
                w.search(path);

                return true;
            }
            catch (Exception ex)
            {
                SimpleLogger.LogError("Failed to create search " + ex.Message);
                return false;
            }
        }
    }
}
