/*
 * Data shapes for discounts. BaseDiscount holds prices before and after, percentage, amount,
 * notes, validity dates and coupon codes. The derived classes tie it to a product and an optional
 * cart item, to an order, or to a buy-N offer.
 */
using System;
using System.Collections.Generic;

namespace AlriLio.DiscountsOrOffers
{
    public class BaseDiscount
    {
        public int discountId { get; set; }
        public int discountTypeId { get; set; }
        public decimal priceBeforeDiscount { get; set; }
        public decimal priceAfterDiscount { get; set; }
        public decimal discountPercentage { get; set; }
        public decimal discountValue { get; set; }
        public string note { get; set; }
        public string anotherNote { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Starts as an empty list, so codes can be added without a null check.
        /// </summary>
        public List<string> coponCode { get; set; } = new List<string>();
    }

    public class DiscountAtProductModel : BaseDiscount
    {
        public long productId { get; set; }
        public int? cartItemId { get; set; }

    }
    public class DiscountAtOrderModel : BaseDiscount
    {
        public int orderId { get; set; }
    }

    public class DiscountAtBuyNModel : BaseDiscount
    {
        public DiscountAtBuyNModel()
        {
            // getNProducts nests further buy-N entries of the same type and starts empty, while
            // newShoppingCart starts null.
            this.getNProducts = new List<DiscountAtBuyNModel>();
        }
        public long productId { get; set; }
        public List<DiscountAtBuyNModel> getNProducts { get; set; }
        public List<Models.C_Customer_ShoppingCartItem> newShoppingCart { get; set; }

    }
}
