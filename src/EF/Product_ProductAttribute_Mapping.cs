/*
 * Row class joining a product to a product attribute by their ids; the mapping's own settings
 * (prompt text, required flag, control type id and display order) sit beside the two keys.
 */
namespace AlriLio.EF
{
    using System.Collections.Generic;

    /// <summary>
    /// Puts one attribute on one product, with the values a customer can choose from.
    /// </summary>
    public partial class Product_ProductAttribute_Mapping
    {
        public Product_ProductAttribute_Mapping()
        {
            // Starts the values as an empty set, so code can add values to a new mapping without a
            // null check.
            this.ProductAttributeValues = new HashSet<ProductAttributeValue>();
        }

        public int Id { get; set; }
        public int ProductId { get; set; }
        public int ProductAttributeId { get; set; }
        public string TextPrompt { get; set; }
        public bool IsRequired { get; set; }
        public int AttributeControlTypeId { get; set; }
        public int DisplayOrder { get; set; }

        public virtual Product Product { get; set; }
        public virtual ProductAttribute ProductAttribute { get; set; }
        public virtual ICollection<ProductAttributeValue> ProductAttributeValues { get; set; }
    }
}
