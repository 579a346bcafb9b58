/*
 * Entity row for a social media link with its name, icon and URL. It also holds a nullable publish
 * flag, a display order, and audit fields for who added or changed it and when.
 */
namespace AlriLio.EF
{
    using System;
    
    public partial class SocialMedia
    {
        public int SocialID { get; set; }
        public string SocialName { get; set; }
        public string SocialIcon { get; set; }
        public string SocialURL { get; set; }
        public Nullable<bool> Publish { get; set; }
        public Nullable<int> OrderBy { get; set; }
        public Nullable<System.DateTime> DateAdded { get; set; }
        public Nullable<int> AddedBy { get; set; }
        public Nullable<System.DateTime> DateModified { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
    }
}
