/*
 * A Windows Forms user control that lists the comments of one remote document in a Telerik chat
 * view and lets the user post new ones. LoadData fetches the comments and flattens each non-empty
 * one into numbered who/when/comment parameters of a MessageItem. That item goes into MessageQueue
 * and a success code is sent through AddinModule, and ProcessMessage later takes it back by that
 * code to rebuild the chat list. Text typed into the chat goes to AddComments, which posts it and
 * then calls LoadData again. m_remotePath is the shared state: LoadData sets it, and both the
 * posting path and the failure alert read it.
 */
using ZENLANIX.Common.Data;
using ZENLANIX.Common.Proxy;
using static ZENLANIX.Common.Translator;
using FC_OfficeHelper_AddIn.Library;
using FC_OfficeHelper_AddIn.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FC_OfficeHelper_AddIn.Controls
{
    /// <summary>
    /// Acts as an IMessageHandler, so the results of its async loads and posts come back to it as
    /// integer codes in ProcessMessage rather than as return values.
    /// </summary>
    public class CommentInfo : UserControl, IMessageHandler
    {
        private Telerik.WinControls.UI.RadChat m_radChat;
        /// <summary>
        /// Path of the document whose comments are shown. Only LoadData assigns it, and AddComments
        /// expects it to contain a "/".
        /// </summary>
        private string m_remotePath;
        /// <summary>
        /// The same instance is set as the chat's Author and given to every message that
        /// DisplayComments recognises as the user's own.
        /// </summary>
        private Telerik.WinControls.UI.Author m_author;
        private System.ComponentModel.IContainer components;

        public CommentInfo()
        {
            this.InitializeComponent();
            this.InitializeUI();
        }

        private void InitializeUI()
        {
            this.m_radChat = new Telerik.WinControls.UI.RadChat();
            this.m_author = new Telerik.WinControls.UI.Author(Resource1.user32, Translate.GetString("you"));

            this.m_radChat.ChatElement.InputTextBox.TextBoxItem.NullText = Translate.GetString("addacomment");
            this.m_radChat.ChatElement.ShowToolbarButtonElement.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
            this.m_radChat.Author = m_author;
            // With this off, the typed text is not inserted by the control itself. It appears only
            // after the post succeeds and LoadData reloads the list from the server.
            this.m_radChat.AutoAddUserMessages = false;
            this.m_radChat.ChatElement.BackColor = Color.FromArgb(248, 248, 248);
            this.m_radChat.SendMessage += new Telerik.WinControls.UI.SendMessageEventHandler(this.M_radChat_SendMessage);

            this.m_radChat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BackColor = Color.Transparent;
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(this.m_radChat);
        }

        private void M_radChat_SendMessage(object sender, Telerik.WinControls.UI.SendMessageEventArgs e)
        {
            // Without settings there is no server URL or cookie to post with, so a desktop alert
            // is raised instead of calling AddComments.
            if (AddinController.Instance.Setting != null)
            {
                var chatMessage = e.Message as Telerik.WinControls.UI.ChatTextMessage;
                chatMessage.Author = this.m_author;
                chatMessage.TimeStamp = new DateTime();
                // Only the message text is passed on; the chat display is rebuilt from the
                // server's copy.
                this.AddComments(chatMessage.Message);
            }
            else
            {
                string message = string.Format(Translate.GetString("addcommentfailed"), "Invalid Path");
                AddinModule.CurrentInstance.SendDesktopAlert(message, Translate.GetString("fcalerttitle"));
            }
        }

        /// <summary>
        /// async void, so the caller does not wait and any exception must be handled here. Every
        /// failure ends in the COMMENTADD_FAILED code.
        /// </summary>
        private async void AddComments(string comment)
        {
            try
            {
                if (AddinController.Instance.Setting != null)
                {
                    string serverUrl = AddinController.Instance.Setting.ServerUrl;
                    string cookie = AddinController.Instance.Setting.CookieString;

                    // m_remotePath must already be set by LoadData and contain "/"; e.g.
                    // "/a/b/doc.docx" gives the parent "/a/b". Before that the catch below reports
                    // the failure.
                    string parentPath = m_remotePath.Substring(0, m_remotePath.LastIndexOf("/"));
                    // Sends the document path together with its parent folder path.
                    CallbackWithMetaAndRecords<CommentRecord> added = await CommentProxy.addCommentAsync(serverUrl, cookie, this.m_remotePath, parentPath, true, comment);
                    // The server answers a posted comment with its record; a refused post, or a
                    // network error (an empty reply from the proxy), brings none.
                    if (added.Records.Count == 0)
                    {
                        AddinModule.CurrentInstance.SendMessage((int)CommonMessageCode.COMMENTADD_FAILED);
                    }

                    // Runs whether the post succeeded or not, so the view always reflects the
                    // server's current list.
                    this.LoadData(m_remotePath);
                }
            }
            catch (Exception ex)
            {
                ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.CommonExceptionError, ex.ToString());
                AddinModule.CurrentInstance.SendMessage((int)CommonMessageCode.COMMENTADD_FAILED);
            }
        }

        /// <summary>
        /// async void, fired without waiting. Unlike AddComments, Setting is not null-checked here,
        /// so a missing Setting throws and is only logged.
        /// </summary>
        public async void LoadData(string remotePath)
        {
            try
            {
                string serverUrl = AddinController.Instance.Setting.ServerUrl;
                string cookie = AddinController.Instance.Setting.CookieString;

                // Stored before the await, so the path is kept even if the fetch then fails.
                m_remotePath = remotePath;
                CallbackWithMetaAndRecords<CommentRecord> comments = await CommentProxy.GetCommentsAsync(serverUrl, cookie, remotePath);

                // With no records the failure code is sent, which empties the view, so it doesn't
                // keep the messages of the document shown before.
                if (comments.Records.Count > 0)
                {
                    string me = AddinController.Instance.Setting.Username;

                    // Created with the same code that is sent at the end, so ProcessMessage can
                    // fetch this item from the queue by that code.
                    MessageItem item = new MessageItem((int)CommonMessageCode.COMMENTINFO_SUCCESS, "", Translate.GetString("fcalerttitle"));
                    List<KeyValuePair<string, string>> param = new List<KeyValuePair<string, string>>();

                    // Counts only the comments that are kept, so indexes stay contiguous. For
                    // example, texts "a", "" and "b" give who0/comment0 for "a", who1/comment1 for
                    // "b", and total 2.
                    int total = 0;
                    foreach (CommentRecord record in comments.Records)
                    {
                        if (!ZENLANIX.Common.Business.Utility.IsEmpty(record.GetText()))
                        {
                            // The user's own name is replaced by the translated "you".
                            // DisplayComments compares against that same string to choose the
                            // local author.
                            string who = (me == record.GetWho()) ? Translate.GetString("you") : record.GetWho();
                            string when = record.GetWhen();
                            // The paragraph tags are removed before the mention check, so a
                            // "<p>@[name] hello</p>" loses its prefix too.
                            string commentText = record.GetText();
                            commentText = commentText.Replace("<p>", "");
                            commentText = commentText.Replace("</p>", "");
                            commentText = this.GetFormattedComment(commentText);
                            param.Add(new KeyValuePair<string, string>("who" + total.ToString(), who));
                            param.Add(new KeyValuePair<string, string>("when" + total.ToString(), when));
                            param.Add(new KeyValuePair<string, string>("comment" + total.ToString(), commentText));
                            total++;
                        }
                    }
                    // Written last but read first by DisplayComments, as the loop bound over the
                    // indexed keys.
                    param.Add(new KeyValuePair<string, string>("total", total.ToString()));
                    item.Params = param;

                    MessageQueue.Instance.Add(item);
                    AddinModule.CurrentInstance.SendMessage((int)CommonMessageCode.COMMENTINFO_SUCCESS);
                }
                else
                {
                    AddinModule.CurrentInstance.SendMessage((int)CommonMessageCode.COMMENTINFO_FAILED);
                }
            }
            catch (Exception ex)
            {
                // Only logged: no code is sent, so the view keeps whatever it showed before.
                ZENLANIX.Common.Business.Logger.LogError(ZENLANIX.Common.Business.LogCode.CommonExceptionError, ex.ToString());
            }
        }

        /// <summary>
        /// Drops a leading mention up to the first "]". For example, "@[ann] hello" becomes
        /// "hello". If there is no "]", IndexOf returns -1, Substring(0) keeps the whole text and
        /// it is only trimmed.
        /// </summary>
        private string GetFormattedComment(string comment)
        {
            if (comment.StartsWith("@["))
            {
                int pos = comment.IndexOf("]", 0);
                return comment.Substring(pos + 1).Trim();
            }
            else
                return comment;
        }

        public void ProcessMessage(int code)
        {
            CommonMessageCode cmCode = (CommonMessageCode)code;
            // Fetched for every code, but only the COMMENTINFO_SUCCESS branch uses the item.
            MessageItem messageItem = MessageQueue.Instance.Get(code);
            switch (cmCode)
            {
                case CommonMessageCode.COMMENTINFO_SUCCESS:
                    DisplayComments(messageItem);
                    break;

                case CommonMessageCode.COMMENTINFO_FAILED:
                    this.m_radChat.ChatElement.MessagesViewElement.Items.Clear();
                    break;

                case CommonMessageCode.COMMENTADD_SUCCESS:
                    break;

                case CommonMessageCode.COMMENTADD_FAILED:
                    // Names the document from m_remotePath, which is the path of the last LoadData
                    // call.
                    string message = string.Format(Translate.GetString("addcommentfailed"), m_remotePath);
                    AddinModule.CurrentInstance.SendDesktopAlert(message, Translate.GetString("fcalerttitle"));
                    break;
            }
        }

        private void DisplayComments(MessageItem messageitem)
        {
            // Cleared first so a reload replaces the list instead of appending to it.
            this.m_radChat.ChatElement.MessagesViewElement.Items.Clear();

            // Convert.ToInt32 turns a null value into 0, so a missing "total" shows an empty list.
            int total = Convert.ToInt32(messageitem.GetParamValue("total"));
            for (int i = 0; i < total; i++)
            {
                string who = messageitem.GetParamValue("who" + i.ToString());
                string when = messageitem.GetParamValue("when" + i.ToString());
                string comment = messageitem.GetParamValue("comment" + i.ToString());

                if (who.Equals(Translate.GetString("you")))
                {
                    // The server's time string is parsed with the current culture. A format the
                    // culture cannot read throws FormatException.
                    var myMessage = new Telerik.WinControls.UI.ChatTextMessage(comment, this.m_author, Convert.ToDateTime(when));
                    this.m_radChat.AddMessage(myMessage);
                }
                else
                {
                    // A fresh Author is made per message from the display name, all with the same
                    // avatar image.
                    var otherAuthor = new Telerik.WinControls.UI.Author(Resource1.user32, who);
                    var othersMessage = new Telerik.WinControls.UI.ChatTextMessage(comment, otherAuthor, Convert.ToDateTime(when));
                    this.m_radChat.AddMessage(othersMessage);
                }
            }
        }

        /// <summary>
        /// Disposes the designer container only. The chat control is disposed by the base class as
        /// one of the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
