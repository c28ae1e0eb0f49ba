/*
 * Runs the helper add-in's task pane in a Host for one Office application per test. Each test
 * opens documents inside the Drive mount, works the pane's Telerik controls and forms, and checks
 * the results on the server through the fixture's requests. The fixture is never reset between
 * tests, so tests that change server state work on separate documents. Waits are passed to
 * Host.Pump as the expected end state, while dialogs are answered through Host.Answer and read
 * through Host.Alerts.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddinExpress.MSO;
using FC_OfficeHelper_AddIn;
using FC_OfficeHelper_AddIn.Common;
using FC_OfficeHelper_AddIn.Library;
using OfficeStandIn;
using Telerik.WinControls.UI;
using Xunit;

namespace OfficeHelper.Tests
{
    /// <summary>
    /// The add-in's jobs as a user runs them in Office, against the Drive client and the CloudServer.
    /// </summary>
    [Collection("drive")]
    public class HelperJobTests
    {
        readonly DriveFixture drive;

        public HelperJobTests(DriveFixture drive)
        {
            this.drive = drive;
        }

        static T Find<T>(Control root, string name) where T : Control
        {
            // Searches the whole control tree below root and matches either Name or the visible
            // Text, so buttons can be found by caption such as "OK" or "Send". First throws when
            // nothing matches.
            return Host.All(root).OfType<T>().First(c => c.Name == name || c.Text == name);
        }

        [Fact]
        public void OpeningADocumentOfTheClientFolderShowsItsPaneAndLocksIt()
        {
            // The comment is posted before the document opens, so the pane's comment list must
            // show it once it has loaded.
            drive.Post("alice", "/core/addcommentforitem", "fullpath", "/alice/Documents/Report.docx", "parent", "/alice/Documents", "isfile", "1", "text", "Check the totals");
            using (var host = new Host(ADXOfficeHostApp.ohaWord))
            {
                host.Open(drive.Doc("Report.docx"));

                // The file-info label is the only label that holds HTML, and it shows the path
                // relative to the mount. Opening the document also takes the lock for the current
                // user.
                Assert.Contains("/My Files/Documents/Report.docx", host.Labels.Single(l => l.Contains("<html>")));
                Assert.Contains("<lockedby>alice</lockedby>", drive.LockInfo("Report.docx"));
                Host.Pump(() => host.Labels.Contains(ZENLANIX.Common.Translator.Translate.GetString("noownershareavailable")));
                Host.Pump(() => Host.All(host.Pane).OfType<RadChat>().Single().Controls.OfType<ListBox>().Single().Items.Cast<object>().Any(m => m.ToString().Contains("Check the totals")));

                // Opening a file outside the mount must hide the pane.
                host.App.OpenFile(drive.Outside);
                Host.Pump(() => !host.Pane.Visible);
            }
        }

        [Fact]
        public void ATeamFoldersDocumentShowsItsFileInfo()
        {
            using (var host = new Host(ADXOfficeHostApp.ohaWord))
            {
                host.Open(Path.Combine(drive.Mount, "Team Folders", "Projects", "Roadmap.docx"));
                // A team folder file shows its path under /Team Folders rather than under /My
                // Files.
                Assert.Contains("/Team Folders/Projects/Roadmap.docx", host.Labels.Single(l => l.Contains("<html>")));
            }
        }

        [Fact]
        public void LockSwitchesAndTimersFollowTheServer()
        {
            using (var host = new Host(ADXOfficeHostApp.ohaExcel))
            {
                host.Open(drive.Doc("Budget.xlsx"));
                // Judged by what each click changes on the server, switches[0] is the lock and
                // switches[1] is the read lock.
                RadToggleSwitch[] switches = Host.All(host.Pane).OfType<RadToggleSwitch>().ToArray();

                // Opening locked the file, so the first click unlocks it, the second locks it
                // again, and the read-lock click sets readlock 1. Each wait checks both the server
                // and the switch value.
                Host.Click(switches[0]);
                Host.Pump(() => drive.LockInfo("Budget.xlsx").Contains("<locked>0</locked>") && !switches[0].Value);
                Host.Click(switches[0]);
                Host.Pump(() => drive.LockInfo("Budget.xlsx").Contains("<locked>1</locked>") && switches[0].Value);
                Host.Click(switches[1]);
                Host.Pump(() => drive.LockInfo("Budget.xlsx").Contains("<readlock>1</readlock>") && switches[1].Value);

                // The lock timer keeps the lock; the pane timer brings in what changed on the server.
                System.Threading.Thread.Sleep(1500);
                // After 1.5 seconds the read lock must still be held. A comment posted straight to
                // the server must then appear in the pane's list without any click.
                Assert.Contains("<readlock>1</readlock>", drive.LockInfo("Budget.xlsx"));
                drive.Post("alice", "/core/addcommentforitem", "fullpath", "/alice/Documents/Budget.xlsx", "parent", "/alice/Documents", "isfile", "1", "text", "Rent goes up");
                Host.Pump(() => Host.All(host.Pane).OfType<RadChat>().Single().Controls.OfType<ListBox>().Single().Items.Count == 1);
            }
        }

        [Fact]
        public void SharingFromThePaneChangesTheShareOnTheServer()
        {
            using (var host = new Host(ADXOfficeHostApp.ohaWord))
            {
                host.Open(drive.Doc("Memo.docx"));
                // The share link is found by its translated "createshare" text and must be visible
                // before it is clicked. The click creates a public share, and getshareforpath then
                // reports allowpublicaccess 1.
                RadLabel link = Host.All(host.Pane).OfType<RadLabel>().First(l => l.Text == ZENLANIX.Common.Translator.Translate.GetString("createshare"));
                Host.Pump(() => link.Visible);
                Host.Click(link);
                Form basic = Application.OpenForms.OfType<ShareBasicForm>().Single();
                string share = drive.Post("alice", "/core/getshareforpath", "path", "/alice/Documents/Memo.docx");
                Assert.Contains("<allowpublicaccess>1</allowpublicaccess>", share);

                Find<RadButton>(basic, "Advanced").PerformClick();
                Form advanced = Application.OpenForms.OfType<ShareAdvanced>().Single();
                Find<RadioButton>(advanced, "radPrivateShare").Checked = true;
                LinkLabel addGuest = Find<LinkLabel>(advanced, "linkLabelAddUser");
                // LinkLabel offers no public way to raise LinkClicked, so OnLinkClicked is invoked
                // by reflection with the label's first link. This opens the dialog where the guest
                // name is typed.
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(addGuest, new object[] { new LinkLabelLinkClickedEventArgs(addGuest.Links[0]) });
                Form guest = Application.OpenForms.OfType<TextBoxDialog>().Single();
                Host.All(guest).OfType<TextBox>().Single().Text = "bob";
                Find<Button>(guest, "OK").PerformClick();
                Find<TextBox>(advanced, "txtShareName").Text = "Memo for bob";
                Find<RadButton>(advanced, "btnSave").PerformClick();

                // The reply must carry the saved settings, private access and the new name. Its
                // share id is then used to check that the guest has access.
                share = drive.Post("alice", "/app/websharepro/quickshare", "sharelocation", "/alice/Documents/Memo.docx");
                Assert.Contains("<allowpublicaccess>0</allowpublicaccess>", share);
                Assert.Contains("<sharename>Memo for bob</sharename>", share);
                string shareId = share.Split(new[] { "<shareid>", "</shareid>" }, StringSplitOptions.None)[1];
                Assert.Contains("<name>bob</name>", drive.Post("alice", "/core/getuseraccessforshare", "shareid", shareId));

                // A private share that keeps a public upload flag stays private when the dialog opens again.
                drive.Post("alice", "/core/setallowpublicaccess", "shareid", shareId, "allowpublicaccess", "0", "allowpublicupload", "1");
                // Reopening Advanced on this private share must leave allowpublicaccess at 0
                // despite the allowpublicupload flag set just before.
                Host.Click(link);
                Find<RadButton>(Application.OpenForms.OfType<ShareBasicForm>().Last(), "Advanced").PerformClick();
                Assert.Contains("<allowpublicaccess>0</allowpublicaccess>", drive.Post("alice", "/core/getshareforpath", "path", "/alice/Documents/Memo.docx"));

                // Remove asks for confirmation, which is answered Yes. getshareforpath must then
                // return result 0, and the link must go back to the createshare text.
                Host.Answer("Yes", () => Find<RadButton>(advanced, "btnRemoveShare").PerformClick());
                Assert.Contains("<result>0</result>", drive.Post("alice", "/core/getshareforpath", "path", "/alice/Documents/Memo.docx"));
                Host.Pump(() => link.Text == ZENLANIX.Common.Translator.Translate.GetString("createshare"));

                // A team folder document isn't alice's to share: the server's refusal is shown, not the share she had before.
                host.Open(Path.Combine(drive.Mount, "Team Folders", "Projects", "Roadmap.docx"));
                Host.Click(link);
                Host.Pump(() => Host.Alerts().Any(a => a.Contains("Roadmap.docx")));
                Assert.Empty(Application.OpenForms.OfType<ShareBasicForm>());
            }
        }

        [Fact]
        public void VersionsFollowUploadsAndCommentsAreAdded()
        {
            using (var host = new Host(ADXOfficeHostApp.ohaWord))
            {
                OfficeFile file = host.Open(drive.Doc("Minutes.docx"));
                RadCollapsiblePanel versions = Host.All(host.Pane).OfType<RadCollapsiblePanel>().Single(p => p.HeaderText == "Versions");
                // The translated version line for the current user, formatted with "You" and an
                // empty second value. The label's lines that start with it are counted.
                string mine = string.Format(ZENLANIX.Common.Translator.Translate.GetString("versioninfotext"), "You", "");
                // Each pass saves, syncs and expects one more version line, so the count is 1 on
                // the first pass and 2 on the second.
                for (int shown = 1; shown <= 2; shown++)
                {
                    file.Text = "Draft " + (shown + 1);
                    file.Save();
                    drive.Sync();
                    Host.Pump(() => host.Labels.Any(l => l.Split('\n').Count(line => line.StartsWith(mine)) == shown));
                    // The section keeps its height over the pane's refreshes: the header and each version line.
                    int height = versions.Height;
                    // Pumps for 3.5 seconds so pane refreshes can run. The section height must
                    // then be unchanged and the label at least 20 pixels per line: 40 for one
                    // version plus the header, 60 for two.
                    DateTime later = DateTime.Now.AddSeconds(3.5);
                    Host.Pump(() => DateTime.Now > later);
                    Assert.Equal(height, versions.Height);
                    Assert.True(Host.All(versions).OfType<RadLabel>().Single().Height >= 20 * (shown + 1));
                }

                RadChat chat = Host.All(host.Pane).OfType<RadChat>().Single();
                // A comment typed and sent from the chat box must appear once in the list and be
                // stored on the server with its text.
                Host.All(chat).OfType<TextBox>().Single().Text = "Approved";
                Find<Button>(chat, "Send").PerformClick();
                Host.Pump(() => chat.Controls.OfType<ListBox>().Single().Items.Count == 1);
                Assert.Contains("<text>Approved</text>", drive.Post("alice", "/core/getcommentsforitem", "fullpath", "/alice/Documents/Minutes.docx"));

                // A document with neither shows none of them.
                host.Open(drive.Doc("Draft.docx"));
                Host.Pump(() => chat.Controls.OfType<ListBox>().Single().Items.Count == 0 && !host.Labels.Any(l => l.Contains(mine)));
            }
        }

        [Fact]
        public void ACommentThatCannotBePostedIsReported()
        {
            using (var host = new Host(ADXOfficeHostApp.ohaWord))
            {
                // Sent before the pane has loaded a document (the host shows it as the document opens).
                AddinController.Instance.Setting = new ZENLANIX.Common.Schema.Settings { ServerUrl = drive.Url, Username = "alice" };
                RadChat chat = Host.All(host.Pane).OfType<RadChat>().Single();
                Host.All(chat).OfType<TextBox>().Single().Text = "Too early";
                Host.Click(Find<Button>(chat, "Send"));
                Host.Pump(() => Host.Alerts().Contains(ZENLANIX.Common.Translator.Translate.GetString("addcommentfailed")));
            }
        }

        [Fact]
        public void SaveIsRefusedUnderAnotherUsersLockAndClosingOrEndingTheSessionUnlocks()
        {
            // The contract is shared with the second account so that account can take a lock on
            // it.
            string shareId = drive.Post("alice", "/app/websharepro/quickshare", "sharelocation", "/alice/Documents/Contract.docx").Split(new[] { "<shareid>", "</shareid>" }, StringSplitOptions.None)[1];
            drive.Post("alice", "/core/addusertoshare", "shareid", shareId, "userid", "bob");
            using (var host = new Host(ADXOfficeHostApp.ohaWord))
            {
                OfficeFile file = host.Open(drive.Doc("Contract.docx"));
                RadToggleSwitch lockSwitch = Host.All(host.Pane).OfType<RadToggleSwitch>().First();
                // The lock switch releases the lock that the open took, leaving room for the other
                // account's lock. LockQueue's entry for the path must then report CanWrite false.
                Host.Click(lockSwitch);
                Host.Pump(() => drive.LockInfo("Contract.docx").Contains("<locked>0</locked>"));
                drive.Post("bob", "/core/lock", "path", "/alice/Documents/Contract.docx", "readlock", "0");
                Host.Pump(() => !LockQueue.Instance.Get("/alice/Documents/Contract.docx").CanWrite);
                // The lock timer leaves bob's lock alone: its ticks try no lock of their own.
                DateTime ticked = DateTime.Now.AddSeconds(2.5);
                Host.Pump(() => DateTime.Now > ticked);
                Assert.DoesNotContain(ZENLANIX.Common.Translator.Translate.GetString("lockmessagefailed"), Host.Alerts());

                file.Text = "Changed while bob holds the lock";
                bool saved = true;
                // Writing to the same path is refused while the other lock is held. Answer clicks
                // OK on the box, and the local file must keep its first text.
                Host.Answer("OK", () => saved = file.Write(file.FullName, false));
                Assert.False(saved);
                Assert.Equal("First draft of Contract.docx", File.ReadAllText(file.FullName));

                drive.Post("bob", "/core/unlock", "path", "/alice/Documents/Contract.docx");
                drive.Post("alice", "/core/lock", "path", "/alice/Documents/Contract.docx", "readlock", "0");
                // OnSessionEnding is not public, so it is called by reflection with null
                // arguments. The lock taken just before must be released.
                typeof(AddinModule).GetMethod("OnSessionEnding", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(host.Module, new object[] { null, null });
                Host.Pump(() => drive.LockInfo("Contract.docx").Contains("<locked>0</locked>"));

                // Reopening takes the lock again, and closing the file must release it.
                host.Open(drive.Doc("Contract.docx"));
                Host.Pump(() => drive.LockInfo("Contract.docx").Contains("<lockedby>alice</lockedby>"));
                file.Close();
                Host.Pump(() => drive.LockInfo("Contract.docx").Contains("<locked>0</locked>"));
            }
        }

        [Fact]
        public void PowerPointSaveAsHidesThePane()
        {
            using (var host = new Host(ADXOfficeHostApp.ohaPowerPoint))
            {
                OfficeFile file = host.Open(drive.Doc("Slides.pptx"));
                // Writing the deck to a .pptx path outside the mount must hide the pane.
                file.Write(Path.ChangeExtension(drive.Outside, ".pptx"), true);
                Host.Pump(() => !host.Pane.Visible);
            }
        }
    }
}
