/*
 * Data classes that describe one share. ShareDetail holds the share's link, location, access
 * flags, limits and password, plus the users and groups with access, each with its own permission
 * flags. ShareDetail can be copied with Clone, and it works out IsPasswordProtected from the
 * password instead of storing it.
 */
using System;
using System.Collections.Generic;

namespace ZENLANIX.Common.Schema
{

    public class ShareDetail : ICloneable
    {
        private DateTime m_validityPeriod;

        public ShareDetail()
        {
            // Only the validity date gets a starting value, DateTime.MinValue. The other members
            // keep their defaults, so ShareUsers and ShareGroups start null.
            m_validityPeriod = DateTime.MinValue;
        }

        public string ShareID { get; set; }
        public string ShareURL { get; set; }
        public string SharedObjectName { get; set; }
        public string ShareLocation { get; set; }
        public bool AllowPublicAccess { get; set; }
        public string ShareName { get; set; }
        public string ShareOwner { get; set; }

        public DateTime ValidityPeriod
        {
            get
            {
                return m_validityPeriod;
            }
            set
            {
                m_validityPeriod = value;
            }
        }

        public double ShareSizeLimit { get; set; }

        public bool HideNotifications { get; set; }

        public DateTime CreatedOn { get; set; }

        public bool IsDir { get; set; }

        public bool IsPasswordProtected
        {
            get
            {
                // True only for a non-null password that contains something besides whitespace.
                // null, "" and "   " all give false.
                return SharePassword != null ? (!(SharePassword.Trim().Equals("")) ? true : false) : false;
            }
        }

        public string SharePassword { get; set; }

        public bool AllowPublicUpload { get; set; }
        public bool AllowPublicViewOnly { get; set; }
        public bool AllowPublicUploadOnly { get; set; }

        public List<ShareUser> ShareUsers { get; set; }
        public List<ShareGroup> ShareGroups { get; set; }
        public bool DefaultDisallowShareChange { get; set; }

        /// <summary>
        /// MemberwiseClone copies fields shallowly. The clone shares the same ShareUsers and
        /// ShareGroups list objects, so a change to either list made through one copy shows in the
        /// other.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// A user is identified only by email. Every permission flag starts false until set.
    /// </summary>
    public class ShareUser
    {
        public string Email { get; set; }
        public bool Read { get; set; }
        public bool Write { get; set; }
        public bool Sync { get; set; }
        public bool Share { get; set; }
        public bool Download { get; set; }
        public bool DisallowDelete { get; set; }
    }
    /// <summary>
    /// A group carries both an id and a display name, with the same permission flags as ShareUser,
    /// all starting false.
    /// </summary>
    public class ShareGroup
    {
        public string GroupID { get; set; }
        public string GroupName { get; set; }
        public bool Read { get; set; }
        public bool Write { get; set; }
        public bool Sync { get; set; }
        public bool Share { get; set; }
        public bool Download { get; set; }
        public bool DisallowDelete { get; set; }
    }

}
