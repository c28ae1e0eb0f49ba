/*
 * A read-only view of a DataRecord that lists remote files and folders. Each property reads a
 * named field, and Type is derived from the type and ext fields. Image picks the folder icon for
 * "dir" entries and otherwise asks Helper for an icon based on the name's extension.
 */
using ZENLANIX.Common.Business;
using FC_OfficeHelper_AddIn.Properties;
using ZENLANIX.Common.Data;
using System;
using System.IO;
using System.Drawing;

namespace FC_OfficeHelper_AddIn.Library
{
    public class FileRecordSimple : FileRecord
    {
        public FileRecordSimple(DataRecord record) : base(record)
        {
            m_record = record;
        }

        public string Name
        {
            get { return m_record.getAsString("name"); }
        }

        public string DateModified
        {
            get { return m_record.getAsString("modified"); }
        }

        public string Type
        {
            get { return Utility.getFileFolderType(m_record.getAsString("type"), m_record.getAsString("ext")); }
        }

        public string Size
        {
            get { return m_record.getAsString("size"); }
        }

        public string Path
        {
            get
            {
                return m_record.getAsString("path");
            }
        }
        public int Index { get; set; }

        public Bitmap Image
        {
            get
            {
                // Only an exact "dir" type gets the folder icon; every other type is treated as a
                // file.
                if (m_record.getAsString("type").Equals("dir"))
                {
                    return Resource1.folder;
                }
                else
                {
                    return Helper.GetIconResource(this.Name, "file");
                }
            }

        }

    }
}
