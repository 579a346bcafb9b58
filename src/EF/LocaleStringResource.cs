namespace AlriLio.EF
{
    /// <summary>
    /// The translation of one text key in one language.
    /// </summary>
    public partial class LocaleStringResource
    {
        public int Id { get; set; }
        public int LanguageId { get; set; }
        public string ResourceName { get; set; }
        public string ResourceValue { get; set; }

        public virtual Language Language { get; set; }
    }
}
