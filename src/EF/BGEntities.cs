/*
 * Gives Entity Framework 6 the shop's model: the DbSet properties name the sets callers query, and
 * OnModelCreating sets the table schema, the keys EF cannot find by convention and every
 * relationship with its foreign key. EF builds this model once, on the first context, and reuses
 * it for later instances. Entities with no DbSet here, such as Brand, ProductPicture or Poll,
 * still join the model through these rules and are reached by navigation or Set<T>().
 */
namespace AlriLio.EF
{
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration.Conventions;

    /// <summary>
    /// The shop's database, opened from the connection string named BGEntities. Tables are named
    /// like their entities in the public schema; the schema script (App_Data/schema.sql) makes them,
    /// so no initializer runs.
    /// </summary>
    public partial class BGEntities : DbContext
    {
        static BGEntities()
        {
            // The static constructor runs once, before the first context. A null initializer stops
            // EF from creating or checking the database, so a property with no matching column
            // surfaces only as an error from queries on that entity.
            Database.SetInitializer<BGEntities>(null);
        }

        /// <summary>
        /// The name= form makes EF require a connection string called BGEntities in the
        /// configuration file and throw when it is missing, rather than make up a database by
        /// convention.
        /// </summary>
        public BGEntities()
            : base("name=BGEntities")
        {
        }

