namespace AlriLio.EF
{
    using System;

    /// <summary>
    /// One specification line of a product: an attribute with a chosen option or a custom value.
    /// </summary>
    public partial class Product_SpecificationAttribute_Mapping
    {
        public int Id { get; set; }
        public int ProductId { get; set; }
        public Nullable<int> SpecificationID { get; set; }
        public Nullable<int> SpecificationAttributeOptionId { get; set; }
        public int AttributeTypeId { get; set; }
        public string CustomValue { get; set; }
        public bool AllowFiltering { get; set; }
        public bool ShowOnProductPage { get; set; }
        public int DisplayOrder { get; set; }

        public virtual Product Product { get; set; }
        public virtual SpecificationAttribute SpecificationAttribute { get; set; }
        public virtual SpecificationAttributeOption SpecificationAttributeOption { get; set; }
    }
}
