/*
 * Wraps a DataRecord holding a file's lock state and decides whether a given user may read or
 * write the file. A read lock blocks reading by anyone except the lock holder, and the locked flag
 * likewise blocks writing. The user is matched to the holder by comparing both names lower-cased.
 */
using System;

namespace ZENLANIX.Common.Data
{
    public class FileLockInfoRecord
    {
        protected DataRecord m_record;

        public FileLockInfoRecord(DataRecord record)
        {
            m_record = record;
        }

        public DataRecord getDataRecord()
        {
            return m_record;
        }

        public bool isLocked()
        {
            return m_record.getAsBoolean("locked");
        }

        public bool isReadLock()
        {
            return m_record.getAsBoolean("readlock");
        }

        public string getLockedBy()
        {
            return m_record.getAsString("lockedby");
        }

        public bool isReadAllowed(string user)
        {
            if (isReadLock())
            {
                // Example: readlock true and lockedby "Admin"; user "admin" lowers to the same
                // text and may read, while user "guest" gets false. A null user throws.
                if (!user.ToLower().Equals(getLockedBy().ToLower()))
                    return false;
            }
            return true;
        }

        public bool isWriteAllowed(string user)
        {
            if (isLocked())
            {
                // This check ignores readlock, so a read-locked file that is not flagged locked
                // stays writable.
                if (!user.ToLower().Equals(getLockedBy().ToLower()))
                    return false;
            }
            return true;
        }
    }
}
