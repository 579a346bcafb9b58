/*
 * Row shape for a blog view. It holds names, brief and detail text, optional start and end dates
 * with a hasTime flag, a location and images, publish, free, buy-online and home-page flags, a
 * view count, a currency, and add and modify dates.
 */
namespace AlriLio.EF
{
    using System;
    
    public partial class V_RecentBlog
    {
        public int BlogUID { get; set; }
        public int CategoryID { get; set; }
        public string name { get; set; }
        public string Brief { get; set; }
        public string Details { get; set; }
        /// <summary>
        /// Both dates are nullable, so an entry may have neither.
        /// </summary>
        public Nullable<System.DateTime> StartDate { get; set; }
        public Nullable<System.DateTime> EndDate { get; set; }
        public Nullable<bool> hasTime { get; set; }
        public string location { get; set; }
        public Nullable<bool> isPublished { get; set; }
        public string image { get; set; }
        public string imageThumb { get; set; }
        /// <summary>
        /// BlogTypeID is a string, unlike the other IDs here, which are ints.
        /// </summary>
        public string BlogTypeID { get; set; }
        public string name_Filter { get; set; }
        public Nullable<int> UserID { get; set; }
        public Nullable<int> LangID { get; set; }
        public Nullable<int> RID { get; set; }
        public Nullable<bool> isFree { get; set; }
        public Nullable<bool> isBuyOnline { get; set; }
        public Nullable<bool> ShowInHomePage { get; set; }
        public Nullable<int> NoViews { get; set; }
        public Nullable<int> CurrencyID { get; set; }
        public Nullable<System.DateTime> AddDate { get; set; }
        public Nullable<System.DateTime> ModifiedDate { get; set; }
    }
}
