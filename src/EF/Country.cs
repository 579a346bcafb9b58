/*
 * A country by name; its StateProvinces start as an empty set, so regions can be added before
 * saving.
 */
namespace AlriLio.EF
{
    using System.Collections.Generic;

    public partial class Country
    {
        public Country()
        {
            this.StateProvinces = new HashSet<StateProvince>();
        }

        public int Id { get; set; }
        public string Name { get; set; }

        public virtual ICollection<StateProvince> StateProvinces { get; set; }
    }
}
