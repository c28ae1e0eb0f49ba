// Stand-in for the PowerPoint interop assembly (Microsoft.Office.Interop.PowerPoint): the application, its presentations and their windows.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Office.Core;
using OfficeStandIn;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSaveAsFileType
    {
        ppSaveAsPresentation = 1,
        ppSaveAsDefault = 11
    }

    public partial class _Application : OfficeApp
    {
        public _Application()
        {
            Presentations = new Presentations(this);
        }

        public Presentations Presentations { get; private set; }

        public Presentation ActivePresentation { get { return (Presentation)ActiveFile; } }

        protected override OfficeFile CreateFile(string fullName)
        {
            return new Presentation(this, fullName);
        }

        protected override string UntitledName { get { return "Presentation"; } }
    }

    public partial class Application : _Application
    {
    }

    public partial class Presentations
    {
        private readonly _Application m_app;

        internal Presentations(_Application app)
        {
            m_app = app;
        }

        /// <summary>With WithWindow false the presentation has no document window.</summary>
        public Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            // ReadOnly and Untitled are ignored in this stub, so the presentation is always opened
            // as its own file and can be written back; PowerPoint honours them and opens the file
            // read-only or as an untitled copy.
            Presentation presentation = (Presentation)m_app.OpenFile(FileName);
            presentation.Windows = new DocumentWindows(presentation, WithWindow != MsoTriState.msoFalse);
            return presentation;
        }
    }

    public partial class _Presentation : OfficeFile
    {
        protected _Presentation(OfficeApp app, string fullName) : base(app, fullName)
        {
            Windows = new DocumentWindows(this, true);
        }

        public DocumentWindows Windows { get; internal set; }

        /// <summary>
        /// In this stub a slide show window is given even when no slide show is running, unlike
        /// PowerPoint, where the property fails outside a slide show.
        /// </summary>
        public SlideShowWindow SlideShowWindow { get { return new SlideShowWindow(this); } }

        /// <summary>Writes a copy; the presentation keeps its own name.</summary>
        public void SaveCopyAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed)
        {
            // FileFormat and EmbedTrueTypeFonts are ignored in this stub; PowerPoint writes the
            // copy in the format it is given.
            WriteCopy(FileName);
        }
    }

    public partial class Presentation : _Presentation
    {
        internal Presentation(OfficeApp app, string fullName) : base(app, fullName)
        {
        }
    }

    public partial class DocumentWindows : IEnumerable
    {
        private readonly List<DocumentWindow> m_windows = new List<DocumentWindow>();

        internal DocumentWindows(_Presentation presentation, bool withWindow)
        {
            if (withWindow)
                m_windows.Add(new DocumentWindow(presentation));
        }

        public IEnumerator GetEnumerator()
        {
            return m_windows.GetEnumerator();
        }
    }

    public partial class DocumentWindow
    {
        private readonly _Presentation m_presentation;

        internal DocumentWindow(_Presentation presentation)
        {
            m_presentation = presentation;
        }

        public void Activate()
        {
            m_presentation.Activate();
        }
    }

    public partial class SlideShowWindow
    {
        private readonly _Presentation m_presentation;

        internal SlideShowWindow(_Presentation presentation)
        {
            m_presentation = presentation;
        }

        public void Activate()
        {
            m_presentation.Activate();
        }
    }
}
