/*
 * Checks how message codes travel: MessageQueue.Instance keeps one item per code, the latest one
 * added, and hands back an empty item for a code it lacks. Codes sent through the module's
 * SendMessage reach the Word task pane only when the thread's messages are pumped.
 * FileTaskPane.ProcessMessage reads each code's parameters from that same shared queue, so items
 * must be queued before the pane is told about their codes. The queue and controller are
 * singletons, so what one test puts in them stays there for the tests after it.
 */
using System.Collections.Generic;
using System.Linq;
using AddinExpress.MSO;
using FC_OfficeHelper_AddIn;
using FC_OfficeHelper_AddIn.Controls;
using FC_OfficeHelper_AddIn.Library;
using Telerik.WinControls.UI;
using Xunit;
using ZENLANIX.Common.Schema;

namespace OfficeHelper.Tests
{
    // With the Drive client's fixture: Mono's registry keeps a key as this process first read it,
    // so nothing here may read the client's key before the client has written it.
    [Collection("drive")]
    public class MessagePlumbingTests
    {
        [Fact]
        public void QueueKeepsTheLatestItemOfACodeAndGivesAnEmptyOneForAnother()
        {
            // Both items share a code, so the second Add replaces the first rather than sitting
            // beside it.
            MessageQueue.Instance.Add(new MessageItem(777001, "first", "t"));
            MessageQueue.Instance.Add(new MessageItem(777001, "second", "t"));

            Assert.Equal("second", MessageQueue.Instance.Get(777001).Message);
            // An unknown code yields a non-null item with Code 0 whose parameter lookups return
            // null, so no null check is needed before reading it.
            MessageItem none = MessageQueue.Instance.Get(777002);
            Assert.Equal(0, none.Code);
            Assert.Null(none.GetParamValue("x"));
        }

        [Fact]
        public void ControllerCodesReachThePaneOfTheHostApplication()
        {
            using (var host = new Host(ADXOfficeHostApp.ohaWord))
            {
                // Setting lives on the controller singleton, so this replaces it for every later
                // test in the process as well.
                AddinController.Instance.Setting = new Settings { ServerUrl = "http://127.0.0.1:9", Username = "alice" };
                var pane = host.Module.WordTaskPane;
                Assert.NotNull(pane);

                // The lock step ends the start-up chain: details loaded, pane shown.
                host.Module.SendMessage((int)MessageCode.LockFileFailed);
                // SendMessage only queues the work, so the pane is still hidden until Pump runs
                // the thread's messages.
                Assert.False(pane.Visible);
                Host.Pump(() => pane.Visible);

                // No file info on the server: an alert, the pane stays.
                host.Module.SendMessage((int)MessageCode.FileInfoFailed);
                // The alert text is compared with the translated string, so the check follows
                // whatever language the translator has loaded.
                Host.Pump(() => Host.Alerts().Contains(ZENLANIX.Common.Translator.Translate.GetString("fileinfonoinfo")));
                Assert.True(pane.Visible);

                // A failed login hides it.
                host.Module.SendMessage((int)MessageCode.LoginFailed);
                Host.Pump(() => !pane.Visible);
            }
        }

        [Fact]
        public void FileTaskPaneHandsEachCodeToTheSectionOfItsRange()
        {
            // The pane is built on its own, without a host; ProcessMessage looks each code's item
            // up in the queue, so both items are added before the first call.
            var pane = new FileTaskPane();
            var version = new MessageItem((int)CommonMessageCode.VERSIONINFO_SUCCESS, "", "");
            // Parameters are keyed by an index suffix plus a "total" count; a total of 1 means
            // only item0 is read.
            version.Params = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("item0", "version by bob"),
                new KeyValuePair<string, string>("total", "1")
            };
            MessageQueue.Instance.Add(version);
            var comments = new MessageItem((int)CommonMessageCode.COMMENTINFO_SUCCESS, "", "");
            comments.Params = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("who0", "bob"),
                new KeyValuePair<string, string>("when0", "2024-05-01 10:00"),
                new KeyValuePair<string, string>("comment0", "looks good"),
                new KeyValuePair<string, string>("total", "1")
            };
            MessageQueue.Instance.Add(comments);

            // The three codes are handled in turn, and each one updates only the section whose
            // code range it belongs to.
            pane.ProcessMessage((int)CommonMessageCode.VERSIONINFO_SUCCESS);
            pane.ProcessMessage((int)CommonMessageCode.FILEINFO_FAILED);
            pane.ProcessMessage((int)CommonMessageCode.COMMENTINFO_SUCCESS);

            List<string> labels = Host.All(pane).OfType<RadLabel>().Select(l => l.Text).ToList();
            // Each version entry ends in a line break, so one entry gives its text followed by
            // NewLine.
            Assert.Contains("version by bob" + System.Environment.NewLine, labels);
            Assert.Contains("File not found.  ", labels);
            // The comments section is a RadChat, which holds a ListBox; its single item carries
            // the comment text.
            System.Windows.Forms.ListBox chat = Host.All(pane).OfType<RadChat>().Single().Controls.OfType<System.Windows.Forms.ListBox>().Single();
            Assert.Contains("looks good", chat.Items.Cast<object>().Single().ToString());
        }
    }
}
