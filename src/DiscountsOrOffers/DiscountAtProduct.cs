/*
 * Prices a product, or the customer's cart items, under every current discount of one type and
 * returns the entry with the lowest resulting price. GetDiscounts narrows discounts by type, date
 * window, product and coupon codes, and CalculateDiscount feeds that list to one of two pricing
 * paths. The path is chosen by whether a product id was given. Both paths apply the first-order
 * and old-price rules and attach a buy-N-get-N-free note through AnotherNote. One database
 * context, opened in CalculateDiscount, is passed through every call and disposed when it returns.
 */
using AlriLio.BL;
using AlriLio.EF;
using AlriLio.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace AlriLio.DiscountsOrOffers
{
    public class DiscountAtProduct : DiscountsOrOffers<DiscountAtProductModel>
    {
        private const int discountTypeId = 3;//Discount_AtProduct
        private readonly long productId;
        private readonly int customerId;
        private readonly int storeId;
        private List<string> couponCodes;

        /// <summary>
        /// couponCodes must not be null, because GetDiscounts reads its Count.
        /// </summary>
        public DiscountAtProduct(int customerId, List<string> couponCodes, int productId)
        {
            this.couponCodes = couponCodes;
            this.customerId = customerId;
            this.productId = productId;
        }

        /// <summary>
        /// customerId stays 0 here, so first-order discounts are not checked against order history.
        /// </summary>
        public DiscountAtProduct(List<string> couponCodes, int productId)
        {
            this.productId = productId;
            this.couponCodes = couponCodes;
        }

        /// <summary>
        /// productId stays 0 here, so CalculateDiscount takes the cart path.
        /// </summary>
        public DiscountAtProduct(int customerId, List<string> couponCodes)
        {
            this.couponCodes = couponCodes;
            this.customerId = customerId;
        }

        /// <summary>
        /// The product filter is paired with productId &gt; 0, the coupon-match filter with a
        /// non-empty code list, and the no-coupon-required filter with an empty list. Activity and
        /// the start/end window are checked against the current UTC time.
        /// </summary>
        internal override List<Discount> GetDiscounts(BGEntities dbContext)
        {
            // The type ids are loaded into memory first, so the Contains below is translated by
            // Entity Framework into an SQL IN over them.
            var DiscountTypeUID = dbContext.DiscountTypes.Where(type => type.Active == true && type.DiscountTypeUID == discountTypeId).ToList()
                .Select(storedis => storedis.DiscountTypeUID).ToList();

            return dbContext.Discounts.Where(d => d.Active == true &&
                                                    d.StartDate <= DateTime.UtcNow &&
                                                    d.EndDate >= DateTime.UtcNow &&
                                                    DiscountTypeUID.Contains(d.DiscountTypeID))
                .WhereIf(() => productId > 0, d => d.Discount_AppliedToProducts.Any(a => a.Product_Id == productId))
                .WhereIf(() => couponCodes.Count > 0, x => couponCodes.Contains(x.CouponCode))
                .WhereIf(() => couponCodes.Count <= 0, x => x.RequiresCouponCode == false)
                .Select(s => s).ToList();
        }

        public override DiscountAtProductModel CalculateDiscount()
        {

            var _discounts = new List<DiscountAtProductModel>();
            using (BGEntities dbContext = new BGEntities())
            {
                //Checking Discount                
                var discounts = GetDiscounts(dbContext);
                // With a product id, only that product is priced; otherwise the cart path prices
                // every cart item that a coupon discount covers.
                if (productId > 0)//without coupon
                {
                    _discounts = DiscountWithOutCoupon(dbContext, _discounts, discounts);
                }
                else
                {
                    _discounts = DiscountWithCoupon(dbContext, _discounts, discounts);
                }
                if (_discounts.Count > 0)
                {
                    // When prices tie, the first entry wins: prices 80, 70, 70 give min 70 and
                    // indices [1, 2], so index 1 is returned.
                    var min = _discounts.Min(p => p.priceAfterDiscount);
                    var indexOfMin = _discounts.Select((value, index) => new { value, index })
                   .Where(x => x.value.priceAfterDiscount == min)
                   .Select(index => index.index).ToList();
                    var maxDiscount = indexOfMin[0];
                    return _discounts[maxDiscount];
                }
                else return null;
            }
        }

        /// <summary>
        /// Reuses the buy-N-get-N-free discount query with the same customer and coupon codes, so
        /// the note follows the same date, activity and coupon filtering.
        /// </summary>
        internal override string AnotherNote(long id, BGEntities dbContext)
        {
            var getProductOfDiscountBNGF = new DiscountBuyNGetNfree(customerId, couponCodes);
            var data = getProductOfDiscountBNGF.GetDiscounts(dbContext);
            var notes = string.Empty;
            // The first buy-N-get-N-free discount that covers the product gives the note.
            foreach (var discount in data)
            {
                if (discount.Discount_AppliedToProducts.Any(x => x.Product_Id == id))
                {
                    // SingleOrDefault throws InvalidOperationException if the discount has more
                    // than one buy-N-get-N entry.
                    var buYnGetNfree = discount.Discount_ByNgetN_List.SingleOrDefault();
                    // For BuyN 2 and GetNfree 1 the note reads "Please buy 2 product/s to enjoy
                    // discount by 1 for free".
                    return buYnGetNfree != null ? $"Please buy {buYnGetNfree.BuyN} product/s to enjoy discount by {buYnGetNfree.GetNfree} for free" : string.Empty;
                }
            }
            return string.Empty;
        }

        private List<DiscountAtProductModel> DiscountWithOutCoupon(BGEntities dbContext, List<DiscountAtProductModel> _discounts, List<Discount> discounts)
        {
            // The product is loaded once and priced against each discount in turn.
            var product = dbContext.Products.Find(productId);
            discounts.ForEach(d =>
            {
                var isFirstApply = true;
                // A first-order discount applies only when the customer has no orders; with
                // customerId 0 the check is skipped and it applies.
                if (customerId != 0 && d.IsFirstOrder)
                {
                    isFirstApply = !dbContext.Orders.Any(x => x.CustomerId == customerId);
                }
                // A discount marked not-for-items-with-an-old-price is skipped when the product
                // has an old price.
                if (d.NotApplayToProductHaveOldPrice && product.OldPrice > 0)
                {
                    // Returning from the lambda skips only this discount; ForEach continues with
                    // the next.
                    return;
                }
                if (isFirstApply)
                {
                    // priceAfterDiscount is the price minus this value: price 100 and value 15
                    // give 85.
                    var calculateDiscountvalue = DiscountValue(d, product.Price.Value);
                    _discounts.Add(new DiscountAtProductModel()
                    {
                        productId = product.Id,
                        discountId = d.DiscountUID,
                        discountPercentage = DiscountPercentage(d, product.Price.Value),
                        priceBeforeDiscount = product.Price.Value,
                        priceAfterDiscount = product.Price.Value - calculateDiscountvalue,
                        discountValue = calculateDiscountvalue,
                        anotherNote = AnotherNote(productId, dbContext),
                        discountTypeId = d.DiscountType.DiscountTypeUID,
                        StartDate = d.StartDate,
                        EndDate = d.EndDate
                    });
                }
            });
            return _discounts;
        }

        private List<DiscountAtProductModel> DiscountWithCoupon(BGEntities dbContext, List<DiscountAtProductModel> _discounts, List<Discount> discounts)
        {
            discounts.ForEach(d =>
            {
                var isFirstApply = true;
                if (customerId != 0 && d.IsFirstOrder)
                {
                    isFirstApply = !dbContext.Orders.Any(x => x.CustomerId == customerId);
                }
                // Discounts without a coupon code are never priced on this path.
                if (isFirstApply && !string.IsNullOrEmpty(d.CouponCode))
                {
                    var productsId = d.Discount_AppliedToProducts.Select(s => s.Product_Id);
                    // Only cart items whose product is among the discount's applied products are
                    // priced.
                    var shoppingCartProduct = ShoppingCart_BL.GetShoppingCart(customerId, 1, 1).Where(x => productsId.Contains(x.ProductId));
                    foreach (var cart in shoppingCartProduct)
                    {
                        var product = dbContext.Products.Find(cart.ProductId);
                        if (d.NotApplayToProductHaveOldPrice && product.OldPrice > 0)
                        {
                            // Skips just this cart item; other covered items are still priced.
                            continue;
                        }
                        var calculateDiscountvalue = DiscountValue(d, product.Price.Value);
                        // Each entry carries its cart item id and this instance's coupon code
                        // list.
                        _discounts.Add(new DiscountAtProductModel()
                        {
                            cartItemId = cart.CartItemUID,
                            productId = cart.ProductId,
                            discountId = d.DiscountUID,
                            discountPercentage = DiscountPercentage(d, product.Price.Value),
                            priceBeforeDiscount = product.Price.Value,
                            priceAfterDiscount = product.Price.Value - calculateDiscountvalue,
                            discountValue = calculateDiscountvalue,
                            anotherNote = AnotherNote(cart.ProductId, dbContext),
                            coponCode = this.couponCodes,
                            discountTypeId = d.DiscountType.DiscountTypeUID,
                            StartDate = d.StartDate,
                            EndDate = d.EndDate
                        });
                    }
                }
            });
            return _discounts;
        }


    }
}
