namespace AlriLio.EF
{
    /// <summary>
    /// Puts one product under one discount.
    /// </summary>
    public partial class Discount_AppliedToProducts
    {
        public int Discount_Id { get; set; }
        public int Product_Id { get; set; }

        public virtual Discount Discount { get; set; }
        public virtual Product Product { get; set; }
    }
}
