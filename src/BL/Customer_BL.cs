/*
 * Adds a product to a customer's shopping cart or wishlist and reports the outcome as a save
 * count. When no matching line exists, a new row is built, given the product's discount as JSON,
 * and saved. Every line of the customer is then checked against the first buy-N-get-N-free
 * promotion, and the marketing tracker rewrites its add-to-cart script. When a matching line
 * exists, a wishlist request leaves it alone, while a cart request adds to its quantity and then
 * tracks.
 */
using AlriLio;
using AlriLio.DiscountsOrOffers;
using AlriLio.EF;
using AlriLio.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace AlriLio.BL
{
    public class Customer_BL
    {
        /// <summary>
        /// Returns the SaveChanges count on success, and -1 on any exception or when the existing
        /// line's cart type is unknown. Wishlist repeats return 1 without touching the row. A failed tracking script write
        /// does not undo or fail the add.
        /// </summary>
        public static int AddToShopingCart(int UserId, int CartTypeID, int ProductID, int Quantity, string Attributes)
        {
            // The same context tracks the new row and every row the promotion loop loads, so each
            // SaveChanges call writes whatever edits are pending at that point.
            using (BGEntities db = new BGEntities())
            {
                // Any exception lands in the catch below, even one thrown after the new row was
                // saved, so -1 can come back for an add that already persisted.
                try
                {
                    // A line is matched by product, customer, cart type and exact attributes JSON
                    // string, so a wishlist row and a cart row of one product stay apart.
                    ShoppingCartItem CartItem = db.ShoppingCartItems.Where(x => x.ProductId == ProductID && x.CustomerId == UserId && x.ShoppingCartTypeId == CartTypeID && x.AttributesJSON == Attributes).FirstOrDefault();
                    if (CartItem == null)
                    {
                        #region discount
                        // Both timestamps get the current UTC time at creation; afterwards only
                        // the cart branch updates UpdatedOnUtc.
                        ShoppingCartItem c = new ShoppingCartItem();
                        c.CustomerId = UserId;
                        c.ProductId = ProductID;
                        c.ShoppingCartTypeId = CartTypeID;
                        c.AttributesJSON = Attributes;
                        c.Quantity = Quantity;
                        c.CreatedOnUtc = DateTime.UtcNow;
                        c.UpdatedOnUtc = DateTime.UtcNow;
                        int CustomerId = UserId;
                        int productId = ProductID;
                        DiscountAtProduct discountAtProduct = new DiscountAtProduct(CustomerId, new List<string>(), productId);
                        List<DiscountAtProductModel> discountAtProducts = new List<DiscountAtProductModel>();
                        
                        // CalculateDiscount can return null, in which case the list stays empty
                        // and the row stores an empty JSON array.
                        DiscountAtProductModel xProduct = discountAtProduct.CalculateDiscount();
                        if(xProduct != null)
                        {
                            discountAtProducts.Add(xProduct);
                        }
                        if (discountAtProducts.Count > 0) {
                          // Keeps the lowest priceAfterDiscount among entries of xProduct's
                          // discount type and drops the dearer ones; xProduct is non-null here
                          // because the list only gains an entry when it is.
                          decimal minDiscountPrice=   discountAtProducts.Where(x => x.discountTypeId == xProduct.discountTypeId).Min(m=> m.priceAfterDiscount);
                            #region Remove Same DiscountType From Cart
                            foreach (var item in discountAtProducts.Where(x => x.discountTypeId == xProduct.discountTypeId && x.priceAfterDiscount > minDiscountPrice).ToList()) { discountAtProducts.Remove(item); }
                            #endregion
                        }
                        c.ProductDiscountJSON = JsonConvert.SerializeObject(discountAtProducts);
                      
                        
                        db.ShoppingCartItems.Add(c);
                        // The row is saved before the promotion loop so that the query below
                        // returns it along with the customer's older lines.
                        int saved = db.SaveChanges();

                        DiscountBuyNGetNfree discountBuyNGetNfree = new DiscountBuyNGetNfree(UserId, new List<string>());
                        // The query filters on customer only, so wishlist lines are checked too.
                        foreach (var item in db.ShoppingCartItems.Where(f => f.CustomerId == UserId).ToList())
                        {
                            var productId_ = item.ProductId;
                            // Only the first row of Discount_ByNgetN_List, taken in no set order,
                            // is applied; with no rows, no line changes.
                            var discount = (from d in db.Discount_ByNgetN_List select d).FirstOrDefault();
                            if (discount != null)
                            {
                                var DiscountId = discount.DiscountID;
                                var BuyN = discount.BuyN;
                                var GetNfree = discount.GetNfree;
                                var discountAppliesOnProductId = db.Discount_AppliedToProducts
                                    .Where(s => s.Product_Id == productId_ && s.Discount_Id == DiscountId);
                                // Yields 0 when the line's product is not linked to this
                                // promotion, so the check below matches only linked products.
                                var discountAppliesOnProduct = (from d in discountAppliesOnProductId select d.Product_Id).FirstOrDefault();
                                if(item.ProductId == discountAppliesOnProduct)
                                { 
                                    // The flag makes the reward one-time per line: with BuyN 3 and
                                    // GetNfree 1, a quantity of 3 becomes 4 and the flag is set,
                                    // so later passes skip it. A null flag counts as not yet
                                    // rewarded.
                                    if ((item.BuyNGetNFree == null || item.BuyNGetNFree.Value == false) && item.Quantity >= BuyN)
                                    {
                                        item.Quantity += GetNfree;
                                        item.BuyNGetNFree = true;
                                        db.SaveChanges();
                                    }
                                }
                            }
                        }
                        #region Track Customer adding to Cart
                        // Tracking runs after the saves because the tracker reads the cart back
                        // from the database, so the new row and any free units appear in the
                        // script.
                        try { Marketing_BL.AddToCart_Track(UserId); } catch (Exception) { }
                        #endregion
                        #endregion
                        // saved holds the insert's count; the promotion changes were saved inside
                        // the loop and their counts do not add to this sum.
                        return saved + db.SaveChanges();
                    }
                    else
                    {
                        #region check type
                        switch (CartTypeID)
                        {
                            case (int)ShoppingCartType.Wishlist:
                                return 1;
                            case (int)ShoppingCartType.ShoppingCart:
                                // The promotion loop does not run on this path, so raising the
                                // quantity past BuyN here gives no free units until a later new
                                // line triggers the loop.
                                CartItem.Quantity = CartItem.Quantity + Quantity;
                                CartItem.UpdatedOnUtc = DateTime.UtcNow;
                                int updated = db.SaveChanges();
                                #region Track Customer adding to Cart
                                try { Marketing_BL.AddToCart_Track(UserId); } catch (Exception) { }
                                #endregion

                                return updated;

                            default: return -1;
                        }
                        #endregion
                    }
                }
                catch (Exception e)
                {
                    return -1;
                }
            }
        }
    }
}
