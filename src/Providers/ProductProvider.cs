/*
 * Maps a product entity and its related rows into two shapes sent to clients: a full detail model
 * and a lighter list-entry model. Both builders ask the discount calculator for this customer's
 * discount on the product before mapping. They take text from the language row in the requested
 * language when one exists, and mark whether the product id is in the given wish-list and cart id
 * lists. Last, they move the stored price into OldPrice and put the discounted price into Price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using AlriLio;
using AlriLio.EF;
using AlriLio.Models;
using Common;
using AlriLio.DiscountsOrOffers;

namespace AlriLio.Providers
{
    /// <summary>
    /// Holds static mapping helpers only; callers pass the context, the language, the customer and
    /// the product ids already in that customer's wish list and cart.
    /// </summary>
    public class ProductProvider
    {
        /// <summary>
        /// Builds the full product model. A null product gives null, but the wish-list and cart
        /// lists must not be null. Price, OldPrice, StockQuantity, MarkAsNew and each mapping's
        /// SpecificationID are read with .Value, so a null in any of them throws. The brand must
        /// have at least one language row, or BrandName throws; its row in the requested language
        /// comes first.
        /// </summary>
        internal static C_Product Fill_ProductEntity(BGEntities dbContext, EF.Product product, int languageId, int customerId, List<int> wishListProducts, List<int> cartListProducts)
        {
            #region "patch up NULL objects"
            // The null check comes before anything reads product.Id, including the discount lookup
            // that follows.
            if (product == null)
                return null;
            #endregion
            //Get the Updated Price after discount
            DiscountAtProductModel applyDiscount = new AlriLio.DiscountsOrOffers.DiscountAtProduct(customerId, new List<string>(), product.Id).CalculateDiscount();
            #region "standard product item"
            // OrderByDescending on a true/false key puts rows in the requested language first,
            // because true sorts above false. FirstOrDefault therefore takes that row, or else
            // falls back to a row in another language. With no rows at all it returns null, and
            // the name, description and Sku fields become empty strings.
            ProductLanguage productLanguage = product.ProductLanguages.OrderByDescending(o => o.LanguageID == languageId).ThenBy(o => o).FirstOrDefault();
            // Most fields copy straight from the entity, and StripTags removes markup from
            // ShortDescription. IsWishList and IsCartList are true only when product.Id is in the
            // given lists. Specifications come from mappings whose ProductId equals this product.
            // An option name is "" when a mapping has no SpecificationAttribute, but
            // SpecificationName reads SpecificationAttribute with no check, so every mapping needs
            // one. Category names prefer the requested language and are "" when a mapping has no
            // Category. Price and OldPrice hold the stored values here.
            C_Product item = new C_Product
            {
                ProductUID = product.Id,
                ProductName = (productLanguage != null ? productLanguage.ProductName : string.Empty),
                ShortDescription = (productLanguage != null) && !String.IsNullOrEmpty(productLanguage.ShortDescription) ? GeneralUtilities.StripTags(productLanguage.ShortDescription) : string.Empty,
                FullDescription = (productLanguage != null ? productLanguage.FullDescription : string.Empty),
                Sku = (productLanguage != null ? productLanguage.Sku : string.Empty),
                ShowOnHomePage = product.ShowOnHomePage,
                AllowCustomerReviews = product.AllowCustomerReviews,
                ApprovedRatingSum = product.ApprovedRatingSum != null ? (decimal?)(product.ApprovedRatingSum) : null,
                NotApprovedRatingSum = product.NotApprovedRatingSum != null ? (decimal?)(product.NotApprovedRatingSum) : null,
                ApprovedTotalReviews = product.ApprovedTotalReviews,
                NotApprovedTotalReviews = product.NotApprovedTotalReviews,
                ManufacturerPartNumber = product.ManufacturerPartNumber,
                Gtin = product.Gtin,
                IsGiftCard = product.IsGiftCard,
                GiftCardTypeId = product.GiftCardTypeId,
                RequireOtherProducts = product.RequireOtherProducts,
                RequiredProductIds = product.RequiredProductIds,
                AutomaticallyAddRequiredProducts = product.AutomaticallyAddRequiredProducts,
                IsDownload = product.IsDownload,
                UnlimitedDownloads = product.UnlimitedDownloads,
                MaxNumberOfDownloads = product.MaxNumberOfDownloads,
                DownloadExpirationDays = product.DownloadExpirationDays,
                DownloadActivationTypeId = product.DownloadActivationTypeId,
                HasSampleDownload = product.HasSampleDownload,
                SampleDownloadId = product.SampleDownloadId != null ? (long?)(product.SampleDownloadId) : null,
                HasUserAgreement = product.HasUserAgreement,
                UserAgreementText = product.UserAgreementText,
                IsShipEnabled = product.IsShipEnabled,
                IsFreeShipping = product.IsFreeShipping,
                ShipSeparately = product.ShipSeparately,
                AdditionalShippingCharge = product.AdditionalShippingCharge,
                DeliveryDateID = product.DeliveryDateId,
                IsTaxExempt = product.IsTaxExempt,
                TaxCategoryId = product.TaxCategoryId,
                ManageInventoryMethodId = product.ManageInventoryMethodId,
                UseMultipleWarehouses = product.UseMultipleWarehouses,
                WarehouseId = product.WarehouseId,
                StockQuantity = product.StockQuantity.Value,
                DisplayStockAvailability = product.DisplayStockAvailability,
                DisplayStockQuantity = product.DisplayStockQuantity,
                MinStockQuantity = product.MinStockQuantity,
                LowStockActivityId = product.LowStockActivityId,
                NotifyAdminForQuantityBelow = product.NotifyAdminForQuantityBelow,
                BackorderModeId = product.BackorderModeId,
                AllowBackInStockSubscriptions = product.AllowBackInStockSubscriptions,
                OrderMinimumQuantity = product.OrderMinimumQuantity,
                OrderMaximumQuantity = product.OrderMaximumQuantity,
                AllowedQuantities = product.AllowedQuantities,
                NotReturnable = product.NotReturnable,
                DisableBuyButton = product.DisableBuyButton,
                DisableWishlistButton = product.DisableWishlistButton,
                Price = product.Price.Value,
                OldPrice = product.OldPrice.Value,
                ProductCost = product.ProductCost,
                SpecialPrice = product.SpecialPrice,
                SpecialPriceStartDateTimeUtc = product.SpecialPriceStartDateTimeUtc,
                SpecialPriceEndDateTimeUtc = product.SpecialPriceEndDateTimeUtc,
                MarkAsNew = product.MarkAsNew.Value,
                MarkAsNewStartDateTimeUtc = product.MarkAsNewStartDateTimeUtc,
                MarkAsNewEndDateTimeUtc = product.MarkAsNewEndDateTimeUtc,
                HasTierPrices = product.HasTierPrices,
                HasDiscountsApplied = product.HasDiscountsApplied,
                Weight = product.Weight,
                Length = product.Length,
                Width = product.Width,
                Height = product.Height,
                AvailableStartDateTimeUtc = product.AvailableStartDateTimeUtc,
                AvailableEndDateTimeUtc = product.AvailableEndDateTimeUtc,
                DisplayOrder = product.DisplayOrder,
                IsDeleted = product.Deleted,
                IsWishList = wishListProducts.Contains(product.Id) ? true : false,
                IsCartList = cartListProducts.Contains(product.Id) ? true : false,
                ImageSizeGuideFullPath = product.ImageSizeGuideFullPath,

                BrandName = product.Brand.BrandLanguages
                .OrderByDescending(r => r.LanguageID == languageId)
                .Select(r => r.BrandName)
                .FirstOrDefault()
                .ToString(),
                IsDiscounted = (applyDiscount != null),
                Discount = applyDiscount,
                C_ProductSpecificationList = product.Product_SpecificationAttribute_Mapping
                        .Where(w => w.ProductId == product.Id)
                        .ToList()
                        .Select(ps => new C_ProductSpecification()
                        {
                            ProductSpecificationUID = ps.Id,
                            SpecificationID = ps.SpecificationID.Value,
                            SpecificationTypeID = ps.AttributeTypeId,
                            SpecificationOptionID = ps.SpecificationAttributeOptionId != null ? (long?)(ps.SpecificationAttributeOptionId) : null,
                            SpecificationOptionName = ps.SpecificationAttribute != null ? ps.SpecificationAttribute.SpecificationAttributeOptions
                                            .Where(w => w.SpecificationAttributeId == ps.SpecificationID)
                                            .ToList()
                                            .OrderByDescending(o => o)
                                            .Select(x => x.Name).FirstOrDefault() : "",
                            ProductSpecificationAllowFiltering = ps.AllowFiltering,
                            ProductSpecificationCustomValue = ps.CustomValue,
                            ProductSpecificationDisplayOrder = ps.DisplayOrder,
                            ProductSpecificationShowOnProductPage = ps.ShowOnProductPage,
                            SpecificationName = ps.SpecificationAttribute.SpecificationAttributeLanguages
                                           .Where(x => x.SpecificationAttributeID == ps.SpecificationID)
                                           .ToList()
                                           .OrderByDescending(o => o.LanguageID == languageId)
                                           .ThenBy(o => o)
                                           .Select(x => x.SpecificationName).FirstOrDefault(),
                        }).ToList(),
                ProductCategoryList = product.Product_Category_Mapping
                        .Select(m => new C_ProductCategory
                        {
                            CategoryUID = m.CategoryId,
                            CategoryName = (m.Category != null ? m.Category.CategoryLanguages
                                        .OrderByDescending(o => o.LanguageID == languageId)
                                        .ThenBy(o => o)
                                        .Select(x => x.CategoryName).FirstOrDefault() : "")
                        }).ToList(),
            };
            #endregion
            // A null result from the calculator means no discount applies, and the stored Price
            // and OldPrice stay as read.
            if (applyDiscount != null)
            {
                // OldPrice must be copied before Price is overwritten, or both would end as the
                // discounted value. For example, a stored Price of 100 with priceAfterDiscount 80
                // ends as OldPrice 100 and Price 80, whatever OldPrice held before.
                item.OldPrice = item.Price;
                item.Price = applyDiscount.priceAfterDiscount;
            }
            return item;
        }

        /// <summary>
        /// Builds the lighter list entry: FullDescription is empty, and it carries the product's
        /// pictures instead of specifications and categories. Unlike Fill_ProductEntity it has no
        /// null guard, so product must not be null. Price, OldPrice, StockQuantity, MarkAsNew and
        /// each picture's PhotoOrderBy are read with .Value, so a null in any of them throws. As in
        /// the detail builder, the discount is worked out first and applied after mapping.
        /// </summary>
        internal static C_ProductList Fill_ProductEntity_List(BGEntities dbContext, EF.Product product, int languageId, int customerId, List<int> wishListProducts, List<int> cartListProducts)
        {
            //Get the Updated Price after discount
            DiscountAtProductModel applyDiscount = new AlriLio.DiscountsOrOffers.DiscountAtProduct(customerId, new List<string>(), product.Id).CalculateDiscount();
            #region "standard product item"
            // Reads the language rows through the context rather than the product's loaded
            // collection, then puts the requested language first, as the detail builder does. Sku
            // below does not do this: it takes the first loaded language row with no language
            // preference.
            ProductLanguage productLanguage = dbContext.ProductLanguages.Where(w => w.ProductID == product.Id).OrderByDescending(o => o.LanguageID == languageId).ThenBy(o => o).FirstOrDefault();
            // IsDiscounted is true exactly when the calculator returned a result, and Discount
            // passes that result to the client along with the adjusted prices.
            C_ProductList item = new C_ProductList
            {
                ProductUID = product.Id,
                DisplayOrder = product.DisplayOrder,
                MarkAsNew = product.MarkAsNew.Value,
                Price = product.Price.Value,
                OldPrice = product.OldPrice.Value,
                StockQuantity = product.StockQuantity.Value,
                MinimumStock = product.MinStockQuantity,
                OrderMaximumQuantity = product.OrderMaximumQuantity,
                Sku = product.ProductLanguages.Select(d => d.Sku).FirstOrDefault(),
                OrderMinimumQuantity = product.OrderMinimumQuantity,
                ProductName = (productLanguage != null ? productLanguage.ProductName : string.Empty),
                ShortDescription = (productLanguage != null) && !String.IsNullOrEmpty(productLanguage.ShortDescription) ? GeneralUtilities.StripTags(productLanguage.ShortDescription) : string.Empty,
                FullDescription = "",
                IsWishList = wishListProducts.Contains(product.Id) ? true : false,
                IsCartList = cartListProducts.Contains(product.Id) ? true : false,
                disableWishlistButton = product.DisableWishlistButton,
                disableBuyButton = product.DisableBuyButton,
                ApprovedRatingSum = product.ApprovedRatingSum != null ? (decimal?)(product.ApprovedRatingSum) : null,
                ApprovedTotalReviews = product.ApprovedTotalReviews,
                MarkAsNewStartDateTimeUtc = product.MarkAsNewStartDateTimeUtc,
                MarkAsNewEndDateTimeUtc = product.MarkAsNewEndDateTimeUtc,
                C_ProductPictures = product.ProductPictures.Select(m => new C_ProductPictures
                {
                    PhotoID = m.PhotoID,
                    PhotoURL = m.PhotoURL,
                    PhotoName = m.PhotoName,
                    PhotoOrderBy = m.PhotoOrderBy.Value
                }).ToList(),
                IsDiscounted = (applyDiscount != null),
                Discount = applyDiscount,
                IsFreeShipping = product.IsFreeShipping,
            };
            #endregion
            if (applyDiscount != null)
            {
                // This is the same swap as in the detail builder: for example, a stored Price of
                // 50 with priceAfterDiscount 45 gives OldPrice 50 and Price 45.
                item.OldPrice = item.Price;
                item.Price = applyDiscount.priceAfterDiscount;
            }
            return item;
        }
    }
}
