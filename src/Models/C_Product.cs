/*
 * Carries one product's catalog data, with its attributes, attribute values, specifications and
 * categories, as plain properties with no behavior beyond setup. A C_Product holds lists of
 * C_ProductAttribute, C_ProductSpecification and C_ProductCategory objects, and each
 * C_ProductAttribute holds its own list of C_ProductAttributeValue objects, so a whole product
 * reads as one object tree. The constructors only create empty lists, so these collections start
 * non-null while other reference properties, including StoresIds and Discount, start null.
 * Discount can be assigned only from inside the same assembly.
 */
using AlriLio.DiscountsOrOffers;
using System;
using System.Collections.Generic;

namespace AlriLio.Models
{
    public class C_Product
    {
        /// <summary>
        /// Creates the three child lists empty so code can add to or loop over them right after
        /// construction; StoresIds is not created here and stays null until assigned.
        /// </summary>
        public C_Product()
        {
            C_ProductAttributeList = new List<C_ProductAttribute>();
            C_ProductSpecificationList = new List<C_ProductSpecification>();
            ProductCategoryList = new List<C_ProductCategory>();
        }

        /// <summary>
        /// These three deal flags are independent booleans; the class does not keep them in step
        /// with each other or with Discount.
        /// </summary>
        public bool IsDiscounted { get; set; }
        public bool isBuyNGetNDeal { get; set; }
        public bool isDeal { get; set; }
        public long ProductUID { get; set; }
        public int ProductTypeID { get; set; }
        public string ProductName { get; set; }
        public string ShortDescription { get; set; }
        public string FullDescription { get; set; }
        public string MetaKeywords { get; set; }
        public string MetaDescription { get; set; }
        public string MetaTitle { get; set; }
        public bool ShowOnHomePage { get; set; }
        /// <summary>
        /// For the nullable settings below, null means no value was supplied and is distinct from
        /// false or zero, so readers must decide how to treat it.
        /// </summary>
        public bool? AllowCustomerReviews { get; set; }
        /// <summary>
        /// Rating sums and review counts are stored separately for approved and not-approved
        /// reviews, and no average is computed here; code dividing a sum by its count must handle a
        /// null or zero count.
        /// </summary>
        public decimal? ApprovedRatingSum { get; set; }
        public decimal? NotApprovedRatingSum { get; set; }
        public int? ApprovedTotalReviews { get; set; }
        public int? NotApprovedTotalReviews { get; set; }
        public string Sku { get; set; }
        public string ManufacturerPartNumber { get; set; }
        public string Gtin { get; set; }
        public bool? IsGiftCard { get; set; }
        public int? GiftCardTypeId { get; set; }
        public bool? RequireOtherProducts { get; set; }
        /// <summary>
        /// Held as one unparsed string; the class does not split or check it, and the same holds
        /// for AllowedQuantities.
        /// </summary>
        public string RequiredProductIds { get; set; }
        public bool? AutomaticallyAddRequiredProducts { get; set; }
        public bool? IsDownload { get; set; }
        public bool? UnlimitedDownloads { get; set; }
        public int? MaxNumberOfDownloads { get; set; }
        public int? DownloadExpirationDays { get; set; }
        public int? DownloadActivationTypeId { get; set; }
        public bool? HasSampleDownload { get; set; }
        public long? SampleDownloadId { get; set; }
        public bool? HasUserAgreement { get; set; }
        public string UserAgreementText { get; set; }
        public bool? IsShipEnabled { get; set; }
        public bool? IsFreeShipping { get; set; }
        public bool? ShipSeparately { get; set; }
        public decimal? AdditionalShippingCharge { get; set; }
        public int? DeliveryDateID { get; set; }
        public string DeliveryDateName { get; set; }
        public bool? IsTaxExempt { get; set; }
        public int? TaxCategoryId { get; set; }
        public int? ManageInventoryMethodId { get; set; }
        public bool? UseMultipleWarehouses { get; set; }
        public int? WarehouseId { get; set; }
        /// <summary>
        /// Non-nullable, so an unset StockQuantity reads as 0 rather than as unknown, unlike
        /// MinStockQuantity and the other nullable limits.
        /// </summary>
        public int StockQuantity { get; set; }
        public bool? DisplayStockAvailability { get; set; }
        public bool? DisplayStockQuantity { get; set; }
        public int? MinStockQuantity { get; set; }
        public int? LowStockActivityId { get; set; }
        public int? NotifyAdminForQuantityBelow { get; set; }
        public int? BackorderModeId { get; set; }
        public bool? AllowBackInStockSubscriptions { get; set; }
        /// <summary>
        /// Nothing here checks that OrderMinimumQuantity is no greater than OrderMaximumQuantity.
        /// </summary>
        public int? OrderMinimumQuantity { get; set; }
        public int? OrderMaximumQuantity { get; set; }
        public string AllowedQuantities { get; set; }
        public bool? NotReturnable { get; set; }
        public bool? DisableBuyButton { get; set; }
        public bool? DisableWishlistButton { get; set; }
        /// <summary>
        /// Price and OldPrice read as 0 when not set, while ProductCost and SpecialPrice stay null.
        /// </summary>
        public decimal Price { get; set; }
        public decimal OldPrice { get; set; }
        public decimal? ProductCost { get; set; }
        public decimal? SpecialPrice { get; set; }
        /// <summary>
        /// The class does not check that a start time precedes its end time, for this window or for
        /// the MarkAsNew and availability windows below.
        /// </summary>
        public DateTime? SpecialPriceStartDateTimeUtc { get; set; }
        public DateTime? SpecialPriceEndDateTimeUtc { get; set; }
        public bool MarkAsNew { get; set; }
        public DateTime? MarkAsNewStartDateTimeUtc { get; set; }
        public DateTime? MarkAsNewEndDateTimeUtc { get; set; }
        public bool? HasTierPrices { get; set; }
        public bool? HasDiscountsApplied { get; set; }
        public decimal? Weight { get; set; }
        public decimal? Length { get; set; }
        public decimal? Width { get; set; }
        public decimal? Height { get; set; }
        public DateTime? AvailableStartDateTimeUtc { get; set; }
        public DateTime? AvailableEndDateTimeUtc { get; set; }
        public int DisplayOrder { get; set; }
        public bool IsActive { get; set; }
        public bool IsDeleted { get; set; }
        // all related entities
        public List<int> StoresIds { get; set; }
        public List<C_ProductAttribute> C_ProductAttributeList { get; set; }
        public List<C_ProductSpecification> C_ProductSpecificationList { get; set; }
        public List<C_ProductCategory> ProductCategoryList { get; set; }
        public bool IsWishList { get; set; }
        public bool IsCartList { get; set; }

