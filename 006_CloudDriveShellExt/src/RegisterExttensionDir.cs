/*
 * Adds the product's submenu to Explorer's context menu for a single folder inside the mount, with
 * a search entry besides share, properties and direct link. OnInitialize reads the product name
 * and the mount and declines multiple selections. OnGetMenuItems adds entries with verbs, and
 * OnExecuteMenuItem passes the folder path to the handler for the chosen verb. The captions use
 * the language that getMountPoint loads during OnInitialize.
 */
using System;
using System.Runtime.InteropServices;
using LogicNP.EZShellExtensions;
using CloudDriveShellExt.Translations;

namespace CloudDriveShellExt
{
    [LogicNP.EZShellExtensions.TargetExtension("Folder", false)]
    [Guid("4AD85679-70B4-49F1-BD75-A649860077DF")]
    [ComVisible(true)]
    public class RegisterExttensionDir : LogicNP.EZShellExtensions.ContextMenuExtension
    {
        private string productName;
        public ShareContextMenuHandler shareHandler { get; set; }
        public SearchContextMenuHandler searchHandler { get; set; }
        public PropertiesContextMenuHandler propsHandler { get; set; }
        public DirectLinkContextMenuHandler dlinkHandler { get; set; }
        private string cloudDriveMountPoint { get; set; }

        public RegisterExttensionDir()
        {
            shareHandler = new ShareContextMenuHandler();
            searchHandler = new SearchContextMenuHandler();
            propsHandler = new PropertiesContextMenuHandler();
            dlinkHandler = new DirectLinkContextMenuHandler();
        }

        /// <summary>
        /// Returns false, so no menu is offered, when the mount point is empty or several items are
        /// selected. The product name is read before the check.
        /// </summary>
        protected override bool OnInitialize()
        {
            SimpleLogger.LogDebug("On Initialize entry for Dir");
            string mountpoint = Utility.getMountPoint().ToLower();
            productName = Utility.getProductName();
            if (mountpoint == "")
            {
                SimpleLogger.LogError("Failed to read values from registry");
                return false;
            }

            // Lowercased mount plus a backslash, e.g. "d:\drive\", used for the My Files prefix
            // test below.
            cloudDriveMountPoint = mountpoint + "\\";
            if (TargetFiles.Length > 1)
            {
                return false;
            }

            SimpleLogger.LogDebug("Initialize FileCloud shell extension\n");

            return true;
        }

        protected override void OnGetMenuItems(GetMenuitemsEventArgs e)
        {
            // Guards TargetFiles[0] below against an empty selection.
            if (TargetFiles.Length == 0)
            {
                // We should never get here, just in case...
                return;
            }
            // Folders outside the mount, and folders directly on a drive root, get no submenu.
            if (!Utility.PathContainsMountPoint(TargetFiles[0]))
                return;
            e.Menu.AddItem("").Separator = true;
            ShellMenuItem smi = e.Menu.AddItem(productName);
            smi.HasSubMenu = true;
            string language = Utility.getLanguage();
            // A non-English language shortens to two letters for the resource key, e.g. "french"
            // gives "searchsitefr".
            language = language == "english" ? "" : language.Substring(0, 2);
            string sharelinktxt = Translation.ResourceManager.GetString("sharelink" + language, Translation.Culture);
            string viewpropstxt = Translation.ResourceManager.GetString("viewprops" + language, Translation.Culture);
            string dlinktxt = Translation.ResourceManager.GetString("directlink" + language, Translation.Culture);
            string searchsitetxt = Translation.ResourceManager.GetString("searchsite" + language, Translation.Culture);
            
            smi.SubMenu.AddItem(sharelinktxt, "fcdquickshare", "Get a link to the current file in " + productName);
            smi.SubMenu.AddItem(viewpropstxt, "fcdprops", "View properties stored in cloud server ");
             smi.SubMenu.AddItem(searchsitetxt, "fcdsearch", "Search");
            // Folders under the My Files folder get no direct link. With mount "d:\drive",
            // "d:\drive\my files\docs" is excluded and "d:\drive\shared" is not.
            if (!TargetFiles[0].ToLower().StartsWith(cloudDriveMountPoint + Utility.GetMyFilesFolderName().ToLower()))
            {
                smi.SubMenu.AddItem(dlinktxt, "fcddlink", "Get as direct link to this file in cloud server ");
            }

        }

        /// <summary>
        /// Matches the verbs added in OnGetMenuItems. An unknown verb is ignored, and the method
        /// returns true regardless.
        /// </summary>
        protected override bool OnExecuteMenuItem(ExecuteItemEventArgs e)
        {
            if (e.MenuItem.Verb == "fcdquickshare")
            {
                shareHandler.execute(TargetFiles[0]);
            }
            else if (e.MenuItem.Verb == "fcdsearch")
            {
                searchHandler.execute(TargetFiles[0]);
            }
            else if (e.MenuItem.Verb == "fcdprops")
            {
                propsHandler.execute(TargetFiles[0]);
            }
            else if (e.MenuItem.Verb == "fcddlink")
            {
                dlinkHandler.execute(TargetFiles[0]);
            }
            return true;
        }
    }
}
