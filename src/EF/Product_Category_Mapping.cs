namespace AlriLio.EF
{
    /// <summary>
    /// Places one product in one category; a product may have several rows.
    /// </summary>
    public partial class Product_Category_Mapping
    {
        public int Id { get; set; }
        public int ProductId { get; set; }
        public int CategoryId { get; set; }
        public int DisplayOrder { get; set; }

        public virtual Product Product { get; set; }
        public virtual Category Category { get; set; }
    }
}
