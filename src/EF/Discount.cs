/*
 * A discount row with its type, amounts, validity dates, coupon settings and use limits, plus its
 * product links, buy-N-get-N rules and translations. The constructor starts those three
 * collections empty, so a new discount can take them before it is saved.
 */
namespace AlriLio.EF
{
    using System;
    using System.Collections.Generic;

    public partial class Discount
    {
        public Discount()
        {
            this.Discount_AppliedToProducts = new HashSet<Discount_AppliedToProducts>();
            this.Discount_ByNgetN_List = new HashSet<Discount_ByNgetN_List>();
            this.DiscountLanguages = new HashSet<DiscountLanguage>();
        }

        public int DiscountUID { get; set; }
        /// <summary>
        /// Must name an existing DiscountType, as the model makes this relationship required.
        /// </summary>
        public int DiscountTypeID { get; set; }
        /// <summary>
        /// Empty or null for an automatic discount; a coupon's code otherwise.
        /// </summary>
        public string CouponCode { get; set; }
        public bool RequiresCouponCode { get; set; }
        public bool UsePercentage { get; set; }
        public decimal DiscountPercentage { get; set; }
        public decimal DiscountAmount { get; set; }
        /// <summary>
        /// Both limits are nullable, so a discount may store neither a cap nor a minimum order
        /// amount.
        /// </summary>
        public Nullable<decimal> MaximumDiscountAmount { get; set; }
        public Nullable<decimal> OrderMinimumAmount { get; set; }
        /// <summary>
        /// StartDate and EndDate are non-nullable, so every discount carries both bounds.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsFirstOrder { get; set; }
        public bool NotApplayToProductHaveOldPrice { get; set; }
        /// <summary>
        /// How often a coupon may be used (see DiscountsEnum), with LimitationTimes as its N.
        /// </summary>
        public int DiscountLimitationId { get; set; }
        public Nullable<int> LimitationTimes { get; set; }
        public bool Active { get; set; }

        public virtual DiscountType DiscountType { get; set; }
        public virtual ICollection<Discount_AppliedToProducts> Discount_AppliedToProducts { get; set; }
        public virtual ICollection<Discount_ByNgetN_List> Discount_ByNgetN_List { get; set; }
        public virtual ICollection<DiscountLanguage> DiscountLanguages { get; set; }
    }
}
