/*
 * A customer role with a display name and SystemName; RoleMenus starts empty, so menus can be
 * attached to a new role.
 */
namespace AlriLio.EF
{
    using System.Collections.Generic;

    public partial class CustomerRole
    {
        public CustomerRole()
        {
            this.RoleMenus = new HashSet<RoleMenu>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public string SystemName { get; set; }
        public bool Active { get; set; }

        public virtual ICollection<RoleMenu> RoleMenus { get; set; }
    }
}
