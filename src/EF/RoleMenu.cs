/*
 * Links a customer role to a menu by their IDs, noting when the link was made and by whom, with
 * navigation to both sides.
 */
using System;

namespace AlriLio.EF
{
    public class RoleMenu
    {
        public int RoleUID { get; set; }
        public int MenuUID { get; set; }
        public Nullable<System.DateTime> DateCreated { get; set; }
        public Nullable<int> CreatedBy { get; set; }
    
        public virtual CustomerRole CustomerRole { get; set; }
        public virtual Menu Menu { get; set; }
    }
}
