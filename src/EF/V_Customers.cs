namespace AlriLio.EF
{
    /// <summary>
    /// Read-only view: a customer with the id of its role.
    /// </summary>
    public partial class V_Customers
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
        public bool Active { get; set; }
        public int CustomerRole_Id { get; set; }
    }
}
