namespace AlriLio.EF
{
    /// <summary>
    /// Links ProductId1 to a product shown as related to it, ProductId2.
    /// </summary>
    public partial class RelatedProduct
    {
        public int Id { get; set; }
        public int ProductId1 { get; set; }
        public int ProductId2 { get; set; }
        public int DisplayOrder { get; set; }
    }
}
