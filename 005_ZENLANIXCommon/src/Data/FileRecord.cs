/*
 * Wraps a DataRecord describing a file or folder entry and reads its fields by name. isFile and
 * isDirectory compare the type string with "file" and "dir". Permission-style fields count as true
 * unless they equal "0", while the other flags go through DataRecord's boolean conversion. The
 * favorite flag alone is kept in the object rather than read from the record.
 */
using System;

namespace ZENLANIX.Common.Data
{
    public class FileRecord
    {
        protected DataRecord m_record;
        /// <summary>
        /// Changed only through setFavorite, and false until then; it is never written into the
        /// record.
        /// </summary>
        bool favorite;

        public FileRecord(DataRecord record)
        {
            m_record = record;
        }

        public DataRecord getDataRecord()
        {
            return m_record;
        }

        public String getId()
        {
            return m_record.getAsString("id");
        }

        public String getFavoriteListId()
        {
            return m_record.getAsString("favoritelistid");
        }

        public String getName()
        {
            return m_record.getAsString("name");
        }

        public String getFullFileName()
        {
            return m_record.getAsString("fullfilename");
        }

        public String getSize()
        {
            return m_record.getAsString("size");
        }

        public bool isFile()
        {
            // The comparison is case-sensitive, so "File" matches neither type, and an entry can
            // be neither file nor directory.
            return m_record.getAsString("type").Equals("file");
        }

        public bool isDirectory()
        {
            return m_record.getAsString("type").Equals("dir");
        }

        /// <summary>
        /// Any value other than exactly "0", such as "1" or "", gives true; the three methods below
        /// follow the same rule.
        /// </summary>
        public bool isShareable()
        {
            return !(m_record.getAsString("isshareable").Equals("0"));
        }

        public bool canRename()
        {
            return !(m_record.getAsString("canrename").Equals("0"));
        }

        public bool canFavorite()
        {
            return !(m_record.getAsString("canfavorite").Equals("0"));
        }

        public bool showPreviousVersions()
        {
            return !(m_record.getAsString("showprev").Equals("0"));
        }

        public bool isUSB()
        {
            // Unlike the "0" checks above, this flag and the ones below use getAsBoolean, so their
            // text is interpreted by DataRecord.
            return (m_record.getAsBoolean("isusb"));
        }

        public bool isFavorite()
        {
            return favorite;
        }

        public void setFavorite(bool fav)
        {
            favorite = fav;
        }

        public String getPath()
        {
            return m_record.getAsString("path");
        }

        public String getDirPath()
        {
            return m_record.getAsString("dirpath");
        }

        /// <summary>
        /// Reads the same "dirpath" field as getDirPath, exposed as a property.
        /// </summary>
        public String DirPath
        {
            get { return m_record.getAsString("dirpath"); }
        }

        public String getEXT()
        {
            return m_record.getAsString("ext");
        }

        public String getType()
        {
            return m_record.getAsString("type");
        }

        public String getModifiedDate()
        {
            return m_record.getAsString("modified");
        }

        public bool isRoot()
        {
            return m_record.getAsBoolean("isroot");
        }

        /// <summary>
        /// Returns the raw "isshared" text rather than a bool, so callers must interpret it.
        /// </summary>
        public String isShared()
        {
            return m_record.getAsString("isshared");
        }

        public bool showLockUnLock()
        {
            return m_record.getAsBoolean("showlockunlock");
        }

        /// <summary>
        /// Reads the same "favoritelistid" field as getFavoriteListId.
        /// </summary>
        public String getFavoriteListID()
        {
            return m_record.getAsString("favoritelistid");
        }

        public bool isLocked()
        {
            return m_record.getAsBoolean("locked");
        }

        public String LockUserId()
        {
            return m_record.getAsString("lockuserid");
        }

        /// <summary>
        /// The read-lock flag comes from "lockreadlock", whereas FileLockInfoRecord reads a field
        /// named "readlock".
        /// </summary>
        public bool isReadLock()
        {
            return m_record.getAsBoolean("lockreadlock");
        }

        public int getItemCount()
        {
            return m_record.getAsInteger("count");
        }

    }
}
