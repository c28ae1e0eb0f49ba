// Stand-in for Telerik.WinControls.UI RadDesktopAlert: a small top-most window at the bottom right of the screen
// that closes itself after AutoCloseDelay seconds.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class DesktopAlertPopup
    {
        public DesktopAlertPopup() { ElementTree = new ComponentElementTree(); }
        public ComponentElementTree ElementTree { get; private set; }
    }

    public class RadDesktopAlert : Component
    {
        Form window;
        Timer closeTimer;

        public RadDesktopAlert(IContainer container)
        {
            if (container != null) container.Add(this);
            Popup = new DesktopAlertPopup();
            AutoClose = true;
            AutoCloseDelay = 10;
            CanMove = true;
            ShowCloseButton = true;
        }

        public DesktopAlertPopup Popup { get; private set; }
        public string ThemeName { get; set; }
        public string CaptionText { get; set; }
        public string ContentText { get; set; }
        public Size FixedSize { get; set; }
        public bool AutoClose { get; set; }
        /// <summary>Seconds.</summary>
        public int AutoCloseDelay { get; set; }
        public bool AutoSize { get; set; }
        public bool CanMove { get; set; }
        /// <summary>
        /// ThemeName, AutoSize, ShowPinButton, ShowOptionsButton and FadeAnimationSpeed are only
        /// stored in this stub, so there is no theme, pin button, options button or fade, all of
        /// which the library's alert provides.
        /// </summary>
        public bool ShowPinButton { get; set; }
        public bool ShowCloseButton { get; set; }
        public bool ShowOptionsButton { get; set; }
        public int FadeAnimationSpeed { get; set; }

        /// <summary>Shows the caption and text; a second Show replaces the alert still open.</summary>
        public void Show()
        {
            Hide();
            window = new Form
            {
                Text = CaptionText,
                FormBorderStyle = FormBorderStyle.FixedToolWindow,
                ControlBox = ShowCloseButton,
                TopMost = true,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
                BackColor = Color.White
            };
            var content = new Label { Text = ContentText, AutoSize = true, MaximumSize = new Size(320, 0), Padding = new Padding(8), Location = Point.Empty };
            window.Controls.Add(content);
            window.ClientSize = FixedSize.IsEmpty ? content.GetPreferredSize(new Size(320, 0)) : FixedSize;
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            window.Location = new Point(area.Right - window.Width - 8, area.Bottom - window.Height - 8);
            if (!CanMove) window.Move += (s, e) => window.Location = new Point(area.Right - window.Width - 8, area.Bottom - window.Height - 8);
            window.Show();
            if (AutoClose)
            {
                closeTimer = new Timer { Interval = System.Math.Max(1, AutoCloseDelay) * 1000 };
                closeTimer.Tick += (s, e) => Hide();
                closeTimer.Start();
            }
        }

        public void Hide()
        {
            if (closeTimer != null) closeTimer.Dispose();
            closeTimer = null;
            if (window != null) window.Close();
            window = null;
        }
    }
}
