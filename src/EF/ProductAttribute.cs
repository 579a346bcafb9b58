/*
 * Holds one product attribute with its active flag and creation and change times. It links the
 * attribute to its predefined values, its product mappings and its names in each language through
 * three collections.
 */
using System;
using System.Collections.Generic;

namespace AlriLio.EF
{
    public class ProductAttribute
    {
        public ProductAttribute()
        {
            // The constructor starts each collection as an empty HashSet, so a new attribute can
            // take child rows without a null check.
            this.PredefinedProductAttributeValues = new HashSet<PredefinedProductAttributeValue>();
            this.Product_ProductAttribute_Mapping = new HashSet<Product_ProductAttribute_Mapping>();
            this.ProductAttributeLanguages = new HashSet<ProductAttributeLanguage>();
        }

        public int Id { get; set; }
        public bool isActive { get; set; }
        public Nullable<DateTime> DateCreated { get; set; }
        public Nullable<DateTime> DateModified { get; set; }
    
        public virtual ICollection<PredefinedProductAttributeValue> PredefinedProductAttributeValues { get; set; }
        public virtual ICollection<Product_ProductAttribute_Mapping> Product_ProductAttribute_Mapping { get; set; }
        public virtual ICollection<ProductAttributeLanguage> ProductAttributeLanguages { get; set; }
    }
}
