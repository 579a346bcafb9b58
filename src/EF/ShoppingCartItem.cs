namespace AlriLio.EF
{
    using System;

    /// <summary>
    /// One line of a customer's cart or wish list (ShoppingCartTypeId, see ShoppingCartType). The
    /// product discounts worked out for the line are kept as JSON beside it.
    /// </summary>
    public partial class ShoppingCartItem
    {
        public int Id { get; set; }
        public int StoreId { get; set; }
        public int ShoppingCartTypeId { get; set; }
        public int CustomerId { get; set; }
        public int ProductId { get; set; }
        public string AttributesJSON { get; set; }
        public string ProductDiscountJSON { get; set; }
        public int Quantity { get; set; }
        /// <summary>
        /// Set once the free units of a buy-N-get-N-free offer were added to the line.
        /// </summary>
        public Nullable<bool> BuyNGetNFree { get; set; }
        public DateTime CreatedOnUtc { get; set; }
        public DateTime UpdatedOnUtc { get; set; }

        public virtual Product Product { get; set; }
    }
}
