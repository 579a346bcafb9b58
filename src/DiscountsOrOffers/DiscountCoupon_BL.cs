/*
 * Validates, attaches, lists and removes customer discount coupons through an Entity Framework
 * context, and replies in Arabic or English. AddCustomerCoupoun finds a live coupon and asks
 * CheckCouponDisacount whether a larger automatic discount already wins. It then enforces the
 * discount's usage limitation, records an unused customer-coupon row and recomputes the order or
 * cart-item discount, all inside one transaction. GetCoupons and GetActiveCoupons read the
 * customer's coupon rows joined to their discounts. Both write methods end by returning
 * GetActiveCoupons, so callers get the refreshed list. DeleteCustomerCoupoun strips the coupon
 * from the product-discount JSON stored on cart items, recalculates the best remaining discount
 * and deletes the unused customer row.
 */
using System;
using System.Web;
using System.Data;
using System.Linq;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Collections.Generic;
using AlriLio.EF;


namespace AlriLio.DiscountsOrOffers
{
    public class DiscountCoupon_BL
    {
        #region Vars

        /// <summary>
        /// Each message comes as a pair, and the pair member is chosen by languageId: the _Ar text
        /// only when languageId equals LanguagesEnum.Arabic, and the _En text for any other value.
        /// AddCustomerCoupoun also reuses this pair for the first-order refusal under key 409.
        /// </summary>
        protected static string WRONG_OR_EXPIRED_THIS_COUPON_CODE_En = "wrong or expired this coupon code ..";
        protected static string WRONG_OR_EXPIRED_THIS_COUPON_CODE_Ar = "رمز القسيمة خاطئ أو منتهي الصلاحية";


        /// <summary>
        /// Returned under key 501 when CheckCouponDisacount reports that an automatic discount
        /// would beat this coupon.
        /// </summary>
        protected static string CANT_APPLY_COUPON_NOW_En = "Can't apply coupon now.";
        protected static string CANT_APPLY_COUPON_NOW_Ar = "لا يمكن تطبيق القسيمة الآن.";


        /// <summary>
        /// Returned under key 409 when the discount's usage limitation has been reached.
        /// </summary>
        protected static string THIS_COUPON_CODE_ALREADY_USED_En = "this coupon code already used";
        protected static string THIS_COUPON_CODE_ALREADY_USED_Ar = "رمز القسيمة مستخدم بالفعل";

        #endregion

