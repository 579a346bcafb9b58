/*
 * Carries a lighter product record, with attributes reusing C_ProductAttribute and a list of
 * C_ProductPictures entries, as plain properties. The constructor creates both lists empty so they
 * start non-null, while Discount stays null and can be set only from within the same assembly.
 */
using AlriLio.DiscountsOrOffers;
using System;
using System.Collections.Generic;

namespace AlriLio.Models
{
    public class C_ProductList
    {
        public C_ProductList()
        {
            C_ProductAttributeList = new List<C_ProductAttribute>();
            C_ProductPictures = new List<C_ProductPictures>();
        }
        public bool IsDiscounted { get; set; }
        public long ProductUID { get; set; }
        public int BrandID { get; set; }
        public bool MarkAsNew { get; set; }
        public decimal Price { get; set; }
        public decimal OldPrice { get; set; }
        public string Sku { get; set; }
        /// <summary>
        /// DiscountPercentage is stored, not derived from Price and OldPrice, so nothing here keeps
        /// the three consistent.
        /// </summary>
        public decimal DiscountPercentage { get; set; }
        public int StockQuantity { get; set; }

        public int DisplayOrder { get; set; }
        public int productTypeId { get; set; }
        public string ProductName { get; set; }
        public bool? disableWishlistButton { get; set; }
        public bool? disableBuyButton { get; set; }
        public string ShortDescription { get; set; }
        public string FullDescription { get; set; }
        public bool IsCartList { get; set; }

        public bool IsWishList { get; set; }
        public decimal? ApprovedRatingSum { get; set; }
        public int? ApprovedTotalReviews { get; set; }

        public DateTime? MarkAsNewStartDateTimeUtc { get; set; }
        public DateTime? MarkAsNewEndDateTimeUtc { get; set; }
        public int? TotalReviews { get; set; }
        /// <summary>
        /// AverageRating is a nullable int, so it holds whole numbers only, and it is not computed
        /// from ApprovedRatingSum and ApprovedTotalReviews.
        /// </summary>
        public int? AverageRating { get; set; }
        public int? MinimumStock { get; set; }
        public int? OrderMinimumQuantity { get; set; }
        public int? OrderMaximumQuantity { get; set; }
        public bool isBuyNGetNDeal { get; set; }
        public bool isDeal { get; set; }
        public string dealNote { get; set; }
        public bool? IsFreeShipping { get; set; }
        public bool? IsDownload { get; set; }
        /// <summary>
        /// Set independently of C_ProductAttributeList; the class does not derive it from each
        /// attribute's ProductAttributeIsRequired.
        /// </summary>
        public bool IsRequiredAttribute { get; set; }
        public List<C_ProductAttribute> C_ProductAttributeList { get; set; }


        public List<C_ProductPictures> C_ProductPictures { get; set; }

        public DiscountAtProductModel Discount { get; internal set; }
    }
    public class C_ProductPictures
    {
        public int PhotoID { get; set; }
        public int ProductID { get; set; }
        public string PhotoTitle { get; set; }
        public string PhotoDescription { get; set; }
        public string PhotoURL { get; set; }
        public string PhotoName { get; set; }
        public int PhotoOrderBy { get; set; }
        /// <summary>
        /// Publish is a plain flag; nothing in this class filters out unpublished pictures.
        /// </summary>
        public bool Publish { get; set; }
        public int ModifiedBy { get; set; }
        /// <summary>
        /// DateAdded and DateModified are non-nullable, so unset values read as DateTime.MinValue.
        /// </summary>
        public DateTime DateAdded { get; set; }
        public int AddedBy { get; set; }
        public DateTime DateModified { get; set; }
    }
}
