/*
 * Entity row for an archived content snapshot of a WPM_Pages record, linked through Wpm_PageID,
 * with its archive date and audit fields.
 */
namespace AlriLio.EF
{
    using System;
    
    public partial class WPM_Archives
    {
        public int ArchivesUID { get; set; }
        public int Wpm_PageID { get; set; }
        public Nullable<System.DateTime> ArchivesDate { get; set; }
        public string ArchivesContent { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> DateAdded { get; set; }
        public Nullable<int> AddedBy { get; set; }
        public Nullable<System.DateTime> DateModified { get; set; }
    
        public virtual WPM_Pages WPM_Pages { get; set; }
    }
}