        /// <summary>
        /// Returns the DiscountTypeUID of an Active discount with this code whose
        /// StartDate..EndDate window, inclusive at both ends, contains the current UTC time. It
        /// returns 0 when there is no such discount. SingleOrDefault throws if two live discounts
        /// share the code.
        /// </summary>
        public static int GetDiscountTypeId(string couponCode)
        {
            using (BGEntities dbContext = new BGEntities())
            {
                var _discount = dbContext.Discounts.SingleOrDefault(x => x.CouponCode == couponCode && x.Active && x.StartDate <= DateTime.UtcNow && x.EndDate >= DateTime.UtcNow);
                if (_discount != null) return _discount.DiscountType.DiscountTypeUID;
            }

            return 0;
        }
        /// <summary>
        /// Lists every coupon row attached to the customer, used or not, each joined to its
        /// discount. Here isActive reflects only the date window and ignores the discount's Active
        /// flag. couponDescription sorts the language rows so that the one whose DiscountLanguageID
        /// equals languageId comes first, then takes its DiscountBrief.
        /// </summary>
        public static IList<CouponModel> GetCoupons(int customerId, int languageId)
        {
            // Taken once, so both date bounds of every row are compared with the same instant.
            DateTime today = DateTime.UtcNow;
            using (BGEntities dbContext = new BGEntities())
            {
                var model = dbContext.Discounts
                    .Join(dbContext.Discount_CustomerCoupons, discount => discount.DiscountUID, custCoupons => custCoupons.DiscountId, (discount, custCoupons) => new { discount, custCoupons })
                    .Where(y => y.custCoupons.CustomerId == customerId)
                .Select(c => new CouponModel
                {
                    uId = c.custCoupons.Discount_CustomerCouponUID,
                    discountId = c.discount.DiscountUID,
                    couponCode = c.discount.CouponCode,
                    customerId = c.custCoupons.CustomerId,
                    isUsed = c.custCoupons.IsUsed,
                    isActive = (c.discount.StartDate <= today && c.discount.EndDate >= today),
                    couponDescription = c.discount.DiscountLanguages.OrderByDescending(o => o.DiscountLanguageID == languageId).ThenBy(t => t).FirstOrDefault().DiscountBrief
                }).ToList();

                return model;
            }
        }
        /// <summary>
        /// Narrower than GetCoupons: it keeps only unused rows whose discount requires a code, is
        /// Active and is inside its dates, so isActive is always true in the result. It also
        /// returns the discount's UsePercentage and DiscountAmount as IsPercentage and Value.
        /// </summary>
        public static IList<CouponModel> GetActiveCoupons(int customerId, int languageId)
        {
            DateTime today = DateTime.UtcNow;
            using (BGEntities dbContext = new BGEntities())
            {
                var model = dbContext.Discount_CustomerCoupons
                    .Join(dbContext.Discounts, custCoupons => custCoupons.DiscountId, discount => discount.DiscountUID, (custCoupons, discount) => new { custCoupons, discount })
                    .Where(y => y.custCoupons.CustomerId == customerId
                            && y.discount.RequiresCouponCode
                            && !y.custCoupons.IsUsed
                            && y.discount.Active && y.discount.StartDate <= today && y.discount.EndDate >= today)
                .Select(c => new CouponModel
                {
                    uId = c.custCoupons.Discount_CustomerCouponUID,
                    discountId = c.discount.DiscountUID,
                    couponCode = c.discount.CouponCode,
                    customerId = c.custCoupons.CustomerId,
                    isUsed = c.custCoupons.IsUsed,
                    isActive = (c.discount.StartDate <= today && c.discount.EndDate >= today),
                    couponDescription = c.discount.DiscountLanguages.OrderByDescending(o => o.DiscountLanguageID == languageId).ThenBy(t => t).FirstOrDefault().DiscountBrief,
                    IsPercentage = c.discount.UsePercentage,
                    Value = c.discount.DiscountAmount
                }).ToList();

                return model;
            }
        }
        /// <summary>
        /// Result keys: 504 means no live coupon, 501 means a better automatic discount, 409 means
        /// a first-order or usage-limit refusal, and 404 means an unknown limitation type. Each of
        /// these is the only entry. On success the dictionary holds 200 with the active coupon
        /// list, plus 201 with the computed order discount when the coupon is of the order-total
        /// type.
        /// </summary>
        public static Dictionary<int, object> AddCustomerCoupoun(CouponModel coupon, int languageId)
        {
            DateTime today = DateTime.UtcNow;
            Dictionary<int, object> outDic = new Dictionary<int, object>();
            using (BGEntities dbContext = new BGEntities())
            {
                using (var dbContextTransaction = dbContext.Database.BeginTransaction())
                {
                    try
                    {
                        // Matches by code only among coupon discounts that are Active and
                        // currently in date. If several match, FirstOrDefault takes one of them.
                        Discount _discount = dbContext.Discounts
                            .Where(discount => discount.CouponCode == coupon.couponCode
                                            && discount.RequiresCouponCode
                                            && discount.Active && discount.StartDate <= today && discount.EndDate >= today)
                            .FirstOrDefault();


                        // Every early return below happens before SaveChanges, so a refused
                        // request writes nothing to the database.
                        if (_discount == null)
                        {
                            if (languageId == (int)LanguagesEnum.Arabic)
                            {
                                outDic.Add(504, WRONG_OR_EXPIRED_THIS_COUPON_CODE_Ar);
                            }
                            else
                            {
                                outDic.Add(504, WRONG_OR_EXPIRED_THIS_COUPON_CODE_En);
                            }

                            return outDic;
                        }

                        if (!CheckCouponDisacount(dbContext, _discount, coupon.customerId))
                        {
                            if (languageId == (int)LanguagesEnum.Arabic)
                            {
                                outDic.Add(501, CANT_APPLY_COUPON_NOW_Ar);
                            }
                            else
                            {
                                outDic.Add(501, CANT_APPLY_COUPON_NOW_En);
                            }
                            return outDic;
                        }

                        // Both counters are filled by the limitation case that runs. Which rows
                        // they count differs per case.
                        int usedCount = 0, notUsedCount = 0;
                        // For first-order coupons, any existing order by the customer, in any
                        // state, refuses the coupon.
                        if (_discount.IsFirstOrder)
                        {
                            if (dbContext.Orders.Any(x => x.CustomerId == coupon.customerId))
                            {
                                if (languageId == (int)LanguagesEnum.Arabic)
                                {
                                    outDic.Add(409, WRONG_OR_EXPIRED_THIS_COUPON_CODE_Ar);
                                }
                                else
                                {
                                    outDic.Add(409, WRONG_OR_EXPIRED_THIS_COUPON_CODE_En);
                                }

                                return outDic;
                            }
                        }

                        // DiscountLimitationId selects the usage rule. Case 88 passes without
                        // checks and adds no customer-coupon row.
                        switch (_discount.DiscountLimitationId)
                        {
                            case 88:
                                break;
                            case (int)DiscountsEnum.LIMITATION_WITH_CUSTOMER_ONETIME:
                                // The query stays deferred, so each Count below runs as its own
                                // database query over this customer's rows for this discount.
                                var customerCoupons = dbContext.Discount_CustomerCoupons
                                            .Where(customerCoupon => customerCoupon.DiscountId == _discount.DiscountUID && customerCoupon.CustomerId == coupon.customerId);

                                usedCount = customerCoupons.Where(x => x.IsUsed).Count();
                                notUsedCount = customerCoupons.Where(x => !x.IsUsed).Count();

                                // A customer who has used the coupon once is refused.
                                if (usedCount > 0)
                                {
                                    if (languageId == (int)LanguagesEnum.Arabic)
                                    {
                                        outDic.Add(409, THIS_COUPON_CODE_ALREADY_USED_Ar);
                                    }
                                    else
                                    {
                                        outDic.Add(409, THIS_COUPON_CODE_ALREADY_USED_En);
                                    }

                                    return outDic;
                                }

                                // A new row is added only when the customer holds no unused one.
                                // IsUsed is not set, so it keeps its default. Applying the same
                                // coupon again therefore adds no duplicate row.
                                if (notUsedCount <= 0)
                                    dbContext.Discount_CustomerCoupons.Add(new Discount_CustomerCoupons { DiscountId = _discount.DiscountUID, CustomerId = coupon.customerId, AddBy = coupon.customerId, AddDate = DateTime.UtcNow });

                                break;
                            // Global cap: usedCount counts used rows of every customer, while
                            // notUsedCount counts only this customer's unused rows. With
                            // LimitationTimes 5 and five used rows across all customers, the sixth
                            // request is refused.
                            case (int)DiscountsEnum.LIMITATION_N_TIMES_ONLY:
                                var usedCoupons = dbContext.Discount_CustomerCoupons
                                .Where(usedCoupon => usedCoupon.DiscountId == _discount.DiscountUID);

                                usedCount = usedCoupons.Where(x => x.IsUsed).Count();
                                notUsedCount = usedCoupons.Where(x => !x.IsUsed && x.CustomerId == coupon.customerId).Count();

                                if (usedCount >= Convert.ToInt32(_discount.LimitationTimes))
                                {
                                    if (languageId == (int)LanguagesEnum.Arabic)
                                    {
                                        outDic.Add(409, THIS_COUPON_CODE_ALREADY_USED_Ar);
                                    }
                                    else
                                    {
                                        outDic.Add(409, THIS_COUPON_CODE_ALREADY_USED_En);
                                    }

                                    return outDic;
                                }

                                if (notUsedCount <= 0)
                                    dbContext.Discount_CustomerCoupons.Add(new Discount_CustomerCoupons { DiscountId = _discount.DiscountUID, CustomerId = coupon.customerId, AddBy = coupon.customerId, AddDate = DateTime.UtcNow });

                                break;
                            // Per-customer cap: both counts cover only this customer. With
                            // LimitationTimes 2, a customer who has used the coupon twice is
                            // refused, while other customers are unaffected.
                            case (int)DiscountsEnum.LIMITATION_N_TIMES_PER_CUSTOMER:
                                var customerCoupons_2 = dbContext.Discount_CustomerCoupons
                                      .Where(customerCoupon => customerCoupon.CustomerId == coupon.customerId && customerCoupon.DiscountId == _discount.DiscountUID);

                                usedCount = customerCoupons_2.Where(x => x.IsUsed).Count();
                                notUsedCount = customerCoupons_2.Where(x => !x.IsUsed).Count();

                                if (usedCount >= Convert.ToInt32(_discount.LimitationTimes))
                                {
                                    if (languageId == (int)LanguagesEnum.Arabic)
                                    {
                                        outDic.Add(409, THIS_COUPON_CODE_ALREADY_USED_Ar);
                                    }
                                    else
                                    {
                                        outDic.Add(409, THIS_COUPON_CODE_ALREADY_USED_En);
                                    }

                                    return outDic;
                                }

                                if (notUsedCount <= 0)
                                    dbContext.Discount_CustomerCoupons.Add(new Discount_CustomerCoupons { DiscountId = _discount.DiscountUID, CustomerId = coupon.customerId, AddBy = coupon.customerId, AddDate = DateTime.UtcNow });

                                break;
                            // Any other limitation id is rejected with 404, localized by its own
                            // switch on languageId.
                            default:
                                switch (languageId)
                                {
                                    case (int)LanguagesEnum.Arabic:
                                        outDic.Add(404, "أنواع تقييد المستخدم غير محددة");
                                        break;
                                    case (int)LanguagesEnum.English:
                                        outDic.Add(404, "User limitation types not defined");
                                        break;
                                    default:
                                        outDic.Add(404, "User limitation types not defined");
                                        break;
                                }
                                return outDic;

                        }

                        // DiscountTypeUID is cast to DiscountsEnum, the same enum that holds the
                        // limitation ids. Discount types other than the two cases below add no
                        // entry and only save the customer-coupon row.
                        switch ((DiscountsEnum)_discount.DiscountType.DiscountTypeUID)
                        {
                            case DiscountsEnum.ASSIGNED_TO_ORDER_TOTAL:
                                // Calculates the order discount with just this coupon code and
                                // hands the result back to the caller under key 201.
                                var calculatedOrderDiscount = new DiscountAtOrder(coupon.customerId, new List<string> { coupon.couponCode }).CalculateDiscount();
                                outDic.Add(201, calculatedOrderDiscount);
                                break;
                            case DiscountsEnum.ASSIGNED_TO_PRODUCT_IN_CART:
                                var calculatedProductDiscount = new DiscountAtProduct(coupon.customerId, new List<string> { coupon.couponCode });

                                // The result is wrapped in an anonymous object only so that it can
                                // be read as xProduct.
                                var productDiscountRes = new { xProduct = calculatedProductDiscount.CalculateDiscount() };

                                if (productDiscountRes.xProduct != null)
                                {
                                    // The result identifies the affected cart item through
                                    // cartItemId, which is converted to the int key used by Find.
                                    var _cartItem = dbContext.ShoppingCartItems.Find(Convert.ToInt32(productDiscountRes.xProduct.cartItemId));

                                    if (_cartItem != null)
                                    {
                                        List<DiscountAtProductModel> productDiscountsJSON = new List<DiscountAtProductModel>();

                                        if (!string.IsNullOrEmpty(_cartItem.ProductDiscountJSON))
                                        {
                                            productDiscountsJSON = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DiscountAtProductModel>>(_cartItem.ProductDiscountJSON);
                                        }

                                        // The result is added only if the item does not already
                                        // store a discount with the same discountId. This keeps
                                        // repeated applies from stacking.
                                        if (!productDiscountsJSON.Exists(x => x.discountId == productDiscountRes.xProduct.discountId))
                                        {
                                            productDiscountsJSON.Add(productDiscountRes.xProduct);
                                        }

                                        // Among entries of the same discount type, only those with
                                        // the lowest priceAfterDiscount survive. For example, with
                                        // entries at 80 and 90, the 90 entry is removed. Entries
                                        // that tie at the minimum are all kept.
                                        var minDiscountPrice = productDiscountsJSON.Where(x => x.discountTypeId == productDiscountRes.xProduct.discountTypeId).Min(m => m.priceAfterDiscount);

                                        var removeListDiscounts = productDiscountsJSON.Where(x => x.discountTypeId == productDiscountRes.xProduct.discountTypeId && x.priceAfterDiscount > minDiscountPrice).ToList();
                                        foreach (var x in removeListDiscounts)
                                        {
                                            productDiscountsJSON.Remove(x);
                                        }

                                        // Writes the merged list back as JSON onto the tracked
                                        // cart item, so the SaveChanges below persists it.
                                        _cartItem.ProductDiscountJSON = Newtonsoft.Json.JsonConvert.SerializeObject(productDiscountsJSON);
                                    }
                                }

                                break;
                        }

                        // The only save in this method. The customer-coupon row and the cart JSON
                        // are written together, then committed.
                        dbContext.SaveChanges();
                        dbContextTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Any failure rolls back both the row and the JSON change before the
                        // exception is thrown again.
                        dbContextTransaction.Rollback();
                        throw ex;
                    }
                    finally { dbContextTransaction.Dispose(); }
                }
            }


            // Reached only on success and after the context is disposed. GetActiveCoupons opens
            // its own context, so the list includes the just-committed row.
            outDic.Add(200, GetActiveCoupons(coupon.customerId, languageId));
            return outDic;
        }

