/*
 * A customer's order with its totals, currency code, VAT number and deleted flag. The constructor
 * starts OrderItems empty, so lines can be added to a new order before it is saved; the model
 * requires CustomerId to name an existing customer, and each line points back through OrderId.
 */
namespace AlriLio.EF
{
    using System;
    using System.Collections.Generic;

    public partial class Order
    {
        public Order()
        {
            this.OrderItems = new HashSet<OrderItem>();
        }

        public int OrderUID { get; set; }
        /// <summary>
        /// The order number shown to people, in the mail subjects.
        /// </summary>
        public int OrderGuidInt { get; set; }
        public int CustomerId { get; set; }
        public int BillingAddressId { get; set; }
        public string VatNumber { get; set; }
        public string CustomerCurrencyCode { get; set; }
        public decimal OrderSubtotalExclTax { get; set; }
        public decimal OrderShippingExclTax { get; set; }
        public decimal OrderTotal { get; set; }
        public bool Deleted { get; set; }
        public DateTime CreatedOnUtc { get; set; }

        public virtual Customer Customer { get; set; }
        public virtual ICollection<OrderItem> OrderItems { get; set; }
    }
}
