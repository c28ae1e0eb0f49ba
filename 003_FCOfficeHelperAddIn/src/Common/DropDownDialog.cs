/*
 * Shows a header and a drop-down of a bound table's rows. OK hides the dialog and raises
 * OnButtonClick with the selected row's value member, and a user close only hides it, so the same
 * dialog can be bound and shown again.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace FC_OfficeHelper_AddIn.Common
{
    /// <summary>
    /// Lets the user pick one row of a bound table (ShareAdvanced: a group). OK raises OnButtonClick with the
    /// chosen row's value member and hides the dialog; closing only hides it.
    /// </summary>
    public class DropDownDialog : Form
    {
        private Label lblHeader;
        private ComboBox cmbValues;
        private Button btnOk;

        public event EventHandler<string> OnButtonClick;

        public DropDownDialog()
        {
            InitializeComponent();
        }

        public string Header
        {
            get { return lblHeader.Text; }
            set { lblHeader.Text = value; this.Text = value; }
        }

        public void BindData(DataTable table, string displayMember, string valueMember)
        {
            // The old source is dropped before the members change, and the new table is bound last
            // so that it binds with the new members.
            cmbValues.DataSource = null;
            cmbValues.DisplayMember = displayMember;
            cmbValues.ValueMember = valueMember;
            cmbValues.DataSource = table;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The dialog is hidden first; with no selected value or no subscriber, that is all OK
            // does.
            this.Hide();
            if (cmbValues.SelectedValue != null && OnButtonClick != null)
            {
                OnButtonClick(this, cmbValues.SelectedValue.ToString());
            }
        }

        private void DropDownDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Only user closes are turned into a hide; other close reasons, such as
                // application shutdown, still close it.
                e.Cancel = true;
                this.Hide();
            }
        }

        private void InitializeComponent()
        {
            this.lblHeader = new Label();
            this.cmbValues = new ComboBox();
            this.btnOk = new Button();
            this.SuspendLayout();
            this.lblHeader.Location = new Point(12, 12);
            this.lblHeader.Size = new Size(300, 18);
            this.cmbValues.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbValues.Location = new Point(12, 34);
            this.cmbValues.Size = new Size(300, 21);
            this.btnOk.Location = new Point(237, 64);
            this.btnOk.Size = new Size(75, 24);
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.AcceptButton = this.btnOk;
            this.ClientSize = new Size(324, 98);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.cmbValues);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Name = "DropDownDialog";
            this.FormClosing += new FormClosingEventHandler(this.DropDownDialog_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
