/*
 * Describes one language with its culture, SEO code, flag image, currency, publish flag and
 * display order. It also holds a set of related rows for each kind of localized content: brands,
 * categories, manufacturers, news, product and specification attributes, products, pages, string
 * resources, localized properties, polls and discounts. The constructor is the only code here, and
 * it fills every one of these sets with an empty set.
 */
using System.Collections.Generic;

namespace AlriLio.EF
{
    public class Language
    {
        /// <summary>
        /// Each collection starts as an empty HashSet so a new Language can be enumerated or added
        /// to without null checks; the setters are public, so a caller can still replace one with
        /// null.
        /// </summary>
        public Language()
        {
            BrandLanguages = new HashSet<BrandLanguage>();
            CategoryLanguages = new HashSet<CategoryLanguage>();
            ManufacturerLanguages = new HashSet<ManufacturerLanguage>();
            NewsLanguages = new HashSet<NewsLanguage>();
            ProductAttributeLanguages = new HashSet<ProductAttributeLanguage>();
            ProductLanguages = new HashSet<ProductLanguage>();
            SpecificationAttributeLanguages = new HashSet<SpecificationAttributeLanguage>();
            // The property has the same name as its element type; C# reads WPM_Pages inside
            // HashSet<> as the type and on the left as the property.
            WPM_Pages = new HashSet<WPM_Pages>();
            LocaleStringResources = new HashSet<LocaleStringResource>();
            LocalizedProperties = new HashSet<LocalizedProperty>();
            Polls = new HashSet<Poll>();
            DiscountLanguages = new HashSet<DiscountLanguage>();
        }

        public int LangUID { get; set; }
        public string Name { get; set; }
        public string LanguageCulture { get; set; }
        public string UniqueSeoCode { get; set; }
        public string FlagImageFileName { get; set; }
        public bool Rtl { get; set; }
        public bool LimitedToStores { get; set; }
        /// <summary>
        /// Not nullable, so an unset value reads as 0 rather than null.
        /// </summary>
        public int DefaultCurrencyId { get; set; }
        public bool Published { get; set; }
        public int DisplayOrder { get; set; }

        /// <summary>
        /// The collection properties are virtual, so a subclass can override them.
        /// </summary>
        public virtual ICollection<BrandLanguage> BrandLanguages { get; set; }
        public virtual ICollection<CategoryLanguage> CategoryLanguages { get; set; }
        public virtual ICollection<ManufacturerLanguage> ManufacturerLanguages { get; set; }
        public virtual ICollection<NewsLanguage> NewsLanguages { get; set; }
        public virtual ICollection<ProductAttributeLanguage> ProductAttributeLanguages { get; set; }
        public virtual ICollection<ProductLanguage> ProductLanguages { get; set; }
        public virtual ICollection<SpecificationAttributeLanguage> SpecificationAttributeLanguages { get; set; }
        public virtual ICollection<WPM_Pages> WPM_Pages { get; set; }
        public virtual ICollection<LocaleStringResource> LocaleStringResources { get; set; }
        public virtual ICollection<LocalizedProperty> LocalizedProperties { get; set; }
        public virtual ICollection<Poll> Polls { get; set; }
        public virtual ICollection<DiscountLanguage> DiscountLanguages { get; set; }
    }
}
