/*
 * Title, short and full text of one news item in one language; the pair NewsID, LanguageID is its
 * key.
 */
namespace AlriLio.EF
{
    public partial class NewsLanguage
    {
        public int NewsID { get; set; }
        public int LanguageID { get; set; }
        public string Title { get; set; }
        public string Short { get; set; }
        public string Full { get; set; }

        public virtual News News { get; set; }
        public virtual Language Language { get; set; }
    }
}
