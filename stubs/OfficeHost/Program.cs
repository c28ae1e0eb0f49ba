// Stand-in for Word, Excel and PowerPoint (the host part only): loads an add-in, hands it the application, shows its ribbon buttons and task panes, and opens, edits, saves and closes documents.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddinExpress.MSO;
using OfficeStandIn;

namespace OfficeHost
{
    static class Program
    {
        /// <summary>OfficeHost.exe word|excel|powerpoint|outlook path/to/Addin.dll</summary>
        [STAThread]
        static int Main(string[] args)
        {
            string[] apps = { "word", "excel", "powerpoint", "outlook" };
            if (args.Length != 2 || !apps.Contains(args[0].ToLower()) || !File.Exists(args[1]))
            {
                Console.Error.WriteLine("Usage: OfficeHost.exe word|excel|powerpoint|outlook path/to/Addin.dll");
                return 1;
            }
            string addin = Path.GetFullPath(args[1]);
            if (AppDomain.CurrentDomain.IsDefaultAppDomain())
            {
                // Like Office, the add-in runs with its own folder as base and reads its own
                // <addin>.dll.config as the configuration.
                AppDomainSetup setup = new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(addin), ConfigurationFile = addin + ".config" };
                return AppDomain.CreateDomain(Path.GetFileName(addin), null, setup).ExecuteAssembly(Assembly.GetExecutingAssembly().Location, args);
            }
            // What the add-in references is taken from its folder, whatever version it names.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string candidate = Path.Combine(Path.GetDirectoryName(addin), new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(candidate) ? Assembly.LoadFrom(candidate) : null;
            };
            // Mono's HttpUtility would otherwise load the web configuration on its first use, and
            // from then on the add-in's own appSettings are no longer read.
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
            // Like Office, an exception the add-in leaves unhandled is shown, not fatal to the host.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (sender, e) => MessageBox.Show(e.Exception.Message, "Add-in error");
            Application.EnableVisualStyles();
            Application.Run(args[0].ToLower() == "outlook" ? (Form)new OutlookWindow(addin) : new HostForm(args[0].ToLower(), addin));
            return 0;
        }
    }

    class HostForm : Form
    {
        private readonly OfficeApp m_app;
        private readonly ADXOfficeHostApp m_hostType;
        private readonly ADXRibbons m_ribbon;
        private readonly string m_filter;
        private readonly ADXAddinModule m_module;
        private readonly List<AddinExpress.MSO.TaskPane> m_panes = new List<AddinExpress.MSO.TaskPane>();
        private readonly ComboBox m_documents = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 400 };
        private readonly TextBox m_text = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 10) };
        private bool m_showing;

        public HostForm(string appName, string addinPath)
        {
            if (appName == "word")
            {
                m_app = new Microsoft.Office.Interop.Word.Application();
                m_hostType = ADXOfficeHostApp.ohaWord;
                m_ribbon = ADXRibbons.adxrbWord2007Document;
                m_filter = "Word Documents|*.docx;*.doc|All files|*.*";
            }
            else if (appName == "excel")
            {
                m_app = new Microsoft.Office.Interop.Excel.Application();
                m_hostType = ADXOfficeHostApp.ohaExcel;
                m_ribbon = ADXRibbons.adxrbExcel2007Workbook;
                m_filter = "Excel Workbooks|*.xlsx;*.xls|All files|*.*";
            }
            else
            {
                m_app = new Microsoft.Office.Interop.PowerPoint.Application();
                m_hostType = ADXOfficeHostApp.ohaPowerPoint;
                m_ribbon = ADXRibbons.adxrbPowerPoint2007Presentation;
                m_filter = "PowerPoint Presentations|*.pptx;*.ppt|All files|*.*";
            }
            Text = appName + " (OfficeHost) - " + Path.GetFileName(addinPath);
            ClientSize = new Size(900, 700);

            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            bar.Controls.Add(HostButton("Open...", OpenDocument));
            bar.Controls.Add(HostButton("Save", () => SaveDocument(false)));
            bar.Controls.Add(HostButton("Save As...", () => SaveDocument(true)));
            bar.Controls.Add(HostButton("Close", () => { if (m_app.ActiveFile != null) m_app.ActiveFile.Close(); }));
            bar.Controls.Add(m_documents);
            m_documents.SelectedIndexChanged += (s, e) =>
            {
                if (!m_showing && m_documents.SelectedIndex >= 0)
                    m_app.Files[m_documents.SelectedIndex].Activate();
            };
            m_text.TextChanged += (s, e) =>
            {
                if (!m_showing && m_app.ActiveFile != null)
                    m_app.ActiveFile.Text = m_text.Text;
            };
            m_app.FileActivated += file => ShowActive();
            m_app.FileSaved += file => ShowActive();

            // The add-in: its module, connected to this application, then its ribbon and panes.
            Type moduleType = Assembly.LoadFrom(addinPath).GetTypes().First(t => t.IsSubclassOf(typeof(ADXAddinModule)));
            m_module = (ADXAddinModule)Activator.CreateInstance(moduleType);
            m_module.ConnectToHost(m_app, m_hostType);

            Controls.Add(m_text);
            // In this stub, every pane is docked at the bottom and 260 pixels high whatever its
            // item sets; Office docks a custom task pane on the right unless the add-in chooses
            // another position.
            foreach (TaskPanesManager manager in m_module.Components<TaskPanesManager>())
            {
                foreach (TaskPanesCollectionItem item in manager.Items.Where(i => i.Pane != null))
                {
                    item.Pane.TopLevel = false;
                    item.Pane.FormBorderStyle = item.AlwaysShowHeader ? FormBorderStyle.FixedToolWindow : FormBorderStyle.None;
                    item.Pane.ControlBox = item.CloseButton;
                    item.Pane.Dock = DockStyle.Bottom;
                    item.Pane.Height = 260;
                    item.Pane.Visible = false;
                    // The header's close button hides the pane, as in Office.
                    item.Pane.FormClosing += (s, e) =>
                    {
                        if (e.CloseReason == CloseReason.UserClosing)
                        {
                            e.Cancel = true;
                            ((Form)s).Hide();
                        }
                    };
                    Controls.Add(item.Pane);
                    m_panes.Add(item.Pane);
                }
            }
            Controls.Add(RibbonBar());
            Controls.Add(bar);
            m_text.BringToFront();
            // Like Office, the application starts with an empty document.
            m_app.NewFile();
        }

        private Button HostButton(string text, Action action)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => action();
            return button;
        }

        /// <summary>The add-in's buttons on the ribbon of this application, with their group captions.</summary>
        private Control RibbonBar()
        {
            FlowLayoutPanel ribbon = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, BackColor = SystemColors.ControlLight };
            foreach (ADXRibbonTab tab in m_module.Components<ADXRibbonTab>().Where(t => (t.Ribbons & m_ribbon) != 0))
            {
                foreach (ADXRibbonGroup group in tab.Controls.OfType<ADXRibbonGroup>().Where(g => (g.Ribbons & m_ribbon) != 0))
                {
                    ribbon.Controls.Add(new Label { Text = tab.Caption + " / " + group.Caption, AutoSize = true, Padding = new Padding(0, 20, 0, 0) });
                    // In this stub, only buttons are shown, and other controls in a group are left
                    // out entirely, unlike Office, which shows every control of the ribbon group.
                    foreach (ADXRibbonButton button in group.Controls.OfType<ADXRibbonButton>().Where(b => (b.Ribbons & m_ribbon) != 0))
                    {
                        // Every button gets the same size here, whether the add-in asks for a
                        // large or a normal one; Office draws large buttons bigger.
                        Button control = new Button { Text = button.Caption, Size = new Size(80, 60), TextImageRelation = TextImageRelation.ImageAboveText };
                        if (button.ImageList != null && button.Image >= 0 && button.Image < button.ImageList.Images.Count)
                            control.Image = button.ImageList.Images[button.Image];
                        new ToolTip().SetToolTip(control, button.Description ?? button.Caption);
                        ADXRibbonButton clicked = button;
                        control.Click += (s, e) => clicked.PerformClick();
                        ribbon.Controls.Add(control);
                    }
                }
            }
            return ribbon;
        }

        /// <summary>Shows the active document and its name, then lets each pane decide whether it shows.</summary>
        private void ShowActive()
        {
            m_showing = true;
            OfficeFile active = m_app.ActiveFile;
            m_documents.Items.Clear();
            foreach (OfficeFile file in m_app.Files)
                m_documents.Items.Add(file.FullName);
            m_documents.SelectedIndex = m_app.Files.IndexOf(active);
            m_text.Text = active == null ? "" : active.Text;
            m_text.Enabled = active != null;
            m_showing = false;
            foreach (AddinExpress.MSO.TaskPane pane in m_panes)
                pane.RaiseBeforeShow();
        }

        private void OpenDocument()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = m_filter })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    m_app.OpenFile(dialog.FileName);
            }
        }

        private void SaveDocument(bool saveAs)
        {
            OfficeFile active = m_app.ActiveFile;
            if (active == null)
                return;
            if (!saveAs && active.Path != "")
            {
                active.Write(active.FullName, false);
                return;
            }
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = m_filter, FileName = active.Name })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    active.Write(dialog.FileName, true);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            foreach (OfficeFile file in m_app.Files.ToList())
                file.Close();
            m_module.Dispose();
            base.OnFormClosing(e);
        }
    }
}
