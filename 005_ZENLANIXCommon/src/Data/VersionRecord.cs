/*
 * Wraps a DataRecord for one stored version of a file and returns its version number, size,
 * creation time, author, file name and file id as the raw strings the record holds.
 */
using System;

namespace ZENLANIX.Common.Data
{
    public class VersionRecord
    {
        protected DataRecord m_record;

        public VersionRecord(DataRecord record)
        {
            m_record = record;
        }

        public DataRecord GetDataRecord()
        {
            return m_record;
        }

        public String GetVersionNumber()
        {
            return m_record.getAsString("versionnumber");
        }

        /// <summary>
        /// The size stays text, so numeric comparisons need a parse by the caller.
        /// </summary>
        public String GetSize()
        {
            return m_record.getAsString("size");
        }

        public String GetCreatedOn()
        {
            return m_record.getAsString("createdon");
        }

        public String GetCreatedBy()
        {
            return m_record.getAsString("createdby");
        }

        public String GetFileName()
        {
            return m_record.getAsString("filename");
        }

        /// <summary>
        /// The file id ties this version to its file, alongside the plain file name above.
        /// </summary>
        public String GetFileID()
        {
            return m_record.getAsString("fileid");
        }
    }
}
