/*
 * Entity for a specification attribute that holds only an ID and a display order, linking to its
 * per-language names, its options and its product mappings.
 */
namespace AlriLio.EF
{
    using System.Collections.Generic;
    
    public partial class SpecificationAttribute
    {
        /// <summary>
        /// All three navigation collections start as empty HashSets, so a new instance can take
        /// related rows without null checks.
        /// </summary>
        public SpecificationAttribute()
        {
            this.Product_SpecificationAttribute_Mapping = new HashSet<Product_SpecificationAttribute_Mapping>();
            this.SpecificationAttributeLanguages = new HashSet<SpecificationAttributeLanguage>();
            this.SpecificationAttributeOptions = new HashSet<SpecificationAttributeOption>();
        }
    
        public int Id { get; set; }
        public int DisplayOrder { get; set; }
         
        public virtual ICollection<Product_SpecificationAttribute_Mapping> Product_SpecificationAttribute_Mapping { get; set; }
        public virtual ICollection<SpecificationAttributeLanguage> SpecificationAttributeLanguages { get; set; }
        public virtual ICollection<SpecificationAttributeOption> SpecificationAttributeOptions { get; set; }
    }
}
