/*
 * Name and description of one manufacturer in one language, keyed by manufacturer and language
 * together and required to point at an existing language.
 */
namespace AlriLio.EF
{
    public partial class ManufacturerLanguage
    {
        public int ManufacturerID { get; set; }
        public int LanguageID { get; set; }
        public string ManufacturerName { get; set; }
        public string Description { get; set; }

        public virtual Manufacturer Manufacturer { get; set; }
        public virtual Language Language { get; set; }
    }
}
