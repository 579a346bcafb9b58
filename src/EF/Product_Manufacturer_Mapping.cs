/*
 * Links one product to one manufacturer by their ids, with a DisplayOrder and navigation
 * properties to both rows.
 */
namespace AlriLio.EF
{
    public partial class Product_Manufacturer_Mapping
    {
        public int Id { get; set; }
        public int ProductId { get; set; }
        public int ManufacturerId { get; set; }
        public int DisplayOrder { get; set; }

        public virtual Product Product { get; set; }
        public virtual Manufacturer Manufacturer { get; set; }
    }
}
