namespace AlriLio.DiscountsOrOffers
{
    /// <summary>
    /// Discount types by DiscountTypeUID, then the kinds of coupon limitation by
    /// DiscountLimitationId.
    /// </summary>
    public enum DiscountsEnum
    {
        ASSIGNED_TO_BUY_N_GET_N_FREE = 1,
        ASSIGNED_TO_ORDER_TOTAL = 2,
        ASSIGNED_TO_PRODUCT_IN_CART = 3,

        LIMITATION_WITH_CUSTOMER_ONETIME = 10,
        LIMITATION_N_TIMES_ONLY = 15,
        LIMITATION_N_TIMES_PER_CUSTOMER = 25
    }
}
