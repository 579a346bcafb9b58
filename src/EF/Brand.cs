/*
 * A brand with its published flag and sort position; the constructor starts both collections
 * empty, so translations and products can be added before it is saved.
 */
namespace AlriLio.EF
{
    using System.Collections.Generic;

    public partial class Brand
    {
        public Brand()
        {
            this.BrandLanguages = new HashSet<BrandLanguage>();
            this.Products = new HashSet<Product>();
        }

        public int Id { get; set; }
        public bool Published { get; set; }
        public int DisplayOrder { get; set; }

        public virtual ICollection<BrandLanguage> BrandLanguages { get; set; }
        public virtual ICollection<Product> Products { get; set; }
    }
}
