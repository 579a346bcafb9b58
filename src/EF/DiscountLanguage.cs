namespace AlriLio.EF
{
    /// <summary>
    /// Name and description of one discount in one language; DiscountLanguageID is the language.
    /// </summary>
    public partial class DiscountLanguage
    {
        public int DiscountID { get; set; }
        public int DiscountLanguageID { get; set; }
        public string DiscountName { get; set; }
        public string DiscountBrief { get; set; }

        public virtual Discount Discount { get; set; }
        public virtual Language Language { get; set; }
    }
}
