namespace AlriLio.EF
{
    using System;

    /// <summary>
    /// A coupon that a customer applied; IsUsed once an order has used it.
    /// </summary>
    public partial class Discount_CustomerCoupons
    {
        public int Discount_CustomerCouponUID { get; set; }
        public int DiscountId { get; set; }
        public int CustomerId { get; set; }
        public bool IsUsed { get; set; }
        public Nullable<int> AddBy { get; set; }
        public Nullable<DateTime> AddDate { get; set; }

        public virtual Discount Discount { get; set; }
    }
}
