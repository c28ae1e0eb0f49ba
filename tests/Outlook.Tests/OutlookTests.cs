/*
 * Runs the Outlook add-in end to end against the server fixture, with a new OutlookHost and module
 * in each test. Tests press ribbon buttons, fill forms and work on mail items. They then check the
 * server's storage, the settings store through SettingsData, mail bodies and attachments, or the
 * open alert windows. The remote command tests queue an admin command on the fixture, let a
 * button's session check run and acknowledge it, and then count what the server still holds
 * through a separate web session. The forms are located by control type and order, and by
 * translated captions.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Collections.Specialized;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using AddinExpress.OL;
using FC_Outlook_AddIn;
using FC_Outlook_AddIn.Controls;
using FC_Outlook_AddIn.Library;
using FC_Outlook_AddIn.Settings;
using Server.Tests;
using Xunit;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Data;
using static ZENLANIX.Common.Translator;
using static Outlook.Tests.OutlookHost;
using Ol = Microsoft.Office.Interop.Outlook;

namespace Outlook.Tests
{
    [Collection("server")]
    public class OutlookTests
    {
        private readonly ServerFixture m_server;

        public OutlookTests(ServerFixture server)
        {
            m_server = server;
        }

        private static string Stored(string key)
        {
            // A missing key reads as "", so cleared and absent values compare the same in the
            // assertions.
            return SettingsData.Instance.GetValue(key) ?? "";
        }

        private static AccountSettings AccountPage()
        {
            // The account page is an MDI child of the visible settings form, and Single fails
            // unless exactly one is present.
            return Shown<SettingsHome>().MdiChildren.OfType<AccountSettings>().Single();
        }

        private static bool Says(Control page, string text)
        {
            return All(page).OfType<Label>().Any(l => l.Text == text);
        }

        private static GroupBox Group(Form form, string titleKey)
        {
            // Groups are located by their translated title, so the lookup follows the active
            // language.
            return All(form).OfType<GroupBox>().First(g => g.Text == Translate.GetString(titleKey));
        }

        // ---- issue 7: settings, upload and share, authentication, remote admin commands ----

        [Fact]
        public void SettingsLogInAndKeepTheMailAndUploadSettings()
        {
            // The host starts logged out, so the account page has to make the login itself.
            using (var host = new OutlookHost(m_server, loggedIn: false))
            {
                host.App.NewMail(Ol.OlEditorType.olEditorHTML);
                host.Click(SettingsButton);
                AccountSettings account = AccountPage();
                // The page's text boxes are, in order, the server URL, the user name and the
                // password.
                Find<TextBox>(account, 0).Text = m_server.Url;
                Find<TextBox>(account, 1).Text = "alice";
                Find<TextBox>(account, 2).Text = "secret";
                Press(account, Translate.GetString("connect"));
                // No form is active here: GetActiveForm finds the page as the settings' MDI child.
                Pump(() => Says(account, "Logged in as alice"));

                SettingsHome home = Shown<SettingsHome>();
                All(Group(home, "sharesettings")).OfType<RadioButton>().First(r => r.Text == "Top of the message").Checked = true;
                Find<TextBox>(Group(home, "sharesettings")).Text = "Regards";
                GroupBox upload = Group(home, "uploadsettings");
                Find<TextBox>(upload).Text = "/alice/Documents";
                Find<CheckBox>(upload).Checked = true;
                Find<NumericUpDown>(upload).Value = 3;
                Press(home, Translate.GetString("save"));
            }
            // These checks run after the host is disposed, so they read what was saved to the
            // store and not what the live forms hold.
            Assert.NotEqual("", Stored("cookiestring"));
            // Each expected value lines up with the key at the same position: the radio caption is
            // stored as "top" and the checked box as "1".
            Assert.Equal(new[] { "alice", "top", "Regards", "/alice/Documents", "1", "3" },
                new[] { "username", "insertionpoint", "messagenote", "uploadpath", "autoupload", "autouploadsize" }.Select(Stored));
        }

        [Fact]
        public void UploadAndShareUploadsToTheUploadPathAndShowsTheShare()
        {
            // With an upload path already set, the file is uploaded straight into that folder
            // without asking for one.
            using (var host = new OutlookHost(m_server, settings: s => s.UploadSetting.UploadPath = "/alice/Documents"))
            {
                host.App.NewMail(Ol.OlEditorType.olEditorHTML);
                // The file is set before the click so the dialog timer fills in the open dialog
                // that the button shows.
                host.FileToChoose = host.LocalFile("plan.txt", 100);
                host.Click(UploadAndShare);
                FC_OfficeHelper_AddIn.ShareBasicForm share = Shown<FC_OfficeHelper_AddIn.ShareBasicForm>();
                Assert.Contains("/url/", Find<LinkLabel>(share).Text);
                // The stored file's size equals the 100 bytes that were created locally.
                Assert.Equal(100, new FileInfo(host.Disk("/alice/Documents/plan.txt")).Length);
            }
        }

        [Fact]
        public void UploadAndShareAsksForAFolderAndAttachesInAttachmentMode()
        {
            using (var host = new OutlookHost(m_server, settings: s => s.EmailSetting.ShareMethod = "attachment"))
            {
                Ol.MailItem mail = host.App.NewMail(Ol.OlEditorType.olEditorHTML).Mail;
                host.FileToChoose = host.LocalFile("minutes.txt", 50);
                host.Click(UploadAndShare);
                FolderSelector selector = Shown<FolderSelector>();
                Navigator navigator = Find<Navigator>(selector);
                // The selector is browsed down to the user's root folder, where the new folder
                // will be made.
                Browse(navigator, "/alice");
                // The new folder's result comes back to the form GetActiveForm knows as "Upload and Share".
                Find<TextBox>(selector).Text = "Minutes";
                Press(selector, Translate.GetString("newfolder"));
                // The new folder exists only after the server replies, so Open is retried on every
                // pass until the navigator has selected it.
                Pump(() => { navigator.Open("/alice/Minutes"); return navigator.SelectedPath == "/alice/Minutes"; });
                Press(selector, "Select");
                Pump(() => mail.Attachments.Count == 1);
                // Outlook collections are indexed from 1, so this is the only attachment.
                Assert.Equal("minutes.txt", mail.Attachments[1].FileName);
                // In attachment mode the file is still uploaded, to the chosen folder.
                Assert.True(File.Exists(host.Disk("/alice/Minutes/minutes.txt")));
            }
        }

        [Fact]
        public void AFailedUploadShowsAMessage()
        {
            // The upload path points at a folder that is not on the server, so the upload fails
            // and a message names the full local path.
            using (var host = new OutlookHost(m_server, settings: s => s.UploadSetting.UploadPath = "/alice/Gone"))
            {
                host.App.NewMail(Ol.OlEditorType.olEditorHTML);
                string file = host.LocalFile("lost.txt", 10);
                host.FileToChoose = file;
                host.Click(UploadAndShare);
                Pump(() => host.Messages.Contains("File Upload " + file + " Failed"));
            }
        }

        [Fact]
        public void AFailedSessionCheckClearsTheAccountAndOpensSettings()
        {
            // The stored cookie is stale, so the session check made by the next button fails.
            using (var host = new OutlookHost(m_server, loggedIn: false, settings: s => { s.ServerUrl = m_server.Url; s.Username = "alice"; s.CookieString = "stale=1"; }))
            {
                host.Click(FileBrowserButton);
                // The second text box on the account page is the user name, which the failed check
                // has cleared.
                Assert.Equal("", Find<TextBox>(AccountPage(), 1).Text);
                Assert.Equal("", Stored("username"));
                Assert.Empty(Application.OpenForms.OfType<FileBrowser>());
            }
        }

        /// <summary>Commands the server still holds for alice, as another session of hers sees them.</summary>
        private int PendingCommands()
        {
            // Logs in as the user with a separate client and forwards only each cookie's
            // name=value part from Set-Cookie, so the session check here has no effect on the
            // host's session.
            using (WebClient client = new WebClient())
            {
                client.UploadValues(m_server.Url + "/core/loginguest", new NameValueCollection { { "userid", "alice" }, { "password", "secret" } });
                client.Headers.Add("Cookie", string.Join(";", client.ResponseHeaders["Set-Cookie"].Split(',').Select(c => c.Split(';')[0].Trim())));
                string reply = Encoding.UTF8.GetString(client.UploadValues(m_server.Url + "/core/getrmccommands", new NameValueCollection { { "userid", "alice" } }));
                // Splitting on the tag gives one more piece than there are tags, so two pending
                // commands give three pieces and a count of 2.
                return reply.Split(new[] { "<rmc_command>" }, StringSplitOptions.None).Length - 1;
            }
        }

        /// <summary>An admin queues the command; the next ribbon button's session check runs and acknowledges it.</summary>
        private void RunCommand(Func<OutlookHost, bool> done, params string[] command)
        {
            using (var host = new OutlookHost(m_server))
            {
                // The user id comes first and is followed by the command's key and value pairs;
                // the command is queued only after the host has started.
                m_server.QueueRmc(new[] { "userid", "alice" }.Concat(command).ToArray());
                host.Click(SettingsButton);
                Pump(() => done(host));
            }
            // This runs after the host is disposed, and it shows that the add-in acknowledged the
            // command on the server.
            Assert.Equal(0, PendingCommands());
        }

        [Fact]
        public void RemoteMessageIsShownAsADesktopAlert()
        {
            RunCommand(host => Alerts().Contains("Hello from the admin"), "command", "10000", "message", "Hello from the admin");
        }

        [Fact]
        public void RemoteBlockEndsTheSession()
        {
            RunCommand(host => Stored("cookiestring") == "" && Alerts().Contains(Translate.GetString("rmcblockmessage")), "command", "10002");
        }

        [Fact]
        public void RemoteWipeDeletesTheSettings()
        {
            RunCommand(host => Stored("username") == "" && Alerts().Contains(Translate.GetString("rmcwipemessage")), "command", "10001");
            // A fresh SettingsManager reads the store again, and the server URL is empty after the
            // wipe.
            Assert.Equal("", new SettingsManager().GetSettings().ServerUrl);
        }

        [Fact]
        public void RemoteSendLogsUploadsTheLogToThePayloadFolder()
        {
            // The log is uploaded into the folder named by the payload.
            RunCommand(host => File.Exists(host.Disk("/alice/Documents/addin.log")), "command", "10012", "payload", "/alice/Documents");
        }

        [Fact]
        public void RemoteSettingsAreKeptInTheStore()
        {
            // The payload's XML carries the settings, and each of them is written to the store,
            // not just the one that is waited for.
            RunCommand(host => Stored("autouploadsize") == "7", "command", "10013",
                "payload", "<outlookaddin><settings><autoupload>1</autoupload><autouploadsize>7</autouploadsize></settings></outlookaddin>");
            Assert.Equal("1", Stored("autoupload"));
        }

        // ---- issue 8: share from the server, file browser, side panel, auto-upload ----

        private static void ShareReport(OutlookHost host, string buttonKey)
        {
            // Opens the share form, browses to the sample document, selects it and presses the
            // button with the translated caption for the given key.
            host.Click(ShareFrom);
            ShareForm form = Shown<ShareForm>();
            Browse(Find<Navigator>(form), "/alice/Documents");
            SelectItem(Find<FileList>(form), "Report.docx");
            Press(form, Translate.GetString(buttonKey));
        }

        [Theory]
        [InlineData("top")]
        [InlineData("end")]
        public void ShareFromPutsTheLinkAndNoteAtTheInsertionPoint(string point)
        {
            using (var host = new OutlookHost(m_server, settings: s => { s.EmailSetting.InsertionPoint = point; s.EmailSetting.MessageNote = "Regards"; }))
            {
                Ol.MailItem mail = host.App.NewMail(Ol.OlEditorType.olEditorHTML).Mail;
                mail.HTMLBody = "Hello";
                ShareReport(host, "addsharelinktoemail");
                Pump(() => mail.HTMLBody.Contains("Regards"));
                string link = "<br/>Attachment: Report.docx<br/>Download link: <a href='" + m_server.Url + "/url/";
                // At the top, the body starts with the link block; at the end, the link block
                // follows the existing "Hello". In both cases the block begins with a line break.
                Assert.StartsWith(point == "top" ? link : "Hello" + link, mail.HTMLBody);
            }
        }

        [Fact]
        public void ShareFromGivesThePasswordOfAProtectedShare()
        {
            using (var host = new OutlookHost(m_server))
            {
                // A share type of "1" in the key store makes the share protected, so a password
                // line follows the link.
                new KeyValueData().upsertKeyValue("sharetype", "1");
                Ol.MailItem mail = host.App.NewMail(Ol.OlEditorType.olEditorHTML).Mail;
                ShareReport(host, "addsharelinktoemail");
                Pump(() => mail.HTMLBody.Contains("</a><br/>Password:"));
            }
        }

        [Fact]
        public void ShareFromAttachesTheFileInAttachmentMode()
        {
            using (var host = new OutlookHost(m_server, settings: s => s.EmailSetting.ShareMethod = "attachment"))
            {
                Ol.MailItem mail = host.App.NewMail(Ol.OlEditorType.olEditorHTML).Mail;
                ShareReport(host, "Add");
                Pump(() => mail.Attachments.Count == 1);
                Assert.Equal("Report.docx", mail.Attachments[1].FileName);
            }
        }

        [Fact]
        public void ShareFromWritesIntoTheInlineReplyWhenNoInspectorIsOpen()
        {
            using (var host = new OutlookHost(m_server))
            {
                // No inspector is open, so the reply attached to the explorer as its inline
                // response is where the link is written.
                Ol.MailItem reply = new Ol.MailItem();
                host.Explorer.InlineResponse = reply;
                ShareReport(host, "addsharelinktoemail");
                Pump(() => reply.HTMLBody.Contains("Attachment: Report.docx"));
            }
        }

        [Fact]
        public void ShareTextFollowsTheTemplateAndTheEditor()
        {
            using (var host = new OutlookHost(m_server))
            {
                // The default template uses an HTML anchor while the active mail is in the HTML
                // editor.
                Assert.Equal("Attachment: a.txt<br/>Download link: <a href='u'>u</a>", Helper.FormatShareLink("a.txt", "u", ""));
                // A plain-text mail gets the URL itself.
                host.App.NewMail(Ol.OlEditorType.olEditorText);
                Assert.Equal("Attachment: a.txt<br/>Download link: u", Helper.FormatShareLink("a.txt", "u", ""));
                // The template's placeholders are replaced in place: "#filename#: #url_link#
                // #password#" with "a.txt", "u" and "p" gives "a.txt: u Password: p".
                new KeyValueData().upsertKeyValue("sharetext", "#filename#: #url_link# #password#");
                Assert.Equal("a.txt: u Password: p", Helper.FormatShareLink("a.txt", "u", "p"));
            }
        }

        [Fact]
        public void FileBrowserMakesAFolderUploadsAndDownloads()
        {
            using (var host = new OutlookHost(m_server))
            {
                host.Click(FileBrowserButton);
                FileBrowser browser = Shown<FileBrowser>();
                FileList list = Find<FileList>(browser);
                Browse(Find<Navigator>(browser), "/alice/Documents");
                Find<TextBox>(browser).Text = "Drafts";
                Press(browser, Translate.GetString("newfolder"));
                SelectItem(list, "Drafts");
                host.FileToChoose = host.LocalFile("upload.txt", 20);
                Press(browser, Translate.GetString("upload"));
                SelectItem(list, "upload.txt");
                // The file name is new on each run, so no earlier download can satisfy the wait on
                // the target's existence and size.
                string target = Path.Combine(m_server.Temp, Guid.NewGuid().ToString("N") + ".txt");
                host.FileToChoose = target;
                Press(browser, "Download");
                Pump(() => File.Exists(target) && new FileInfo(target).Length == 20);
                Assert.True(Directory.Exists(host.Disk("/alice/Documents/Drafts")));
            }
        }

        [Fact]
        public void SidePanelListsTheSelectedFolderAndLogoutClearsIt()
        {
            using (var host = new OutlookHost(m_server))
            {
                // The forms manager has a single item, and FormFor gets the side panel belonging
                // to the Inbox folder.
                ADXOlFormsCollectionItem item = host.Module.Components<ADXOlFormsManager>().Single().Items.Single();
                BrowserSidePanel panel = (BrowserSidePanel)item.FormFor("Inbox", false);
                panel.Show();
                Browse(Find<Navigator>(panel), "/alice");
                TreeView tree = Find<TreeView>(panel);
                // The tree's first node is the root, its first child is the user's folder, and
                // that folder's children are listed beneath it.
                Assert.Contains("Documents", tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));

                host.Click(SettingsButton);
                AccountSettings account = AccountPage();
                Press(account, "Logout");
                Pump(() => Says(account, Translate.GetString("loggedout")));
                // Logging out empties the side panel's tree and clears the stored cookie.
                Assert.Equal(0, tree.Nodes[0].Nodes.Count);
                Assert.Equal("", Stored("cookiestring"));
            }
        }

        /// <summary>
        /// The limit is 1 MB: a file one byte over it is shared instead of attached, and a file of
        /// exactly 1 MB stays attached.
        /// </summary>
        [Theory]
        [InlineData(1024 * 1024 + 1, 0)]
        [InlineData(1024 * 1024, 1)]
        public void AttachmentsAboveTheSizeAreSharedAndSendingDisconnects(int size, int attached)
        {
            using (var host = new OutlookHost(m_server, settings: s => { s.UploadSetting.AutoUpload = "1"; s.UploadSetting.AutoUploadSize = 1; s.UploadSetting.UploadPath = "/alice/Documents"; }))
            {
                Ol.MailItem mail = host.App.NewMail(Ol.OlEditorType.olEditorHTML).Mail;
                string file = host.LocalFile("film" + size + ".mp4", size);
                mail.Attachments.Add(file, Type.Missing, Type.Missing, Type.Missing);
                Assert.Equal(attached, mail.Attachments.Count);
                if (attached == 0)
                    Pump(() => mail.HTMLBody.Contains("Attachment: film" + size + ".mp4"));

                // The module's private item-events object holds the open mail while it is being
                // composed and lets go of it once the mail is sent.
                OutlookItemEvents events = (OutlookItemEvents)typeof(AddinModule).GetField("outlookItemEvents", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(host.Module);
                Assert.NotNull(events.ItemObj);
                host.App.Send(mail);
                Assert.Null(events.ItemObj);
            }
        }
    }
}
