/*
 * Presents a DataRecord as a file or folder row, reading each displayed value from the record by
 * key on every access instead of caching it. Type is worked out by Utility.getFileFolderType from
 * the record's type and ext fields, and Image uses the folder bitmap for "dir" and otherwise an
 * extension-based icon from Helper.GetIconResource. Index is a plain settable number that is not
 * tied to the record.
 */
using System.Drawing;
using ZENLANIX.Common.Business;
using ZENLANIX.Common.Data;

namespace FC_Outlook_AddIn.Library
{
    public class FileRecordSimple : FileRecord
    {
        public FileRecordSimple(DataRecord record)
            : base(record)
        {
            m_record = record;
        }

        public string Name
        {
            get
            {
                return m_record.getAsString("name");
            }
        }

        public string DateModified
        {
            get
            {
                return m_record.getAsString("modified");
            }
        }

        public string Type
        {
            get
            {
                return Utility.getFileFolderType(m_record.getAsString("type"), m_record.getAsString("ext"));
            }
        }

        public string Size
        {
            get
            {
                return m_record.getAsString("size");
            }
        }
        public string Path
        {
            get
            {
                return m_record.getAsString("path");
            }
        }

        public int Index
        {
            get;
            set;
        }

        public Bitmap Image
        {
            get
            {
                if (m_record.getAsString("type").Equals("dir"))
                {
                    return Properties.Resources.folder;
                }
                else
                {
                    // Passing "file" as the type makes GetIconResource choose by the file name's
                    // extension alone.
                    return Helper.GetIconResource(this.Name, "file");
                }
            }
        }
    }
}
