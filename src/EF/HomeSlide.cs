/*
 * Plain data holder for one home-page slide: its texts, button link, image file name, order,
 * language and category numbers, and who added or changed it and when; it has no logic of its own.
 */
namespace AlriLio.EF {
    public class HomeSlide {
        public System.Int32 SlideUID { get; set; }

        public System.String SlideTitle { get; set; }
        public System.String SlideSubTitle { get; set; }
        public System.String SlideDescription { get; set; }
        public System.String SlideButtonTitle { get; set; }
        public System.String SlideURL { get; set; }
        public System.String SlidePhotoName { get; set; }
        /// <summary>
        /// Nullable, so a slide may carry no order value and any sort on it must decide where null
        /// goes.
        /// </summary>
        public System.Int32? SlideOrderBy { get; set; }
        public System.Int32? LangID { get; set; }
        public System.Int32? SlideCategoryNo { get; set; }
        public System.DateTime? DateAdded { get; set; }
        public System.Int32? AddedBy { get; set; }
        public System.DateTime? DateModified { get; set; }
        public System.Int32? ModifiedBy { get; set; }
    }
}
