using System.Drawing;
using System.Windows.Forms;

namespace FC_Office_AddIn
{
    /// <summary>
    /// File-type icons of the chooser grid, keyed by the names Utility.iconName returns. The art
    /// is missing, so each is a blank placeholder.
    /// </summary>
    public class ImageListWrapper
    {
        public ImageListWrapper()
        {
            ImageListItem = new ImageList();
            foreach (string name in new string[] { "folder", "audio", "video", "pic", "doc", "xls", "ppt", "pdf", "zip", "csv", "file" })
            {
                ImageListItem.Images.Add(name, new Bitmap(16, 16));
            }
        }

        public ImageList ImageListItem { get; private set; }
    }
}
