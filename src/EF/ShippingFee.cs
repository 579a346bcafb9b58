/*
 * Entity row for a shipping fee tied to a country, optionally narrowed to a state or province,
 * together with an item count.
 */
namespace AlriLio.EF
{
    using System;
    
    public partial class ShippingFee
    {
        public int ShippingFees_ID { get; set; }
        public double ShippingFees { get; set; }
        public int ShippingItemsCount { get; set; }
        public int CountryID { get; set; }
        public Nullable<int> StateProvinceID { get; set; }
    
        public virtual Country Country { get; set; }
        public virtual StateProvince StateProvince { get; set; }
    }
}
