/*
 * A one-line input dialog that lives across uses. OK hides the form, clears the box and raises
 * TextValueChangedEvent only for non-empty trimmed text. A user close becomes a hide, so one
 * instance can prompt again and again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZENLANIX.Common.Schema;

namespace FC_OfficeHelper_AddIn.Common
{
    /// <summary>
    /// Asks for one line of text (ShareAdvanced: a guest's e-mail). OK raises TextValueChangedEvent with the
    /// text and hides the dialog; closing only hides it, so the owner can show it again.
    /// </summary>
    public class TextBoxDialog : Form
    {
        private Label lblTitle;
        private TextBox txtValue;
        private Button btnOk;

        public event EventHandler<SetControlValueEventArgs> TextValueChangedEvent;

        public TextBoxDialog()
        {
            InitializeComponent();
        }

        public void SetTitle(string title)
        {
            this.Text = title;
            lblTitle.Text = title;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The text is trimmed and saved before the box is cleared below. Input of only spaces
            // counts as empty, so OK then just hides the dialog.
            string value = txtValue.Text.Trim();
            this.Hide();
            txtValue.Text = "";
            if (value != "" && TextValueChangedEvent != null)
            {
                TextValueChangedEvent(this, new SetControlValueEventArgs(value));
            }
        }

        private void TextBoxDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close by the user is turned into a hide; other reasons, such as an
            // application exit, close the form.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.txtValue = new TextBox();
            this.btnOk = new Button();
            this.SuspendLayout();
            this.lblTitle.Location = new Point(12, 12);
            this.lblTitle.Size = new Size(300, 18);
            this.txtValue.Location = new Point(12, 34);
            this.txtValue.Size = new Size(300, 20);
            this.btnOk.Location = new Point(237, 64);
            this.btnOk.Size = new Size(75, 24);
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.AcceptButton = this.btnOk;
            this.ClientSize = new Size(324, 98);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Name = "TextBoxDialog";
            this.FormClosing += new FormClosingEventHandler(this.TextBoxDialog_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
