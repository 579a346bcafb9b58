namespace AlriLio.EF
{
    public partial class SpecificationAttributeLanguage
    { 
        /// <summary>
        /// Holds the name of one specification attribute in one language.
        /// </summary>
        public int SpecificationAttributeID { get; set; }
        public int LanguageID { get; set; }
        public string SpecificationName { get; set; }
    
        public virtual Language Language { get; set; }
        public virtual SpecificationAttribute SpecificationAttribute
        {
            get; set;
        }
    }
}
