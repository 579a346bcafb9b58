namespace AlriLio.EF
{
    /// <summary>
    /// Read-only view: one permission granted to one customer role.
    /// </summary>
    public partial class V_RolePermissionRecord
    {
        public int CustomerRole_Id { get; set; }
        public int PermissionRecord_Id { get; set; }
        public string Name { get; set; }
        public string SystemName { get; set; }
        public string Category { get; set; }
    }
}
