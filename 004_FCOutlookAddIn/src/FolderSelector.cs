using System.Drawing;
using System.Windows.Forms;
using FC_Outlook_AddIn.Controls;
using FC_Outlook_AddIn.Library;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Schema;
using static ZENLANIX.Common.Translator;

namespace FC_Outlook_AddIn
{
    public delegate void OnFolderSelectHandler(object o, SetControlValueEventArgs args);

    /// <summary>
    /// Picks a folder on the server: the folder tree, a new folder in the selected one, Select
    /// and Cancel. Select raises OnFolderSelected with the folder's path, which has no trailing
    /// "/", and closes the form. Opened from the ribbon it is titled "Upload and Share", the name
    /// AddinModule.GetActiveForm looks for; the new-folder result comes back to it as a message.
    /// </summary>
    public class FolderSelector : Form, IMessageHandler
    {
        private enum MessageCode
        {
            ADDFOLDERSUCCESS = 5001,
            ADDFOLDERFAILED = 5002
        }

        private readonly Navigator navigator = new Navigator();

        public event OnFolderSelectHandler OnFolderSelected;

        public FolderSelector()
        {
            Text = "Upload and Share";
            // Set on the accessibility object itself, which Mono does not fill from Text.
            AccessibilityObject.Name = Text;
            ClientSize = new Size(400, 420);
            StartPosition = FormStartPosition.CenterScreen;
            navigator.Dock = DockStyle.Fill;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = Translate.GetString("cancel") };
            btnCancel.Click += (sender, e) => Close();
            Button btnSelect = new Button { Text = "Select" };
            btnSelect.Click += (sender, e) => SelectFolder();
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnSelect);
            Controls.Add(navigator);
            Controls.Add(navigator.NewFolderBar(result =>
            {
                MessageCode code = result.Success ? MessageCode.ADDFOLDERSUCCESS : MessageCode.ADDFOLDERFAILED;
                MessageQueue.Instance.Add(new MessageItem((int)code, result.Message));
                AddinModule.CurrentInstance.SendMessage((int)code);
            }));
            Controls.Add(buttons);
        }

        private void SelectFolder()
        {
            // The top node is no folder one can write to.
            if (navigator.SelectedPath == "")
            {
                MessageBox.Show(Translate.GetString("selectafolder"));
                return;
            }
            if (OnFolderSelected != null)
                OnFolderSelected(this, new SetControlValueEventArgs(navigator.SelectedPath.TrimEnd('/')));
            Close();
        }

        public void ProcessMessage(int code)
        {
            if (code != (int)MessageCode.ADDFOLDERSUCCESS && code != (int)MessageCode.ADDFOLDERFAILED)
                return;
            CallbackWithMessage result = new CallbackWithMessage();
            result.onComplete(code == (int)MessageCode.ADDFOLDERSUCCESS, MessageQueue.Instance.Get(code).Message);
            navigator.FolderAdded(result);
        }
    }
}
