// Stand-in for Telerik.WinControls.UI RadForm and RadButton, over Form and Button.
using System.ComponentModel;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class RadForm : Form, ISupportInitialize
    {
        public RadForm()
        {
            ElementTree = new ComponentElementTree();
            RootElement = new RootRadElement();
        }

        public ComponentElementTree ElementTree { get; private set; }
        public RootRadElement RootElement { get; private set; }
        /// <summary>
        /// The theme name is stored but never applied here, unlike the library's form.
        /// </summary>
        public string ThemeName { get; set; }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(false); }
    }

    public class RadButton : Button, ISupportInitialize
    {
        public RadButton()
        {
            TextImageRelation = TextImageRelation.ImageBeforeText;
            AutoSize = true;
        }

        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(false); }
    }
}
