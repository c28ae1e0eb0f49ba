using System;
using System.IO;
using System.Linq;
using CloudDriveShellExt;
using LogicNP.EZShellExtensions;
using Xunit;

namespace OfficeHelper.Tests
{
    /// <summary>
    /// 006's direct link on a file and a folder of the client's team folders, as ExplorerHost asks for it. It is
    /// here because this project's fixture runs the Drive client and the CloudServer.
    /// </summary>
    [Collection("drive")]
    public class DirectLinkTests
    {
        readonly DriveFixture drive;

        public DirectLinkTests(DriveFixture drive)
        {
            this.drive = drive;
        }

        [Fact]
        public void DirectLinkDownloadsATeamFolderFileListsItsFolderAndIsRefusedOutsideTheClientsFolders()
        {
            Assert.True(File.Exists(Path.Combine(drive.Mount, "Team Folders", "Projects", "Plan.txt")));
            RegisterExtensionFile extension = new RegisterExtensionFile();
            // Explorer hands Windows paths below the mount.
            foreach (string file in new[] { drive.Mount + "\\Team Folders\\Projects\\Plan.txt", drive.Mount + "\\Plan.txt" })
            {
                extension.InvokeCommand(extension.QueryContextMenu(file).Items[1].SubMenu.Items.Single(i => i.Caption == "Get direct link"));
            }
            string link = drive.ClientSays("getdlink").Split(new[] { ": direct link " }, StringSplitOptions.None)[1];
            Assert.Equal("Ship in May", drive.As("alice").DownloadString(link));
            Assert.EndsWith("Not a request of this client, or not a path in its folder", drive.ClientSays("getdlink"));

            // A folder's link lists it.
            RegisterExttensionDir folderMenu = new RegisterExttensionDir();
            folderMenu.InvokeCommand(folderMenu.QueryContextMenu(drive.Mount + "\\Team Folders\\Projects").Items[1].SubMenu.Items.Single(i => i.Caption == "Get direct link"));
            link = drive.ClientSays("getdlink").Split(new[] { ": direct link " }, StringSplitOptions.None)[1];
            Assert.Contains("<name>Plan.txt</name>", drive.As("alice").DownloadString(link));
        }
    }
}
