/*
 * Carries a coupon's data with validation: couponCode is required and must be at least four
 * characters long, and customerId is marked required; Value is kept beside an IsPercentage flag.
 */
using System.ComponentModel.DataAnnotations;
namespace AlriLio.DiscountsOrOffers
{
    public class CouponModel
    {
        public int uId { get; set; }
        public int discountId { get; set; }
        [Required]
        [MinLength(4, ErrorMessage = "This length less than 4 digits")]
        public string couponCode { get; set; }
        [Required]
        public int customerId { get; set; }
        public bool isUsed { get; set; }
        public bool isActive { get; set; }
        public string couponDescription { get; set; }
        public decimal Value { get; set; }
        public bool IsPercentage { get; set; }
    }

}
