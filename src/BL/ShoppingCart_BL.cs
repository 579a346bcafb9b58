/*
 * Loads a customer's cart or wish-list items, keeps only published products, and applies the
 * in-stock check only for the shopping cart type. Before returning, it rewrites each item's stored
 * discount JSON to drop inactive discounts and saves the change. It then runs the same query again
 * and maps each row through ShippingCartProvider.Fill_ShoppingCartEntity. That second read sees
 * the saved discount JSON, and both product-id lists are shared across all mapped items.
 */
using AlriLio.DiscountsOrOffers;
using AlriLio.EF;
using AlriLio.Models;
using AlriLio.Providers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace AlriLio.BL
{
    public class ShoppingCart_BL
    {
        public static List<C_Customer_ShoppingCartItem> GetShoppingCart(int customerId, int typeId, int languageId)
        {
            using (var dbContext = new BGEntities())
            {
                var cartEntity = dbContext.ShoppingCartItems.Where(i => i.CustomerId == customerId &&
                           i.ShoppingCartTypeId == typeId &&
                           i.Product.Published == true).WhereIf(() => typeId == (int)ShoppingCartType.ShoppingCart, x => x.Product.StockQuantity > 0).ToList();
                foreach (var item in cartEntity)
                {
                    List<DiscountAtProductModel> discountsList = new List<DiscountAtProductModel>();
                    // A null or empty JSON field is treated as no discounts.
                    if (!string.IsNullOrEmpty(item.ProductDiscountJSON))
                    {
                        discountsList = JsonConvert.DeserializeObject<List<DiscountAtProductModel>>(item.ProductDiscountJSON);
                    }
                    // The refresh runs only for items that already carry discounts. Items without
                    // any are saved as an empty JSON array and get no newly calculated discount.
                    if (discountsList.Count > 0)
                    {
                        // The ids are captured before removal, so a discount dropped as inactive
                        // is never re-added. With stored ids [5, 7] and 7 inactive, the list
                        // becomes [5]. A calculated discount 9 is then added to give [5, 9], but a
                        // calculated 7 is skipped.
                        var discountList = discountsList.Select(s => s.discountId).ToList();
                        var discount_InActive = dbContext.Discounts.Where(s => discountList.Contains(s.DiscountUID) && s.Active == false).Select(f => f.DiscountUID).ToList();
                        foreach (var item_dis in discount_InActive)
                        {
                            foreach (var x in discountsList.Where(x => x.discountId == item_dis).ToList())
                            {
                                discountsList.Remove(x);
                            }
                        }
                        var productId = item.ProductId;
                        DiscountAtProductModel discountForProduct = new DiscountAtProduct(customerId, new List<string>(), productId).CalculateDiscount();
                        if (discountForProduct != null)
                        {
                            if (!discountList.Contains(discountForProduct.discountId))
                            {
                                discountsList.Add(discountForProduct);
                            }
                        }
                    }
                    item.ProductDiscountJSON = JsonConvert.SerializeObject(discountsList);
                }
                // Persists the rewritten JSON of every item in one save before the mapping query
                // runs.
                dbContext.SaveChanges();
                List<long> cartListProducts = new List<long>();
                List<long> wishListProducts = new List<long>();
                // AsEnumerable moves the mapping into memory, because Fill_ShoppingCartEntity is
                // an ordinary method call. The same two lists are passed for every item.
                var cartList = dbContext.ShoppingCartItems.Where(i => i.CustomerId == customerId &&
                           i.ShoppingCartTypeId == typeId &&
                           i.Product.Published == true).WhereIf(() => typeId == (int)ShoppingCartType.ShoppingCart, x => x.Product.StockQuantity > 0).AsEnumerable().Select(cart => ShippingCartProvider.Fill_ShoppingCartEntity(dbContext, cart, languageId, customerId, cartListProducts, wishListProducts)).ToList();
                return cartList;
            }
        }
    }
}
