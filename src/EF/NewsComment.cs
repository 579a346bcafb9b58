/*
 * A comment with title and text under one news item, found through NewsId, with its UTC creation
 * time.
 */
namespace AlriLio.EF
{
    using System;

    public partial class NewsComment
    {
        public int Id { get; set; }
        public int NewsId { get; set; }
        public string CommentTitle { get; set; }
        public string CommentText { get; set; }
        public DateTime CreatedOnUtc { get; set; }

        public virtual News News { get; set; }
    }
}
