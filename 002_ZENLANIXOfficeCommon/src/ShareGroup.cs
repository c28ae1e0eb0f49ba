/*
 * Holds one group's rights on a share, as getGroupAccess builds them from each row of a group
 * table.
 */
namespace ZENLANIX.Office.Common
{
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
