/*
 * View row pairing a menu entry with a role ID. The menu entry carries two sets of labels and
 * titles, a page URL, a photo, an optional parent, a publish flag and a display order.
 */
namespace AlriLio.EF
{
    using System;
    
    public partial class V_RoleMenu
    {
        public int MenuUID { get; set; }
        public string SystemName { get; set; }
        public Nullable<int> Parent { get; set; }
        public string MenuAr { get; set; }
        public string MenuTitleAR { get; set; }
        public string MenuEn { get; set; }
        public string MenuTitleEn { get; set; }
        public string PageUrl { get; set; }
        public string Photo { get; set; }
        public Nullable<bool> Publish { get; set; }
        public Nullable<int> OrderBy { get; set; }
        public int RoleUID { get; set; }
    }
}
