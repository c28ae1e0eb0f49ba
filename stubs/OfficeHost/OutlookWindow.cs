// Stand-in for Outlook (the host part only): the Inbox explorer with the add-in's side form, and new-mail inspectors with the add-in's compose ribbon group; attaching and sending go through the add-in's events.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddinExpress.MSO;
using AddinExpress.OL;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OfficeHost
{
    /// <summary>
    /// The explorer: the folders, the mails of the selected one and the text of the selected mail,
    /// and the add-in's side form docked right on the folders its forms manager names.
    /// </summary>
    class OutlookWindow : Form
    {
        private readonly Outlook.Application m_app = new Outlook.Application();
        private readonly ADXAddinModule m_module;
        private readonly Outlook.Explorer m_explorer;
        private readonly ListBox m_folders = new ListBox { Dock = DockStyle.Left, Width = 120 };
        private readonly ListView m_mails = new ListView { Dock = DockStyle.Top, Height = 220, View = View.Details, FullRowSelect = true, HideSelection = false };
        private readonly TextBox m_reading = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both };
        private readonly Panel m_side = new Panel { Dock = DockStyle.Right, Width = 260 };

        public OutlookWindow(string addinPath)
        {
            Text = "Inbox (OfficeHost as Outlook) - " + Path.GetFileName(addinPath);
            ClientSize = new Size(1000, 640);
            Outlook.MailItem welcome = new Outlook.MailItem { To = Environment.UserName, Subject = "Welcome", Body = "This is the Inbox of the Outlook stand-in. Write a mail with New Mail." };
            m_app.Folder("Inbox").Add(welcome);
            m_app.Folder("Sent Items");

            Type moduleType = Assembly.LoadFrom(addinPath).GetTypes().First(t => t.IsSubclassOf(typeof(ADXAddinModule)));
            m_module = (ADXAddinModule)Activator.CreateInstance(moduleType);
            m_module.ConnectToHost(m_app, ADXOfficeHostApp.ohaOutlook);

            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            bar.Controls.Add(HostButton("New Mail", () => NewMail(Outlook.OlEditorType.olEditorHTML)));
            bar.Controls.Add(HostButton("New Mail (plain text)", () => NewMail(Outlook.OlEditorType.olEditorText)));
            m_mails.Columns.Add("To", 160);
            m_mails.Columns.Add("Subject", 300);
            m_mails.Columns.Add("Attachments", 120);
            m_mails.SelectedIndexChanged += (s, e) => SelectMails();
            m_folders.SelectedIndexChanged += (s, e) => ShowFolder();
            Controls.Add(m_reading);
            Controls.Add(m_mails);
            Controls.Add(m_side);
            Controls.Add(m_folders);
            Controls.Add(bar);

            m_explorer = m_app.OpenExplorer("Inbox");
            // Only these two folders are listed, unlike Outlook, which shows the whole folder tree
            // of the mailbox.
            m_folders.Items.AddRange(new object[] { "Inbox", "Sent Items" });
            m_folders.SelectedIndex = 0;
            Activated += (s, e) => m_app.Activate(m_explorer);
            m_module.RaiseAddinStartupComplete();
        }

        internal static Button HostButton(string text, Action action)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => action();
            return button;
        }

        /// <summary>The add-in's forms for a folder (explorer) or a mail inspector, docked in panel.</summary>
        internal static void DockForms(ADXAddinModule module, Panel panel, string folderName, bool inspector)
        {
            panel.Controls.Clear();
            foreach (ADXOlFormsManager manager in module.Components<ADXOlFormsManager>())
            {
                foreach (ADXOlFormsCollectionItem item in manager.Items)
                {
                    ADXOlForm form = item.FormFor(folderName, inspector);
                    if (form == null)
                        continue;
                    form.TopLevel = false;
                    form.FormBorderStyle = item.AlwaysShowHeader ? FormBorderStyle.FixedToolWindow : FormBorderStyle.None;
                    form.ControlBox = false;
                    form.Dock = DockStyle.Fill;
                    panel.Controls.Add(form);
                    form.Show();
                }
            }
            panel.Visible = panel.Controls.Count > 0;
        }

        private void ShowFolder()
        {
            string folder = (string)m_folders.SelectedItem;
            m_mails.Items.Clear();
            foreach (Outlook.MailItem mail in m_app.Folder(folder))
                m_mails.Items.Add(new ListViewItem(new[] { mail.To, mail.Subject, mail.Attachments.Count.ToString() }) { Tag = mail });
            m_reading.Text = "";
            DockForms(m_module, m_side, folder, false);
        }

        private void SelectMails()
        {
            Outlook.MailItem[] selected = m_mails.SelectedItems.Cast<ListViewItem>().Select(i => (Outlook.MailItem)i.Tag).ToArray();
            m_explorer.Select(selected);
            m_reading.Text = selected.Length == 1 ? MailText(selected[0]) : "";
            m_app.Activate(m_explorer);
        }

        private static string MailText(Outlook.MailItem mail)
        {
            string text = "To: " + mail.To + "\r\nSubject: " + mail.Subject + "\r\n";
            for (int i = 1; i <= mail.Attachments.Count; i++)
                text += "Attachment: " + mail.Attachments[i].FileName + "\r\n";
            // An HTML body is shown here as its source text, where Outlook's reading pane renders
            // it.
            return text + "\r\n" + (mail.HTMLBody != "" ? mail.HTMLBody : mail.Body);
        }

        private void NewMail(Outlook.OlEditorType editorType)
        {
            InspectorWindow window = new InspectorWindow(m_app, m_module, m_app.NewMail(editorType));
            window.FormClosed += (s, e) => ShowFolder();
            window.Show();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            foreach (InspectorWindow window in Application.OpenForms.OfType<InspectorWindow>().ToList())
                window.Close();
            m_app.Close(m_explorer);
            m_module.Dispose();
            base.OnFormClosing(e);
        }
    }

    /// <summary>
    /// The inspector of a new mail: the add-in's compose ribbon group, To, Subject, the body (HTML
    /// source for an HTML mail), the attachments, Attach File and Send, and the add-in's form in
    /// the right sub-pane. The window shows what the add-in writes into the mail as it happens.
    /// </summary>
    class InspectorWindow : Form
    {
        private readonly Outlook.Application m_app;
        private readonly Outlook.Inspector m_inspector;
        private readonly Outlook.MailItem m_mail;
        private readonly TextBox m_to = new TextBox { Width = 400 };
        private readonly TextBox m_subject = new TextBox { Width = 400 };
        private readonly TextBox m_body = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Both };
        private readonly ListBox m_attachments = new ListBox { Dock = DockStyle.Bottom, Height = 70 };
        private readonly Timer m_follow = new Timer { Interval = 300 };

        public InspectorWindow(Outlook.Application app, ADXAddinModule module, Outlook.Inspector inspector)
        {
            m_app = app;
            m_inspector = inspector;
            m_mail = inspector.Mail;
            bool html = inspector.EditorType != Outlook.OlEditorType.olEditorText;
            Text = "Untitled - Message (" + (html ? "HTML" : "Plain Text") + ")";
            ClientSize = new Size(900, 600);

            TableLayoutPanel head = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            head.Controls.Add(new Label { Text = "To", AutoSize = true });
            head.Controls.Add(m_to);
            head.Controls.Add(new Label { Text = "Subject", AutoSize = true });
            head.Controls.Add(m_subject);
            head.Controls.Add(HostButton("Attach File...", AttachFile));
            head.Controls.Add(HostButton("Send", Send));
            Panel side = new Panel { Dock = DockStyle.Right, Width = 260 };
            OutlookWindow.DockForms(module, side, null, true);
            Controls.Add(m_body);
            Controls.Add(new Label { Text = html ? "Body (HTML source)" : "Body", Dock = DockStyle.Top });
            Controls.Add(m_attachments);
            Controls.Add(side);
            Controls.Add(head);
            Controls.Add(ComposeRibbon(module));

            m_to.TextChanged += (s, e) => m_mail.To = m_to.Text;
            m_subject.TextChanged += (s, e) => m_mail.Subject = m_subject.Text;
            m_body.TextChanged += (s, e) => SetBody(m_body.Text);
            m_follow.Tick += (s, e) => FollowMail();
            m_follow.Start();
            Activated += (s, e) => m_app.Activate(m_inspector);
        }

        private static Button HostButton(string text, Action action)
        {
            return OutlookWindow.HostButton(text, action);
        }

        /// <summary>The add-in's buttons on the mail compose ribbon, under their tab and group captions.</summary>
        private static Control ComposeRibbon(ADXAddinModule module)
        {
            FlowLayoutPanel ribbon = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, BackColor = SystemColors.ControlLight };
            // In this stub, any control on a group that is not a button becomes a thin divider
            // instead of the control itself, unlike Outlook, which shows menus, check boxes and
            // the other ribbon controls as they are.
            foreach (ADXRibbonTab tab in module.Components<ADXRibbonTab>().Where(t => (t.Ribbons & ADXRibbons.msrOutlookMailCompose) != 0))
            {
                foreach (ADXRibbonGroup group in tab.Controls.OfType<ADXRibbonGroup>())
                {
                    ribbon.Controls.Add(new Label { Text = tab.Caption + " / " + group.Caption, AutoSize = true, Padding = new Padding(0, 20, 0, 0) });
                    foreach (Component control in group.Controls)
                    {
                        ADXRibbonButton button = control as ADXRibbonButton;
                        if (button == null)
                        {
                            ribbon.Controls.Add(new Label { Width = 2, Height = 60, BorderStyle = BorderStyle.Fixed3D });
                            continue;
                        }
                        // Only the Large size gets a wider button; otherwise the button's look
                        // ignores the rest of the ribbon control's settings.
                        Button shown = new Button { Text = button.Caption, Size = new Size(button.Size == ADXRibbonXControlSize.Large ? 90 : 80, 60), TextImageRelation = TextImageRelation.ImageAboveText };
                        if (button.ImageList != null && button.Image >= 0 && button.Image < button.ImageList.Images.Count)
                            shown.Image = button.ImageList.Images[button.Image];
                        shown.Click += (s, e) => button.PerformClick();
                        ribbon.Controls.Add(shown);
                    }
                }
            }
            return ribbon;
        }

        private bool Html
        {
            get { return m_inspector.EditorType != Outlook.OlEditorType.olEditorText; }
        }

        private string Body
        {
            get { return Html ? m_mail.HTMLBody : m_mail.Body; }
        }

        private void SetBody(string text)
        {
            if (Html)
                m_mail.HTMLBody = text;
            else
                m_mail.Body = text;
        }

        /// <summary>Shows the body and attachments again when the add-in has changed them.</summary>
        private void FollowMail()
        {
            if (m_body.Text != Body)
                m_body.Text = Body;
            string[] names = Enumerable.Range(1, m_mail.Attachments.Count)
                .Select(i => m_mail.Attachments[i]).Select(a => a.FileName + " (" + a.Size + " bytes)").ToArray();
            if (!names.SequenceEqual(m_attachments.Items.Cast<string>()))
            {
                m_attachments.Items.Clear();
                m_attachments.Items.AddRange(names);
            }
        }

        private void AttachFile()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    m_mail.Attachments.Add(dialog.FileName, Type.Missing, Type.Missing, Type.Missing);
            }
            FollowMail();
        }

        private void Send()
        {
            if (m_app.Send(m_mail))
                Close();
        }

        /// <summary>
        /// The inspector closes without asking whether to save the unsent mail as a draft, unlike
        /// Outlook, which asks when the mail was changed.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            m_follow.Dispose();
            m_app.Close(m_inspector);
            base.OnFormClosed(e);
        }
    }
}
