namespace AlriLio.EF
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One option of a specification attribute. Comparable by its key, so that loaded rows can be
    /// ordered by themselves.
    /// </summary>
    public partial class SpecificationAttributeOption : IComparable<SpecificationAttributeOption>
    {
        public SpecificationAttributeOption()
        {
            this.Product_SpecificationAttribute_Mapping = new HashSet<Product_SpecificationAttribute_Mapping>();
        }

        public int Id { get; set; }
        public int SpecificationAttributeId { get; set; }
        public string Name { get; set; }
        public int DisplayOrder { get; set; }

        public virtual SpecificationAttribute SpecificationAttribute { get; set; }
        public virtual ICollection<Product_SpecificationAttribute_Mapping> Product_SpecificationAttribute_Mapping { get; set; }

        public int CompareTo(SpecificationAttributeOption other)
        {
            return Id.CompareTo(other.Id);
        }
    }
}
