/*
 * Holds a news item's publishing window, comment settings and creation time, with per-language
 * rows and comments; the constructor creates both collections empty.
 */
using System;
using System.Collections.Generic;

namespace AlriLio.EF
{
    public class News
    {
        public News()
        {
            NewsLanguages = new HashSet<NewsLanguage>();
            NewsComments = new HashSet<NewsComment>();
        }

        public int Id { get; set; }
        public bool Published { get; set; }
        public DateTime? StartDateUtc { get; set; }
        public DateTime? EndDateUtc { get; set; }
        public bool AllowComments { get; set; }
        /// <summary>
        /// Stored apart from NewsComments; nothing in this class keeps the two in step.
        /// </summary>
        public int CommentCount { get; set; }
        public bool LimitedToStores { get; set; }
        public DateTime CreatedOnUtc { get; set; }

        public virtual ICollection<NewsLanguage> NewsLanguages { get; set; }
        public virtual ICollection<NewsComment> NewsComments { get; set; }
    }
}
