/*
 * A named poll tied to one required language, with a published flag.
 */
namespace AlriLio.EF
{
    public partial class Poll
    {
        public int Id { get; set; }
        public int LanguageId { get; set; }
        public string Name { get; set; }
        public bool Published { get; set; }

        public virtual Language Language { get; set; }
    }
}
