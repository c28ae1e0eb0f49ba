// Stand-in for the Excel interop assembly (Microsoft.Office.Interop.Excel): the application, its workbooks and the members the add-ins call.
using System;
using OfficeStandIn;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode
    {
        xlNoChange
    }

    public enum XlFileFormat
    {
        xlWorkbookDefault = 51,
        xlExcel8 = 56
    }

    public partial class _Application : OfficeApp
    {
        public _Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; private set; }

        public Workbook ActiveWorkbook { get { return (Workbook)ActiveFile; } }

        protected override OfficeFile CreateFile(string fullName)
        {
            return new Workbook(this, fullName);
        }

        protected override string UntitledName { get { return "Book"; } }
    }

    public partial class Application : _Application
    {
    }

    public partial class Workbooks
    {
        private readonly _Application m_app;

        internal Workbooks(_Application app)
        {
            m_app = app;
        }

        /// <summary>Only the file name is used; the other arguments may be given as Type.Missing.</summary>
        public Workbook Open(string Filename, params object[] options)
        {
            return (Workbook)m_app.OpenFile(Filename);
        }
    }

    public partial class _Workbook : OfficeFile
    {
        protected _Workbook(OfficeApp app, string fullName) : base(app, fullName)
        {
        }

        /// <summary>The format the workbook was last saved in; a new or opened workbook has the default.</summary>
        public XlFileFormat FileFormat { get; private set; } = XlFileFormat.xlWorkbookDefault;

        /// <summary>Without FileFormat the workbook keeps its format.</summary>
        public void SaveAs(object Filename, object FileFormat = null, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange)
        {
            if (Write((string)Filename, false) && FileFormat != null)
                this.FileFormat = (XlFileFormat)FileFormat;
        }
    }

    public partial class Workbook : _Workbook
    {
        internal Workbook(OfficeApp app, string fullName) : base(app, fullName)
        {
        }
    }
}
