// Stand-in for Telerik.WinControls (elements, shapes, tool tips, message box, themes), written from the add-ins' calls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    public enum ElementVisibility { Visible, Hidden, Collapsed }

    public enum GradientStyles { Solid, Linear }

    public class ElementShape { }

    /// <summary>A rectangle with rounded corners; labels fill their background in it.</summary>
    public class RoundRectShape : ElementShape
    {
        public int Radius { get { return 5; } }
    }

    /// <summary>Part of a control's look; a change repaints the control that owns it.</summary>
    public class RadElement
    {
        ElementVisibility visibility;
        Padding padding;
        Font font;
        ContentAlignment textAlignment = ContentAlignment.MiddleLeft;
        bool drawFill = true, drawBorder = true;

        public RadElement(Control owner) { Owner = owner; }
        protected Control Owner { get; private set; }
        protected void Changed() { if (Owner != null) Owner.Invalidate(); }

        public ElementVisibility Visibility { get { return visibility; } set { visibility = value; Changed(); } }
        public Padding Padding { get { return padding; } set { padding = value; Changed(); } }
        public Font Font { get { return font; } set { font = value; Changed(); } }
        public ContentAlignment TextAlignment { get { return textAlignment; } set { textAlignment = value; Changed(); } }
        public bool DrawFill { get { return drawFill; } set { drawFill = value; Changed(); } }
        public bool DrawBorder { get { return drawBorder; } set { drawBorder = value; Changed(); } }
    }

    public class ComponentElementTree
    {
        public ComponentElementTree() { EnableApplicationThemeName = true; }
        public bool EnableApplicationThemeName { get; set; }
    }

    public class RootRadElement
    {
        public bool ApplyShapeToControl { get; set; }
    }

    public class ToolTipTextNeededEventArgs : EventArgs
    {
        public string ToolTipText { get; set; }
    }

    public delegate void ToolTipTextNeededEventHandler(object sender, ToolTipTextNeededEventArgs e);

    public enum RadMessageIcon { None, Exclamation }

    public static class RadMessageBox
    {
        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, RadMessageIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon == RadMessageIcon.Exclamation ? MessageBoxIcon.Exclamation : MessageBoxIcon.None);
        }
    }

    public static class ThemeResolutionService
    {
        public static string ApplicationThemeName { get; set; }

        /// <summary>Theme packages only name a look here; a missing package file fails as it would in the library.</summary>
        public static void LoadPackageFile(string path)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("Theme package not found", path);
        }
    }
}

namespace Telerik.WinControls.Primitives
{
    /// <summary>The fill behind a label's text.</summary>
    public class FillPrimitive : RadElement
    {
        Color backColor = Color.Transparent;

        public FillPrimitive(Control owner) : base(owner) { }
        public GradientStyles GradientStyle { get; set; }
        public Color BackColor { get { return backColor; } set { backColor = value; Changed(); } }
    }

    public class BorderPrimitive : RadElement
    {
        public BorderPrimitive(Control owner) : base(owner) { }
    }
}

namespace Telerik.WinControls.Enumerations
{
    /// <summary>What a toggle switch shows; the namespace is imported by 003 (FileTaskPane.cs).</summary>
    public enum ToggleState { Off, On }
}

namespace Telerik.WinControls.Themes
{
    /// <summary>A theme component only carries its name; the controls keep their Windows Forms look.</summary>
    public class RadThemeComponentBase : Component
    {
        protected RadThemeComponentBase(string themeName) { ThemeName = themeName; }
        public string ThemeName { get; private set; }
    }

    public class FluentTheme : RadThemeComponentBase { public FluentTheme() : base("Fluent") { } }
    public class Office2010SilverTheme : RadThemeComponentBase { public Office2010SilverTheme() : base("Office2010Silver") { } }
    public class Office2010BlueTheme : RadThemeComponentBase { public Office2010BlueTheme() : base("Office2010Blue") { } }
    public class VisualStudio2012LightTheme : RadThemeComponentBase { public VisualStudio2012LightTheme() : base("VisualStudio2012Light") { } }
    public class TelerikMetroBlueTheme : RadThemeComponentBase { public TelerikMetroBlueTheme() : base("TelerikMetroBlue") { } }
}