        public virtual DbSet<ShoppingCartItem> ShoppingCartItems { get; set; }
        public virtual DbSet<Product> Products { get; set; }
        public virtual DbSet<ProductLanguage> ProductLanguages { get; set; }
        public virtual DbSet<Product_Category_Mapping> Product_Category_Mapping { get; set; }
        public virtual DbSet<RelatedProduct> RelatedProducts { get; set; }
        public virtual DbSet<Category> Categories { get; set; }
        public virtual DbSet<Discount> Discounts { get; set; }
        public virtual DbSet<DiscountType> DiscountTypes { get; set; }
        public virtual DbSet<Discount_AppliedToProducts> Discount_AppliedToProducts { get; set; }
        public virtual DbSet<Discount_ByNgetN_List> Discount_ByNgetN_List { get; set; }
        public virtual DbSet<Discount_CustomerCoupons> Discount_CustomerCoupons { get; set; }
        public virtual DbSet<Order> Orders { get; set; }
        public virtual DbSet<OrderItem> OrderItems { get; set; }
        public virtual DbSet<Customer> Customers { get; set; }
        public virtual DbSet<Address> Addresses { get; set; }
        public virtual DbSet<Reference> References { get; set; }
        public virtual DbSet<WPM_Pages> WPM_Pages { get; set; }
        public virtual DbSet<Language> Languages { get; set; }
        public virtual DbSet<LocaleStringResource> LocaleStringResources { get; set; }
        /// <summary>
        /// Both are keyed in OnModelCreating, as EF maps no entity without a key.
        /// </summary>
        public virtual DbSet<V_Customers> V_Customers { get; set; }
        public virtual DbSet<V_RolePermissionRecord> V_RolePermissionRecord { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema("public");
            // Without removing pluralizing, EF would look for tables such as Products and
            // Categories, and every query would fail against tables named like their classes.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();

            #region Keys
            // EF finds a key by itself only on a property named Id or the class name followed by
            // Id, so keys named like LangUID, OrderUID or PhotoID must be set here. For a
            // composite key the order in the anonymous type is the order Find takes, e.g.
            // ProductLanguages.Find(5, 2) looks up product 5 in language 2.
            modelBuilder.Entity<Language>().HasKey(x => x.LangUID);
            // Translation rows are keyed on entity and language together, so each entity has at
            // most one row per language and a second one for the same pair cannot be added.
            modelBuilder.Entity<ProductLanguage>().HasKey(x => new { x.ProductID, x.LanguageID });
            modelBuilder.Entity<ProductPicture>().HasKey(x => x.PhotoID);
            modelBuilder.Entity<BrandLanguage>().HasKey(x => new { x.BrandID, x.LanguageID });
            modelBuilder.Entity<CategoryLanguage>().HasKey(x => new { x.CategoryID, x.LanguageID });
            modelBuilder.Entity<SpecificationAttributeLanguage>().HasKey(x => new { x.SpecificationAttributeID, x.LanguageID });
            modelBuilder.Entity<ProductAttributeLanguage>().HasKey(x => new { x.ProductAttributeID, x.LanguageID });
            modelBuilder.Entity<ManufacturerLanguage>().HasKey(x => new { x.ManufacturerID, x.LanguageID });
            modelBuilder.Entity<NewsLanguage>().HasKey(x => new { x.NewsID, x.LanguageID });
            modelBuilder.Entity<Order>().HasKey(x => x.OrderUID);
            modelBuilder.Entity<Discount>().HasKey(x => x.DiscountUID);
            modelBuilder.Entity<DiscountType>().HasKey(x => x.DiscountTypeUID);
            // The language half of this key is DiscountLanguageID, the same column the Language
            // relationship uses.
            modelBuilder.Entity<DiscountLanguage>().HasKey(x => new { x.DiscountID, x.DiscountLanguageID });
            // Keying on both ids lets a product stand under a given discount once, while it may
            // still sit under several different discounts.
            modelBuilder.Entity<Discount_AppliedToProducts>().HasKey(x => new { x.Discount_Id, x.Product_Id });
            modelBuilder.Entity<Discount_CustomerCoupons>().HasKey(x => x.Discount_CustomerCouponUID);
            modelBuilder.Entity<Reference>().HasKey(x => x.ReferenceUID);
            modelBuilder.Entity<ReferenceLanguage>().HasKey(x => new { x.ReferenceID, x.LanguageID });
            modelBuilder.Entity<WPM_Pages>().HasKey(x => x.Wpm_PageUID);
            modelBuilder.Entity<WPM_Archives>().HasKey(x => x.ArchivesUID);
            modelBuilder.Entity<V_Customers>().HasKey(x => x.Id);
            modelBuilder.Entity<V_RolePermissionRecord>().HasKey(x => new { x.CustomerRole_Id, x.PermissionRecord_Id });
            #endregion

            #region Relationships
            // HasRequired makes each foreign key mandatory, so a row must point at an existing
            // parent; WithMany names the parent's collection of those rows, here
            // Language.ProductLanguages.
            modelBuilder.Entity<ProductLanguage>().HasRequired(x => x.Language).WithMany(l => l.ProductLanguages).HasForeignKey(x => x.LanguageID);
            modelBuilder.Entity<BrandLanguage>().HasRequired(x => x.Language).WithMany(l => l.BrandLanguages).HasForeignKey(x => x.LanguageID);
            modelBuilder.Entity<CategoryLanguage>().HasRequired(x => x.Language).WithMany(l => l.CategoryLanguages).HasForeignKey(x => x.LanguageID);
            modelBuilder.Entity<SpecificationAttributeLanguage>().HasRequired(x => x.Language).WithMany(l => l.SpecificationAttributeLanguages).HasForeignKey(x => x.LanguageID);
            modelBuilder.Entity<ProductAttributeLanguage>().HasRequired(x => x.Language).WithMany(l => l.ProductAttributeLanguages).HasForeignKey(x => x.LanguageID);
            modelBuilder.Entity<ManufacturerLanguage>().HasRequired(x => x.Language).WithMany(l => l.ManufacturerLanguages).HasForeignKey(x => x.LanguageID);
            modelBuilder.Entity<NewsLanguage>().HasRequired(x => x.Language).WithMany(l => l.NewsLanguages).HasForeignKey(x => x.LanguageID);
            // The foreign key to Language is DiscountLanguageID; DiscountLanguage has no
            // LanguageID.
            modelBuilder.Entity<DiscountLanguage>().HasRequired(x => x.Language).WithMany(l => l.DiscountLanguages).HasForeignKey(x => x.DiscountLanguageID);
            modelBuilder.Entity<LocaleStringResource>().HasRequired(x => x.Language).WithMany(l => l.LocaleStringResources).HasForeignKey(x => x.LanguageId);
            modelBuilder.Entity<LocalizedProperty>().HasRequired(x => x.Language).WithMany(l => l.LocalizedProperties).HasForeignKey(x => x.LanguageId);
            modelBuilder.Entity<Poll>().HasRequired(x => x.Language).WithMany(l => l.Polls).HasForeignKey(x => x.LanguageId);
            modelBuilder.Entity<WPM_Pages>().HasRequired(x => x.Language).WithMany(l => l.WPM_Pages).HasForeignKey(x => x.LangID);
            modelBuilder.Entity<WPM_Archives>().HasRequired(x => x.WPM_Pages).WithMany(p => p.WPM_Archives).HasForeignKey(x => x.Wpm_PageID);

            modelBuilder.Entity<ProductLanguage>().HasRequired(x => x.Product).WithMany(p => p.ProductLanguages).HasForeignKey(x => x.ProductID);
            modelBuilder.Entity<ProductPicture>().HasRequired(x => x.Product).WithMany(p => p.ProductPictures).HasForeignKey(x => x.ProductID);
            // The one optional link among products: with BrandId null a product has no brand, and
            // Brand.Products lists only the products that name it.
            modelBuilder.Entity<Product>().HasOptional(x => x.Brand).WithMany(b => b.Products).HasForeignKey(x => x.BrandId);
            modelBuilder.Entity<BrandLanguage>().HasRequired(x => x.Brand).WithMany(b => b.BrandLanguages).HasForeignKey(x => x.BrandID);
            modelBuilder.Entity<CategoryLanguage>().HasRequired(x => x.Category).WithMany(c => c.CategoryLanguages).HasForeignKey(x => x.CategoryID);
            modelBuilder.Entity<Product_Category_Mapping>().HasRequired(x => x.Product).WithMany(p => p.Product_Category_Mapping).HasForeignKey(x => x.ProductId);
            modelBuilder.Entity<Product_Category_Mapping>().HasRequired(x => x.Category).WithMany(c => c.Product_Category_Mapping).HasForeignKey(x => x.CategoryId);
            modelBuilder.Entity<Product_SpecificationAttribute_Mapping>().HasRequired(x => x.Product).WithMany(p => p.Product_SpecificationAttribute_Mapping).HasForeignKey(x => x.ProductId);
            // Attribute and option are optional, so a mapping row may leave either unset while it
            // must still name a product.
            modelBuilder.Entity<Product_SpecificationAttribute_Mapping>().HasOptional(x => x.SpecificationAttribute).WithMany(s => s.Product_SpecificationAttribute_Mapping).HasForeignKey(x => x.SpecificationID);
            modelBuilder.Entity<Product_SpecificationAttribute_Mapping>().HasOptional(x => x.SpecificationAttributeOption).WithMany(o => o.Product_SpecificationAttribute_Mapping).HasForeignKey(x => x.SpecificationAttributeOptionId);
            modelBuilder.Entity<SpecificationAttributeOption>().HasRequired(x => x.SpecificationAttribute).WithMany(s => s.SpecificationAttributeOptions).HasForeignKey(x => x.SpecificationAttributeId);
            modelBuilder.Entity<SpecificationAttributeLanguage>().HasRequired(x => x.SpecificationAttribute).WithMany(s => s.SpecificationAttributeLanguages).HasForeignKey(x => x.SpecificationAttributeID);
            // WithMany() with no argument makes the link one-way: Product has no collection of
            // cart items, so a product's cart items are found by querying ShoppingCartItems on
            // ProductId.
            modelBuilder.Entity<ShoppingCartItem>().HasRequired(x => x.Product).WithMany().HasForeignKey(x => x.ProductId);

            // Customer has no orders collection, so a customer's orders come from Orders filtered
            // on CustomerId.
            modelBuilder.Entity<Order>().HasRequired(x => x.Customer).WithMany().HasForeignKey(x => x.CustomerId);
            // An order reaches its lines through Order.OrderItems; each line also needs an
            // existing product.
            modelBuilder.Entity<OrderItem>().HasRequired(x => x.Order).WithMany(o => o.OrderItems).HasForeignKey(x => x.OrderId);
            modelBuilder.Entity<OrderItem>().HasRequired(x => x.Product).WithMany().HasForeignKey(x => x.ProductId);

            // Every discount must name a type, and DiscountType.Discounts lists the discounts of
            // each type.
            modelBuilder.Entity<Discount>().HasRequired(x => x.DiscountType).WithMany(t => t.Discounts).HasForeignKey(x => x.DiscountTypeID);
            modelBuilder.Entity<DiscountLanguage>().HasRequired(x => x.Discount).WithMany(d => d.DiscountLanguages).HasForeignKey(x => x.DiscountID);
            modelBuilder.Entity<Discount_AppliedToProducts>().HasRequired(x => x.Discount).WithMany(d => d.Discount_AppliedToProducts).HasForeignKey(x => x.Discount_Id);
            modelBuilder.Entity<Discount_AppliedToProducts>().HasRequired(x => x.Product).WithMany().HasForeignKey(x => x.Product_Id);
            modelBuilder.Entity<Discount_ByNgetN_List>().HasRequired(x => x.Discount).WithMany(d => d.Discount_ByNgetN_List).HasForeignKey(x => x.DiscountID);
            // Coupon rows point at their discount, but Discount carries no collection of them, so
            // they are queried by DiscountId.
            modelBuilder.Entity<Discount_CustomerCoupons>().HasRequired(x => x.Discount).WithMany().HasForeignKey(x => x.DiscountId);

            modelBuilder.Entity<ReferenceLanguage>().HasRequired(x => x.Reference).WithMany(r => r.ReferenceLanguages).HasForeignKey(x => x.ReferenceID);
            #endregion
        }
    }
}
