/*
 * Hosts one Navigator control, docked to fill, inside an Outlook form region titled for FileCloud.
 * The constructor builds the layout, then overrides the title and icon, and then subscribes to the
 * navigator's tree selection event. Each completed selection stores its parent path on the panel.
 */
using System.Windows.Forms;
using ZENLANIX.Common.Utils;
using ZENLANIX.Common.Schema;
using FC_Outlook_AddIn.Controls;
using Properties = FC_Outlook_AddIn.Properties;

namespace FC_Outlook_AddIn {
  public class BrowserSidePanel : AddinExpress.OL.ADXOlForm {
    private System.ComponentModel.IContainer components;
    private Navigator navigator1;
    private string m_NewFolderName = "";
    /// <summary>
    /// Holds the parent path from the last completed tree selection; it stays empty until one
    /// completes.
    /// </summary>
    private string m_ParentPath = "";

    private enum MessageCode {
      UNDEFINED = 0,
      ADDFOLDERSUCCESS = 5001,
      ADDFOLDERFAILED,
      FILEUPLOADSUCCESS,
      FILEUPLOADFAILED,
    }
    public BrowserSidePanel() {
      InitializeComponent();
      // This runs after InitializeComponent, so its title and icon replace the layout's "TreeView"
      // text and resource icon.
      SetUI();
      navigator1.TreeNodeSelectEvent += navigator1_TreeNodeSelectEvent;
    }
    /// <summary>
    /// Clears the nodes
    /// </summary>
    public void ClearNodes() {
      navigator1.Clear();
    }

    private void navigator1_TreeNodeSelectEvent(object o, NavigatorEventArgs args) {
      // Selections that are not completed are ignored, so the previously stored path is kept.
      if (args.IsCompleted) {
        m_ParentPath = args.ParentPath;
      }
    }

    /// <summary>
    /// To set the UI properties to the side panel header
    /// </summary>
    private void SetUI() {
      Text = "FileCloud Outlook";
      Icon = Properties.Resources.filecloud;
    }

    protected override void Dispose(bool disposing) {
      // The container is released only on an explicit Dispose, not during finalization.
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrowserSidePanel));
      navigator1 = new Navigator();
      SuspendLayout();
      navigator1.AutoSize = true;
      navigator1.Dock = DockStyle.Fill;
      navigator1.Location = new System.Drawing.Point(0, 0);
      navigator1.Name = "navigator1";
      navigator1.Size = new System.Drawing.Size(247, 300);
      navigator1.TabIndex = 0;
      AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      ClientSize = new System.Drawing.Size(247, 300);
      Controls.Add(navigator1);
      Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
      Location = new System.Drawing.Point(0, 0);
      Name = "BrowserSidePanel";
      Text = "TreeView";
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
