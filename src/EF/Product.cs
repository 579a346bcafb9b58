/*
 * A catalogue product: pricing, stock, shipping, tax, download, gift-card and availability
 * settings, with links to a brand, translations, pictures, categories and specification
 * attributes. Of its value-type fields only Id, ShowOnHomePage, DisplayOrder, Published, Deleted
 * and the two UTC timestamps are non-nullable; every other setting may be left null. The model
 * makes the brand optional, while each translation, picture and mapping row requires its product.
 */
namespace AlriLio.EF
{
    using System;
    using System.Collections.Generic;

    public partial class Product
    {
        /// <summary>
        /// Translations, pictures and mappings start as empty sets, so a new product can take them
        /// before it is saved.
        /// </summary>
        public Product()
        {
            this.ProductLanguages = new HashSet<ProductLanguage>();
            this.ProductPictures = new HashSet<ProductPicture>();
            this.Product_Category_Mapping = new HashSet<Product_Category_Mapping>();
            this.Product_SpecificationAttribute_Mapping = new HashSet<Product_SpecificationAttribute_Mapping>();
        }

        public int Id { get; set; }
        /// <summary>
        /// Null means the product has no brand; otherwise it must match an existing Brand, through
        /// the optional link the model sets up.
        /// </summary>
        public Nullable<int> BrandId { get; set; }
        public bool ShowOnHomePage { get; set; }
        public Nullable<bool> AllowCustomerReviews { get; set; }
        public Nullable<int> ApprovedRatingSum { get; set; }
        public Nullable<int> NotApprovedRatingSum { get; set; }
        public Nullable<int> ApprovedTotalReviews { get; set; }
        public Nullable<int> NotApprovedTotalReviews { get; set; }
        public string ManufacturerPartNumber { get; set; }
        public string Gtin { get; set; }
        public Nullable<bool> IsGiftCard { get; set; }
        public Nullable<int> GiftCardTypeId { get; set; }
        public Nullable<bool> RequireOtherProducts { get; set; }
        /// <summary>
        /// RequiredProductIds is a plain string, so the model does not check the ids written in it.
        /// </summary>
        public string RequiredProductIds { get; set; }
        public Nullable<bool> AutomaticallyAddRequiredProducts { get; set; }
        public Nullable<bool> IsDownload { get; set; }
        public Nullable<bool> UnlimitedDownloads { get; set; }
        public Nullable<int> MaxNumberOfDownloads { get; set; }
        public Nullable<int> DownloadExpirationDays { get; set; }
        public Nullable<int> DownloadActivationTypeId { get; set; }
        public Nullable<bool> HasSampleDownload { get; set; }
        public Nullable<int> SampleDownloadId { get; set; }
        public Nullable<bool> HasUserAgreement { get; set; }
        public string UserAgreementText { get; set; }
        public Nullable<bool> IsShipEnabled { get; set; }
        public Nullable<bool> IsFreeShipping { get; set; }
        public Nullable<bool> ShipSeparately { get; set; }
        public Nullable<decimal> AdditionalShippingCharge { get; set; }
        public Nullable<int> DeliveryDateId { get; set; }
        public Nullable<bool> IsTaxExempt { get; set; }
        public Nullable<int> TaxCategoryId { get; set; }
        public Nullable<int> ManageInventoryMethodId { get; set; }
        public Nullable<bool> UseMultipleWarehouses { get; set; }
        public Nullable<int> WarehouseId { get; set; }
        /// <summary>
        /// Stock, prices and the new-mark are nullable columns, but the providers read them with
        /// .Value, so a listed product needs all four.
        /// </summary>
        public Nullable<int> StockQuantity { get; set; }
        public Nullable<bool> DisplayStockAvailability { get; set; }
        public Nullable<bool> DisplayStockQuantity { get; set; }
        public Nullable<int> MinStockQuantity { get; set; }
        public Nullable<int> LowStockActivityId { get; set; }
        public Nullable<int> NotifyAdminForQuantityBelow { get; set; }
        public Nullable<int> BackorderModeId { get; set; }
        public Nullable<bool> AllowBackInStockSubscriptions { get; set; }
        public Nullable<int> OrderMinimumQuantity { get; set; }
        public Nullable<int> OrderMaximumQuantity { get; set; }
        /// <summary>
        /// AllowedQuantities is free text; the model does not parse or check it.
        /// </summary>
        public string AllowedQuantities { get; set; }
        public Nullable<bool> NotReturnable { get; set; }
        public Nullable<bool> DisableBuyButton { get; set; }
        public Nullable<bool> DisableWishlistButton { get; set; }
        /// <summary>
        /// Arithmetic on two nullable prices yields null when either is null: with Price 10 and
        /// OldPrice null, OldPrice - Price is null, not -10.
        /// </summary>
        public Nullable<decimal> Price { get; set; }
        public Nullable<decimal> OldPrice { get; set; }
        public Nullable<decimal> ProductCost { get; set; }
        /// <summary>
        /// SpecialPrice comes with its own UTC start and end, each nullable, so either bound may be
        /// missing.
        /// </summary>
        public Nullable<decimal> SpecialPrice { get; set; }
        public Nullable<DateTime> SpecialPriceStartDateTimeUtc { get; set; }
        public Nullable<DateTime> SpecialPriceEndDateTimeUtc { get; set; }
        /// <summary>
        /// The new-mark has the same kind of nullable UTC window.
        /// </summary>
        public Nullable<bool> MarkAsNew { get; set; }
        public Nullable<DateTime> MarkAsNewStartDateTimeUtc { get; set; }
        public Nullable<DateTime> MarkAsNewEndDateTimeUtc { get; set; }
        public Nullable<bool> HasTierPrices { get; set; }
        public Nullable<bool> HasDiscountsApplied { get; set; }
        /// <summary>
        /// Weight and the three dimensions are nullable decimals; the model fixes no unit for them.
        /// </summary>
        public Nullable<decimal> Weight { get; set; }
        public Nullable<decimal> Length { get; set; }
        public Nullable<decimal> Width { get; set; }
        public Nullable<decimal> Height { get; set; }
        public Nullable<DateTime> AvailableStartDateTimeUtc { get; set; }
        public Nullable<DateTime> AvailableEndDateTimeUtc { get; set; }
        public string ImageSizeGuideFullPath { get; set; }
        /// <summary>
        /// Non-nullable, so a new product left unset gets DisplayOrder 0 and Published false.
        /// </summary>
        public int DisplayOrder { get; set; }
        public bool Published { get; set; }
        /// <summary>
        /// Deleted is a flag on the row, separate from Published, so a row can be both unpublished
        /// and deleted.
        /// </summary>
        public bool Deleted { get; set; }
        /// <summary>
        /// Both timestamps are non-nullable; a new Product that never sets them carries
        /// DateTime.MinValue, year 1, not the current time.
        /// </summary>
        public DateTime CreatedOnUtc { get; set; }
        public DateTime UpdatedOnUtc { get; set; }

        /// <summary>
        /// Stays null when BrandId is null.
        /// </summary>
        public virtual Brand Brand { get; set; }
        /// <summary>
        /// At most one translation per language, since ProductLanguage is keyed on product and
        /// language.
        /// </summary>
        public virtual ICollection<ProductLanguage> ProductLanguages { get; set; }
        public virtual ICollection<ProductPicture> ProductPictures { get; set; }
        /// <summary>
        /// Category links go through mapping rows rather than a direct set of categories, so a
        /// product in two categories has two Product_Category_Mapping rows.
        /// </summary>
        public virtual ICollection<Product_Category_Mapping> Product_Category_Mapping { get; set; }
        public virtual ICollection<Product_SpecificationAttribute_Mapping> Product_SpecificationAttribute_Mapping { get; set; }
    }
}
