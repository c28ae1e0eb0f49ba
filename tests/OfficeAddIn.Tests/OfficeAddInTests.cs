/*
 * Drives the document add-in from end to end. Each test builds an Office object for one
 * application and logs in against the shared server fixture. It then clicks ribbon buttons or form
 * controls and checks the message boxes collected in office.Messages, the settings read through
 * Utility, the local file records in FileData and the files on the server's disk. All tests share
 * one ServerFixture through the "server" collection, so they run one after another. Settings and
 * login state can outlive a test, and work that finishes later is awaited through Pump with the
 * expected end state as its condition.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FC_Office_AddIn;
using OfficeStandIn;
using Server.Tests;
using Xunit;
using ZENLANIX.Office.Common;
using Excel = Microsoft.Office.Interop.Excel;
using Word = Microsoft.Office.Interop.Word;

namespace OfficeAddIn.Tests
{
    /// <summary>
    /// 001's jobs as a user runs them in the host: ribbon buttons clicked, forms driven through
    /// their controls, against the CloudServer.
    /// </summary>
    [Collection("server")]
    public class OfficeAddInTests
    {
        private readonly ServerFixture m_Server;

        public OfficeAddInTests(ServerFixture server)
        {
            m_Server = server;
            // xUnit makes a new instance of this class for each test while the fixture is shared,
            // so Seed runs before every test. Each test then starts from the seeded server state
            // rather than from what an earlier test changed or deleted.
            m_Server.Seed();
        }

        [Fact]
        public void SettingsLogsInRefusesAWrongPasswordWithTheServersMessageAndLogsOut()
        {
            using (Office office = new Office("word"))
            {
                office.Click("Settings");
                Assert.True(FrmSettingsNew.getInstance.Visible);
                // An earlier test may have left the account logged in, with Login disabled.
                ((Button)Office.Field(FrmSettingsNew.getInstance, "btnLogout")).PerformClick();
                office.Login(m_Server.Url, "alice", "wrong");
                // The refusal arrives as a message box. The test waits until exactly one is
                // recorded, expects the server's text word for word, and expects that no cookie
                // was stored.
                Office.Pump(() => office.Messages.Count == 1);
                Assert.Equal("Invalid username or password", office.Messages[0]);
                Assert.Equal("", Utility.ReadSettings().CookieString);

                // After a good login the domain is stored as plain text, while the username and
                // the cookie are stored encrypted and must be read back through
                // StringCipher.Decrypt.
                office.Login(m_Server.Url, "alice", "secret");
                Settings settings = Utility.ReadSettings();
                Assert.Equal(m_Server.Url, settings.Domain);
                Assert.Equal("alice", StringCipher.Decrypt(settings.Username));
                string cookie = StringCipher.Decrypt(settings.CookieString);
                Assert.NotEqual("", cookie);

                // Logout empties the stored cookie. The lines after it load the old cookie back
                // into HttpManager and ask the server for its authentication info. The answer must
                // say not authenticated, which shows the session ended on the server and was not
                // only forgotten locally.
                FrmSettingsNew.getInstance.Logout();
                Assert.Equal("", Utility.ReadSettings().CookieString);
                HttpManager.TONIDOCOOKIECOLLECTION = HttpManager.parseHeader(cookie);
                string reply;
                HttpManager.HttpPost(m_Server.Url + "/core/getauthenticationinfo", new System.Collections.Specialized.NameValueCollection(), out reply);
                Assert.Contains("<authenticated>0</authenticated>", reply);
            }
        }

        [Fact]
        public void OpenBrowsesWithDoubleClickBackAndHomeAndRefusesAFolderOrNoSelection()
        {
            using (Office office = new Office("word"))
            {
                office.Login(m_Server.Url, "alice", "secret");
                office.Click("Open");
                // A double-click on a row opens that folder and Back returns one level. Select on
                // a folder row is refused, and Home returns to the root listing.
                FrmFileFolderChooser chooser = Office.Shown<FrmFileFolderChooser>();
                DataGridView grid = Office.Control<DataGridView>(chooser, "grdFileList");
                Office.DoubleClickRow(chooser, "alice");
                Office.DoubleClickRow(chooser, "Documents");
                Office.Row(chooser, "Report.docx");
                Office.Control<Button>(chooser, "btnBack").PerformClick();
                Office.Row(chooser, "Documents");
                // Selecting a folder instead of a file is what produces the single "Invalid
                // Selection" message asserted at the end, and no file becomes active.
                Office.Select(chooser, "Documents");
                Office.DoubleClickRow(chooser, "Documents");
                Office.Row(chooser, "Report.docx");
                Office.Control<Button>(chooser, "btnHome").PerformClick();
                // After Home the grid holds exactly one row, the user's own root folder, which the
                // condition checks through the "File Name" cell.
                Office.Pump(() => grid.Rows.Count == 1 && (string)grid.Rows[0].Cells["File Name"].Value == "alice");
                Assert.Equal(new[] { "Invalid Selection. Select a valid File." }, office.Messages);
                Assert.Null(office.App.ActiveFile);
            }
        }

        [Theory]
        [InlineData("word", "Report.docx")]
        [InlineData("excel", "Budget.xlsx")]
        [InlineData("powerpoint", "Slides.pptx")]
        public void OpenDownloadsAndOpensTheFileAndSaveUploadsTheChangeAsANewVersion(string app, string name)
        {
            using (Office office = new Office(app))
            {
                office.Login(m_Server.Url, "alice", "secret");
                // The opened file lives at a local path, and FileData links that local full name
                // to the remote path. A document without such a link makes Save go to the folder
                // chooser instead, as a later test shows.
                OfficeFile file = office.OpenRemote(name);
                Assert.Equal("First text of " + name, file.Text);
                Assert.Equal("/alice/Documents/" + name, new FileData().GetFileDetail(file.FullName).RemotePath);

                file.Text = "Changed in " + app;
                office.Click("Save");
                // The upload is checked on the server's disk first and then through getversions,
                // whose createdby entry shows a version made by the logged-in user. An empty
                // Messages list means no error box was shown.
                Office.Pump(() => File.ReadAllText(m_Server.Disk("/alice/Documents/" + name)) == "Changed in " + app);
                string versions = m_Server.Post("alice", "secret", "/core/getversions", "filepath", "/alice/Documents", "filename", name);
                Assert.Contains("<createdby>alice</createdby>", versions);
                Assert.Empty(office.Messages);
            }
        }

        [Fact]
        public void AFailedDownloadIsReportedAndTheChooserOpensTheNextChoiceOnce()
        {
            using (Office office = new Office("word"))
            {
                office.Login(m_Server.Url, "alice", "secret");
                // The empty file is written so that it appears in the chooser's listing, then
                // deleted once its row is shown, so selecting it makes the download fail.
                File.WriteAllText(m_Server.Disk("/alice/Documents/Empty.docx"), "");
                office.Click("Open");
                FrmFileFolderChooser chooser = Office.Shown<FrmFileFolderChooser>();
                int selected = 0;
                // Counts how many times SelectFile is raised. After the failed attempt, one more
                // selection must raise it exactly once, not once per earlier attempt.
                chooser.SelectFile += (sender, args) => selected++;
                Office.DoubleClickRow(chooser, "alice");
                Office.DoubleClickRow(chooser, "Documents");
                Office.Row(chooser, "Empty.docx");
                File.Delete(m_Server.Disk("/alice/Documents/Empty.docx"));
                Office.Select(chooser, "Empty.docx");
                Office.Pump(() => office.Messages.Count == 1);
                Assert.Equal("Download File Failed.", office.Messages[0]);
                Assert.Null(office.App.ActiveFile);

                Office.Select(chooser, "Report.docx");
                Office.Pump(() => office.App.ActiveFile != null && selected > 0);
                // DoEvents lets any event handlers still queued run before the count is checked,
                // so a second SelectFile left over from the failed attempt would show up as 2.
                Application.DoEvents();
                Assert.Equal("First text of Report.docx", office.App.ActiveFile.Text);
                Assert.Equal(1, selected);
            }
        }

        [Fact]
        public void SelectIsRefusedWhileADownloadRuns()
        {
            using (Office office = new Office("word"))
            {
                office.Login(m_Server.Url, "alice", "secret");
                // 30,000,000 zero bytes make the download last long enough for the second Select
                // on the same row to arrive while it still runs. That second Select must be
                // ignored, giving one opened file and no message.
                File.WriteAllBytes(m_Server.Disk("/alice/Documents/Large.docx"), new byte[30000000]);
                office.Click("Open");
                FrmFileFolderChooser chooser = Office.Shown<FrmFileFolderChooser>();
                Office.DoubleClickRow(chooser, "alice");
                Office.DoubleClickRow(chooser, "Documents");
                Office.Select(chooser, "Large.docx");
                Office.Select(chooser, "Large.docx");
                Office.Pump(() => office.App.ActiveFile != null);
                Assert.Equal("Large.docx", office.App.ActiveFile.Name);
                Assert.Empty(office.Messages);
                // The large file is removed here so it does not stay on the fixture's disk after
                // the test.
                File.Delete(m_Server.Disk("/alice/Documents/Large.docx"));
            }
        }

        [Fact]
        public void AFileLockedByAnotherUserOpensReadOnlyWhenConfirmedAndIsNotSaved()
        {
            using (Office office = new Office("word"))
            {
                office.Login(m_Server.Url, "alice", "secret");
                // The file is locked under another account. Answer Yes accepts the offer to open
                // it read-only, and the record of the opened file must then be marked Locked.
                m_Server.LockAsBob("Locked.docx", false);
                office.Answer = DialogResult.Yes;
                OfficeFile file = office.OpenRemote("Locked.docx");
                Assert.Equal("This file is locked for editing by bob. Open the file Read-Only?", office.Messages.Single());
                Assert.True(new FileData().GetFileDetail(file.FullName).Locked);

                // OK answers the error box that the save raises. The second message must start
                // with the lock refusal, and the server copy must keep its first text.
                office.Answer = DialogResult.OK;
                file.Text = "Changed by alice";
                office.Click("Save");
                Office.Pump(() => office.Messages.Count == 2);
                Assert.StartsWith("File is locked for editing and cannot be saved.", office.Messages[1]);
                Assert.Equal("First text of Locked.docx", File.ReadAllText(m_Server.Disk("/alice/Documents/Locked.docx")));
            }
        }

        [Fact]
        public void SaveOfADocumentWithoutRemotePathGoesToTheFolderChooserAndUploadsThere()
        {
            using (Office office = new Office("excel"))
            {
                office.Login(m_Server.Url, "alice", "secret");
                // A workbook opened from a local path has no FileData record with a remote path,
                // so Save opens the folder chooser, and UploadToDocuments picks the Documents
                // folder there.
                string local = Path.Combine(m_Server.Temp, "Local.xlsx");
                File.WriteAllText(local, "Local workbook");
                office.App.OpenFile(local);
                office.Click("Save");
                Office.UploadToDocuments();
                Office.Pump(() => File.Exists(m_Server.Disk("/alice/Documents/Local.xlsx")));
                Assert.Equal("Local workbook", File.ReadAllText(m_Server.Disk("/alice/Documents/Local.xlsx")));
            }
        }

        [Fact]
        public void SaveAsSavesLocallyThenUploadsToTheChosenFolder()
        {
            using (Office office = new Office("powerpoint"))
            {
                office.Login(m_Server.Url, "alice", "secret");
                OfficeFile file = office.OpenRemote("Slides.pptx");
                file.Text = "Saved as a new deck";
                string local = Path.Combine(m_Server.Temp, "Deck.pptx");
                // SaveAsPath is the path given to the Save As dialog. The file is written there
                // locally and becomes the active file before the folder chooser uploads it.
                office.SaveAsPath = local;
                office.Click("SaveAs");
                Assert.Equal("Saved as a new deck", File.ReadAllText(local));
                Assert.Equal(local, office.App.ActiveFile.FullName);
                Office.UploadToDocuments();
                Office.Pump(() => File.Exists(m_Server.Disk("/alice/Documents/Deck.pptx")));
                Assert.Equal("Saved as a new deck", File.ReadAllText(m_Server.Disk("/alice/Documents/Deck.pptx")));
            }
        }

        [Theory]
        [InlineData("word", "Old.doc")]
        [InlineData("excel", "Old.xls")]
        public void SaveAsA97To2003NameWritesThatFormat(string app, string name)
        {
            using (Office office = new Office(app))
            {
                office.Login(m_Server.Url, "alice", "secret");
                office.App.NewFile();
                string local = Path.Combine(m_Server.Temp, name);
                office.SaveAsPath = local;
                office.Click("SaveAs");
                Assert.Equal(local, office.App.ActiveFile.FullName);
                // A .doc or .xls name must select the 97–2003 format: SaveFormat
                // wdFormatDocument97 for Word and FileFormat xlExcel8 for Excel.
                if (app == "word")
                    Assert.Equal((int)Word.WdSaveFormat.wdFormatDocument97, ((Word.Document)office.App.ActiveFile).SaveFormat);
                else
                    Assert.Equal(Excel.XlFileFormat.xlExcel8, ((Excel.Workbook)office.App.ActiveFile).FileFormat);
                // After the local save, the folder chooser must appear and list the user's root
                // folder, which shows that the upload step still follows.
                Office.Pump(() => Office.Shown<FrmFolderChooser>() != null && Office.Shown<FrmFolderChooser>().Controls.OfType<ListBox>().Single().Items.Contains("alice"));
            }
        }

        [Fact]
        public void SaveAsToAFolderThatCannotBeWrittenSaysSoAndUploadsNothing()
        {
            using (Office office = new Office("word"))
            {
                office.Login(m_Server.Url, "alice", "secret");
                office.App.NewFile();
                // A file cannot be written under /proc, so Save As reports the local failure
                // exactly once and stops before any folder chooser appears.
                office.SaveAsPath = "/proc/Report.docx";
                office.Click("SaveAs");
                Assert.StartsWith("Cannot Save to Local Path. Upload Cancelled.", office.Messages.Single());
                Assert.Null(Office.Shown<FrmFolderChooser>());
            }
        }

        [Fact]
        public void AddinInitializeDeletesOldDownloadFoldersAndTheirRecords()
        {
            // The app folder name is set before the Office object is built, because building it
            // runs the add-in's start-up, which is expected to clear old download folders.
            Utility.APPFOLDERNAME = "talterexofficeaddin";
            string old = Utility.GetDownloadPath(Guid.NewGuid().ToString());
            File.WriteAllText(old + @"\Old.docx", "old download");
            // Adds a record that links a file in the old folder to a remote path. After start-up
            // the folder must be gone, and the record must read back with an empty RemotePath.
            new FileData().upsertFile(new FileDetail(old + @"\Old.docx", "/alice/Old.docx", "Old.docx", "word", DateTime.Now, false));
            using (Office office = new Office("word"))
            {
                Assert.False(Directory.Exists(old));
                Assert.Equal("", new FileData().GetFileDetail(old + @"\Old.docx").RemotePath);
            }
        }

        [Fact]
        public void RemoteAdminMessageBlockAndWipeTakeEffectAtTheNextOpen()
        {
            using (Office office = new Office("word"))
            {
                office.Login(m_Server.Url, "alice", "secret");
                // A queued command is picked up at the next Open. This one only shows its message,
                // with a line break appended.
                m_Server.QueueRmc("userid", "alice", "command", "10000", "message", "Hello from admin");
                office.OpenRemote("Report.docx");
                Assert.Equal("Hello from admin" + Environment.NewLine, office.Messages.Single());

                m_Server.QueueRmc("userid", "alice", "command", "10002", "message", "Device blocked");
                // Deleting the lastrmccommandcheck key makes the next Open check the server again,
                // so the command just queued is picked up.
                new KeyValueData().deleteKey("lastrmccommandcheck");
                office.Click("Open");
                Assert.Equal("Device blocked" + Environment.NewLine, office.Messages.Last());
                // Besides its message, this command logs the user out, which leaves an empty
                // stored username.
                Assert.Equal("", Utility.ReadSettings().Username);

                office.Login(m_Server.Url, "alice", "secret");
                m_Server.QueueRmc("userid", "alice", "command", "10001", "message", "Device wiped");
                new KeyValueData().deleteKey("lastrmccommandcheck");
                office.Click("Open");
                Assert.Equal("Device wiped" + Environment.NewLine, office.Messages.Last());
                Assert.Equal("", Utility.ReadSettings().Username);
                // This command also empties the temp download folders, and no file chooser opens
                // after it.
                Assert.Empty(Utility.GetDirectoriesInTempFolder());
                Assert.Null(Office.Shown<FrmFileFolderChooser>());
            }
        }

        [Fact]
        public void IsLockedOnlyForAFileLockedByAnotherUser()
        {
            using (Office office = new Office("word"))
            {
                office.Login(m_Server.Url, "alice", "secret");
                // FileManager is not public, so it is created through Activator with nonPublic set
                // to true, and its private IsLocked is called by reflection. There are three
                // cases: unlocked, locked by the same user with readlock 0, and locked by another
                // account with a read lock. Only the last counts as locked.
                object fileManager = Activator.CreateInstance(typeof(FrmSettingsNew).Assembly.GetType("FC_Office_AddIn.FileManager"), true);
                MethodInfo isLocked = fileManager.GetType().GetMethod("IsLocked", BindingFlags.Instance | BindingFlags.NonPublic);
                Assert.False((bool)isLocked.Invoke(fileManager, new object[] { "/alice/Documents/Budget.xlsx" }));
                m_Server.Post("alice", "secret", "/core/lock", "path", "/alice/Documents/Budget.xlsx", "readlock", "0");
                Assert.False((bool)isLocked.Invoke(fileManager, new object[] { "/alice/Documents/Budget.xlsx" }));
                m_Server.Post("alice", "secret", "/core/unlock", "path", "/alice/Documents/Budget.xlsx");
                m_Server.LockAsBob("Budget.xlsx", true);
                Assert.True((bool)isLocked.Invoke(fileManager, new object[] { "/alice/Documents/Budget.xlsx" }));
                // The other account's lock is released here so later tests find Budget.xlsx
                // unlocked.
                m_Server.Post("bob", "pw2", "/core/unlock", "path", "/alice/Documents/Budget.xlsx");
            }
        }

        [Fact]
        public void LocalDownloadPathStaysInsideTheDownloadFolder()
        {
            // GetLocalDownloadPath joins a download folder and a remote name and must keep the
            // result inside that folder. "a.docx" gives folder\a.docx. sub\..\..\b.docx, which
            // would climb above the folder, still gives folder\b.docx. ".." and "" both give null.
            MethodInfo path = typeof(FrmFileFolderChooser).GetMethod("GetLocalDownloadPath", BindingFlags.Static | BindingFlags.NonPublic);
            string folder = Path.Combine(Path.GetTempPath(), "downloads");
            Assert.Equal(folder + @"\a.docx", path.Invoke(null, new object[] { folder, "a.docx" }));
            Assert.Equal(folder + @"\b.docx", path.Invoke(null, new object[] { folder, @"sub\..\..\b.docx" }));
            Assert.Null(path.Invoke(null, new object[] { folder, ".." }));
            Assert.Null(path.Invoke(null, new object[] { folder, "" }));
        }
    }
}
