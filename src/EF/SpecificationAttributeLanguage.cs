/*
 * Holds a specification attribute's name in one language, with links to both the attribute and the
 * language. Instances compare by attribute ID, then by language ID.
 */
namespace AlriLio.EF
{
    public partial class SpecificationAttributeLanguage : System.IComparable<SpecificationAttributeLanguage>
    { 
        public int SpecificationAttributeID { get; set; }
        public int LanguageID { get; set; }
        public string SpecificationName { get; set; }
    
        public virtual Language Language { get; set; }
        public virtual SpecificationAttribute SpecificationAttribute
        {
            get; set;
        }

        /// <summary>
        /// Orders by the key, so that loaded rows can be ordered by themselves.
        /// </summary>
        public int CompareTo(SpecificationAttributeLanguage other)
        {
            // The language ID only breaks ties on the attribute ID, so (5, 2) sorts before (5, 3)
            // and after (4, 9).
            int result = SpecificationAttributeID.CompareTo(other.SpecificationAttributeID);
            return result != 0 ? result : LanguageID.CompareTo(other.LanguageID);
        }
    }
}
