/*
 * A named state or province that belongs to one country through CountryId.
 */
namespace AlriLio.EF
{
    public partial class StateProvince
    {
        public int Id { get; set; }
        public int CountryId { get; set; }
        public string Name { get; set; }

        public virtual Country Country { get; set; }
    }
}
