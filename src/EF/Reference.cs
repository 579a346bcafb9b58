/*
 * Stores a reference entry tied to a parent ID and a named table, with an active flag, an optional
 * media ID and audit fields, plus its texts in each language.
 */
using System;
using System.Collections.Generic;

namespace AlriLio.EF
{
    public class Reference
    {
        public Reference()
        {
            // An empty set rather than null lets callers add language rows right away.
            this.ReferenceLanguages = new HashSet<ReferenceLanguage>();
        }

        public int ReferenceUID { get; set; }
        public int ParentID { get; set; }
        public int TableID { get; set; }
        public string TableName { get; set; }
        public bool IsActive { get; set; }
        public Nullable<int> MediaID { get; set; }
        public Nullable<System.DateTime> AddDate { get; set; }
        public string AddBy { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
        public string ModifiedBy { get; set; }
    
        public virtual ICollection<ReferenceLanguage> ReferenceLanguages { get; set; }
    }
}