        public bool IsCustomerReviewed { get; set; }
        public string ImageSizeGuideFullPath { get; set; }
        public string BrandName { get; set; }
        /// <summary>
        /// Only code in this assembly can assign Discount; outside callers can read it, and it is
        /// null until set.
        /// </summary>
        public DiscountAtProductModel Discount { get; internal set; }
    }

    public class C_ProductCategory
    {
        public int CategoryUID { get; set; }
        public string CategoryName { get; set; }
    }

    public class C_ProductAttribute
    {
        /// <summary>
        /// Starts the value list empty so each attribute can take values right away.
        /// </summary>
        public C_ProductAttribute()
        {
            C_ProductAttributeValueList = new List<C_ProductAttributeValue>();
        }
        public long ProductAttributeUID { get; set; }

        public long AttributeID { get; set; }
        public string ProductAttributeTextPrompt { get; set; }
        public int AttributeControlTypeId { get; set; }
        public string ControlTypeName { get; set; }
        public int ProductAttributeDisplayOrder { get; set; }
        public bool ProductAttributeIsRequired { get; set; }
        /// <summary>
        /// Optional length and file-size limits; nothing in this class enforces them or checks the
        /// minimum against the maximum.
        /// </summary>
        public int? ProductAttributeValidationMinLength { get; set; }
        public int? ProductAttributeValidationMaxLength { get; set; }
        public string ProductAttributeValidationFileAllowedExtensions { get; set; }
        public int? ProductAttributeValidationFileMaximumSize { get; set; }
        public string ProductAttributeDefaultValue { get; set; }
        /// <summary>
        /// Kept as a raw XML string; no parsing or validation happens in this class.
        /// </summary>
        public string ProductAttributeConditionAttributeXml { get; set; }
        public string AttributeName { get; set; }
        public string AttributeDescription { get; set; }

        // all related entities
        public List<C_ProductAttributeValue> C_ProductAttributeValueList { get; set; }
    }

    public class C_ProductAttributeValue
    {
        public int ProductAttributeValueUID { get; set; }
        /// <summary>
        /// Typed long like the keys on C_ProductAttribute, while this value's own key is an int.
        /// </summary>
        public long ProductAttributeID { get; set; }

        public int AttributeValueTypeId { get; set; }
        public int? AssociatedProductId { get; set; }
        public string Name { get; set; }
        public string ColorSquaresRgb { get; set; }
        public int? ImageSquaresPictureId { get; set; }

        /// <summary>
        /// Nullable adjustments let null mean no adjustment was given, separate from an explicit 0.
        /// </summary>
        public decimal? PriceAdjustment { get; set; }
        public decimal? WeightAdjustment { get; set; }
        public decimal? Cost { get; set; }
        public int? Quantity { get; set; }
        public bool? IsPreSelected { get; set; }
        public int? DisplayOrder { get; set; }
        public int? PictureId { get; set; }
    }

    public class C_ProductSpecification
    {
        public int ProductSpecificationUID { get; set; }
        public int SpecificationTypeID { get; set; }
        public int SpecificationID { get; set; }
        public string SpecificationName { get; set; }
        /// <summary>
        /// SpecificationOptionID is nullable, so a specification may have no option; the class sets
        /// no rule between it and ProductSpecificationCustomValue.
        /// </summary>
        public long? SpecificationOptionID { get; set; }
        public string SpecificationOptionName { get; set; }
        public string ProductSpecificationCustomValue { get; set; }
        public bool ProductSpecificationAllowFiltering { get; set; }
        public bool ProductSpecificationShowOnProductPage { get; set; }
        /// <summary>
        /// Display orders are plain numbers; no sorting happens in these classes.
        /// </summary>
        public int ProductSpecificationDisplayOrder { get; set; }
    }
}
