using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AddinExpress.MSO;
using FC_Office_AddIn;
using OfficeStandIn;
using Server.Tests;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OfficeAddIn.Tests
{
    /// <summary>
    /// What the tests do on the CloudServer besides the add-in: alice's documents, calls of the
    /// server's API in a session of their own, and bob's locks.
    /// </summary>
    public static class Remote
    {
        public static readonly string[] Documents = { "Report.docx", "Budget.xlsx", "Slides.pptx", "Locked.docx" };

        /// <summary>Where the server keeps a remote path.</summary>
        public static string Disk(this ServerFixture server, string remotePath)
        {
            return Path.Combine(server.Temp, "data", "storage") + remotePath;
        }

        /// <summary>alice's Documents folder, each document with its first text.</summary>
        public static void Seed(this ServerFixture server)
        {
            Directory.CreateDirectory(server.Disk("/alice/Documents"));
            foreach (string name in Documents)
                File.WriteAllText(server.Disk("/alice/Documents/" + name), "First text of " + name);
        }

        public static string Post(this ServerFixture server, string user, string password, string path, params string[] namesAndValues)
        {
            using (WebClient client = new WebClient())
            {
                client.UploadValues(server.Url + "/core/loginguest", new NameValueCollection { { "userid", user }, { "password", password } });
                string cookie = string.Join(";", client.ResponseHeaders["Set-Cookie"].Split(',').Select(c => c.Split(';')[0].Trim()));
                NameValueCollection form = new NameValueCollection();
                for (int i = 0; i < namesAndValues.Length; i += 2)
                    form.Add(namesAndValues[i], namesAndValues[i + 1]);
                client.Headers.Add("Cookie", cookie);
                return Encoding.UTF8.GetString(client.UploadValues(server.Url + path, form));
            }
        }

        /// <summary>Alice shares her Documents with bob, and bob locks the file there.</summary>
        public static void LockAsBob(this ServerFixture server, string name, bool readLock)
        {
            string share = server.Post("alice", "secret", "/app/websharepro/quickshare", "sharelocation", "/alice/Documents");
            string shareId = share.Split(new[] { "<shareid>" }, StringSplitOptions.None)[1].Split('<')[0];
            server.Post("alice", "secret", "/core/addusertoshare", "shareid", shareId, "userid", "bob");
            server.Post("bob", "pw2", "/core/lock", "path", "/alice/Documents/" + name, "readlock", readLock ? "1" : "0");
        }
    }

    /// <summary>
    /// 001's module connected to a stand-in Office application on the test's thread, as OfficeHost
    /// does. A timer on that thread answers the message boxes (keeping their text) and, when asked,
    /// fills in the local Save As dialog; Pump runs the thread's messages.
    /// </summary>
    public sealed class Office : IDisposable
    {
        public readonly AddinModule Module;
        public readonly OfficeApp App;
        public readonly List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.OK;
        public string SaveAsPath;
        private readonly ADXRibbons m_ribbon;
        private readonly System.Windows.Forms.Timer m_dialogs = new System.Windows.Forms.Timer { Interval = 50 };

        public Office(string app)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            ADXOfficeHostApp hostType;
            if (app == "word")
            {
                App = new Microsoft.Office.Interop.Word.Application();
                hostType = ADXOfficeHostApp.ohaWord;
                m_ribbon = ADXRibbons.adxrbWord2007Document;
            }
            else if (app == "excel")
            {
                App = new Microsoft.Office.Interop.Excel.Application();
                hostType = ADXOfficeHostApp.ohaExcel;
                m_ribbon = ADXRibbons.adxrbExcel2007Workbook;
            }
            else
            {
                App = new Microsoft.Office.Interop.PowerPoint.Application();
                hostType = ADXOfficeHostApp.ohaPowerPoint;
                m_ribbon = ADXRibbons.adxrbPowerPoint2007Presentation;
            }
            Module = new AddinModule();
            Module.ConnectToHost(App, hostType);
            m_dialogs.Tick += AnswerDialogs;
            m_dialogs.Start();
        }

        public static object Field(object owner, string name, Type declaringType = null)
        {
            return (declaringType ?? owner.GetType()).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public static void Pump(Func<bool> until)
        {
            DateTime end = DateTime.Now.AddSeconds(15);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(until(), "condition not met in time");
        }

        /// <summary>Clicks the add-in's ribbon button of this application with that caption.</summary>
        public void Click(string caption)
        {
            Module.Components<ADXRibbonButton>().Single(b => b.Caption == caption && (b.Ribbons & m_ribbon) != 0).PerformClick();
        }

        private void AnswerDialogs(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
            {
                Messages.Add((string)Field(form, "msgbox_text"));
                form.DialogResult = Answer;
            }
            SaveFileDialog dialog = (SaveFileDialog)Field(Module, "saveFileDialog1");
            ComboBox fileName = (ComboBox)Field(dialog, "fileNameComboBox", typeof(FileDialog));
            if (SaveAsPath != null && fileName.FindForm() != null && fileName.FindForm().Visible)
            {
                fileName.Text = SaveAsPath;
                SaveAsPath = null;
                // Posted, so that a message box the save shows comes after this tick and is answered.
                Button save = (Button)Field(dialog, "openSaveButton", typeof(FileDialog));
                save.BeginInvoke((MethodInvoker)save.PerformClick);
            }
        }

        /// <summary>Logs in through the Settings button's form, as a user does.</summary>
        public void Login(string url, string user, string password)
        {
            Click("Settings");
            FrmSettingsNew settings = FrmSettingsNew.getInstance;
            ((TextBox)Field(settings, "txtDomain")).Text = url;
            ((TextBox)Field(settings, "txtUsername")).Text = user;
            ((TextBox)Field(settings, "txtPassword")).Text = password;
            ((Button)Field(settings, "btnLogin")).PerformClick();
        }

        public static T Shown<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible);
        }

        public static T Control<T>(Form form, string name) where T : System.Windows.Forms.Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        /// <summary>Index of the chooser's grid row of that name, once the listing shows it.</summary>
        public static int Row(FrmFileFolderChooser chooser, string name)
        {
            DataGridView grid = Control<DataGridView>(chooser, "grdFileList");
            Func<int> find = () => grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["File Name"].Value as string).ToList().IndexOf(name);
            Pump(() => find() >= 0);
            return find();
        }

        public static void DoubleClickRow(FrmFileFolderChooser chooser, string name)
        {
            DataGridView grid = Control<DataGridView>(chooser, "grdFileList");
            typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(1, Row(chooser, name)) });
        }

        /// <summary>Selects the row of that name in the chooser and clicks Select.</summary>
        public static void Select(FrmFileFolderChooser chooser, string name)
        {
            DataGridView grid = Control<DataGridView>(chooser, "grdFileList");
            grid.CurrentCell = grid.Rows[Row(chooser, name)].Cells[1];
            Control<Button>(chooser, "btnSelect").PerformClick();
        }

        /// <summary>Opens a remote file of alice's Documents through the Open button.</summary>
        public OfficeFile OpenRemote(string name)
        {
            new ZENLANIX.Office.Common.KeyValueData().deleteKey("lastrmccommandcheck");
            Click("Open");
            FrmFileFolderChooser chooser = Shown<FrmFileFolderChooser>();
            DoubleClickRow(chooser, "alice");
            DoubleClickRow(chooser, "Documents");
            Select(chooser, name);
            Pump(() => App.ActiveFile != null && App.ActiveFile.Name == name);
            return App.ActiveFile;
        }

        /// <summary>Picks alice's Documents in the folder chooser and uploads there.</summary>
        public static void UploadToDocuments()
        {
            Pump(() => Shown<FrmFolderChooser>() != null);
            FrmFolderChooser chooser = Shown<FrmFolderChooser>();
            ListBox folders = chooser.Controls.OfType<ListBox>().Single();
            foreach (string folder in new[] { "alice", "Documents" })
            {
                Pump(() => folders.Items.Contains(folder));
                folders.SelectedIndex = folders.Items.IndexOf(folder);
                if (folder == "alice")
                    typeof(System.Windows.Forms.Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(folders, new object[] { EventArgs.Empty });
            }
            chooser.Controls.OfType<Button>().Single(b => b.Text == "Upload").PerformClick();
        }

        public void Dispose()
        {
            m_dialogs.Dispose();
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Dispose();
            Module.Dispose();
        }
    }
}
