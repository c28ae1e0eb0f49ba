using System.Drawing;
using System.Resources;

namespace FC_Outlook_AddIn.Properties
{
    /// <summary>
    /// The add-in's images (blank placeholders) from Resources.resx. The property of the side
    /// panel's icon, under the name BrowserSidePanel gives it, is written by the project file at
    /// build time and returns PanelIcon.
    /// </summary>
    internal static partial class Resources
    {
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("FC_Outlook_AddIn.Properties.Resources", typeof(Resources).Assembly);
                return s_resourceManager;
            }
        }

        internal static Icon PanelIcon { get { return (Icon)ResourceManager.GetObject("panelicon"); } }

        private static Bitmap Bitmap(string name)
        {
            return (Bitmap)ResourceManager.GetObject(name);
        }

        internal static Bitmap audio { get { return Bitmap("audio"); } }
        internal static Bitmap csv { get { return Bitmap("csv"); } }
        internal static Bitmap doc { get { return Bitmap("doc"); } }
        internal static Bitmap file { get { return Bitmap("file"); } }
        internal static Bitmap folder { get { return Bitmap("folder"); } }
        internal static Bitmap pdf { get { return Bitmap("pdf"); } }
        internal static Bitmap pic { get { return Bitmap("pic"); } }
        internal static Bitmap ppt { get { return Bitmap("ppt"); } }
        internal static Bitmap video { get { return Bitmap("video"); } }
        internal static Bitmap xls { get { return Bitmap("xls"); } }
        internal static Bitmap zip { get { return Bitmap("zip"); } }
    }
}
