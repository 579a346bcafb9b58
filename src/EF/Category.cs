/*
 * A catalogue category, placed in a tree through ParentCategoryId, with DisplayOrder for its
 * position and a published flag. The constructor sets its translations and product mappings to
 * empty sets, so a new category can take names and products before it is first saved.
 */
namespace AlriLio.EF
{
    using System.Collections.Generic;

    public partial class Category
    {
        public Category()
        {
            this.CategoryLanguages = new HashSet<CategoryLanguage>();
            this.Product_Category_Mapping = new HashSet<Product_Category_Mapping>();
        }

        public int Id { get; set; }
        /// <summary>
        /// 0 marks a top-level category; any other value is the id of its parent.
        /// </summary>
        public int ParentCategoryId { get; set; }
        public string MainImage { get; set; }
        public bool Published { get; set; }
        public int DisplayOrder { get; set; }

        public virtual ICollection<CategoryLanguage> CategoryLanguages { get; set; }
        public virtual ICollection<Product_Category_Mapping> Product_Category_Mapping { get; set; }
    }
}
