/*
 * Adds a search menu to the directory-background context menu by delegating to one
 * SearchContextMenuHandler created in the constructor. OnInitialize succeeds only when the
 * handler's shell variables initialize and TargetFolder contains a mount point. OnGetMenuItems
 * lets the handler add its items, and OnExecuteMenuItem runs its search on TargetFolder when the
 * chosen verb matches the handler's verb.
 */
namespace CloudDriveShellExt
{
    using LogicNP.EZShellExtensions;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [Guid("95971BCA-1D1C-4177-937F-3AD09BC8B009")]
    public class RegisterExtensionDirBackground : DirBackgroundContextMenuExtension
    {
        private SearchContextMenuHandler searchHandler { set; get; }
        public RegisterExtensionDirBackground()
        {
            SimpleLogger.LogDebug("Background driectory constructor ");
            this.searchHandler = new SearchContextMenuHandler();
        }

        protected override bool OnInitialize()
        {
            SimpleLogger.LogDebug("Background driectory initialization ");
            // Both checks must pass, and && skips the mount-point test when the shell variables
            // fail to initialize.
            if (searchHandler.InitializeShellInstanceVariables() && searchHandler.PathContainsMountPoint(TargetFolder))
            {
                SimpleLogger.LogDebug("Successfull initialization of search for directory background");
                return true;
            }
            SimpleLogger.LogDebug("Failed to initialize backgroung serach");
            return false;
        }

        protected override bool OnExecuteMenuItem(ExecuteItemEventArgs e)
        {
            if (e.MenuItem.Verb == this.searchHandler.verb)
            {
                searchHandler.execute(TargetFolder);
                SimpleLogger.LogDebug("Executin serach from context");
            }
            // Returns true even when the verb belongs to no search item.
            return true;
        }

        protected override void OnGetMenuItems(GetMenuitemsEventArgs e)
        {
            SimpleLogger.LogDebug("Background driectory add menu ");
            searchHandler.AddMenu(e);
        }
    }
}
