namespace AlriLio.EF
{
    using System;

    /// <summary>
    /// A shop customer. Password holds Encryption.Encrypt of the lower-case user name, the password
    /// and PasswordSalt, the customer's security stamp.
    /// </summary>
    public partial class Customer
    {
        public int Id { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
        public string PasswordSalt { get; set; }
        public bool Active { get; set; }
        public DateTime CreatedOnUtc { get; set; }
        public Nullable<DateTime> LastLoginDateUtc { get; set; }
    }
}
