/*
 * A stored address with its city, address line and phone number, keyed by Id.
 */
namespace AlriLio.EF
{
    public partial class Address
    {
        public int Id { get; set; }
        public string City { get; set; }
        public string Address1 { get; set; }
        public string PhoneNumber { get; set; }
    }
}
