/*
 * Menu refers to its own type through a single Menu1, a set Menus1 and a nullable Parent number,
 * beside links to RoleMenu rows; the constructor starts both sets empty.
 */
using System.Collections.Generic;

namespace AlriLio.EF
{
    public class Menu
    {
        public Menu()
        {
            Menus1 = new HashSet<Menu>();
            RoleMenus = new HashSet<RoleMenu>();
        }

        public int MenuUID { get; set; }
        public string SystemName { get; set; }
        /// <summary>
        /// Nullable, so an entry may have no parent number at all.
        /// </summary>
        public int? Parent { get; set; }
        public string MenuAr { get; set; }
        public string MenuTitleAR { get; set; }
        public string MenuEn { get; set; }
        public string MenuTitleEn { get; set; }
        public string PageUrl { get; set; }
        public string Photo { get; set; }
        public bool? Publish { get; set; }
        public int? OrderBy { get; set; }

        public virtual ICollection<Menu> Menus1 { get; set; }
        public virtual Menu Menu1 { get; set; }
        public virtual ICollection<RoleMenu> RoleMenus { get; set; }
    }
}
