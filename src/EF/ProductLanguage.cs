namespace AlriLio.EF
{
    using System;

    /// <summary>
    /// Name, descriptions and SKU of one product in one language. Comparable by its key, so that
    /// loaded rows can be ordered by themselves.
    /// </summary>
    public partial class ProductLanguage : IComparable<ProductLanguage>
    {
        public int ProductID { get; set; }
        public int LanguageID { get; set; }
        public string ProductName { get; set; }
        public string ShortDescription { get; set; }
        public string FullDescription { get; set; }
        public string Sku { get; set; }

        public virtual Product Product { get; set; }
        public virtual Language Language { get; set; }

        public int CompareTo(ProductLanguage other)
        {
            int result = ProductID.CompareTo(other.ProductID);
            return result != 0 ? result : LanguageID.CompareTo(other.LanguageID);
        }
    }
}
