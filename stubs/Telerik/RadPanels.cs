// Stand-in for Telerik.WinControls.UI RadPanel and RadCollapsiblePanel: panels, the second with a header that
// collapses and expands its content.
using System;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.Primitives;

namespace Telerik.WinControls.UI
{
    public enum RadDirection { Left, Right, Up, Down }

    public class RadPanel : Panel { }

    public class RadPanelElement
    {
        public RadPanelElement(Control owner) { Border = new BorderPrimitive(owner); }
        public BorderPrimitive Border { get; private set; }
    }

    public class CollapsiblePanelControlsContainer
    {
        public CollapsiblePanelControlsContainer(Control owner) { PanelElement = new RadPanelElement(owner); }
        public RadPanelElement PanelElement { get; private set; }
    }

    public class CollapsiblePanelHeaderElement
    {
        public CollapsiblePanelHeaderElement(Control owner)
        {
            HeaderButtonElement = new RadElement(owner);
            HeaderTextElement = new RadElement(owner);
        }

        public RadElement HeaderButtonElement { get; private set; }
        public RadElement HeaderTextElement { get; private set; }
    }

    public class RadCollapsiblePanelElement
    {
        public RadCollapsiblePanelElement(Control owner) { HeaderElement = new CollapsiblePanelHeaderElement(owner); }
        public CollapsiblePanelHeaderElement HeaderElement { get; private set; }
    }

    /// <summary>
    /// The header is painted in the panel's top padding (the 20 pixels 003 adds to a section's content
    /// height for it), so docked content sits below it. A click on the
    /// header hides the content and shrinks the panel to the header; a second click restores both.
    /// </summary>
    public class RadCollapsiblePanel : Panel
    {
        const int HeaderHeight = 20;
        string headerText = "";
        int expandedHeight;

        public RadCollapsiblePanel()
        {
            ControlsContainer = new CollapsiblePanelControlsContainer(this);
            CollapsiblePanelElement = new RadCollapsiblePanelElement(this);
            Padding = new Padding(0, HeaderHeight, 0, 0);
            IsExpanded = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public CollapsiblePanelControlsContainer ControlsContainer { get; private set; }
        public RadCollapsiblePanelElement CollapsiblePanelElement { get; private set; }
        public RadDirection ExpandDirection { get; set; }
        public bool IsExpanded { get; private set; }
        public string HeaderText { get { return headerText; } set { headerText = value; Invalidate(); } }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Y >= HeaderHeight) return;
            IsExpanded = !IsExpanded;
            if (!IsExpanded) expandedHeight = Height;
            foreach (Control c in Controls) c.Visible = IsExpanded;
            // Collapsing always shrinks the height to the header, whatever ExpandDirection holds,
            // and does so without the library's animation. A panel docked with Fill keeps its size
            // and only hides its content.
            if (Dock != DockStyle.Fill) Height = IsExpanded ? expandedHeight : HeaderHeight;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            RadElement button = CollapsiblePanelElement.HeaderElement.HeaderButtonElement;
            RadElement text = CollapsiblePanelElement.HeaderElement.HeaderTextElement;
            var header = new Rectangle(0, 0, Width, HeaderHeight);
            if (button.DrawFill) e.Graphics.FillRectangle(SystemBrushes.Control, header);
            if (button.DrawBorder) ControlPaint.DrawBorder(e.Graphics, header, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            int arrow = HeaderHeight - 8;
            ControlPaint.DrawScrollButton(e.Graphics, new Rectangle(4, 4, arrow, arrow), IsExpanded ? ScrollButton.Down : ScrollButton.Right, ButtonState.Flat);
            var textArea = new Rectangle(arrow + 8 + text.Padding.Left, text.Padding.Top, Width - arrow - 8, HeaderHeight);
            TextRenderer.DrawText(e.Graphics, HeaderText, text.Font ?? Font, textArea, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            if (ControlsContainer.PanelElement.Border.Visibility == ElementVisibility.Visible)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }
}
