/*
 * Checks the rules the add-in applies to a document's local path, using the Drive fixture's mount
 * and server. These rules cover how a path under the mount maps to a server path and back to a
 * readable one, which client owns a file, and when a file counts as inside the app folder. It also
 * covers how far ignoring certificate errors reaches and which locks the add-in takes and releases
 * as documents open and close. FileHandler.Instance and AddinController.Instance keep their state
 * between tests, so each test that changes the local path or a setting puts it back in a finally
 * block.
 */
using System.IO;
using System.Net;
using System.Net.Security;
using AddinExpress.MSO;
using FC_OfficeHelper_AddIn;
using FC_OfficeHelper_AddIn.Library;
using OfficeStandIn;
using Xunit;
using ZENLANIX.Common.Schema;

namespace OfficeHelper.Tests
{
    /// <summary>
    /// The rules the jobs rest on: which client owns a document, where it lives on the server, and
    /// when the add-in locks it.
    /// </summary>
    [Collection("drive")]
    public class RuleTests
    {
        readonly DriveFixture drive;

        public RuleTests(DriveFixture drive)
        {
            this.drive = drive;
        }

        /// <summary>
        /// The local path is set first and SetAddinProperties runs on it, so GetRemotePath reads
        /// properties derived from this path and not from the previous one.
        /// </summary>
        static string Remote(string localPath)
        {
            FileHandler.Instance.SetLocalFilePath(localPath);
            AddinController.Instance.SetAddinProperties();
            return FileHandler.Instance.GetRemotePath();
        }

        [Fact]
        public void ClientFolderPathsMapToServerPathsAndBack()
        {
            try
            {
                // Traced cases: Documents under the mount maps into the user's root, "Shared with
                // Me/x" maps to "/SHARED/x", "Network Shares/x" maps to "/EXTERNAL/x", and a file
                // outside the mount gives an empty string.
                Assert.Equal("/alice/Documents/Report.docx", Remote(drive.Doc("Report.docx")));
                Assert.Equal("/SHARED/bob/Plan.docx", Remote(Path.Combine(drive.Mount, "Shared with Me", "bob", "Plan.docx")));
                Assert.Equal("/EXTERNAL/Finance/Q1.xlsx", Remote(Path.Combine(drive.Mount, "Network Shares", "Finance", "Q1.xlsx")));
                Assert.Equal("", Remote(drive.Outside));

                // The readable form goes the other way: the user's root reads as "/My Files" and
                // "/EXTERNAL" reads as the network folder's display name.
                Assert.Equal("/My Files/Documents/Report.docx", FileHandler.Instance.GetReadableRemotePath("/alice/Documents/Report.docx"));
                Assert.Equal("/Network Shares/Finance/Q1.xlsx", FileHandler.Instance.GetReadableRemotePath("/EXTERNAL/Finance/Q1.xlsx"));

                // Without a network folder name, a path under none of the client's folders stays as it is.
                AddinController.Instance.Setting.RmcSetting.RmcClientNetworkFolderDisplayName = "";
                // With the display name empty, "Network Shares" is no longer recognised as the
                // external root, so the path relative to the mount comes back as it is.
                Assert.Equal("/Network Shares/Finance/Q1.xlsx", Remote(Path.Combine(drive.Mount, "Network Shares", "Finance", "Q1.xlsx")));
            }
            finally
            {
                FileHandler.Instance.SetLocalFilePath("");
                // The display name is restored because the same Setting object is read by the
                // later tests.
                AddinController.Instance.Setting.RmcSetting.RmcClientNetworkFolderDisplayName = "Network Shares";
            }
        }

        [Fact]
        public void OnlyDocumentsInTheClientFolderBelongToTheDriveClient()
        {
            try
            {
                FileHandler.Instance.SetLocalFilePath(drive.Doc("Report.docx"));
                // Ownership follows the current local path: inside the client folder it is the
                // Drive client, and outside it the client is unknown.
                Assert.Equal(ClientApplicationType.DRIVE_CLIENT, Helper.GetCurrentClientApplicationType());
                FileHandler.Instance.SetLocalFilePath(drive.Outside);
                Assert.Equal(ClientApplicationType.UNKNOWN_CLIENT, Helper.GetCurrentClientApplicationType());
            }
            finally
            {
                FileHandler.Instance.SetLocalFilePath("");
            }
        }

