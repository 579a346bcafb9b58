/*
 * Describes one selectable value under a product-attribute mapping: its name, colour and image
 * swatch data, and optional price, weight, cost and quantity figures.
 */
using System;

namespace AlriLio.EF
{
    public class ProductAttributeValue
    {
        public int Id { get; set; }
        /// <summary>
        /// Unlike most fields here this one is not nullable, so every value names a mapping.
        /// </summary>
        public int ProductAttributeMappingId { get; set; }
        public Nullable<int> AttributeValueTypeId { get; set; }
        public Nullable<int> AssociatedProductId { get; set; }
        public string Name { get; set; }
        public string ColorSquaresRgb { get; set; }
        public Nullable<int> ImageSquaresPictureId { get; set; }
        public Nullable<decimal> PriceAdjustment { get; set; }
        public Nullable<decimal> WeightAdjustment { get; set; }
        public Nullable<decimal> Cost { get; set; }
        public Nullable<int> Quantity { get; set; }
        public Nullable<bool> IsPreSelected { get; set; }
        /// <summary>
        /// DisplayOrder is also required and is 0 when never set.
        /// </summary>
        public int DisplayOrder { get; set; }
        public Nullable<int> PictureId { get; set; }
    
        public virtual Product_ProductAttribute_Mapping Product_ProductAttribute_Mapping { get; set; }
    }
}
