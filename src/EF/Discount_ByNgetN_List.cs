namespace AlriLio.EF
{
    /// <summary>
    /// The rule of a buy-N-get-N-free discount: after BuyN paid units, GetNfree units are free.
    /// </summary>
    public partial class Discount_ByNgetN_List
    {
        public int Id { get; set; }
        public int DiscountID { get; set; }
        public int BuyN { get; set; }
        public int GetNfree { get; set; }

        public virtual Discount Discount { get; set; }
    }
}
