using System;
using System.Windows.Forms;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Proxy;
using ZENLANIX.Common.Schema;
using static ZENLANIX.Common.Translator;

namespace FC_Outlook_AddIn.Controls
{
    public delegate void NavigatorEventHandler(object o, NavigatorEventArgs args);

    /// <summary>
    /// The server's folders as a tree, under a top node that lists the user's folders. Selecting
    /// a node lists that folder from the server: TreeNodeSelectEvent is raised when the listing
    /// starts (IsCompleted false) and when it has come (IsCompleted true, with its records), and
    /// the node gets the folder's sub-folders as children.
    /// </summary>
    public class Navigator : UserControl
    {
        private readonly TreeView treeView = new TreeView();

        public event NavigatorEventHandler TreeNodeSelectEvent;

        public Navigator()
        {
            treeView.Dock = DockStyle.Fill;
            treeView.HideSelection = false;
            treeView.AfterSelect += (sender, e) => ListFolder(e.Node);
            Controls.Add(treeView);
            Clear();
        }

        /// <summary>The path of the selected folder; "" for the top node or none.</summary>
        public string SelectedPath
        {
            get { return treeView.SelectedNode == null ? "" : (string)treeView.SelectedNode.Tag; }
        }

        /// <summary>Leaves only the top node, not listed yet; selecting it lists it again.</summary>
        public void Clear()
        {
            treeView.Nodes.Clear();
            treeView.Nodes.Add(new TreeNode(Translate.GetString("allfiles")) { Tag = "" });
        }

        /// <summary>Lists the selected folder again, or the top node when none is selected.</summary>
        public void RefreshSelected()
        {
            if (treeView.SelectedNode == null)
                treeView.SelectedNode = treeView.Nodes[0];
            else
                ListFolder(treeView.SelectedNode);
        }

        /// <summary>Selects, and so lists, the sub-folder with this path of the selected folder.</summary>
        public void Open(string path)
        {
            TreeNode parent = treeView.SelectedNode ?? treeView.Nodes[0];
            foreach (TreeNode node in parent.Nodes)
            {
                if ((string)node.Tag == path)
                    treeView.SelectedNode = node;
            }
        }

        /// <summary>
        /// A folder name box and the button that makes that folder in the selected one; done gets
        /// the server's answer.
        /// </summary>
        public Control NewFolderBar(Action<CallbackWithMessage> done)
        {
            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            TextBox txtFolderName = new TextBox { Width = 160 };
            Button btnAddFolder = new Button { Text = Translate.GetString("newfolder"), AutoSize = true };
            btnAddFolder.Click += async (sender, e) =>
            {
                if (SelectedPath == "" || Utility.IsEmpty(txtFolderName.Text))
                {
                    MessageBox.Show(Translate.GetString("selectafolder"));
                    return;
                }
                done(await FileOpnProxy.CreateFolder(txtFolderName.Text, SelectedPath));
            };
            bar.Controls.Add(new Label { Text = Translate.GetString("foldername"), AutoSize = true, Padding = new Padding(0, 6, 0, 0) });
            bar.Controls.Add(txtFolderName);
            bar.Controls.Add(btnAddFolder);
            return bar;
        }

        /// <summary>Lists the selected folder again after a new folder, and tells the user how it went.</summary>
        public void FolderAdded(CallbackWithMessage result)
        {
            if (result.Success)
                RefreshSelected();
            AddinModule.CurrentInstance.SendDesktopAlert(result.Success ? Translate.GetString("creatingfoldersuccess")
                : Translate.GetString("creatingfolderfailed") + " " + result.Message, Translate.GetString("fcalerttitle"));
        }

        private async void ListFolder(TreeNode node)
        {
            string path = (string)node.Tag;
            Raise(new NavigatorEventArgs(path, null, null, false));
            CallbackWithMetaAndRecords<FileRecord> listing = await FileOpnProxy.getFileListAsync(path);
            // A node that Clear removed meanwhile gets nothing.
            if (node.TreeView == null)
                return;
            node.Nodes.Clear();
            foreach (FileRecord record in listing.Records)
            {
                if (record.isDirectory())
                    node.Nodes.Add(new TreeNode(record.getName()) { Tag = record.getPath() });
            }
            node.Expand();
            Raise(new NavigatorEventArgs(path, null, listing, true));
        }

        private void Raise(NavigatorEventArgs args)
        {
            if (TreeNodeSelectEvent != null)
                TreeNodeSelectEvent(this, args);
        }
    }
}
