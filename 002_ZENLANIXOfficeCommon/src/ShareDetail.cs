/*
 * Carries one share's details as quickShare fills them from the server reply, along with the
 * password and the user and group access lists it fetches. Clone uses MemberwiseClone, a shallow
 * copy, so a clone and its original share the same ShareUsers and ShareGroups list objects. A
 * change made to a list through one is therefore seen through the other.
 */
using System;
using System.Collections.Generic;

namespace ZENLANIX.Office.Common
{
    public class ShareDetail : ICloneable
    {
        private DateTime m_validityPeriod;

        /// <summary>
        /// ValidityPeriod starts at DateTime.MinValue, which quickShare leaves in place when the
        /// reply holds no parsable date.
        /// </summary>
        public ShareDetail()
        {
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
        /// <summary>
        /// True only when SharePassword is non-null and contains something other than whitespace,
        /// so null, "" and "   " all read as unprotected.
        /// </summary>
        public bool IsPasswordProtected 
        { 
            get
            {
                if (SharePassword != null)
                    if (!SharePassword.Trim().Equals(""))
                        return true;
                    else
                        return false;
                else
                    return false;
            }
        }
        public string SharePassword { get; set; }
        public bool AllowPublicUpload { get; set; }
        public bool AllowPublicViewOnly { get; set; }
        public bool AllowPublicUploadOnly { get; set; }
        public List<ShareUser> ShareUsers { get; set; }
        public List<ShareGroup> ShareGroups { get; set; }

        public object Clone()
        {
           return this.MemberwiseClone();
        }
    }
}
