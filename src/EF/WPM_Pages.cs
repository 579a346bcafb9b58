/*
 * Entity row for a content page. It holds a name, titles, content, meta keywords and description,
 * an optional parent ID, nullable feature flags, a display order, SEO fields, a URL and target, a
 * language and audit fields, along with the archive rows that point back to it.
 */
namespace AlriLio.EF
{
    using System;
    using System.Collections.Generic;
    
    public partial class WPM_Pages
    {
        /// <summary>
        /// WPM_Archives starts as an empty HashSet, so archives can be added to a new page without
        /// a null check.
        /// </summary>
        public WPM_Pages()
        {
            this.WPM_Archives = new HashSet<WPM_Archives>();
        }
    
        public int Wpm_PageUID { get; set; }
        public string Wpm_PageName { get; set; }
        public string Wpm_PageTitle { get; set; }
        public string Wpm_PageTitleInMenu { get; set; }
        public string Wpm_Content { get; set; }
        public string Wpm_MetaKeywords { get; set; }
        public string Wpm_MetaDescription { get; set; }
        /// <summary>
        /// The parent ID is nullable, so a page may carry no parent value.
        /// </summary>
        public Nullable<int> Wpm_ParentID { get; set; }
        public Nullable<bool> Wpm_EnableSub { get; set; }
        public Nullable<bool> Wpm_EnableEditInfo { get; set; }
        public Nullable<bool> Wpm_EnableEdit { get; set; }
        public Nullable<bool> Wpm_EnablePreview { get; set; }
        public Nullable<bool> Wpm_EnableDelete { get; set; }
        public Nullable<bool> Wpm_IsActive { get; set; }
        public Nullable<bool> Wpm_EnableChangeTemplate { get; set; }
        public Nullable<bool> Wpm_IsMenuItem { get; set; }
        public Nullable<int> Wpm_DisplayOrder { get; set; }
        public Nullable<bool> Wpm_Publish { get; set; }
        public string Wpm_Seo_ChangeFreq { get; set; }
        public string Wpm_Seo_Priority { get; set; }
        /// <summary>
        /// LangID is non-nullable, unlike the other IDs here apart from the key, and Language is
        /// its matching navigation property.
        /// </summary>
        public int LangID { get; set; }
        public string Wpm_HttpURL { get; set; }
        public string Wpm_PageTarget { get; set; }
        public Nullable<bool> Wpm_IsDeleted { get; set; }
        public Nullable<int> Wpm_MenuNo { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> DateAdded { get; set; }
        public Nullable<int> AddedBy { get; set; }
        public Nullable<System.DateTime> DateModified { get; set; }
        public string Wpm_ImageURL { get; set; }
    
        public virtual Language Language { get; set; }
        /// <summary>
        /// Each archive row refers back to its page through Wpm_PageID.
        /// </summary>
        public virtual ICollection<WPM_Archives> WPM_Archives { get; set; }
    }
}
