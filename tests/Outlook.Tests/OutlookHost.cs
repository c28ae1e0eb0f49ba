/*
 * Runs the Outlook add-in's module inside the test process on the test thread, against the server
 * fixture. The constructor clears the stored settings and a few keys, optionally logs in through
 * UserProxy to get a session cookie, and then applies the caller's changes. It saves the settings
 * before the module exists, writes a sample document into the server's storage, connects the
 * module, opens the Inbox explorer and raises startup complete. A 50 ms timer on the thread then
 * answers message boxes (recording their text in Messages), attachment warnings with
 * WarningAnswer, and file dialogs with FileToChoose. Pump drives Windows Forms messages until a
 * condition holds or 15 seconds pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AddinExpress.MSO;
using FC_Outlook_AddIn;
using FC_Outlook_AddIn.Controls;
using FC_Outlook_AddIn.Forms;
using Server.Tests;
using Xunit;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Proxy;
using Ol = Microsoft.Office.Interop.Outlook;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Outlook.Tests
{
    /// <summary>
    /// 004's module connected to a stand-in Outlook on the test's thread, as OfficeHost does, with
    /// the Inbox explorer open. The settings are set before the module starts, as a user's store
    /// holds them; a timer on the thread answers message boxes (keeping their text), file dialogs
    /// and the attachment warning.
    /// </summary>
    public sealed class OutlookHost : IDisposable
    {
        /// <summary>
        /// Indexes into the Controls of the single ribbon group, which Click uses to pick a button.
        /// </summary>
        public const int ShareFrom = 0, UploadAndShare = 1, SettingsButton = 2, FileBrowserButton = 4;

        public readonly ServerFixture Server;
        public readonly AddinModule Module;
        public readonly Ol.Application App = new Ol.Application();
        public readonly Ol.Explorer Explorer;
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// Consumed by the first file dialog the timer sees and then reset to null, so later
        /// dialogs stay open until a test sets a new value.
        /// </summary>
        public string FileToChoose;
        public DialogResult WarningAnswer = DialogResult.Yes;
        private readonly System.Windows.Forms.Timer m_dialogs = new System.Windows.Forms.Timer { Interval = 50 };

        public OutlookHost(ServerFixture server, bool loggedIn = true, Action<ZENLANIX.Common.Schema.Settings> settings = null)
        {
            Server = server;
            // Async continuations return to this thread and run only when Pump calls DoEvents.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            SettingsManager manager = new SettingsManager();
            // The store is emptied first so that each host starts from the same settings, whatever
            // earlier tests saved.
            manager.DeleteSettings();
            foreach (string key in new[] { "sharetype", "sharetext", "lastrmccommandcheck" })
                new KeyValueData().deleteKey(key);
            ZENLANIX.Common.Schema.Settings s = manager.GetSettings();
            if (loggedIn)
            {
                // What the account page saves after a login.
                CallbackWithLoginParameters login = Task.Run(() => UserProxy.LoginAsync(server.Url, "alice", "secret",
                    s.RmcSetting.RmcClientID, s.RmcSetting.RmcClientDisplayName, s.RmcSetting.RmcClientAppVersion, s.RmcSetting.RmcClientApiLevel)).Result;
                s.ServerUrl = server.Url;
                s.Username = "alice";
                s.CookieString = login.CookieString;
            }
            // The caller's changes run after the login fields are filled, so they can override
            // them, for example with a stale cookie.
            if (settings != null)
                settings(s);
            // The settings are saved before the module is created, so the module reads them at
            // startup.
            manager.SetSettings(s);

            // The sample document is written into the server's storage, so it is listed under the
            // user's Documents folder.
            Directory.CreateDirectory(Disk("/alice/Documents"));
            File.WriteAllText(Disk("/alice/Documents/Report.docx"), "Quarterly report");
            Module = new AddinModule();
            Module.ConnectToHost(App, ADXOfficeHostApp.ohaOutlook);
            Explorer = App.OpenExplorer("Inbox");
            Module.RaiseAddinStartupComplete();
            m_dialogs.Tick += AnswerDialogs;
            m_dialogs.Start();
        }

        /// <summary>Where the server keeps a remote path.</summary>
        public string Disk(string remotePath)
        {
            // The path is concatenated rather than combined: remotePath starts with "/", and
            // Path.Combine would drop everything before a rooted second part. "/a/b" becomes
            // "<temp>/data/storage/a/b".
            return Path.Combine(Server.Temp, "data", "storage") + remotePath;
        }

        public string LocalFile(string name, int size)
        {
            return Server.LocalFile(name, size);
        }

        public void Click(int button)
        {
            ((ADXRibbonButton)Module.Components<ADXRibbonGroup>().Single().Controls[button]).PerformClick();
        }

        public static void Pump(Func<bool> until)
        {
            // After the deadline the condition is checked once more and asserted, so a timeout
            // fails the test instead of passing silently.
            DateTime end = DateTime.Now.AddSeconds(15);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(until(), "condition not met in time");
        }

        public static T Shown<T>() where T : Form
        {
            Pump(() => Application.OpenForms.OfType<T>().Any(f => f.Visible));
            // When several forms of the type are visible, the last one in OpenForms is returned.
            return Application.OpenForms.OfType<T>().Last(f => f.Visible);
        }

        public static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                    yield return d;
            }
        }

        public static T Find<T>(Control root, int index = 0) where T : Control
        {
            // The index counts matches in the depth-first, parent-before-children order that All
            // yields.
            return All(root).OfType<T>().ElementAt(index);
        }

        public static void Press(Control root, string text)
        {
            // First throws when no button has exactly this text.
            All(root).OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        /// <summary>The alert windows open now.</summary>
        public static List<string> Alerts()
        {
            return Application.OpenForms.Cast<Form>().Where(f => f.TopMost && f.FormBorderStyle == FormBorderStyle.FixedToolWindow)
                .Select(f => f.Controls[0].Text).ToList();
        }

        /// <summary>Lists the folders of a path in the navigator, one level at a time, as a user clicks them.</summary>
        public static void Browse(Navigator navigator, string path)
        {
            // RefreshSelected lists the root, which reports an empty path on completion. Then each
            // prefix is opened in turn: "/a/b" opens "/a" and then "/a/b", and each step waits for
            // its own completion.
            string listed = null;
            NavigatorEventHandler seen = (o, args) => { if (args.IsCompleted) listed = args.FilePath; };
            navigator.TreeNodeSelectEvent += seen;
            navigator.RefreshSelected();
            Pump(() => listed == "");
            string current = "";
            foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                current += "/" + part;
                navigator.Open(current);
                Pump(() => listed == current);
            }
            navigator.TreeNodeSelectEvent -= seen;
        }

        public static void SelectItem(FileList list, string name)
        {
            // The list fills only after a listing completes, so this waits for the item to appear
            // before selecting it.
            Pump(() => list.Items.Cast<ListViewItem>().Any(i => i.Text == name));
            list.Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true;
        }

        private static object Field(object owner, string name, Type type)
        {
            // The declaring type is passed in explicitly because GetField does not find private
            // fields that are declared on a base type; the file dialog fields are read through
            // typeof(FileDialog).
            return type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private void AnswerDialogs(object sender, EventArgs e)
        {
            // A copy is taken because setting DialogResult closes forms, which changes OpenForms
            // while it is being enumerated.
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
            {
                if (form.GetType().Name == "MessageBoxForm")
                {
                    Messages.Add((string)Field(form, "msgbox_text", form.GetType()));
                    // Every message box is answered Yes after its text is recorded.
                    form.DialogResult = DialogResult.Yes;
                }
                else if (form is AttachmentWarning)
                {
                    form.DialogResult = WarningAnswer;
                }
                else if (form.GetType().Name == "DialogForm" && FileToChoose != null)
                {
                    // The dialog form's owner is the FileDialog, whose file name box and open/save
                    // button are set and pressed as a user would.
                    FileDialog dialog = (FileDialog)Field(form, "owner", form.GetType());
                    ((ComboBox)Field(dialog, "fileNameComboBox", typeof(FileDialog))).Text = FileToChoose;
                    FileToChoose = null;
                    ((Button)Field(dialog, "openSaveButton", typeof(FileDialog))).PerformClick();
                }
            }
        }

        public void Dispose()
        {
            // The timer is disposed first so that it no longer answers dialogs while the forms
            // close.
            m_dialogs.Dispose();
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.Close();
            Module.Dispose();
        }
    }
}
