// Stand-in for the Word interop assembly (Microsoft.Office.Interop.Word): the application, its documents and the members the add-ins call.
using System;
using OfficeStandIn;

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat
    {
        wdFormatDocument97 = 0,
        wdFormatDocumentDefault = 16
    }

    public partial class _Application : OfficeApp
    {
        public _Application()
        {
            Documents = new Documents(this);
        }

        public Documents Documents { get; private set; }

        public Document ActiveDocument { get { return (Document)ActiveFile; } }

        protected override OfficeFile CreateFile(string fullName)
        {
            return new Document(this, fullName);
        }

        protected override string UntitledName { get { return "Document"; } }
    }

    public partial class Application : _Application
    {
    }

    public partial class Documents
    {
        private readonly _Application m_app;

        internal Documents(_Application app)
        {
            m_app = app;
        }

        public Document Open(string FileName)
        {
            return (Document)m_app.OpenFile(FileName);
        }

        /// <summary>The form that passes every argument by reference; only the file name is used.</summary>
        public Document Open(ref object FileName, ref object option1, ref object option2, ref object option3, ref object option4,
            ref object option5, ref object option6, ref object option7, ref object option8, ref object option9,
            ref object option10, ref object option11, ref object option12)
        {
            return Open((string)FileName);
        }
    }

    public partial class _Document : OfficeFile
    {
        protected _Document(OfficeApp app, string fullName) : base(app, fullName)
        {
        }

        /// <summary>The format the document was last saved in; a new or opened document has the default.</summary>
        public int SaveFormat { get; private set; } = (int)WdSaveFormat.wdFormatDocumentDefault;

        /// <summary>Without FileFormat the document keeps its format.</summary>
        public void SaveAs(object FileName, object FileFormat = null)
        {
            if (Write((string)FileName, false) && FileFormat != null)
                SaveFormat = (int)FileFormat;
        }

        public void SaveAs(ref object FileName)
        {
            SaveAs(FileName);
        }
    }

    public partial class Document : _Document
    {
        internal Document(OfficeApp app, string fullName) : base(app, fullName)
        {
        }
    }
}
