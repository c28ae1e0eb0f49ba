// Stand-in for Add-in Express (AddinExpress.MSO): the ribbon tab, group and button components; a host shows them and clicks the buttons.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    [Flags]
    public enum ADXRibbons
    {
        adxrbWord2007Document = 1,
        adxrbExcel2007Workbook = 2,
        adxrbPowerPoint2007Presentation = 4,
        msrOutlookMailCompose = 8
    }

    public enum ADXRibbonXControlSize
    {
        Large,
        /// <summary>
        /// Only Large is defined here, so a Size left unset reads as Large; Add-in Express also
        /// offers Regular.
        /// </summary>
        ADXRibbonXControlSizeLarge = Large
    }

    public interface IRibbonControl
    {
    }

    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);

    /// <summary>What the tab, group and button components share.</summary>
    public class RibbonItem : Component
    {
        public RibbonItem(IContainer container)
        {
            container.Add(this);
        }

        public string Caption { get; set; }

        public string Id { get; set; }

        public ADXRibbons Ribbons { get; set; }
    }

    public partial class ADXRibbonTab : RibbonItem
    {
        public ADXRibbonTab(IContainer container) : base(container)
        {
            Controls = new List<Component>();
        }

        public List<Component> Controls { get; private set; }
    }

    public partial class ADXRibbonGroup : RibbonItem
    {
        public ADXRibbonGroup(IContainer container) : base(container)
        {
            Controls = new List<Component>();
        }

        public List<Component> Controls { get; private set; }

        public Color ImageTransparentColor { get; set; }
    }

    public partial class ADXRibbonButton : RibbonItem, IRibbonControl
    {
        public ADXRibbonButton(IContainer container) : base(container)
        {
            Image = -1;
        }

        public string Description { get; set; }

        /// <summary>Index into ImageList; -1 for none.</summary>
        public int Image { get; set; }

        public ImageList ImageList { get; set; }

        public Color ImageTransparentColor { get; set; }

        public ADXRibbonXControlSize Size { get; set; }

        public event ADXRibbonOnAction_EventHandler OnClick;

        /// <summary>What the host does when the user clicks the button.</summary>
        public void PerformClick()
        {
            if (OnClick != null)
                OnClick(this, this, false);
        }
    }
}
