/*
 * Holds one user's rights on a share, keyed by email, as getUserAccess builds them from each user
 * table row.
 */
namespace ZENLANIX.Office.Common
{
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
}
