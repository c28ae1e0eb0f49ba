/*
 * Builds a fixed-size dialog with a bold header, a message and the file's name and size, above
 * three buttons. Each button's DialogResult ends ShowDialog with that result, so the caller reads
 * the choice and the form handles no clicks itself.
 */
using System.Drawing;
using System.Windows.Forms;
using static ZENLANIX.Common.Translator;

namespace FC_Outlook_AddIn.Forms
{
    /// <summary>
    /// Asks what to do with an attachment above the auto-upload size: Yes uploads it and puts a
    /// share link in the mail, No attaches it anyway, Cancel leaves it out.
    /// </summary>
    public class AttachmentWarning : Form
    {
        public AttachmentWarning(string fileName, long size)
        {
            Text = Translate.GetString("attachmentwarningwindowtitle");
            ClientSize = new Size(460, 170);
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            FlowLayoutPanel text = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
            text.Controls.Add(new Label { Text = Translate.GetString("attachmentwarningheader"), AutoSize = true, Font = new Font(Font, FontStyle.Bold) });
            text.Controls.Add(new Label { Text = Translate.GetString("attachmentwarningmessage"), AutoSize = true, MaximumSize = new Size(430, 0) });
            // Integer division truncates to whole megabytes: 5,767,168 bytes (5.5 MB) shows as "5
            // MB", and anything under 1,048,576 bytes shows as "0 MB".
            text.Controls.Add(new Label { Text = fileName + " (" + (size / (1024 * 1024)) + " MB)", AutoSize = true });
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            // The row flows right to left, so Cancel, added first, sits at the far right. Closing
            // the window from its title bar also returns Cancel.
            buttons.Controls.Add(new Button { Text = Translate.GetString("attachmentwarningcancelbutton"), DialogResult = DialogResult.Cancel, AutoSize = true });
            buttons.Controls.Add(new Button { Text = Translate.GetString("attachmentwarningattachbutton"), DialogResult = DialogResult.No, AutoSize = true });
            buttons.Controls.Add(new Button { Text = Translate.GetString("attachmentwarningsharebutton"), DialogResult = DialogResult.Yes, AutoSize = true });
            // The fill panel is added before the bottom button row. WinForms docks the last-added
            // control first, so the buttons keep their strip and the text takes the rest.
            Controls.Add(text);
            Controls.Add(buttons);
        }
    }
}
