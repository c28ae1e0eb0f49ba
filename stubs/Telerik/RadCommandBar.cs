// Stand-in for Telerik.WinControls.UI RadCommandBar, its rows, strips and items, and RadListDataItem, over a ToolStrip.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.Layouts;

namespace Telerik.WinControls.UI
{
    public class RadListDataItem
    {
        public RadListDataItem(string text, object value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; private set; }
        public object Value { get; private set; }
        public override string ToString() { return Text; }
    }

    public abstract class RadCommandBarBaseItem
    {
        internal abstract ToolStripItem Item { get; }
    }

    public class CommandBarLabel : RadCommandBarBaseItem
    {
        readonly ToolStripLabel label = new ToolStripLabel();
        internal override ToolStripItem Item { get { return label; } }
        public string Text { get { return label.Text; } set { label.Text = value; } }
        public Font Font { get { return label.Font; } set { label.Font = value; } }
    }

    public class CommandBarButton : RadCommandBarBaseItem
    {
        readonly ToolStripButton button = new ToolStripButton();
        internal override ToolStripItem Item { get { return button; } }
        public Image Image { get { return button.Image; } set { button.Image = value; } }
        public event EventHandler Click { add { button.Click += value; } remove { button.Click -= value; } }
    }

    public class CommandBarDropDownList : RadCommandBarBaseItem
    {
        readonly ToolStripComboBox combo = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        internal override ToolStripItem Item { get { return combo; } }
        public ComboBox.ObjectCollection Items { get { return combo.Items; } }
        public Size MinSize { get { return combo.Size; } set { combo.Size = new Size(Math.Max(value.Width, combo.Width), combo.Height); } }
    }

    /// <summary>The rows' items are laid on the tool strip when the bar is first shown.</summary>
    public class RadCommandBar : ToolStrip
    {
        public RadCommandBar()
        {
            Rows = new List<CommandBarRowElement>();
            GripStyle = ToolStripGripStyle.Hidden;
        }

        public List<CommandBarRowElement> Rows { get; private set; }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // All rows and strips are flattened onto one tool strip, StretchHorizontally is never
            // read, and items added to a strip after the handle is created never appear, unlike
            // the library's bar.
            foreach (CommandBarRowElement row in Rows)
                foreach (CommandBarStripElement strip in row.Strips)
                    foreach (RadCommandBarBaseItem item in strip.Items)
                        Items.Add(item.Item);
        }
    }
}

namespace Telerik.WinControls.Layouts
{
    public class CommandBarRowElement
    {
        public CommandBarRowElement() { Strips = new List<CommandBarStripElement>(); }
        public List<CommandBarStripElement> Strips { get; private set; }
    }

    public class CommandBarStripElement
    {
        public CommandBarStripElement()
        {
            Items = new List<Telerik.WinControls.UI.RadCommandBarBaseItem>();
            OverflowButton = new RadElement(null);
        }

        public List<Telerik.WinControls.UI.RadCommandBarBaseItem> Items { get; private set; }
        public bool StretchHorizontally { get; set; }
        public RadElement OverflowButton { get; private set; }
    }
}
