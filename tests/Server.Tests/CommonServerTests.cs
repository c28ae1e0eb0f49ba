/*
 * Drives the ZENLANIX.Common proxies against a running server held by the shared ServerFixture,
 * with one xUnit fact per area: login and authentication, SSO cookies, file listing, info, locks
 * and versions, downloads, comments, shares, locks between two users, and remote admin commands.
 * Each fact first calls Login, which also writes the cookie into the settings. Several proxy calls
 * take no cookie argument and rely on that stored session, so whoever logged in last is the user
 * they act as. Test files come from the fixture's LocalFile and are uploaded into one user folder.
 * The facts share the "server" collection, so xUnit runs them one after another against the same
 * fixture.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Proxy;
using ZENLANIX.Common.Schema;

namespace Server.Tests
{
    /// <summary>
    /// 005's proxies against the CloudServer, as 003 and 004 call them.
    /// </summary>
    [Collection("server")]
    public class CommonServerTests
    {
        /// <summary>
        /// Shared fixture from the "server" collection. The facts use its Url, its Temp folder,
        /// LocalFile to make sized test files, and QueueRmc to queue remote admin commands.
        /// </summary>
        private readonly ServerFixture m_Server;

        public CommonServerTests(ServerFixture server)
        {
            m_Server = server;
        }

        /// <summary>
        /// Logs in and keeps the cookie string in the settings, as 003's AddinController does.
        /// </summary>
        private async Task<string> Login(string user, string password)
        {
            // A Result of 1 counts as success. The first fact shows a rejected login gives 0. The
            // trailing strings are the client values every login here sends, and the RMC fact
            // filters commands on the same "outlook-1" id.
            CallbackWithLoginParameters result = await UserProxy.LoginAsync(m_Server.Url, user, password, "outlook-1", "Test client", "1.0", "5");
            Assert.Equal(1, result.Result);
            // UploadFileAsync and GetAuthenticationInfoAsync take no cookie and use this stored
            // session. A later Login for another user replaces it.
            new SettingsManager().GetSettings().CookieString = result.CookieString;
            return result.CookieString;
        }

        private async Task<string> Upload(string local)
        {
            // Uploads into the fixed folder with the stored session. The returned remote path is
            // that folder plus the local file name, for example "/alice/minutes.docx" for
            // minutes.docx.
            CallbackWithMessage upload = await UploadProxy.UploadFileAsync("/alice", local);
            Assert.True(upload.Success, upload.Message);
            return "/alice/" + Path.GetFileName(local);
        }

        [Fact]
        public async Task LoginAnswersTheResultAndTheSessionAuthenticates()
        {
            // A wrong password comes back as Result 0 with the server's message rather than as an
            // exception.
            CallbackWithLoginParameters wrong = await UserProxy.LoginAsync(m_Server.Url, "alice", "nope", "outlook-1", "Test client", "1.0", "5");
            Assert.Equal(0, wrong.Result);
            Assert.Equal("Invalid username or password", wrong.Message);

            string cookie = await Login("alice", "secret");
            // The session is three cookies joined by ';'.
            Assert.Equal(3, cookie.Split(';').Length);
            string reply;
            // The reply is ignored. The call is expected to leave the process-wide
            // ServicePointManager protocol at TLS 1.2, which the next line checks.
            SecureIpcProxy.SecureIpcGet(m_Server.Url, out reply);
            Assert.Equal(SecurityProtocolType.Tls12, ServicePointManager.SecurityProtocol);
            AuthRecord auth = (await UserProxy.GetAuthenticationInfoAsync()).Records[0];
            Assert.Equal(1, auth.Authenticated());
            Assert.Equal("alice", auth.GetProfile());

            // Blanking the stored cookie, without any logout call, is enough for the next query to
            // report not authenticated.
            new SettingsManager().GetSettings().CookieString = "";
            Assert.Equal(0, (await UserProxy.GetAuthenticationInfoAsync()).Records[0].Authenticated());
        }

        [Fact]
        public async Task SsoSessionCookieUploads()
        {
            string cookie = await Login("alice", "secret");
            // Each cookie part gets the same literal prefix, and the parts are joined by commas
            // before being stored as the SSO cookie. The upload that follows must still succeed.
            await UserProxy.StoreSSOCookieAsync(m_Server.Url, "alice", string.Join(",", cookie.Split(';').Select(c => "galvavik" + c)), "outlook-1", "Test client", "1.0", "5");
            Assert.True((await UploadProxy.UploadFileAsync("/alice", m_Server.LocalFile("sso.docx", 10))).Success);
        }

        [Fact]
        public async Task FileCallsListDescribeLockUnlockAndKeepVersions()
        {
            string cookie = await Login("alice", "secret");
            string local = m_Server.LocalFile("minutes.docx", 2048);
            string remote = await Upload(local);
            // "second draft" is 12 characters written as 12 bytes. Re-uploading it replaces the
            // 2048-byte content, so the info below reports "12 B" and the earlier content becomes
            // the one version.
            File.WriteAllText(local, "second draft");
            await Upload(local);

            // The listing returns the folder's entries. First picks the uploaded file by its path
            // and throws if it is not there.
            FileRecord listed = (await FileOpnProxy.getFileListAsync("/alice")).Records.First(r => r.getPath() == remote);
            Assert.True(listed.isFile());
            Assert.Equal("docx", listed.getEXT());

            FileRecord info = (await FileOpnProxy.GetFileInfoAsync(m_Server.Url, cookie, remote)).Records.Single();
            Assert.Equal("minutes.docx", info.getName());
            Assert.Equal("12 B", info.getSize());
            // An unknown path yields an empty record list rather than a failed call.
            Assert.Empty((await FileOpnProxy.GetFileInfoAsync(m_Server.Url, cookie, "/alice/none.docx")).Records);

            // The expiration as 003 writes it: local time and the offset from GMT.
            Assert.True((await FileOpnProxy.LockFileAsync(m_Server.Url, cookie, remote, true, "Mon Jan 05 14:03:00 GMT+1 2099")).Success);
            // After the owner takes a read lock, the lock info still reports write allowed for
            // that owner.
            FileLockInfoRecord lockInfo = (await FileOpnProxy.GetFileLockInfoAsync(m_Server.Url, cookie, remote)).Records[0];
            Assert.True(lockInfo.isLocked() && lockInfo.isReadLock());
            Assert.True(lockInfo.isWriteAllowed("alice"));
            Assert.True((await FileOpnProxy.UnLockFileAsync(m_Server.Url, cookie, remote)).Success);
            Assert.False((await FileOpnProxy.GetFileLockInfoAsync(m_Server.Url, cookie, remote)).Records[0].isLocked());
            // An expiration the server cannot parse makes the lock call fail.
            Assert.False((await FileOpnProxy.LockFileAsync(m_Server.Url, cookie, remote, false, "tomorrow")).Success);

            // Versions are asked for by folder and file name. Single expects exactly the one
            // earlier upload, hence the size "2048".
            VersionRecord version = (await FileOpnProxy.GetVersions(m_Server.Url, cookie, "/alice", "minutes.docx")).Records.Single();
            Assert.Equal("2048", version.GetSize());
            Assert.Equal("alice", version.GetCreatedBy());
        }

        [Fact]
        public async Task UploadedFileDownloadsWithTheSameBytes()
        {
            await Login("alice", "secret");
            string local = m_Server.LocalFile("slides.pptx", 300000);
            string remote = await Upload(local);
            string target = Path.Combine(m_Server.Temp, "downloaded.pptx");

            FileDownloadEventArgs done = await Download(remote, "slides.pptx", target);
            Assert.True(done.Success, done.Message);
            Assert.Equal(File.ReadAllBytes(local), File.ReadAllBytes(target));
            // A missing remote file still raises the completion event, with Success false.
            Assert.False((await Download("/alice/missing.pptx", "missing.pptx", target + ".2")).Success);

            // This overload returns a callback object at once and finishes in the background. The
            // loop polls IsComplete every 100 ms for at most 200 rounds (20 seconds), the same
            // limit Download uses.
            CallbackWithMessage missing = FileOpnProxy.DownloadFile("/alice/missing.pptx", "missing.pptx", target + ".3");
            for (int i = 0; i < 200 && !missing.IsComplete; i++)
                await Task.Delay(100);
            Assert.True(missing.IsComplete && !missing.Success);
        }

        /// <summary>
        /// Turns DownloadProxy's DownloadComplete event into an awaitable result. The handler is
        /// attached before DownloadFile starts, so an event raised during the call is not lost, and
        /// TrySetResult ignores any further raise. WhenAny against a 20000 ms delay makes
        /// Assert.Same fail instead of hanging when no event arrives.
        /// </summary>
        private static async Task<FileDownloadEventArgs> Download(string remote, string name, string local)
        {
            TaskCompletionSource<FileDownloadEventArgs> done = new TaskCompletionSource<FileDownloadEventArgs>();
            DownloadProxy proxy = new DownloadProxy();
            proxy.DownloadComplete += (sender, e) => done.TrySetResult(e);
            proxy.DownloadFile(remote, name, local);
            Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(20000)));
            return await done.Task;
        }

        [Fact]
        public async Task CommentsAddedAreReadBack()
        {
            string cookie = await Login("alice", "secret");
            string remote = await Upload(m_Server.LocalFile("review.docx", 10));
            // The text contains angle brackets, so reading it back also checks they return
            // unchanged. The record returned by the add carries the author and the id compared
            // below.
            CommentRecord added = (await CommentProxy.addCommentAsync(m_Server.Url, cookie, remote, "/alice", true, "Looks <good>")).Records.Single();
            Assert.Equal("alice", added.GetWho());

            CommentRecord read = (await CommentProxy.GetCommentsAsync(m_Server.Url, cookie, remote)).Records.Single();
            Assert.Equal("Looks <good>", read.GetText());
            Assert.Equal(added.GetId(), read.GetId());
        }

        [Fact]
        public async Task ShareIsMadeUpdatedAndDeleted()
        {
            string cookie = await Login("alice", "secret");
            string remote = await Upload(m_Server.LocalFile("price list.xlsx", 10));
            ShareProxy proxy = new ShareProxy(m_Server.Url, cookie);
            ShareDetail detail = new ShareDetail();
            string message = "";
            // quickShare reports failures through message, which is passed as the assert's
            // message.
            Assert.True(proxy.quickShare(remote, ref detail, ref message), message);
            Assert.Equal(remote, detail.ShareLocation);

            // The validity period goes as a "yyyy-MM-dd HH:mm:ss" string, and the later check
            // reads it back as a DateTime. HideNotifications reads back true after this update.
            Assert.True(proxy.updateShare(detail.ShareID, "Prices 2025", remote, "DEFAULT", "2099-12-31 23:36:00", 0, 0, true, "", ref message), message);
            // An unparsable period is refused, and the message names the rejected value.
            Assert.False(proxy.updateShare(detail.ShareID, "Prices", remote, "DEFAULT", "someday", 0, 0, true, "", ref message));
            Assert.Equal("Invalid validity period someday", message);
            ShareDetail updated = new ShareDetail();
            // quickShare on a path that is already shared hands back that same share with its
            // current settings, so here it serves as a read after the update.
            proxy.quickShare(remote, ref updated, ref message);
            Assert.Equal(detail.ShareID, updated.ShareID);
            Assert.Equal("Prices 2025", updated.ShareName);
            Assert.True(updated.HideNotifications);
            Assert.Equal(new DateTime(2099, 12, 31, 23, 36, 0), updated.ValidityPeriod);
            Assert.Equal(detail.ShareID, (await proxy.GetShareForPathAsync(remote)).Records.Single().GetShareID());

            Assert.True(proxy.deleteShare(detail.ShareID, ref message), message);
            // Deleting the same share a second time fails.
            Assert.False(proxy.deleteShare(detail.ShareID, ref message));
            Assert.Empty((await proxy.GetShareForPathAsync(remote)).Records);
        }

        [Fact]
        public async Task LockOfAnotherUserStopsLockUnlockAndUpload()
        {
            string aliceCookie = await Login("alice", "secret");
            string local = m_Server.LocalFile("contract.docx", 10);
            string remote = await Upload(local);
            ShareProxy proxy = new ShareProxy(m_Server.Url, aliceCookie);
            ShareDetail detail = new ShareDetail();
            string message = "";
            proxy.quickShare(remote, ref detail, ref message);
            // The second user is added to the share and given write access, so the refusals below
            // come from the lock rather than from missing rights.
            Assert.True(proxy.addUserToShare(detail.ShareID, "bob", ref message), message);
            Assert.True(proxy.setUserAccessForShare(detail.ShareID, "bob", "write", true, ref message), message);
            // This overload takes no expiration. The true flag asks for the read lock that also
            // stops the second user reading.
            Assert.True((await FileOpnProxy.LockFileAsync(m_Server.Url, aliceCookie, remote, true)).Success);

            // This login overwrites the stored cookie, so the cookie-less UploadFileAsync calls
            // below run as the second user.
            string bobCookie = await Login("bob", "pw2");
            CallbackWithMessage bobLock = await FileOpnProxy.LockFileAsync(m_Server.Url, bobCookie, remote, false);
            Assert.False(bobLock.Success);
            Assert.Equal("File is locked by alice", bobLock.Message);
            Assert.False((await FileOpnProxy.UnLockFileAsync(m_Server.Url, bobCookie, remote)).Success);
            Assert.False((await FileOpnProxy.GetFileLockInfoAsync(m_Server.Url, bobCookie, remote)).Records[0].isReadAllowed("bob"));
            CallbackWithMessage bobUpload = await UploadProxy.UploadFileAsync("/alice", local);
            Assert.False(bobUpload.Success);
            // The upload is refused with the same message that names the lock owner.
            Assert.Equal("File is locked by alice", bobUpload.Message);

            // The owner unlocks with an explicit cookie while the stored session still belongs to
            // the second user. The final upload therefore shows that user can write once the lock
            // is gone.
            Assert.True((await FileOpnProxy.UnLockFileAsync(m_Server.Url, aliceCookie, remote)).Success);
            Assert.True((await UploadProxy.UploadFileAsync("/alice", local)).Success);
        }

        [Fact]
        public async Task RmcCommandsForThisClientArriveAndBlockEndsTheSession()
        {
            string cookie = await Login("alice", "secret");
            // QueueRmc takes alternating field names and values. The first and last commands name
            // a client id; the middle two name none.
            m_Server.QueueRmc("userid", "alice", "command", "10000", "message", "Hello from admin", "remote_client_id", "outlook-1");
            m_Server.QueueRmc("userid", "alice", "command", "10013", "payload", "<outlookaddin><settings><languagecode>de</languagecode></settings></outlookaddin>");
            m_Server.QueueRmc("userid", "alice", "command", "10002");
            m_Server.QueueRmc("userid", "alice", "command", "10000", "message", "Not for this client", "remote_client_id", "outlook-2");

            // Instance returns one shared client. ClearPendingRmcCommands at the end empties what
            // it holds.
            RmcClient client = RmcClient.Instance;
            client.DoRmcCommandCheck("alice", "outlook-1");
            // Commands with no client id are delivered alongside the one for this client, in queue
            // order. The one for "outlook-2" is left out.
            Assert.Equal(new[] { "10000", "10013", "10002" }, client.Commands.Select(c => c.getRemoteCommandId()).ToArray());
            // GetMessage looks up a command's message text by its code.
            Assert.Equal("Hello from admin", client.GetMessage(RmcCommandCode.DISPLAY_MESSAGE));
            Assert.Contains("<languagecode>de</languagecode>", client.Commands[1].getPayload());
            // IsBlockLoginIssued is already true after the check, before BlockLogin is called
            // below.
            Assert.True(client.IsBlockLoginIssued);

            // The acknowledgement is not awaited; the server drops the commands once it arrives.
            for (int i = 0; i < 50 && RmcProxy.GetRmcCommands("alice", "outlook-1").TotalRecords > 0; i++)
                await Task.Delay(100);
            // After at most 50 polls of 100 ms (5 seconds), no commands may remain on the server
            // for this client.
            Assert.Equal(0, RmcProxy.GetRmcCommands("alice", "outlook-1").TotalRecords);

            // BlockLogin ends the session, so a query with the same cookie afterwards comes back
            // with no records.
            client.BlockLogin();
            client.ClearPendingRmcCommands();
            Assert.Empty((await FileOpnProxy.GetFileInfoAsync(m_Server.Url, cookie, "/alice")).Records);
        }
    }
}
