using System.Windows.Forms;
using FC_Outlook_AddIn.Library;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Schema;
using static ZENLANIX.Common.Translator;

namespace FC_Outlook_AddIn.Controls
{
    /// <summary>
    /// The items of the folder a Navigator lists, with name, date, type and size; a double click
    /// on a folder opens it in the Navigator.
    /// </summary>
    public class FileList : ListView
    {
        private Navigator m_navigator;

        public FileList()
        {
            View = View.Details;
            FullRowSelect = true;
            MultiSelect = false;
            HideSelection = false;
            SmallImageList = new ImageList();
            Columns.Add("Name", 220);
            Columns.Add("Modified", 130);
            Columns.Add("Type", 90);
            Columns.Add("Size", 70);
        }

        /// <summary>The navigator's tree on the left and this list on the right, following it.</summary>
        public Control BesideTree(Navigator navigator)
        {
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
            navigator.Dock = DockStyle.Fill;
            Dock = DockStyle.Fill;
            split.Panel1.Controls.Add(navigator);
            split.Panel2.Controls.Add(this);
            split.HandleCreated += (sender, e) => split.SplitterDistance = 240;
            Follow(navigator);
            return split;
        }

        private void Follow(Navigator navigator)
        {
            m_navigator = navigator;
            navigator.TreeNodeSelectEvent += Navigator_TreeNodeSelectEvent;
            DoubleClick += (sender, e) =>
            {
                if (SelectedItem != null && SelectedItem.getType() == "dir")
                    m_navigator.Open(SelectedItem.Path);
            };
        }

        /// <summary>The selected file or folder, or null.</summary>
        public FileRecordSimple SelectedItem
        {
            get { return SelectedItems.Count == 0 ? null : (FileRecordSimple)SelectedItems[0].Tag; }
        }

        private void Navigator_TreeNodeSelectEvent(object o, NavigatorEventArgs args)
        {
            // A listing that comes after another folder was selected is not shown.
            if (args.FilePath != m_navigator.SelectedPath)
                return;
            Items.Clear();
            if (!args.IsCompleted)
            {
                Items.Add(Translate.GetString("loading"));
                return;
            }
            foreach (FileRecord record in args.CallbackWithFileRecords.Records)
            {
                FileRecordSimple item = new FileRecordSimple(record.getDataRecord());
                string icon = item.getType() == "dir" ? "dir" : item.getEXT();
                if (!SmallImageList.Images.ContainsKey(icon))
                    SmallImageList.Images.Add(icon, item.Image);
                Items.Add(new ListViewItem(new string[] { item.Name, item.DateModified, item.Type, item.Size }, icon) { Tag = item });
            }
            if (Items.Count == 0)
                Items.Add(Translate.GetString("emptyfolder"));
        }
    }
}
