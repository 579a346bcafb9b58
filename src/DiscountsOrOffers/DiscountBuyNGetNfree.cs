/*
 * Applies a buy-N-get-N-free offer to a customer's shopping cart and stores the result as JSON
 * discount records on each cart item. RunDiscount loads the current offers through GetDiscounts
 * and reads the cart sorted by price, highest first. For each active offer,
 * SetDiscountAtProductFreeN_InCart first strips that offer's old records from every item, then
 * cuts the qualifying units into groups and prices the free units of each group. RunDiscount then
 * merges those records into each item's list, saves once on the shared context, and returns a
 * fresh read of the cart. totalItemInDiscount is shared instance state, overwritten by every offer
 * that is priced.
 */
using AlriLio.BL;
using AlriLio.EF;
using AlriLio.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlriLio.DiscountsOrOffers
{
    public class DiscountBuyNGetNfree : DiscountsOrOffers<DiscountAtProductModel>
    {
        /// <summary>
        /// Only discounts whose type id equals this constant and whose type row is active are
        /// loaded by GetDiscounts.
        /// </summary>
        private const int discountTypeId = 1;//ByNgetN
        private readonly int customerId;
        private readonly int storeId;
        private List<string> couponCodes = new List<string>();

        /// <summary>
        /// Size of one group, BuyN plus GetNfree, for the offer priced last; each call of the
        /// pricing methods overwrites it, so it holds no value across offers.
        /// </summary>
        public int totalItemInDiscount { get; set; }

        public DiscountBuyNGetNfree(int customerId, List<string> couponCodes)
        {
            this.customerId = customerId;
            // A null list becomes empty, so the Count and Contains checks in GetDiscounts never
            // see null.
            this.couponCodes = couponCodes ?? new List<string>();
        }


        internal override List<Discount> GetDiscounts(BGEntities dbContext)
        {

            // The list holds the constant type id only while that type is active; if the type is
            // inactive it is empty, and the query below then matches no discount at all.
            List<int> DiscountTypeUID = (from type in dbContext.DiscountTypes
                                         where type.Active == true && type.DiscountTypeUID == discountTypeId
                                         select type).AsEnumerable().Select(storedis => (int)storedis.DiscountTypeUID).ToList<int>();

            // Loads offers that are running now (start on or before and end on or after the
            // current UTC time). The two WhereIf conditions on couponCodes.Count are opposite, so
            // exactly one filter is in force: with codes, only offers carrying one of those codes;
            // with no codes, only offers that have no code.
            return dbContext.Discounts
                            .Where(d => d.StartDate <= DateTime.UtcNow && d.EndDate >= DateTime.UtcNow && DiscountTypeUID.Contains(d.DiscountTypeID))
                            .WhereIf(() => couponCodes.Count > 0, x => couponCodes.Contains(x.CouponCode))
                            .WhereIf(() => couponCodes.Count <= 0, x => String.IsNullOrEmpty(x.CouponCode))
                            .ToList();
        }


        /// <summary>
        /// Returns no model on this path: after running the discount query it throws
        /// NotSupportedException, so callers use RunDiscount to apply the offer.
        /// </summary>
        public override DiscountAtProductModel CalculateDiscount()
        {

            using (BGEntities dbContext = new BGEntities())
            {
                GetDiscounts(dbContext);
            }
            throw new NotSupportedException();

        }

        /// <summary>
        /// Returns the re-read cart and, through productIds, the product ids of every active offer,
        /// with duplicates kept when two offers share a product. Every change goes through one
        /// context and is written by the single SaveChanges near the end.
        /// </summary>
        public List<C_Customer_ShoppingCartItem> RunDiscount(out List<int> productIds, int languageId)
        {
            List<int> productIdsInDiscount;
            List<C_Customer_ShoppingCartItem> shoppingCart;
            List<DiscountAtProductModel> _discount = new List<DiscountAtProductModel>();
            using (BGEntities dbContext = new BGEntities())
            {
                List<Discount> discounts = GetDiscounts(dbContext);
                // Sorting by price, highest first, before the groups are cut puts cheaper units
                // later in the list, where the free slots of each group fall.
                shoppingCart = ShoppingCart_BL.GetShoppingCart(customerId, 1, languageId).OrderByDescending(o => o.Price).ToList();
                productIdsInDiscount = new List<int>();

                discounts.ForEach(discount =>
                {
                    // Inactive offers are still returned by GetDiscounts, since its query does not
                    // check Active. Their records are removed from every cart item here, so a
                    // switched-off offer leaves nothing behind once SaveChanges runs.
                    if (discount.Active)
                    {
                        // The productIds returned below gather the products of every active
                        // discount.
                        var discountProductIds = dbContext.Discount_AppliedToProducts.Where(pDis => pDis.Discount_Id == discount.DiscountUID).Select(s => s.Product_Id).ToList();
                        productIdsInDiscount.AddRange(discountProductIds);
                        _discount.AddRange(SetDiscountAtProductFreeN_InCart(dbContext, discount, shoppingCart, discountProductIds));
                    }
                    else
                    {
                        foreach (C_Customer_ShoppingCartItem item in shoppingCart)
                        {
                            ShoppingCartItem shopItem = dbContext.ShoppingCartItems.Find(item.CartItemUID);
                            item.productDiscountJSON.RemoveAll(d => d.discountId == discount.DiscountUID);
                            shopItem.ProductDiscountJSON = JsonConvert.SerializeObject(item.productDiscountJSON);
                        }

                    }
                });


                // Records with a zero discount value are skipped, so only units that actually got
                // money off are written back.
                _discount.Where(x => x.discountValue > 0).ToList().ForEach(x =>
                {
                    // The record's cartItemId must match exactly one cart item here, or
                    // SingleOrDefault throws on duplicates.
                    var cart = shoppingCart.SingleOrDefault(i => i.CartItemUID == x.cartItemId);
                    ShoppingCartItem shopItem = dbContext.ShoppingCartItems.Find(cart.CartItemUID);
                    // Entries are merged from the stored JSON and the in-memory list, each discount
                    // once. This discount's records of earlier runs were removed from both before
                    // the groups were cut, so each free unit of this run keeps its own entry.
                    List<DiscountAtProductModel> currentDiscountList = JsonConvert.DeserializeObject<List<DiscountAtProductModel>>(shopItem.ProductDiscountJSON);
                    cart.productDiscountJSON.AddRange(currentDiscountList.Where(d => !cart.productDiscountJSON.Exists(c => c.discountId == d.discountId)));
                    // When the item already carries records, the new entry is added as a copy
                    // whose note reads "Enjoyed by discount". When the item carries none, the
                    // record is added as it is and keeps the note AnotherNote built for it.
                    if (cart.productDiscountJSON.Count > 0)
                    {
                        cart.productDiscountJSON.Add(new DiscountAtProductModel()
                        {
                            note = x.note,
                            productId = x.productId,
                            discountId = x.discountId,
                            discountTypeId = x.discountTypeId,
                            cartItemId = cart.CartItemUID,
                            discountPercentage = x.discountPercentage,
                            discountValue = x.discountValue,
                            priceBeforeDiscount = x.priceBeforeDiscount,
                            priceAfterDiscount = x.priceAfterDiscount,
                            anotherNote = "Enjoyed by discount",
                            StartDate = x.StartDate,
                            EndDate = x.EndDate,


                        });
                    }
                    else
                    {
                        cart.productDiscountJSON.Add(x);
                    }

                    // Writing the merged list back after each record means a second free unit of
                    // the same cart item reads the first unit's entry from the stored JSON. The
                    // discountId check above then keeps that entry from being added twice.
                    shopItem.ProductDiscountJSON = JsonConvert.SerializeObject(cart.productDiscountJSON);
                });

                productIds = productIdsInDiscount;
                // Saving before the re-read below lets the returned cart reflect the JSON just
                // written.
                dbContext.SaveChanges();
                return ShoppingCart_BL.GetShoppingCart(customerId, 1, languageId).OrderByDescending(x => x.Price).ToList();
            }




        }


        /// <summary>
        /// Spreads an offer over whole groups rather than only the free units. The groups are cut
        /// from every entry of breakShoppingCart, not just qualifying products; only the BuyN
        /// threshold counts qualifying ones.
        /// </summary>
        List<DiscountAtProductModel> SetDiscountAtAllProduct_InCart(BGEntities dbContext, Discount discount, List<C_Customer_ShoppingCartItem> shoppingCart, List<long> productIdsInDiscount)
        {
            List<DiscountAtProductModel> _discount = new List<DiscountAtProductModel>();
            //byNgetN
            var byNgetN = discount.Discount_ByNgetN_List.SingleOrDefault();
            if (byNgetN != null)
            {
                // Example: BuyN 2 and GetNfree 1 give groups of 3.
                totalItemInDiscount = byNgetN.BuyN + byNgetN.GetNfree;
                var totalCartItemPrice = TotalCartItemPrice(discount, shoppingCart);
                List<TempShoppingCart> tempContainer = breakShoppingCart(shoppingCart);
                // When fewer than BuyN entries are on the offer, nothing is priced and an empty
                // list is returned.
                if (tempContainer.Count(c => productIdsInDiscount.Contains(c.productId)) >= byNgetN.BuyN)
                {
                    for (int i = 0; i < tempContainer.Count; i++)
                    {
                        // The loop runs once per entry, not once per group, so indexes past the
                        // last full group yield short or empty slices and fall to the else branch.
                        var tempContainerInGropP = tempContainer.Skip(i * totalItemInDiscount).Take(totalItemInDiscount).ToList();


                        if (tempContainerInGropP.Count >= totalItemInDiscount)
                        {
                            var cartItemsGetNfreeInGropP = tempContainerInGropP.Skip(byNgetN.BuyN).Take(byNgetN.GetNfree).ToList();
                            decimal totalPriceAfterDiscountInGropP = 0;
                            decimal totalDiscountValueInGropP = 0;

                            foreach (var item in cartItemsGetNfreeInGropP)
                            {
                                var itemDiscount = item.productDiscountJSON.Where(x => x.discountId != discount.DiscountUID);
                                // A unit's base price is the sum of priceAfterDiscount over its
                                // other offers' records, or its list price when that sum is zero
                                // or less.
                                totalPriceAfterDiscountInGropP += (itemDiscount.Sum(x => x.priceAfterDiscount) <= 0 ? item.price : itemDiscount.Sum(x => x.priceAfterDiscount));
                                totalDiscountValueInGropP += DiscountValue(discount, totalPriceAfterDiscountInGropP);
                            }

                            // The group's discount is turned into one share of the group total,
                            // and the loop below applies that same share to every unit in the
                            // group.
                            var discountPercentageInGropP = totalDiscountValueInGropP / TotalCartItemPrice(discount, tempContainerInGropP);


                            tempContainerInGropP.ForEach(xcart =>
                            {
                                var discountValue = DiscountValue(xcart.price, discountPercentageInGropP);
                                _discount.Add(new DiscountAtProductModel()
                                {
                                    cartItemId = xcart.cartId,
                                    productId = xcart.productId,
                                    discountId = discount.DiscountUID,
                                    priceBeforeDiscount = xcart.price,
                                    discountTypeId = discount.DiscountType.DiscountTypeUID,
                                    discountPercentage = DiscountPercentage(discountValue, xcart.price),
                                    priceAfterDiscount = xcart.price - discountValue,
                                    discountValue = discountValue,
                                    anotherNote = AnotherNote(xcart.productId, dbContext),
                                    coponCode = couponCodes,
                                    StartDate = discount.StartDate,
                                    EndDate = discount.EndDate

                                });
                            });
                        }
                        else
                        {
                            // For a short or empty slice, the entry at position i has this offer's
                            // records removed from its stored JSON and is given a zero-value
                            // record. RunDiscount's filter on discountValue drops such records.
                            ShoppingCartItem cartItem = dbContext.ShoppingCartItems.Find(tempContainer[i].cartId);
                            var discountJson = JsonConvert.DeserializeObject<List<DiscountAtProductModel>>(cartItem.ProductDiscountJSON);
                            discountJson.RemoveAll(d => d.discountId == discount.DiscountUID);
                            cartItem.ProductDiscountJSON = JsonConvert.SerializeObject(discountJson);
                            _discount.Add(new DiscountAtProductModel()
                            {
                                discountTypeId = discount.DiscountType.DiscountTypeUID,
                                cartItemId = tempContainer[i].cartId,
                                coponCode = couponCodes,
                                productId = 0,
                                discountId = discount.DiscountUID,
                                priceBeforeDiscount = 0,
                                discountPercentage = 0,
                                priceAfterDiscount = 0,
                                discountValue = 0,
                                anotherNote = AnotherNote(tempContainer[i].productId, dbContext),
                                StartDate = discount.StartDate,
                                EndDate = discount.EndDate,


                            });
                        }

                    }


                }
            }

            return _discount;
        }


        /// <summary>
        /// Produces one record per free unit and none for the paid units. It also clears this
        /// offer's old records from every cart item, both in memory and in the stored JSON.
        /// </summary>
        List<DiscountAtProductModel> SetDiscountAtProductFreeN_InCart(BGEntities dbContext, Discount discount, List<C_Customer_ShoppingCartItem> shoppingCart, List<int> productIdsInDiscount)
        {

            List<DiscountAtProductModel> _discount = new List<DiscountAtProductModel>();

            var byNgetN = discount.Discount_ByNgetN_List.SingleOrDefault();
            if (byNgetN != null)
            {
                totalItemInDiscount = byNgetN.BuyN + byNgetN.GetNfree;

                foreach (C_Customer_ShoppingCartItem item in shoppingCart)
                {
                    // Clearing first stops a record of an earlier run from being counted as an
                    // "other" discount below.
                    item.productDiscountJSON.RemoveAll(x => x.discountId == discount.DiscountUID);
                    ShoppingCartItem shopItem = dbContext.ShoppingCartItems.Find(item.CartItemUID);
                    shopItem.ProductDiscountJSON = JsonConvert.SerializeObject(item.productDiscountJSON);
                }


                // Only entries for products on this offer remain, still in the cart's price order.
                List<TempShoppingCart> tempContainer = breakShoppingCart(shoppingCart).Where(c => productIdsInDiscount.Contains(c.productId)).ToList();

                // The group walk runs only when at least BuyN units belong to products on the
                // discount. The groups are cut from those units alone.
                if (tempContainer.Count(c => productIdsInDiscount.Contains(c.productId)) >= byNgetN.BuyN)
                {
                    // Integer division keeps only full groups. Example: 7 qualifying units with
                    // groups of 3 give 2 groups, units 0 to 2 and 3 to 5; unit 6 gets nothing.
                    for (int i = 0; i < tempContainer.Count / totalItemInDiscount; i++)
                    {
                        var tempContainerInGropP = tempContainer.Skip(i * totalItemInDiscount).Take(totalItemInDiscount).ToList();
                        // Within a group the first BuyN units are paid and the next GetNfree are
                        // free; with BuyN 2 and GetNfree 1, position 2 of each group is the free
                        // one.
                        var cartItemsGetNfree = tempContainerInGropP.Skip(byNgetN.BuyN).Take(byNgetN.GetNfree).ToList();

                        for (int j = 0; j < cartItemsGetNfree.Count; j++)
                        {
                            var itemFree = cartItemsGetNfree[j];
                            var itemDiscount = itemFree.productDiscountJSON.Where(x => x.discountId != discount.DiscountUID);
                            // The free unit is discounted from the price left by its other
                            // discounts: the lowest price after discount of each type, added up
                            // over the types. When that is zero or less, or there are none, the
                            // list price is used instead.
                            var pricesLeft = itemDiscount.GroupBy(x => x.discountTypeId).Sum(g => g.Min(x => x.priceAfterDiscount));
                            var totalPriceAfterDiscont = pricesLeft <= 0 ? itemFree.price : pricesLeft;
                            var _discountVlaue = DiscountValue(discount, totalPriceAfterDiscont);
                            _discount.Add(new DiscountAtProductModel()
                            {
                                cartItemId = itemFree.cartId,
                                productId = itemFree.productId,
                                discountId = discount.DiscountUID,
                                priceBeforeDiscount = itemFree.price,
                                discountTypeId = discount.DiscountType.DiscountTypeUID,
                                discountPercentage = DiscountPercentage(_discountVlaue, itemFree.price),
                                priceAfterDiscount = itemFree.price - _discountVlaue,
                                discountValue = _discountVlaue,
                                anotherNote = AnotherNote(itemFree.productId, dbContext),
                                coponCode = couponCodes,
                                StartDate = discount.StartDate,
                                EndDate = discount.EndDate


                            });




                        }

                    }


                }
            }

            return _discount;
        }



        /// <summary>
        /// Builds the hint text for a product: the first loaded offer that lists the product
        /// decides the result. The offers are re-queried on every call, so each record built costs
        /// one more query.
        /// </summary>
        internal override string AnotherNote(long id, BGEntities dbContext)
        {

            var discountDataAll = GetDiscounts(dbContext);
            string anotherNote = string.Empty;
            foreach (Discount item in discountDataAll)
            {
                if (item.Discount_AppliedToProducts.Any(x => x.Product_Id == id))
                {
                    // SingleOrDefault throws if an offer has more than one buy-N row; an offer
                    // with none gives an empty note and stops the search.
                    var byNgetN = item.Discount_ByNgetN_List.SingleOrDefault();
                    if (byNgetN != null)
                    {
                        // Example: BuyN 2 yields "Please buy 2 product/s to enjoy the discount".
                        return $"Please buy {byNgetN.BuyN} product/s to enjoy the discount";
                    }
                    else
                    {
                        return string.Empty;
                    }

                }

            }

            // Empty when no loaded offer lists the product, including when GetDiscounts returns
            // nothing.
            return string.Empty;
        }
    }
}
