using System;
using System.Runtime.InteropServices;
using LogicNP.EZShellExtensions;

namespace CloudDriveShellExt
{
    public class ComReg
    {
        /// <summary>
        /// Runs when the assembly is registered for COM. It registers a file menu, a folder menu,
        /// a folder-background menu and two overlays. Every extension listed here must also be
        /// removed in UnRegister, or Explorer keeps loading it.
        /// </summary>
        [ComRegisterFunction]
        public static void Register(Type t)
        {
            ContextMenuExtension.RegisterExtension(typeof(RegisterExtensionFile));
            ContextMenuExtension.RegisterExtension(typeof(RegisterExttensionDir));
            DirBackgroundContextMenuExtension.RegisterExtension(typeof(RegisterExtensionDirBackground));
          
            OverlayIconExtension.RegisterExtension(typeof(aaaOverlayCacheExtension));
            OverlayIconExtension.RegisterExtension(typeof(aaaOverlayDirtyExtension));
        }

        [ComUnregisterFunction]
        public static void UnRegister(Type t)
        {
            ContextMenuExtension.UnRegisterExtension(typeof(RegisterExtensionFile));
            ContextMenuExtension.UnRegisterExtension(typeof(RegisterExttensionDir));
            DirBackgroundContextMenuExtension.UnRegisterExtension(typeof(RegisterExtensionDirBackground));
          
            OverlayIconExtension.UnRegisterExtension(typeof(aaaOverlayCacheExtension));
            OverlayIconExtension.UnRegisterExtension(typeof(aaaOverlayDirtyExtension));

        }
    }
}
