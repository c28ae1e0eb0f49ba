// Stand-in for Telerik.WinControls.UI RadLabel: a Label with a label element (fill, shape, tool tip) and the
// library's <html><size=N> text markup.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Telerik.WinControls.Primitives;

namespace Telerik.WinControls.UI
{
    public class RadLabelElement : RadElement
    {
        public RadLabelElement(Control owner) : base(owner) { LabelFill = new FillPrimitive(owner); }
        public ElementShape Shape { get; set; }
        public FillPrimitive LabelFill { get; private set; }
        public string ToolTipText { get; set; }
    }

    public class RadLabel : Label
    {
        readonly ToolTip toolTip = new ToolTip();

        public RadLabel()
        {
            LabelElement = new RadLabelElement(this);
            TextImageRelation = TextImageRelation.Overlay;
            AutoSize = true;
        }

        public RadLabelElement LabelElement { get; private set; }
        public ContentAlignment TextAlignment { get { return TextAlign; } set { TextAlign = value; } }
        public ContentAlignment ImageAlignment { get { return ImageAlign; } set { ImageAlign = value; } }
        public TextImageRelation TextImageRelation { get; set; }
        public event ToolTipTextNeededEventHandler ToolTipTextNeeded;

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            var args = new ToolTipTextNeededEventArgs { ToolTipText = LabelElement.ToolTipText };
            if (ToolTipTextNeeded != null) ToolTipTextNeeded(this, args);
            if (!string.IsNullOrEmpty(args.ToolTipText))
                toolTip.Show(args.ToolTipText, this, PointToClient(Cursor.Position + new Size(12, 18)), 5000);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Color fill = LabelElement.LabelFill.BackColor;
            if (fill.A > 0)
            {
                using (var brush = new SolidBrush(fill))
                {
                    var shape = LabelElement.Shape as RoundRectShape;
                    if (shape == null) g.FillRectangle(brush, ClientRectangle);
                    else using (GraphicsPath path = RoundRect(ClientRectangle, shape.Radius)) g.FillPath(brush, path);
                }
            }

            Rectangle area = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
            if (Image != null)
            {
                int y = IsMiddle(ImageAlign) ? area.Y + (area.Height - Image.Height) / 2 : area.Y;
                g.DrawImage(Image, area.X, y, Image.Width, Image.Height);
                // Only ImageBeforeText moves the text aside; any other relation draws the text
                // over the image, unlike the library's label, which lays out each relation.
                if (TextImageRelation == TextImageRelation.ImageBeforeText)
                {
                    area.X += Image.Width + 2;
                    area.Width -= Image.Width + 2;
                }
            }

            if (!Text.StartsWith("<html>"))
            {
                TextRenderer.DrawText(g, Text, Font, area, ForeColor, Flags(TextAlign) | TextFormatFlags.WordBreak);
                return;
            }
            // Markup: each line takes the last <size=N> given so far; the tags themselves are not drawn.
            float size = Font.Size;
            int top = area.Y;
            // Only <size=N> is read; any other tag of the library's markup, such as <b>, <i> or
            // <color=...>, is left in the line and drawn as plain text.
            foreach (string raw in Text.Replace("<html>", "").Replace("</html>", "").Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
            {
                string line = raw;
                for (Match m = Regex.Match(line, @"<size=(\d+)>"); m.Success; m = Regex.Match(line, @"<size=(\d+)>"))
                {
                    size = float.Parse(m.Groups[1].Value);
                    line = line.Remove(m.Index, m.Length);
                }
                using (var font = new Font(Font.FontFamily, size, Font.Style))
                {
                    TextRenderer.DrawText(g, line, font, new Rectangle(area.X, top, area.Width, font.Height), ForeColor, TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
                    top += font.Height;
                }
            }
        }

        static bool IsMiddle(ContentAlignment a)
        {
            return a == ContentAlignment.MiddleLeft || a == ContentAlignment.MiddleCenter || a == ContentAlignment.MiddleRight;
        }

        static TextFormatFlags Flags(ContentAlignment a)
        {
            TextFormatFlags flags = IsMiddle(a) ? TextFormatFlags.VerticalCenter : TextFormatFlags.Top;
            if (a == ContentAlignment.TopCenter || a == ContentAlignment.MiddleCenter || a == ContentAlignment.BottomCenter) flags |= TextFormatFlags.HorizontalCenter;
            if (a == ContentAlignment.TopRight || a == ContentAlignment.MiddleRight || a == ContentAlignment.BottomRight) flags |= TextFormatFlags.Right;
            return flags;
        }

        static GraphicsPath RoundRect(Rectangle r, int radius)
        {
            var path = new GraphicsPath();
            int d = radius * 2;
            path.AddArc(r.X, r.Y, d, d, 180, 90);
            path.AddArc(r.Right - d - 1, r.Y, d, d, 270, 90);
            path.AddArc(r.Right - d - 1, r.Bottom - d - 1, d, d, 0, 90);
            path.AddArc(r.X, r.Bottom - d - 1, d, d, 90, 90);
            path.CloseFigure();
            return path;
        }
    }
}
