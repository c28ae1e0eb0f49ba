using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;
using ZENLANIX.Office.Common;

namespace Common.Tests
{
    /// <summary>
    /// 002's local stores and reply parsing, with the add-in folder of a test of its own.
    /// </summary>
    public class OfficeCommonTests
    {
        static OfficeCommonTests()
        {
            Utility.APPFOLDERNAME = "officecommontests-" + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void FileRecordsMapLocalToRemoteAndCleanUpKeepsOnlySurvivingFolders()
        {
            string kept = Utility.GetDownloadPath(Guid.NewGuid().ToString());
            string gone = Utility.GetDownloadPath(Guid.NewGuid().ToString());
            FileData fileData = new FileData();
            fileData.upsertFile(new FileDetail(kept + "\\a.docx", "/alice/a.docx", "a.docx", "word", DateTime.Now, false));
            fileData.upsertFile(new FileDetail(gone + "\\b.xlsx", "/alice/b.xlsx", "b.xlsx", "excel", DateTime.Now, true));
            // A second download of the same local path replaces the record.
            fileData.upsertFile(new FileDetail(kept + "\\a.docx", "/alice/docs/a.docx", "a.docx", "word", DateTime.Now, true));

            FileDetail detail = new FileData().GetFileDetail(kept + "\\a.docx");
            Assert.Equal("/alice/docs/a.docx", detail.RemotePath);
            Assert.True(detail.Locked);
            Assert.Equal("/alice/b.xlsx", new FileData().GetFileDetail(gone + "\\b.xlsx").RemotePath);
            Assert.Equal("excel", new FileData().GetFileDetail(gone + "\\b.xlsx").AppType);

            Directory.Delete(gone, true);
            new FileData().CleanFileRecords(Utility.GetDirectoriesInTempFolder());

            Assert.Equal("/alice/docs/a.docx", new FileData().GetFileDetail(kept + "\\a.docx").RemotePath);
            Assert.Equal("", new FileData().GetFileDetail(gone + "\\b.xlsx").RemotePath);
            Assert.Equal("", new FileData().GetFileDetail("/nowhere/c.pptx").RemotePath);
        }

        [Fact]
        public void FileRecordCallsThatFailLeaveTheStoreUsable()
        {
            string local = Utility.GetDownloadPath(Guid.NewGuid().ToString()) + "\\c.pptx";
            FileData writer = new FileData();
            FileData cleaner = new FileData();
            using (SQLiteConnection other = new SQLiteConnection("Data Source=" + Utility.GetDataFolder() + "\\storagedb.sqlite;Version=3;"))
            {
                // While another connection holds the database, the insert and the delete fail.
                other.Open();
                using (SQLiteCommand begin = new SQLiteCommand("BEGIN EXCLUSIVE", other))
                    begin.ExecuteNonQuery();
                writer.upsertFile(new FileDetail(local, "/alice/c.pptx", "c.pptx", "powerpoint", DateTime.Now, false));
                cleaner.CleanFileRecords(new List<string>());
            }
            writer.upsertFile(new FileDetail(local, "/alice/c.pptx", "c.pptx", "powerpoint", DateTime.Now, false));
            Assert.Equal("/alice/c.pptx", new FileData().GetFileDetail(local).RemotePath);
            cleaner.CleanFileRecords(new List<string> { Utility.GetDownloadPath(Guid.NewGuid().ToString()) });
            Assert.Equal("", new FileData().GetFileDetail(local).RemotePath);

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // Written under one regional format and read under another, the timestamp no
                // longer parses.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("ko-KR");
                writer.upsertFile(new FileDetail(local, "/alice/c.pptx", "c.pptx", "powerpoint", DateTime.Now, false));
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                Assert.Equal("", writer.GetFileDetail(local).RemotePath);
                writer.upsertFile(new FileDetail(local, "/alice/docs/c.pptx", "c.pptx", "powerpoint", DateTime.Now, false));
                Assert.Equal("/alice/docs/c.pptx", new FileData().GetFileDetail(local).RemotePath);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void KeyStoreKeepsOneValuePerKeyUntilDeleted()
        {
            // Each write disposes its connection, so every call takes a new instance.
            new KeyValueData().upsertKeyValue("office-guid", "first");
            new KeyValueData().upsertKeyValue("office-guid", "second");
            Assert.Equal("second", new KeyValueData().getKeyValue("office-guid"));
            new KeyValueData().deleteKey("office-guid");
            Assert.Null(new KeyValueData().getKeyValue("office-guid"));
        }

        [Fact]
        public void RepliesParseIntoDataSetsAndCommandResults()
        {
            DataSet ds = new DataSet();
            Assert.False(Utility.XMLtoDataSet("", ref ds));
            Assert.False(Utility.XMLtoDataSet("<html><body>Bad Gateway", ref ds));

            ds = new DataSet();
            Assert.True(Utility.XMLtoDataSet("<commands><command><type>share</type><result>1</result><message>s3cret</message></command></commands>", ref ds));
            string message;
            int status;
            Assert.True(Utility.parseCommand(ds, out message, out status));
            Assert.Equal("s3cret", message);
            Assert.Equal(1, status);

            ds = new DataSet();
            Utility.XMLtoDataSet("<commands><command><type>share</type><result>0</result><message>Invalid share</message></command></commands>", ref ds);
            Assert.False(Utility.parseCommand(ds, out message));
            Assert.Equal("Invalid share", message);
            Assert.False(Utility.parseCommand(new DataSet(), out message));
        }

        [Fact]
        public void StoredSettingsComeBackAndEncryptedValuesDecrypt()
        {
            Assert.Equal("", Utility.ReadSettings().Username);
            Settings settings = new Settings();
            settings.Domain = "http://localhost:8090";
            settings.Username = StringCipher.Encrypt("alice");
            settings.MessageNote = "Regards & thanks";
            settings.UploadPath = "/alice/R&D";
            Utility.SaveSettings(settings);

            Settings read = Utility.ReadSettings();
            Assert.Equal("http://localhost:8090", read.Domain);
            Assert.Equal("alice", StringCipher.Decrypt(read.Username));
            Assert.Equal("Regards & thanks", read.MessageNote);
            Assert.Equal("/alice/R&D", read.UploadPath);

            Utility.DeleteSettings();
            Assert.Equal("", Utility.ReadSettings().Domain);
        }
    }
}
