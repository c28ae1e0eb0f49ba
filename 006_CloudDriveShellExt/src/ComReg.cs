using System;
using System.Runtime.InteropServices;
using LogicNP.EZShellExtensions;

namespace CloudDriveShellExt
{
    public class ComReg
    {
        /// <summary>
        /// Runs when the assembly is registered for COM. It registers a file menu, a folder menu
        /// and two overlays. Every extension listed here must also be removed in UnRegister, or
        /// Explorer keeps loading it.
        /// </summary>
        [ComRegisterFunction]
        public static void Register(Type t)
        {
            ContextMenuExtension.RegisterExtension(typeof(RegisterExtensionFile));
            ContextMenuExtension.RegisterExtension(typeof(RegisterExttensionDir));
          
            OverlayIconExtension.RegisterExtension(typeof(aaaOverlayCacheExtension));
            OverlayIconExtension.RegisterExtension(typeof(aaaOverlayDirtyExtension));
        }

        [ComUnregisterFunction]
        public static void UnRegister(Type t)
        {
            ContextMenuExtension.UnRegisterExtension(typeof(RegisterExtensionFile));
            ContextMenuExtension.UnRegisterExtension(typeof(RegisterExttensionDir));
          
            OverlayIconExtension.UnRegisterExtension(typeof(aaaOverlayCacheExtension));
            OverlayIconExtension.UnRegisterExtension(typeof(aaaOverlayDirtyExtension));

        }
    }
}
