/*
 * Holds a reference's title and brief text in one language, with its own audit fields.
 */
using System;

namespace AlriLio.EF
{
    public class ReferenceLanguage
    {
        public int ReferenceID { get; set; }
        public int LanguageID { get; set; }
        public string Title { get; set; }
        public string Brief { get; set; }
        public Nullable<System.DateTime> AddDate { get; set; }
        public string AddBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string ModifiedBy { get; set; }
    
        /// <summary>
        /// Links back to the parent reference entry.
        /// </summary>
        public virtual Reference Reference { get; set; }
    }
}
