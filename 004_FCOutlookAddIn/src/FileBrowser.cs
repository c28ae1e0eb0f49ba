/*
 * Browser form built from one Navigator and one FileList that follows its selection, so the tree,
 * item list, new-folder bar and toolbar all act on the same selected folder. Refresh lists that
 * folder again, and upload sends a chosen local file into it and relists it on success. Download
 * saves the selected file to a chosen local path. Each outcome is reported by a desktop alert.
 */
using System.Drawing;
using System.Windows.Forms;
using FC_Outlook_AddIn.Controls;
using FC_Outlook_AddIn.Library;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Proxy;
using static ZENLANIX.Common.Translator;

namespace FC_Outlook_AddIn
{
    /// <summary>
    /// The files on the server: the folder tree and the selected folder's items, with refresh,
    /// a new folder, upload of a local file into the selected folder and download of the
    /// selected file.
    /// </summary>
    public class FileBrowser : Form
    {
        private readonly Navigator navigator = new Navigator();
        private readonly FileList fileList = new FileList();

        public FileBrowser()
        {
            Text = Translate.GetString("filebrowser");
            ClientSize = new Size(720, 460);
            StartPosition = FormStartPosition.CenterScreen;

            FlowLayoutPanel tools = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            AddTool(tools, Translate.GetString("refresh"), navigator.RefreshSelected);
            AddTool(tools, Translate.GetString("upload"), UploadFile);
            AddTool(tools, "Download", DownloadFile);
            // The Fill split is added before the bottom and top bars because WinForms docks the
            // last-added controls first, which leaves the remaining space to the split.
            Controls.Add(fileList.BesideTree(navigator));
            Controls.Add(navigator.NewFolderBar(navigator.FolderAdded));
            Controls.Add(tools);
        }

        private static void AddTool(FlowLayoutPanel tools, string text, MethodInvoker action)
        {
            Button button = new Button { Text = text, AutoSize = true };
            // The lambda lets any parameterless method, such as navigator.RefreshSelected, serve
            // as a toolbar action.
            button.Click += (sender, e) => action();
            tools.Controls.Add(button);
        }

        private async void UploadFile()
        {
            string folder = navigator.SelectedPath;
            // An empty path means the top node or no selection, and upload refuses both.
            if (folder == "")
            {
                MessageBox.Show(Translate.GetString("selectafolder"));
                return;
            }
            string localPath;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                localPath = dialog.FileName;
            }
            // Awaited on the UI thread. The refresh after it lists whatever folder is selected by
            // then, which may differ from the upload target if the user moved on.
            CallbackWithMessage result = await UploadProxy.UploadFileAsync(folder, localPath);
            if (result.Success)
                navigator.RefreshSelected();
            AddinModule.CurrentInstance.SendDesktopAlert(result.Success ? Translate.GetString("uploadok")
                : Translate.GetString("uploadfailed") + " " + result.Message, Translate.GetString("fcalerttitle"));
        }

        private void DownloadFile()
        {
            FileRecordSimple item = fileList.SelectedItem;
            // Only a selected file can be downloaded; a folder or no selection is refused.
            if (item == null || item.getType() == "dir")
            {
                MessageBox.Show(Translate.GetString("nofileselected"));
                return;
            }
            using (SaveFileDialog dialog = new SaveFileDialog { FileName = item.Name })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                DownloadProxy download = new DownloadProxy();
                // Attached before DownloadFile starts. A failure appends the proxy's message to
                // the failed text.
                download.DownloadComplete += (sender, e) => AddinModule.CurrentInstance.SendDesktopAlert(
                    e.Success ? Translate.GetString("downloadsuccess") : Translate.GetString("downloadfailed") + " " + e.Message,
                    Translate.GetString("fcalerttitle"));
                download.DownloadFile(item.Path, item.Name, dialog.FileName);
            }
        }
    }
}
