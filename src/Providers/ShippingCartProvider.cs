/*
 * Turns a stored cart or wish-list row and its product into the item model the cart screens use.
 * It copies the product's price, stock and display data, marks whether the product is in the given
 * cart and wish-list id lists, and decodes the discounts saved with the row. When saved discounts
 * exist, the price shown comes from them and not from a fresh discount calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlriLio.Models;
using AlriLio.EF;
using Newtonsoft.Json;

namespace AlriLio.Providers
{
    public class ShippingCartProvider
    {
        /// <summary>
        /// cart.Product must be loaded and not null. Price, OldPrice, StockQuantity and MarkAsNew
        /// are read with .Value, so a null in any of them throws. The name, short description and
        /// photo come from the first rows that match, with no language preference.
        /// </summary>
        internal static C_Customer_ShoppingCartItem Fill_ShoppingCartEntity(BGEntities dbContext, ShoppingCartItem cart, int languageId, int customerId, List<long> cartListProducts, List<long> wishListProducts)
        {
            #region "standard attribute item"
            C_Customer_ShoppingCartItem item = new C_Customer_ShoppingCartItem
            {
                CartItemUID = cart.Id,
                ShoppingCartTypeId = cart.ShoppingCartTypeId,
                ProductId = cart.ProductId,
                Quantity = cart.Quantity,
                AttributesJSON = cart.AttributesJSON,
            };
            // Gives "" when the first picture's URL is null, but null when the product has no
            // pictures at all.
            item.productPhotoUrl = cart.Product.ProductPictures.Select(s => s.PhotoURL == null ? "" : s.PhotoURL).FirstOrDefault();
            item.productName = cart.Product.ProductLanguages.Where(x => !String.IsNullOrEmpty(x.ProductName)).Select(x => x.ProductName).FirstOrDefault();
            item.ShortDescription = cart.Product.ProductLanguages
                            .Where(x => !String.IsNullOrEmpty(x.ShortDescription))
                            .Select(x => x.ShortDescription)
                            .FirstOrDefault();
            item.Price = cart.Product.Price.Value;
            item.OldPrice = cart.Product.OldPrice.Value;
            item.StockQuantity = cart.Product.StockQuantity.Value;
            item.OrderMinimumQuantity = cart.Product.OrderMinimumQuantity;
            item.OrderMaximumQuantity = cart.Product.OrderMaximumQuantity;
            item.MarkAsNew = cart.Product.MarkAsNew.Value;
            item.MarkAsNewStartDateTimeUtc = cart.Product.MarkAsNewStartDateTimeUtc;
            item.MarkAsNewEndDateTimeUtc = cart.Product.MarkAsNewEndDateTimeUtc;
            item.DisableBuyButton = Convert.ToBoolean(cart.Product.DisableBuyButton);
            item.DisableWishlistButton = Convert.ToBoolean(cart.Product.DisableWishlistButton);
            item.StoreId = cart.StoreId;
            item.CustomerId = cart.CustomerId;
            item.IsCartList = cartListProducts.Contains(cart.ProductId) ? true : false;
            item.IsWishList = wishListProducts.Contains(cart.ProductId) ? true : false;
            item.BuyNGetNFree = cart.BuyNGetNFree;
            item.ApprovedRatingSum = cart.Product.ApprovedRatingSum != null ? (decimal?)(cart.Product.ApprovedRatingSum) : null;
            item.ApprovedTotalReviews = cart.Product.ApprovedTotalReviews;
            // Null or empty stored text gives an empty list, so the price step below is skipped;
            // text that is not a JSON array of discount models makes JsonConvert throw.
            item.productDiscountJSON = (!String.IsNullOrEmpty(cart.ProductDiscountJSON)) ? JsonConvert.DeserializeObject<List<DiscountsOrOffers.DiscountAtProductModel>>(cart.ProductDiscountJSON) : new List<DiscountsOrOffers.DiscountAtProductModel>();
            item.IsFreeShipping = cart.Product.IsFreeShipping;
            item.IsDownloadable = cart.Product.IsDownload;
            #endregion
            // With several stored discounts, Price takes the lowest priceAfterDiscount of each
            // discount type, added up over the types, and OldPrice keeps the product price. For
            // example, product discount entries of 80 and 90 give Price 80.
            if (item.productDiscountJSON.Count > 0)
            {
                item.OldPrice = item.Price;
                // The cheapest entry of each group is taken, then the groups are summed: entries
                // of 80 and 90 of one type plus 50 of another give 80 + 50 = 130.
                item.Price = item.productDiscountJSON.GroupBy(x => x.discountTypeId).Sum(g => g.Min(x => x.priceAfterDiscount));
            }
            return item;
        }
    }
}
