/*
 * Describes one manufacturer's logo, template, paging, price range, visibility and timestamp
 * settings, with sets of per-language rows and product mappings that the constructor starts empty.
 */
using System;
using System.Collections.Generic;

namespace AlriLio.EF
{
    public class Manufacturer
    {
        public Manufacturer()
        {
            ManufacturerLanguages = new HashSet<ManufacturerLanguage>();
            Product_Manufacturer_Mapping = new HashSet<Product_Manufacturer_Mapping>();
        }

        public int Id { get; set; }
        public int? ManufacturerTemplateId { get; set; }
        public int? PictureId { get; set; }
        public string LogoImage { get; set; }
        public string LogoImageURL { get; set; }
        public int? PageSize { get; set; }
        public bool? AllowCustomersToSelectPageSize { get; set; }
        public string PageSizeOptions { get; set; }
        public string PriceRanges { get; set; }
        public bool? SubjectToAcl { get; set; }
        public bool? LimitedToStores { get; set; }
        public bool Published { get; set; }
        /// <summary>
        /// Nullable, so a row can hold neither true nor false; a test for false does not match
        /// null.
        /// </summary>
        public bool? Deleted { get; set; }
        public int DisplayOrder { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime CreatedOnUtc { get; set; }
        public DateTime UpdatedOnUtc { get; set; }

        public virtual ICollection<ManufacturerLanguage> ManufacturerLanguages { get; set; }
        public virtual ICollection<Product_Manufacturer_Mapping> Product_Manufacturer_Mapping { get; set; }
    }
}
