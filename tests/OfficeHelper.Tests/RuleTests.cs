using System.IO;
using AddinExpress.MSO;
using FC_OfficeHelper_AddIn;
using FC_OfficeHelper_AddIn.Library;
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
                Assert.Equal("/alice/Documents/Report.docx", Remote(drive.Doc("Report.docx")));
                Assert.Equal("/SHARED/bob/Plan.docx", Remote(Path.Combine(drive.Mount, "Shared with Me", "bob", "Plan.docx")));
                Assert.Equal("/EXTERNAL/Finance/Q1.xlsx", Remote(Path.Combine(drive.Mount, "Network Shares", "Finance", "Q1.xlsx")));
                Assert.Equal("", Remote(drive.Outside));

                Assert.Equal("/My Files/Documents/Report.docx", FileHandler.Instance.GetReadableRemotePath("/alice/Documents/Report.docx"));
                Assert.Equal("/Network Shares/Finance/Q1.xlsx", FileHandler.Instance.GetReadableRemotePath("/EXTERNAL/Finance/Q1.xlsx"));
            }
            finally
            {
                FileHandler.Instance.SetLocalFilePath("");
            }
        }

        [Fact]
        public void OnlyDocumentsInTheClientFolderBelongToTheDriveClient()
        {
            try
            {
                FileHandler.Instance.SetLocalFilePath(drive.Doc("Report.docx"));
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
        public void TheAddinLocksWhatTheClientAsksForAndLeavesTheUsersOwnLock()
        {
            drive.Post("alice", "/core/lock", "path", "/alice/Documents/Plan.docx", "readlock", "1");
            using (var host = new Host(ADXOfficeHostApp.ohaWord))
            {
                host.Open(drive.Doc("Plan.docx"));
                Assert.Contains("<readlock>1</readlock>", drive.LockInfo("Plan.docx"));

                host.Open(drive.Doc("Draft.docx"));
                Assert.Contains("<lockedby>alice</lockedby>", drive.LockInfo("Draft.docx"));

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
            }
        }
    }
}