        [Fact]
        public void WithNoDocumentOpenNoFileIsInsideTheAppFolder()
        {
            FileHandler.Instance.SetLocalFilePath("");
            // With no current document the check fails even for a file that lies under the client
            // folder.
            Assert.False(Helper.IfFileInsideAppFolder(drive.Doc("Report.docx")));
        }

        [Fact]
        public void IgnoringCertificateErrorsCoversTheServerAlone()
        {
            // ValidateCerts installs a process-wide callback on ServicePointManager; with
            // IgnoreSSLErrors set, it accepts chain errors for the configured server's host and
            // port only.
            var setting = new Settings { ServerUrl = "https://files.example.com:8443" };
            setting.Ssl.IgnoreSSLErrors = true;
            AddinController.Instance.Setting = setting;
            AddinController.Instance.ValidateCerts();
            try
            {
                Assert.True(ServicePointManager.ServerCertificateValidationCallback(WebRequest.Create("https://files.example.com:8443/core/fileinfo"), null, null, SslPolicyErrors.RemoteCertificateChainErrors));
                // A request to any other host still fails validation even though the same error is
                // reported.
                Assert.False(ServicePointManager.ServerCertificateValidationCallback(WebRequest.Create("https://mail.example.org/"), null, null, SslPolicyErrors.RemoteCertificateChainErrors));
            }
            finally
            {
                // The callback is global to the process, so it is cleared before later tests make
                // HTTPS requests.
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
        }

        [Fact]
        public void TheAddinLocksWhatTheClientAsksForAndLeavesTheUsersOwnLock()
        {
            // The user puts a read lock on Plan directly on the server before the add-in opens the
            // file.
            drive.Post("alice", "/core/lock", "path", "/alice/Documents/Plan.docx", "readlock", "1");
            using (var host = new Host(ADXOfficeHostApp.ohaWord))
            {
                OfficeFile plan = host.Open(drive.Doc("Plan.docx"));
                // Opening Plan keeps the user's read lock in place.
                Assert.Contains("<readlock>1</readlock>", drive.LockInfo("Plan.docx"));

                OfficeFile draft = host.Open(drive.Doc("Draft.docx"));
                // Draft had no lock, so opening it through the add-in locks it for the user.
                Assert.Contains("<lockedby>alice</lockedby>", drive.LockInfo("Draft.docx"));

                // With default locking turned off, opening Agenda takes no lock; the setting is
                // restored afterwards for the later tests.
                AddinController.Instance.Setting.RmcSetting.RmcClientDefaultLock = false;
                try
                {
                    host.Open(drive.Doc("Agenda.docx"));
                    Assert.Contains("<locked>0</locked>", drive.LockInfo("Agenda.docx"));
                }
                finally
                {
                    AddinController.Instance.Setting.RmcSetting.RmcClientDefaultLock = true;
                }

                // Closing releases the add-in's lock and leaves the user's own.
                plan.Close();
                draft.Close();
                // The unlock happens asynchronously after the close, so the test pumps messages
                // until the server reports Draft unlocked.
                Host.Pump(() => drive.LockInfo("Draft.docx").Contains("<locked>0</locked>"));
                Assert.Contains("<readlock>1</readlock>", drive.LockInfo("Plan.docx"));
            }
        }

        [Fact]
        public void ClosingWithoutASessionLogsInBeforeItUnlocks()
        {
            using (var host = new Host(ADXOfficeHostApp.ohaWord))
            {
                host.Open(drive.Doc("Minutes.docx"));
                Assert.Contains("<lockedby>alice</lockedby>", drive.LockInfo("Minutes.docx"));

                // The new settings carry credentials but no session cookie, so ShutDown has to log
                // in before it can release the lock.
                AddinController.Instance.Setting = new Settings { ServerUrl = drive.Url, Username = "alice", Password = "secret" };
                AddinController.Instance.ShutDown();
                Host.Pump(() => drive.LockInfo("Minutes.docx").Contains("<locked>0</locked>"));
            }
        }
    }
}
