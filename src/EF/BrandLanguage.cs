namespace AlriLio.EF
{
    /// <summary>
    /// Name of one brand in one language.
    /// </summary>
    public partial class BrandLanguage
    {
        public int BrandID { get; set; }
        public int LanguageID { get; set; }
        public string BrandName { get; set; }

        public virtual Brand Brand { get; set; }
        public virtual Language Language { get; set; }
    }
}
