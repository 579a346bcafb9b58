namespace AlriLio.EF
{
    using System.Collections.Generic;

    /// <summary>
    /// A kind of discount (see DiscountsEnum); switching a type off switches off its discounts.
    /// </summary>
    public partial class DiscountType
    {
        public DiscountType()
        {
            this.Discounts = new HashSet<Discount>();
        }

        public int DiscountTypeUID { get; set; }
        public string Name { get; set; }
        public bool Active { get; set; }

        public virtual ICollection<Discount> Discounts { get; set; }
    }
}
