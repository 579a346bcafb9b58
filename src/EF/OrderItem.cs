/*
 * One line of an order: a product, its quantity and unit price without tax, with both order and
 * product required.
 */
namespace AlriLio.EF
{
    public partial class OrderItem
    {
        public int Id { get; set; }
        public int OrderId { get; set; }
        public int ProductId { get; set; }
        public int Quantity { get; set; }
        public decimal UnitPriceExclTax { get; set; }
        public string AttributesXml { get; set; }

        public virtual Order Order { get; set; }
        public virtual Product Product { get; set; }
    }
}
