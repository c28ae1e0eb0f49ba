/*
 * Holds lock state for remote files in two forms. FileLock keeps process-wide static values for a
 * single file, with tri-state flags that start as UNKNOWN. LockQueue maps remote paths to LockItem
 * snapshots. Both compare the lock holder with the logged-in user name from AddinController's
 * settings to decide ownership or write access.
 */
using ZENLANIX.Common.Schema;
using System;
using System.Collections.Generic;

namespace FC_OfficeHelper_AddIn.Library
{
    public class FileLock
    {
        /// <summary>
        /// Runs before first use, so reads made before any assignment see UNKNOWN or empty strings
        /// rather than null.
        /// </summary>
        static FileLock()
        {
            IsLocked = YesNoUnknown.UNKNOWN;
            IsReadBlocked = YesNoUnknown.UNKNOWN;
            LockedBy = string.Empty;
            RemotePath = string.Empty;
            LocalPath = string.Empty;
        }
        public static YesNoUnknown IsLocked { get; set; }
        public static YesNoUnknown IsReadBlocked { get; set; }
        public static string LockedBy { get; set; }
        public static string RemotePath { get; set; }
        public static string LocalPath { get; set; }
        /// <summary>
        /// Returns UNKNOWN when either the user name or the holder is empty. Otherwise it returns
        /// YES on an exact, case-sensitive match and NO when the names differ.
        /// </summary>
        public static YesNoUnknown IsLockOwner
        {
            get {
                var username = AddinController.Instance.Setting.Username;
                if (username == string.Empty || LockedBy == string.Empty)
                {
                    return YesNoUnknown.UNKNOWN;
                }
                if (username.Equals(LockedBy))
                {
                    return YesNoUnknown.YES;
                }
                return YesNoUnknown.NO;
            }
        }
    }

    /// <summary>
    /// A lock snapshot for one remote path. Its equality comparer looks only at the remote path,
    /// which is also the key LockQueue stores it under.
    /// </summary>
    public class LockItem : IEqualityComparer<LockItem>
    {
        bool m_islocked;
        bool m_isreadblocked;
        string m_lockedby;
        string m_remotepath;

        public LockItem()
        {
            m_islocked = false;
            m_isreadblocked = false;
            m_lockedby = string.Empty;
            m_remotepath = string.Empty;
        }
        public LockItem(bool islocked, bool isreadblocked, string lockedby, string remotepath)
        {
            m_islocked = islocked;
            m_isreadblocked = isreadblocked;
            m_lockedby = lockedby;
            m_remotepath = remotepath;
        }

        public string LockedBy
        {
            get { return m_lockedby; }
        }
        /// <summary>
        /// Writing is refused only when the file is locked by someone other than the current user.
        /// An unlocked item, an empty user name or the user's own lock all allow it. Example: a
        /// lock held by "bob" while "alice" is logged in gives false.
        /// </summary>
        public bool CanWrite
        {
            get {
                var username = AddinController.Instance.Setting.Username;
                if (m_islocked && username != string.Empty && username != m_lockedby)
                {
                    return false;
                }
                return true;
            }
        }

        public string RemotePath
        {
            get { return m_remotepath;  }
        }

        public bool Equals(LockItem x, LockItem y)
        {
            return x.m_remotepath == y.m_remotepath;
        }

        public int GetHashCode(LockItem obj)
        {
            return obj.m_remotepath.GetHashCode();
        }
    }

    /// <summary>
    /// Singleton built with double-checked locking on a volatile field.
    /// </summary>
    public class LockQueue
    {
        private LockQueue()
        {
        }

        private static object syncRoot = new Object();
        private static volatile LockQueue instance;

        public static LockQueue Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new LockQueue();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Keyed by remote path. Add removes any item already stored under that path before adding
        /// the new one.
        /// </summary>
        private System.Collections.Concurrent.ConcurrentDictionary<string, LockItem> m_ItemList = new System.Collections.Concurrent.ConcurrentDictionary<string, LockItem>();
        public void Add(LockItem item)
        {
            string key = item.RemotePath;
            LockItem tmp = null;
            m_ItemList.TryGetValue(key, out tmp);
            if (tmp != null)
            {
                m_ItemList.TryRemove(key, out tmp);
            }
            m_ItemList.TryAdd(item.RemotePath, item);
        }

        /// <summary>
        /// An absent path yields a new unlocked LockItem, whose CanWrite is true, so callers never
        /// receive null.
        /// </summary>
        public LockItem Get(string remotepath)
        {
            LockItem item = null;
            m_ItemList.TryGetValue(remotepath, out item);

            if (item == null)
            {
                return new LockItem();
            }
            return item;
        }
    }
}
