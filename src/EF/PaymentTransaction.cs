/*
 * Records one card payment outcome for an order and user: card details, gateway and acquirer
 * codes, authorized, disbursed and refunded totals, the raw response text and add and modify
 * times, plus Customer and Order references; there is no constructor or logic.
 */
using System;

namespace AlriLio.EF
{
    public class PaymentTransaction
    {
        /// <summary>
        /// String key kept apart from TransactionID; with no constructor, both start as null.
        /// </summary>
        public string id { get; set; }
        public string TransactionID { get; set; }
        public int UserID { get; set; }
        public int OrderID { get; set; }
        /// <summary>
        /// OrderAmount is required, while the totals below are nullable, so a null total means no
        /// value was recorded, which differs from 0.
        /// </summary>
        public decimal OrderAmount { get; set; }
        public string CardBrand { get; set; }
        public int? CardExpiryMonth { get; set; }
        public int? CardExpiryYear { get; set; }
        public string CardFundingMethod { get; set; }
        public string CardIssuer { get; set; }
        public string CardNumber { get; set; }
        public decimal? TotalAuthorizedAmount { get; set; }
        public decimal? TotalDisbursedAmount { get; set; }
        public decimal? TotalRefundedAmount { get; set; }
        public string TransactionReceipt { get; set; }
        public string TransactionSource { get; set; }
        public string TransactionType { get; set; }
        public int? Version { get; set; }
        public string AcquirerMessage { get; set; }
        public string AcquirerCode { get; set; }
        public string ResponseGatewayCode { get; set; }
        public string Result { get; set; }
        public string GatewayCode { get; set; }
        public string Merchant { get; set; }
        public string MerchantId { get; set; }
        public string AcquirerBatch { get; set; }
        public string RawResponse { get; set; }
        public DateTime? AddDate { get; set; }
        public DateTime? ModifiedDate { get; set; }

        public virtual Customer Customer { get; set; }
        public virtual Order Order { get; set; }
    }
}