        /// <summary>
        /// Returns false when an active automatic discount without a coupon code, of the same type
        /// and with a higher DiscountPercentage, would give the customer more than this coupon. It
        /// returns true in every other case, including for discount types not handled in the
        /// switch.
        /// </summary>
        private static bool CheckCouponDisacount(BGEntities dbContext, Discount _discount, int customerId)
        {
            DateTime today = DateTime.UtcNow;
            var discountType = _discount.DiscountType.DiscountTypeUID;
            // Candidates have an empty or null CouponCode, are Active, fall inside their dates and
            // share the coupon's DiscountTypeUID.
            var lstDis = dbContext.Discounts
            .Where(discount => (string.IsNullOrEmpty(discount.CouponCode) && discount.DiscountType.DiscountTypeUID == discountType && discount.Active && discount.StartDate <= today && discount.EndDate >= today)
            && discount.DiscountPercentage > _discount.DiscountPercentage).ToList();

            if (lstDis.Count > 0)
            {
                switch (discountType)
                {
                    case (int)DiscountsEnum.ASSIGNED_TO_ORDER_TOTAL:

                        // This is the order discount with no coupon codes, meaning automatic
                        // discounts only.
                        var oldOrderDiscount = new DiscountAtOrder(customerId, new List<string>()).CalculateDiscount();

                        // GetActiveCoupons uses its own context rather than dbContext, so it sees
                        // only committed rows. The new coupon is therefore appended to the list by
                        // hand.
                        var cuponLst = GetActiveCoupons(customerId, (int)LanguagesEnum.English).Select(s => s.couponCode).ToList();
                        cuponLst.Add(_discount.CouponCode);
                        var calculatedOrderDiscount = new DiscountAtOrder(customerId, cuponLst).CalculateDiscount();

                        // Refuses when the automatic-only percentage beats the percentage with
                        // every coupon applied. If either calculation returns null, the coupon is
                        // allowed.
                        if (oldOrderDiscount != null && calculatedOrderDiscount != null && oldOrderDiscount.discountPercentage > calculatedOrderDiscount.discountPercentage)
                            return false;
                        break;
                    case (int)DiscountsEnum.ASSIGNED_TO_PRODUCT_IN_CART:

                        // The cart is read in English only, because just product ids and the
                        // stored discount entries are needed here.
                        var cartItiems = BL.ShoppingCart_BL.GetShoppingCart(customerId, (int)EF.ShoppingCartType.ShoppingCart, (int)LanguagesEnum.English);

                        foreach (var cart in cartItiems)
                        {
                            foreach (var dis in lstDis)
                            {
                                // Only stronger automatic discounts that apply to this cart item's
                                // product are considered.
                                if (dis.Discount_AppliedToProducts.Select(s => s.Product_Id).Contains(cart.ProductId))
                                {
                                    var oldProDiscount = cart.productDiscountJSON
                                        .Where(w => w.discountTypeId == dis.DiscountType.DiscountTypeUID);
                                    if (oldProDiscount.Count() > 0 && cart.productDiscountJSON.Count > 0)
                                    {
                                        foreach (var x in oldProDiscount.ToList())
                                        {
                                            // Refuses as soon as any stored entry of that discount
                                            // type has a higher percentage than the coupon.
                                            if (x.discountPercentage > _discount.DiscountPercentage)
                                                return false;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Removes the coupon from the customer and the cart, then returns the refreshed active
        /// coupon list. If no matching coupon discount exists, it throws an Exception carrying the
        /// localized wrong-or-expired text.
        /// </summary>
        public static IList<CouponModel> DeleteCustomerCoupoun(string couponCode, int customerId, int languageId)
        {
            using (BGEntities dbContext = new BGEntities())
            {
                using (var dbContextTransaction = dbContext.Database.BeginTransaction())
                {
                    try
                    {
                        // There is no date check here, so a coupon that has expired but is still
                        // Active can still be removed.
                        Discount _discount = dbContext.Discounts
                            .Where(discount => discount.CouponCode == couponCode
                                            && discount.RequiresCouponCode
                                            && discount.Active)
                            .FirstOrDefault();


                        if (_discount == null)
                        {
                            if (languageId == (int)LanguagesEnum.Arabic)
                            {
                                throw new Exception(WRONG_OR_EXPIRED_THIS_COUPON_CODE_Ar);
                            }
                            else
                            {
                                throw new Exception(WRONG_OR_EXPIRED_THIS_COUPON_CODE_En);
                            }
                        }

                        var cartItiems = BL.ShoppingCart_BL.GetShoppingCart(customerId, (int)EF.ShoppingCartType.ShoppingCart, (int)LanguagesEnum.English);

                        cartItiems.ForEach(cart =>
                        {
                            // Iterates over a copy, so entries can be removed from
                            // cart.productDiscountJSON inside the loop.
                            foreach (var productDiscount in cart.productDiscountJSON.ToList())
                            {
                                if (productDiscount.discountId == _discount.DiscountUID)
                                {
                                    cart.productDiscountJSON.Remove(productDiscount);

                                    DiscountAtProduct calculatedProductDiscount;
                                    int productId = cart.ProductId;
                                    // Recalculates the product's discount without any coupon
                                    // codes, which limits the result to automatic discounts for
                                    // this product id.
                                    calculatedProductDiscount = new DiscountAtProduct(customerId, new List<string>(), productId);

                                    var productDiscountRes = new { xProduct = calculatedProductDiscount.CalculateDiscount() };
                                    // The recomputed discount is added back unless the item
                                    // already holds it, also when the removed coupon was the
                                    // only entry.
                                    if (productDiscountRes.xProduct != null && !cart.productDiscountJSON.Exists(x => x.discountId == productDiscountRes.xProduct.discountId))
                                    {
                                        cart.productDiscountJSON.Add(productDiscountRes.xProduct);
                                        // The same lowest-price pruning as in AddCustomerCoupoun:
                                        // only the cheapest entries of the recalculated discount's
                                        // type remain.
                                        var minDiscountPrice = cart.productDiscountJSON.Where(x => x.discountTypeId == productDiscountRes.xProduct.discountTypeId).Min(m => m.priceAfterDiscount);

                                        var removeListDiscounts = cart.productDiscountJSON.Where(x => x.discountTypeId == productDiscountRes.xProduct.discountTypeId && x.priceAfterDiscount > minDiscountPrice).ToList();
                                        foreach (var y in removeListDiscounts)
                                        {
                                            cart.productDiscountJSON.Remove(y);
                                        }
                                    }

                                    // Find returns the tracked cart item, so assigning its JSON
                                    // marks it for the SaveChanges further down.
                                    dbContext.ShoppingCartItems.Find(cart.CartItemUID).ProductDiscountJSON = Newtonsoft.Json.JsonConvert.SerializeObject(cart.productDiscountJSON);
                                }
                            }
                        });

                        // Only one unused row is removed. Used rows are left in place, so usage
                        // limits still count them.
                        var _customerCoupons = dbContext.Discount_CustomerCoupons
                            .Where(x => x.DiscountId == _discount.DiscountUID
                                    && x.CustomerId == customerId
                                    && !x.IsUsed)
                            .FirstOrDefault();

                        // SaveChanges and Commit run only inside this branch. The cart JSON edits
                        // are written together with the row removal, and not at all when no unused
                        // row is found.
                        if (_customerCoupons != null)
                        {
                            dbContext.Discount_CustomerCoupons.Remove(_customerCoupons);
                            dbContext.SaveChanges();
                            dbContextTransaction.Commit();
                        }
                    }
                    catch (Exception ex)
                    {
                        dbContextTransaction.Rollback();
                        throw ex;
                    }
                    finally { dbContextTransaction.Dispose(); }
                }
            }
            // Built through a new context after the transaction has ended, so the list reflects
            // what was committed.
            return GetActiveCoupons(customerId, languageId);
        }
    }
}
