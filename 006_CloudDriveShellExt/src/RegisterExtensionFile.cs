/*
 * Adds the product's submenu to Explorer's context menu for a single file inside the mount.
 * OnInitialize reads the product name and the mount. OnGetMenuItems builds the submenu.
 * OnExecuteMenuItem matches the chosen verb and passes the path to the share, properties or
 * direct-link handler. The captions rely on OnInitialize having run, because its getMountPoint
 * call loads the language.
 */
using System;
using System.Runtime.InteropServices;
using LogicNP.EZShellExtensions;
using CloudDriveShellExt.Translations;

namespace CloudDriveShellExt
{
    /// <summary>
    /// "*" targets every file type; folders are handled by the folder extension.
    /// </summary>
    [LogicNP.EZShellExtensions.TargetExtension("*", false)]
    [Guid("B084EEB5-C144-4006-A7C3-8DB4ED46C54B")]
    [ComVisible(true)]
    public class RegisterExtensionFile : LogicNP.EZShellExtensions.ContextMenuExtension
    {
        private string productName;
        public ShareContextMenuHandler shareHandler { get; set; }
        public PropertiesContextMenuHandler propsHandler { get; set; }
        public DirectLinkContextMenuHandler dlinkHandler { get; set; }
        
        private string cloudDriveMountPoint { get; set; }

        public RegisterExtensionFile()
        {
            shareHandler = new ShareContextMenuHandler();
            propsHandler = new PropertiesContextMenuHandler();
            dlinkHandler = new DirectLinkContextMenuHandler();
        }

        /// <summary>
        /// Returns false, so no menu is offered, when no mount point is configured or when more
        /// than one item is selected.
        /// </summary>
        protected override bool OnInitialize()
        {
            SimpleLogger.LogDebug("OnInitializeFile");

            productName = Utility.getProductName();
            string mountpoint = Utility.getMountPoint().ToLower();
            if (mountpoint == "")
            {
                SimpleLogger.LogError("Failed to read values from registry");
                return false;
            }

            // Stored lowercased with a trailing backslash for the My Files prefix test in
            // OnGetMenuItems.
            cloudDriveMountPoint = mountpoint + "\\";
            if (TargetFiles.Length > 1)
            {
                return false;
            }
       
            return true;
        }

        protected override void OnGetMenuItems(GetMenuitemsEventArgs e)
        {
           
            if (Utility.PathContainsMountPoint(TargetFiles[0]))
            {
                e.Menu.AddItem("").Separator = true;
                ShellMenuItem smi = e.Menu.AddItem(productName);

                smi.HasSubMenu = true;
                string language = Utility.getLanguage();
                // Resource keys are a base name plus the first two letters of a non-English
                // language, e.g. "sharelink" for english and "sharelinkfr" for "french".
                language = language == "english" ? "" : language.Substring(0, 2);
                string sharelinktxt = Translation.ResourceManager.GetString("sharelink" + language, Translation.Culture);
                string viewpropstxt = Translation.ResourceManager.GetString("viewprops" + language, Translation.Culture);
                string dlinktxt = Translation.ResourceManager.GetString("directlink" + language, Translation.Culture);
                
                    smi.SubMenu.AddItem(sharelinktxt, "fcdquickshare", "Get a link to the current file in " + productName);
                    smi.SubMenu.AddItem(viewpropstxt, "fcdprops", "View properties stored in cloud server ");
                    
                    // Items under the My Files folder get no direct-link entry. With mount
                    // "d:\drive" and folder name "My Files", any path starting with "d:\drive\my
                    // files" is excluded.
                    if (!TargetFiles[0].ToLower().StartsWith(cloudDriveMountPoint + Utility.GetMyFilesFolderName().ToLower()))
                    {
                        smi.SubMenu.AddItem(dlinktxt, "fcddlink", "Get as direct link to this file in cloud server ");
                    }

          }
            
        }

        /// <summary>
        /// Dispatches on the verb set when the item was added. An unrecognised verb does nothing,
        /// and true is returned either way.
        /// </summary>
        protected override bool OnExecuteMenuItem(ExecuteItemEventArgs e)
        {
            if (e.MenuItem.Verb == "fcdquickshare")
            {
                shareHandler.execute(TargetFiles[0]);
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
