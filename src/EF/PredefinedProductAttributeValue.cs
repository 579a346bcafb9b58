/*
 * A named value offered for one product attribute, with DisplayOrder for its place in the list.
 */
namespace AlriLio.EF
{
    public partial class PredefinedProductAttributeValue
    {
        public int Id { get; set; }
        public int ProductAttributeId { get; set; }
        public string Name { get; set; }
        public int DisplayOrder { get; set; }

        public virtual ProductAttribute ProductAttribute { get; set; }
    }
}
