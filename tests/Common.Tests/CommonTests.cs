using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;
using ZENLANIX.Common;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Proxy;
using ZENLANIX.Common.Schema;

// One test at a time: two threads that load SQLite's native library at once under Mono can fail.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Common.Tests
{
    /// <summary>
    /// 005's local stores, the reply parsing the proxies rest on, translations and the cipher.
    /// </summary>
    public class CommonTests
    {
        [Fact]
        public void SettingsStoreKeepsValuesUntilTheAccountIsCleared()
        {
            SettingsData settings = SettingsData.Instance;
            settings.UpsertKeyValue("serverurl", "http://localhost:8090");
            settings.UpsertKeyValue("username", "alice");
            settings.UpsertKeyValue("sharemethod", "link");
            Assert.Equal("alice", SettingsData.Instance.GetValue("username"));

            settings.DeleteKey("username");
            Assert.Null(settings.GetValue("username"));
            Assert.Equal("link", settings.GetValue("sharemethod"));
            settings.DeleteAll();
            Assert.Null(settings.GetValue("serverurl"));

            KeyValueData keys = new KeyValueData();
            keys.upsertKeyValue("sharetext", "#filename# #url#");
            Assert.Equal("#filename# #url#", new KeyValueData().getKeyValue("sharetext"));
            keys.deleteKey("sharetext");
            Assert.Null(keys.getKeyValue("sharetext"));
        }

        [Fact]
        public void SettingsStoreKeepsWhatTwoThreadsWriteAtOnce()
        {
            SettingsData settings = SettingsData.Instance;
            Task.WaitAll(Enumerable.Range(0, 2).Select(t => Task.Run(() =>
            {
                for (int i = 0; i < 100; i++)
                {
                    settings.UpsertKeyValue("thread" + t + "-" + i, "stored");
                    settings.GetValue("serverurl");
                }
            })).ToArray());
            Assert.All(Enumerable.Range(0, 200), i => Assert.Equal("stored", settings.GetValue("thread" + i / 100 + "-" + i % 100)));
            settings.DeleteAll();
        }

        [Fact]
        public void ImportedSslLevelIsStoredWhereSettingsReadIt()
        {
            SettingsOutlook.Instance.LoadRmcSettings("<settings><sslverify>TLSV1_2_CLIENT_USE</sslverify></settings>");
            Assert.Equal("TLSV1_2_CLIENT_USE", SettingsData.Instance.GetValue("ssllevel"));
            SettingsData.Instance.DeleteAll();
        }

        [Fact]
        public void FileMapFindsEachFileAfterEarlierLookups()
        {
            FileData files = new FileData();
            files.upsertFile(new FileDetail("/tmp/a.docx", "/alice/a.docx", "a.docx"));
            Assert.Equal("/alice/a.docx", files.GetFileDetail("/tmp/a.docx").RemotePath);
            files.upsertFile(new FileDetail("/tmp/b.docx", "/alice/b.docx", "b.docx"));
            Assert.Equal("/alice/b.docx", files.GetFileDetail("/tmp/b.docx").RemotePath);
        }

        [Fact]
        public void RepliesSplitIntoMetaAndRecords()
        {
            DataStore store = new DataStore(Utility.XmlToDataSet(
                "<entries><meta><parentpath>/alice</parentpath><total>2</total></meta>" +
                "<entry><name>a.docx</name><type>file</type><size>12</size></entry>" +
                "<entry><name>docs</name><type>dir</type><size></size></entry></entries>"));
            Assert.Equal("/alice", store.getMetaRecord().getAsString("parentpath"));
            Assert.Equal(2, store.TotalCount);
            Assert.Equal("docs", store.getRecordAt(1).getAsString("name"));
            Assert.Equal(12L, store.getRecordAt(0).getAsLong("size"));

            DataStore failed = new DataStore(Utility.XmlToDataSet(""));
            Assert.False(failed.HasMetaRecord());
            Assert.Equal(0, failed.TotalCount);
        }

        [Fact]
        public void CommandRepliesGiveResultAndMessage()
        {
            string message;
            int status;
            Assert.True(Utility.parseCommand(Utility.XmlToDataSet(
                "<commands><command><type>getsharepassword</type><result>1</result><message>pw1234</message></command></commands>"), out message, out status));
            Assert.Equal("pw1234", message);
            Assert.False(Utility.parseCommand(Utility.XmlToDataSet(
                "<commands><command><type>addusertoshare</type><result>0</result><message>No such user</message></command></commands>"), out message));
            Assert.Equal("No such user", message);
            Assert.False(Utility.parseCommand(Utility.XmlToDataSet("not xml"), out message));
        }

        [Fact]
        public void ProfileReplyLackingAFieldGivesNoProfiles()
        {
            MethodInfo parse = typeof(ProfileProxy).GetMethod("XmlResponseToUserProfileList", BindingFlags.Static | BindingFlags.NonPublic);
            IEnumerable<UserProfile> profiles = (IEnumerable<UserProfile>)parse.Invoke(null, new object[] { "<profiles><profile><userid>bob</userid></profile></profiles>" });
            Assert.Empty(profiles.ToList());
        }

        [Fact]
        public void TranslatorGivesResourceTextAndFallsBackToTheKey()
        {
            Translator.Translate.SetCulture("de");
            Assert.Equal("Account Settings", Translator.Translate.GetString("accountsettings"));
            Assert.Equal("no such key", Translator.Translate.GetString("no such key"));
        }

        [Fact]
        public void CiphersRoundTrip()
        {
            Assert.Equal("proxy.local", StringCipher.Decrypt(StringCipher.Encrypt("proxy.local")));
            Assert.Equal("", StringCipher.Decrypt("not encrypted"));
            Assert.Equal("p@ss", ZENLANIX.Office.Common.StringCipher.Decrypt(ZENLANIX.Office.Common.StringCipher.Encrypt("p@ss")));
        }
    }
}
