// Stand-in for the Excel interop assembly (Microsoft.Office.Interop.Excel): the application, its workbooks and the members the add-ins call.
using System;
using OfficeStandIn;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode
    {
        xlNoChange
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

        public void SaveAs(object Filename, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange)
        {
            Write((string)Filename, false);
        }
    }

    public partial class Workbook : _Workbook
    {
        internal Workbook(OfficeApp app, string fullName) : base(app, fullName)
        {
        }
    }
}
