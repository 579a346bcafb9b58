/*
 * Records one photo of a product: its title, URL and file name, ordering, publish and home-page
 * flags, and who added or last changed it and when.
 */
using System;

namespace AlriLio.EF
{
    public class ProductPicture
    {
        public int PhotoID { get; set; }
        public int ProductID { get; set; }
        public string PhotoTitle { get; set; }
        public string PhotoDescription { get; set; }
        public string PhotoURL { get; set; }
        public string PhotoName { get; set; }
        /// <summary>
        /// The order, publish and home flags are nullable, so code reading them must handle a
        /// missing value.
        /// </summary>
        public Nullable<int> PhotoOrderBy { get; set; }
        public Nullable<bool> Publish { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public Nullable<System.DateTime> DateAdded { get; set; }
        public Nullable<int> AddedBy { get; set; }
        public Nullable<System.DateTime> DateModified { get; set; }
        public Nullable<int> PhotoTypeID { get; set; }
        public Nullable<bool> ShowInHome { get; set; }
    
        public virtual Product Product { get; set; }
    }
}
