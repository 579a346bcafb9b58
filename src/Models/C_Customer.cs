/*
 * Defines the data shapes for a customer's cart or wish-list entries. There are three: a full item
 * read back with its product's price, stock and discount data, a small request shape for adding a
 * product, and the attribute record held in an item's AttributesJSON text. The item keeps its
 * attributes as raw JSON text and decodes them on demand through _attributes. Its stored discounts
 * arrive as a list that is already decoded.
 */
using AlriLio.DiscountsOrOffers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Script.Serialization;

using Newtonsoft.Json;
namespace AlriLio.Models
{
    class C_Customer
    {
    }
    public class C_Customer_ShoppingCartItem
    {
        public C_Customer_ShoppingCartItem()
        {
            // Starts as an empty list so callers can test Count without a null check; the cart
            // provider replaces it when it maps a stored item.
            this.productDiscountJSON = new List<DiscountAtProductModel>();
        }

        public List<C_ShoppingCartAttribute> _attributes
        {
            get
            {
                // Decodes AttributesJSON again on every read, so each read returns a fresh list
                // and edits to it never reach AttributesJSON. Null, empty or "[]" give an empty
                // list without parsing; any other text must be a JSON array of attribute objects,
                // or the serializer throws.
                if (String.IsNullOrEmpty(this.AttributesJSON) || this.AttributesJSON == "[]")
                    return new List<C_ShoppingCartAttribute>();
                else
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    return serializer.Deserialize<List<C_ShoppingCartAttribute>>(this.AttributesJSON);
                }
            }
        }

        public int CartItemUID { get; set; }
        public int ShoppingCartTypeId { get; set; }
        public int ProductId { get; set; }
        public string AttributesJSON { get; set; }        
        public int Quantity { get; set; }
        public string productPhotoUrl { get; set; }
        public string productName { get; set; }
        public decimal Price { get; set; }
        public decimal OldPrice { get; set; }
        public int StockQuantity { get; set; }
        public int? OrderMinimumQuantity { get; set; }
        public int? OrderMaximumQuantity { get; set; }
        public bool MarkAsNew { get; set; }
        public DateTime? MarkAsNewStartDateTimeUtc { get; set; }
        public DateTime? MarkAsNewEndDateTimeUtc { get; set; }
        public bool IsCartList { get; set; }
        public bool IsWishList { get; set; }
        public decimal? ApprovedRatingSum { get; set; }
        public int? ApprovedTotalReviews { get; set; }
        public bool? IsFreeShipping { get; set; }
        public bool DisableBuyButton { get; set; }
        public bool DisableWishlistButton { get; set; }
        public int StoreId { get; set; }
        /// <summary>
        /// The internal setter means only code in this assembly can fill ShortDescription, as the
        /// cart provider does; IsDownloadable below works the same way.
        /// </summary>
        public string ShortDescription { get; internal set; }
        /// <summary>
        /// Holds decoded discount models, not JSON text; the cart provider fills it from the row's
        /// stored discount string and derives Price from it.
        /// </summary>
        public List<DiscountAtProductModel> productDiscountJSON { get; set; }
        public bool? IsDownloadable { get; internal set; }
        public int CustomerId { get; set; }
        public bool? BuyNGetNFree { get; set; }
    }


    public class C_Customer_ShoppingCartAdd
    {
        [Required(ErrorMessage = "Product is required")]
        public long ProductId { get; set; }
        public string AttributesJSON { get; set; }
        public int Quantity { get; set; }
    }

    public class C_ShoppingCartAttribute
    {
        public int attributeId { get; set; }
        public string attributeName { get; set; }
        public int attributeValueId { get; set; }
        public string freeTextValue { get; set; }
    }
}
