// Stand-in for Telerik.WinControls.UI RadChat: a message list over an input box; Enter or Send raises SendMessage.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class Author
    {
        public Author(Image avatar, string name)
        {
            Avatar = avatar;
            Name = name;
        }

        public Image Avatar { get; private set; }
        public string Name { get; private set; }
    }

    public class ChatMessage
    {
        public Author Author { get; set; }
        public DateTime TimeStamp { get; set; }
    }

    public class ChatTextMessage : ChatMessage
    {
        public ChatTextMessage(string message, Author author, DateTime timeStamp)
        {
            Message = message;
            Author = author;
            TimeStamp = timeStamp;
        }

        public string Message { get; private set; }

        public override string ToString()
        {
            return string.Format("{0}, {1:g}{2}{3}", Author == null ? "" : Author.Name, TimeStamp, Environment.NewLine, Message);
        }
    }

    public class SendMessageEventArgs : EventArgs
    {
        public SendMessageEventArgs(ChatMessage message) { Message = message; }
        public ChatMessage Message { get; private set; }
    }

    public delegate void SendMessageEventHandler(object sender, SendMessageEventArgs e);

    public class RadTextBoxItem
    {
        public string NullText { get; set; }
    }

    public class ChatInputTextBox
    {
        public ChatInputTextBox() { TextBoxItem = new RadTextBoxItem(); }
        public RadTextBoxItem TextBoxItem { get; private set; }
    }

    public class ChatMessagesViewElement
    {
        readonly ListBox list;
        public ChatMessagesViewElement(ListBox list) { this.list = list; }
        public ListBox.ObjectCollection Items { get { return list.Items; } }
    }

    public class RadChatElement
    {
        readonly ListBox list;

        public RadChatElement(Control owner, ListBox list)
        {
            this.list = list;
            InputTextBox = new ChatInputTextBox();
            ShowToolbarButtonElement = new RadElement(owner);
            MessagesViewElement = new ChatMessagesViewElement(list);
        }

        public ChatInputTextBox InputTextBox { get; private set; }
        public RadElement ShowToolbarButtonElement { get; private set; }
        public ChatMessagesViewElement MessagesViewElement { get; private set; }
        public Color BackColor { get { return list.BackColor; } set { list.BackColor = value; } }
    }

    public class RadChat : UserControl
    {
        readonly ListBox messages = new ListBox { Dock = DockStyle.Fill, DrawMode = DrawMode.OwnerDrawVariable, BorderStyle = BorderStyle.None, IntegralHeight = false };
        readonly TextBox input = new TextBox { Dock = DockStyle.Fill };
        readonly Button send = new Button { Text = "Send", Dock = DockStyle.Right, AutoSize = true };

        public RadChat()
        {
            ChatElement = new RadChatElement(this, messages);
            AutoAddUserMessages = true;
            // Each row is capped at 255 pixels, the most an owner-drawn ListBox item can take, so
            // a long message is cut off here, unlike the library's message view, which shows it in
            // full.
            messages.MeasureItem += (s, e) => e.ItemHeight = Math.Min(255, TextRenderer.MeasureText(messages.Items[e.Index].ToString(), Font, new Size(Math.Max(40, messages.Width - 8), 0), TextFormatFlags.WordBreak).Height + 6);
            messages.DrawItem += DrawMessage;
            messages.Resize += (s, e) => messages.Refresh();
            input.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; Send(); } };
            input.Enter += (s, e) => { if (input.ForeColor == SystemColors.GrayText) { input.Text = ""; input.ForeColor = SystemColors.WindowText; } };
            input.Leave += (s, e) => ShowNullText();
            input.TextChanged += (s, e) => { if (input.ForeColor == SystemColors.GrayText && input.Text != ChatElement.InputTextBox.TextBoxItem.NullText) input.ForeColor = SystemColors.WindowText; };
            send.Click += (s, e) => Send();
            var inputRow = new Panel { Dock = DockStyle.Bottom, Height = input.PreferredHeight + 4 };
            inputRow.Controls.Add(input);
            inputRow.Controls.Add(send);
            Controls.Add(messages);
            Controls.Add(inputRow);
            HandleCreated += (s, e) => ShowNullText();
        }

        public RadChatElement ChatElement { get; private set; }
        public Author Author { get; set; }
        public bool AutoAddUserMessages { get; set; }
        public event SendMessageEventHandler SendMessage;

        public void AddMessage(ChatMessage message)
        {
            messages.Items.Add(message);
        }

        void Send()
        {
            if (input.ForeColor == SystemColors.GrayText || input.Text.Trim() == "") return;
            var message = new ChatTextMessage(input.Text, Author, DateTime.Now);
            input.Clear();
            if (SendMessage != null) SendMessage(this, new SendMessageEventArgs(message));
            if (AutoAddUserMessages) AddMessage(message);
        }

        /// <summary>
        /// The hint is written into the box as grey text, which sets Text to the NullText value;
        /// the library's NullText is drawn without changing Text. Send, the Enter handler and
        /// TextChanged therefore tell the hint from typed text by the grey colour alone.
        /// </summary>
        void ShowNullText()
        {
            if (input.Text != "" || input.Focused) return;
            input.ForeColor = SystemColors.GrayText;
            input.Text = ChatElement.InputTextBox.TextBoxItem.NullText ?? "";
        }

        void DrawMessage(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;
            e.DrawBackground();
            var message = messages.Items[e.Index] as ChatMessage;
            bool mine = message != null && Author != null && message.Author == Author;
            Rectangle r = Rectangle.Inflate(e.Bounds, -4, -3);
            TextRenderer.DrawText(e.Graphics, messages.Items[e.Index].ToString(), Font, r, mine ? Color.FromArgb(19, 108, 173) : e.ForeColor, TextFormatFlags.WordBreak | (mine ? TextFormatFlags.Right : TextFormatFlags.Left));
        }
    }
}
