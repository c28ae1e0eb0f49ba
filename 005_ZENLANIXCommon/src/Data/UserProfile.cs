/*
 * Plain settable holder for profile fields, all kept as strings with no parsing, size limit and
 * image flag included.
 */
using System;

namespace ZENLANIX.Common.Data
{
    public class UserProfile
    {
        public String UserId { get; set; }
        public String UserName { get; set; }
        public String EmailId { get; set; }
        public String DisplayName { get; set; }
        public String SizeLimit { get; set; }
        public String HasProfileImage { get; set; }
    }
}
