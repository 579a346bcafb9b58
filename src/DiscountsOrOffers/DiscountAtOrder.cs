/*
 * Picks the order-level discount that leaves the customer's cart cheapest. CalculateDiscount opens
 * a context, lets GetDiscounts load active, in-date discounts of type 2 filtered by the customer's
 * order history and coupon codes, totals the cart, and builds a DiscountAtOrderModel for each
 * discount whose minimum order amount that total reaches. The entry with the lowest price after
 * discount is returned.
 */
using AlriLio.BL;
using AlriLio.EF;
using AlriLio.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AlriLio.DiscountsOrOffers
{
    public class DiscountAtOrder : DiscountsOrOffers<DiscountAtOrderModel>
    {
        /// <summary>
        /// Only discounts of this type ID are read, and only while that type row is active.
        /// </summary>
        private const int discountTypeId = 2;
        private readonly int customerId;
        private readonly int storeId;
        private List<string> couponCodes;

        public DiscountAtOrder(int customerId, List<string> couponCodes)
        {
            this.customerId = customerId;
            this.couponCodes = couponCodes;
        }

        internal override List<Discount> GetDiscounts(BGEntities dbContext)
        {
            // If the type row is inactive, this list is empty, so the Contains test below matches
            // nothing and no discounts come back.
            List<int> DiscountTypeUID = dbContext.DiscountTypes.Where(type => type.DiscountTypeUID == discountTypeId && type.Active == true).ToList().Select(id => id.DiscountTypeUID).ToList();
            bool CustomerHaveOrders = dbContext.Orders.Any(x => x.CustomerId == customerId);
            // A customer with any order is paired with IsFirstOrder == false. The two coupon
            // conditions are complementary: a non-empty couponCodes list pairs with discounts
            // carrying one of those codes, and an empty list pairs with discounts that have no
            // code.
            return dbContext.Discounts.Where(d => d.Active
                                        && d.StartDate <= DateTime.UtcNow
                                        && d.EndDate >= DateTime.UtcNow
                                        && DiscountTypeUID.Contains(d.DiscountTypeID))

                .WhereIf(() => CustomerHaveOrders, x => x.IsFirstOrder == false)
                .WhereIf(() => couponCodes.Count > 0, x => couponCodes.Contains(x.CouponCode))
                .WhereIf(() => couponCodes.Count <= 0, x => string.IsNullOrEmpty(x.CouponCode))
                .ToList();
        }

        public override DiscountAtOrderModel CalculateDiscount()
        {
            List<DiscountAtOrderModel> _discounts = new List<DiscountAtOrderModel>();

            using (BGEntities dbContext = new BGEntities())
            {
                var discounts = GetDiscounts(dbContext);
                var shoppingCartItems = AlriLio.BL.ShoppingCart_BL.GetShoppingCart(customerId, typeId: 1, languageId: 1);
                decimal totalshippingCartAmount = TotalCartItemPrice(discount: null, shoppingCart: shoppingCartItems);

                discounts.ForEach(d =>
                {
                    // A discount whose OrderMinimumAmount is above the cart total gets no entry.
                    if (totalshippingCartAmount >= System.Convert.ToDecimal(d.OrderMinimumAmount))
                    {
                        var discount = DiscountValue(d, totalshippingCartAmount);
                        _discounts.Add(new DiscountAtOrderModel()
                        {
                            discountId = d.DiscountUID,
                            discountValue = discount,
                            discountTypeId = d.DiscountType.DiscountTypeUID,
                            discountPercentage = DiscountPercentage(d, totalshippingCartAmount),
                            priceBeforeDiscount = totalshippingCartAmount,
                            priceAfterDiscount = totalshippingCartAmount - discount,
                            coponCode = couponCodes,
                            StartDate = d.StartDate,
                            EndDate = d.EndDate
                        });
                    }
                });

                if (_discounts.Count > 0)
                {
                    // Takes the lowest price after discount, and indexs[0] is the first entry at
                    // that price, so ties go to the earliest entry. For example, a total of 200
                    // with discounts worth 20 and 30 gives 180 and 170, so the 30 one wins.
                    var quantity = _discounts.Min(p => p.priceAfterDiscount);
                    var indexs = _discounts.Select((value, index) => new { value, index }).Where(x => x.value.priceAfterDiscount == quantity)
                    .Select(index => index.index).ToList();
                    return _discounts[indexs[0]];
                }
                // Null means no discount qualified, so callers must check for it.
                return null;
            }
        }

        /// <summary>
        /// An order discount carries no note.
        /// </summary>
        internal override string AnotherNote(long id, BGEntities dbContext)
        {
            return string.Empty;
        }
    }
}
