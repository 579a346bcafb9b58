namespace AlriLio.EF
{
    using System;

    /// <summary>
    /// Name of one category in one language. Comparable by its key, so that loaded rows can be
    /// ordered by themselves.
    /// </summary>
    public partial class CategoryLanguage : IComparable<CategoryLanguage>
    {
        public int CategoryID { get; set; }
        public int LanguageID { get; set; }
        public string CategoryName { get; set; }

        public virtual Category Category { get; set; }
        public virtual Language Language { get; set; }

        public int CompareTo(CategoryLanguage other)
        {
            int result = CategoryID.CompareTo(other.CategoryID);
            return result != 0 ? result : LanguageID.CompareTo(other.LanguageID);
        }
    }
}
