/*
 * Carries an attribute's name and description in one language, keyed by attribute ID and language
 * ID, with links back to both.
 */
namespace AlriLio.EF
{
    public class ProductAttributeLanguage
    {
        public int ProductAttributeID { get; set; }
        public string ProductAttributeName { get; set; }
        public string ProductAttributeDescription { get; set; }
        public int LanguageID { get; set; }
    
        public virtual Language Language { get; set; }
        public virtual ProductAttribute ProductAttribute { get; set; }
    }
}
