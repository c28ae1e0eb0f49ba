/*
 * Drives ZENLANIX.Office.Common's static HttpManager and Utility helpers, and its Share and
 * RmcClient classes, against the fixture's server. It uses raw form posts whose XML replies are
 * loaded into DataSets. The session lives in HttpManager's static cookie collection, which is
 * reached through reflection so the facts can inspect it or clear it to act without a session.
 * Login also saves the domain, the user and the cookie string into the settings, encrypted, for
 * calls that reload them from there. The facts cover login and listing, whole and chunked upload
 * with download, lock info, shares and remote admin commands, and share the "server" collection.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml;
using Xunit;
using ZENLANIX.Office.Common;

namespace Server.Tests
{
    /// <summary>
    /// 002's HTTP calls, shares and remote admin commands against the CloudServer.
    /// </summary>
    [Collection("server")]
    public class OfficeCommonServerTests
    {
        private readonly ServerFixture m_Server;

        /// <summary>
        /// HttpManager's session cookies: its one public static CookieCollection field.
        /// </summary>
        private static CookieCollection Cookies
        {
            // Reads and writes the static field through CookieField with a null target. Assigning
            // an empty collection leaves the following HttpManager calls without a session.
            get { return (CookieCollection)CookieField.GetValue(null); }
            set { CookieField.SetValue(null, value); }
        }

        /// <summary>
        /// Picks the first public static field of type CookieCollection. First throws if
        /// HttpManager has none, and then this class cannot initialise.
        /// </summary>
        private static readonly FieldInfo CookieField = typeof(HttpManager).GetFields(BindingFlags.Public | BindingFlags.Static).First(f => f.FieldType == typeof(CookieCollection));

        public OfficeCommonServerTests(ServerFixture server)
        {
            m_Server = server;
        }

        private DataSet Post(string call, params string[] namesAndValues)
        {
            NameValueCollection form = new NameValueCollection();
            // namesAndValues must hold an even count, in pairs of name then value.
            for (int i = 0; i < namesAndValues.Length; i += 2)
                form.Add(namesAndValues[i], namesAndValues[i + 1]);
            string response;
            // The post goes through HttpManager with its static cookies. The XML reply is loaded
            // into a DataSet whose tables the facts read by index or by name.
            HttpManager.HttpPost(m_Server.Url + call, form, out response);
            DataSet ds = new DataSet();
            Utility.XMLtoDataSet(response, ref ds);
            return ds;
        }

        /// <summary>
        /// Logs in as the settings form would, and stores the domain and cookies the way the
        /// calls that reload them (FileLockInfo) read them.
        /// </summary>
        private void Login(string user, string password)
        {
            HttpManager.STATICURL = m_Server.Url;
            string message;
            // parseCommand returns whether the reply reports success and gives back the server's
            // message.
            Assert.True(Utility.parseCommand(Post("/core/loginguest", "userid", user, "password", password), out message), message);
            Settings settings = new Settings();
            settings.Domain = m_Server.Url;
            // The user name and cookie string are stored encrypted with StringCipher. The cookie
            // string is built from the static cookies that the login post just filled.
            settings.Username = StringCipher.Encrypt(user);
            settings.CookieString = StringCipher.Encrypt(HttpManager.cookieString(Cookies));
            Utility.SaveSettings(settings);
        }

        private string Upload(string local)
        {
            string message = "";
            // The target folder and file name travel in the query string. The returned path
            // matches how the listing names the file.
            Assert.True(HttpManager.HttpUpload(m_Server.Url + "/upload?appname=explorer&path=/alice&filename=" + Path.GetFileName(local), local, ref message), message);
            return "/alice/" + Path.GetFileName(local);
        }

        [Fact]
        public void LoginKeepsSessionCookiesAndListsTheUsersFolders()
        {
            HttpManager.STATICURL = m_Server.Url;
            string message;
            Assert.False(Utility.parseCommand(Post("/core/loginguest", "userid", "alice", "password", "wrong"), out message));
            Assert.Equal("Invalid username or password", message);
            // An empty collection makes the next listing go out with no session.
            Cookies = new CookieCollection();
            // Without a session the listing has no entry table, so the chooser binds no rows.
            Assert.Single(Post("/core/getfilelist", "path", "", "start", "0", "limit", "-1").Tables);

            Login("alice", "secret");
            // A successful login leaves three session cookies.
            Assert.Equal(3, Cookies.Count);
            DataSet root = Post("/core/getfilelist", "path", "", "start", "0", "limit", "-1");
            // With a session the reply has two tables: the first holds the listing's parentpath,
            // and the second holds the entries, with the user's folder first.
            Assert.Equal(2, root.Tables.Count);
            Assert.Equal("", root.Tables[0].Rows[0]["parentpath"]);
            Assert.Equal("/alice", root.Tables[1].Rows[0]["path"]);
            Assert.Equal("dir", root.Tables[1].Rows[0]["type"]);
            // Authentication state is read from the table named "info".
            DataSet info = Post("/core/getauthenticationinfo");
            Assert.Equal("1", info.Tables["info"].Rows[0]["authenticated"]);
            Assert.Equal("alice", info.Tables["info"].Rows[0]["profile"]);
        }

        [Fact]
        public void UploadedFileListsWithItsSizeAndDownloadsTheSameBytes()
        {
            Login("alice", "secret");
            string local = m_Server.LocalFile("budget.xlsx", 70000);
            string remote = Upload(local);

            DataSet list = Post("/core/getfilelist", "path", "/alice", "start", "0", "limit", "-1");
            // Picks the uploaded file's row by path. fullsize carries the exact byte count,
            // "70000", as a string.
            DataRow row = list.Tables[1].Select("path = '" + remote + "'")[0];
            Assert.Equal("70000", row["fullsize"]);

            WebClient client = new WebClient();
            // WebClient holds no cookies of its own, so the session is sent as a Cookie header
            // built from the static collection.
            client.Headers.Add(HttpRequestHeader.Cookie, HttpManager.cookieString(Cookies));
            byte[] downloaded = client.DownloadData(m_Server.Url + "/core/downloadfile" + Utility.ToQueryString(new NameValueCollection
                { { "filepath", Utility.Encode(remote) }, { "filename", Utility.Encode("budget.xlsx") }, { "disposition", "attachment" } }));
            Assert.Equal(File.ReadAllBytes(local), downloaded);

            // Chunks append in order; one that skips bytes is refused with the server's message.
            byte[] bytes = File.ReadAllBytes(local);
            string url = m_Server.Url + "/upload?appname=explorer&path=/alice&filename=chunked.xlsx";
            string message = "";
            // First chunk: index 0 at offset 0, carrying bytes 0 to 39999.
            Assert.True(HttpManager.chunkUpload(url, local, 0, 0, bytes.Take(40000).ToArray(), ref message));
            // Offset 50000 would leave a 10000-byte gap after the 40000 stored bytes. The chunk is
            // therefore refused, and the message mentions the offset.
            Assert.False(HttpManager.chunkUpload(url, local, 1, 50000, new byte[10], ref message));
            Assert.Contains("offset", message);
            // The real second chunk starts at 40000 and carries the remaining 30000 bytes. The
            // download must then equal the whole 70000-byte file.
            Assert.True(HttpManager.chunkUpload(url, local, 1, 40000, bytes.Skip(40000).ToArray(), ref message));
            Assert.Equal(bytes, client.DownloadData(m_Server.Url + "/core/downloadfile?filepath=%2Falice%2Fchunked.xlsx&filename=chunked.xlsx"));

            Cookies = new CookieCollection();
            // With the cookies cleared, the same upload is refused.
            Assert.False(HttpManager.HttpUpload(url, local, ref message));
        }

        [Fact]
        public void FileLockInfoTellsOwnerAndReadLockAfterALock()
        {
            Login("alice", "secret");
            string remote = Upload(m_Server.LocalFile("plan.docx", 100));
            // An unlocked file and an empty path both answer "0".
            Assert.Equal("0", HttpManager.FileLockInfo(remote));
            Assert.Equal("0", HttpManager.FileLockInfo(""));

            string message;
            Assert.True(Utility.parseCommand(Post("/core/lock", "path", remote, "readlock", "1"), out message), message);
            // After the owner's read lock, the answer has three colon-separated parts, here
            // "1:alice:1".
            Assert.Equal("1:alice:1", HttpManager.FileLockInfo(remote));
            // A reply without the lock info, here once the session has ended, is no answer.
            Post("/core/locksession");
            Assert.Equal("", HttpManager.FileLockInfo(remote));
            // A fresh login stores a live session again before the unlock.
            Login("alice", "secret");
            Assert.True(Utility.parseCommand(Post("/core/unlock", "path", remote), out message), message);
            Assert.Equal("0", HttpManager.FileLockInfo(remote));
        }

        [Fact]
        public void QuickShareGivesABrowserUrlAndAccessChangesShowOnTheShare()
        {
            Login("alice", "secret");
            string local = m_Server.LocalFile("offer.pptx", 500);
            string remote = Upload(local);
            Share share = new Share();
            ShareDetail detail = new ShareDetail();
            // quickShare returns success and fills detail with the share's settings.
            Assert.True(share.quickShare(remote, ref detail));
            Assert.Equal("offer.pptx", detail.SharedObjectName);
            Assert.True(detail.AllowPublicAccess);
            // The share URL is fetched by a new WebClient with no cookie, so public access alone
            // must serve the same bytes.
            Assert.Equal(File.ReadAllBytes(local), new WebClient().DownloadData(detail.ShareURL));

            string message = "";
            Assert.True(share.setAllowPublicAccess(detail.ShareID, false, false, false, false, ref message), message);
            Assert.True(share.addUserToShare(detail.ShareID, "bob", ref message), message);
            Assert.True(share.setUserAccessForShare(detail.ShareID, "bob", "write", true, ref message), message);
            // Adding a group the server does not know fails.
            Assert.False(share.addGroupToShare(detail.ShareID, "Nobody", ref message));

            ShareDetail again = new ShareDetail();
            // quickShare on the shared path returns the existing share with the changes applied.
            // Its group list stays empty because the group add failed.
            Assert.True(share.quickShare(remote, ref again));
            Assert.Equal(detail.ShareID, again.ShareID);
            Assert.False(again.AllowPublicAccess);
            Assert.Equal("bob", again.ShareUsers[0].Email);
            Assert.True(again.ShareUsers[0].Write && again.ShareUsers[0].Read);
            Assert.Empty(again.ShareGroups);
        }

        [Fact]
        public void RmcClientShowsTheAdminMessageBlocksAndAcknowledges()
        {
            Login("alice", "secret");
            // Commands are queued as alternating names and values: one with no client id, one for
            // "office-1" and one for "office-2".
            m_Server.QueueRmc("userid", "alice", "command", "10000", "message", "Hello from admin");
            m_Server.QueueRmc("userid", "alice", "command", "10002", "message", "Blocked", "remote_client_id", "office-1");
            m_Server.QueueRmc("userid", "alice", "command", "10000", "message", "For another client", "remote_client_id", "office-2");

            // The constructor fetches and handles the commands before it returns, since the
            // results are checked straight after it.
            RmcClient client = new RmcClient("alice", "office-1");
            // DisplayMessage joins the messages of the delivered commands in queue order, each
            // followed by a newline. The text for the other client is absent.
            Assert.Equal("Hello from admin" + Environment.NewLine + "Blocked" + Environment.NewLine, client.DisplayMessage);
            Assert.True(client.IsBlocked);

            string response;
            HttpManager.HttpPost(m_Server.Url + "/core/getrmccommands", new NameValueCollection { { "userid", "alice" }, { "remote_client_id", "office-1" } }, out response);
            XmlDocument pending = new XmlDocument();
            pending.LoadXml(response);
            // Unlike the polling in the Common client fact, the server must already hold no
            // pending command nodes for this client once the constructor has returned.
            Assert.Equal(0, pending.SelectNodes("//rmc_commands/rmc_command").Count);
        }
    }
}
