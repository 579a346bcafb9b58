/*
 * Checks the read side of Product_BL in two languages: the page for one product, the lists per
 * category or for all categories, and related products. Each test resets the database, adds
 * languages, products, categories, discounts and cart lines, then reads through Product_BL. It
 * then checks names, prices and the cart and wishlist flags. Language-2 text is expected where it
 * exists, and the language-1 text where it is missing.
 */
using System;
using System.Linq;
using AlriLio.BL;
using AlriLio.EF;
using Xunit;

namespace AlriLio.Tests
{
    public class ProductTests
    {
        [Fact]
        public void ProductPageInLanguageWithDiscountSpecificationAndCartFlags()
        {
            TestDb.Reset();
            int productId;
            using (var db = new BGEntities())
            {
                TestDb.AddLanguages(db);
                // A first attribute, so that the mapping's own id (1) differs from its attribute's (2).
                db.Set<SpecificationAttribute>().Add(new SpecificationAttribute());
                db.SaveChanges();
                // Priced at 100 with a 20 % type-3 discount, so the page shows 80 and keeps 100 as
                // its old price.
                var product = TestDb.AddProduct(db, 100m, "Rose oil", "زيت الورد");
                product.Brand.BrandLanguages.Add(new BrandLanguage { LanguageID = 2, BrandName = "العلامة" });
                productId = product.Id;
                TestDb.AddCategory(db, "Oils", product);
                TestDb.AddDiscount(db, 3, 20m, product);
                var size = new SpecificationAttribute();
                size.SpecificationAttributeLanguages.Add(new SpecificationAttributeLanguage { LanguageID = 1, SpecificationName = "Size" });
                size.SpecificationAttributeLanguages.Add(new SpecificationAttributeLanguage { LanguageID = 2, SpecificationName = "الحجم" });
                size.SpecificationAttributeOptions.Add(new SpecificationAttributeOption { Name = "50 ml" });
                product.Product_SpecificationAttribute_Mapping.Add(new Product_SpecificationAttribute_Mapping { SpecificationAttribute = size, ShowOnProductPage = true });
                db.SaveChanges();
                // Customer 7's cart line sets IsCartList; nothing puts the product on a wishlist.
                TestDb.AddCartLine(db, 7, product, 1);
            }

            var page = Product_BL.GetProductEntity(productId, 2, 7);

            Assert.Equal("زيت الورد", page.ProductName);
            Assert.Equal("زيت الورد", page.ShortDescription);
            Assert.Equal(80m, page.Price);
            Assert.Equal(100m, page.OldPrice);
            Assert.True(page.IsDiscounted);
            Assert.True(page.IsCartList);
            Assert.False(page.IsWishList);
            Assert.Equal("العلامة", page.BrandName);
            Assert.Equal("Oils", page.ProductCategoryList.Single().CategoryName);
            var specification = page.C_ProductSpecificationList.Single();
            Assert.Equal("الحجم", specification.SpecificationName);
            Assert.Equal("50 ml", specification.SpecificationOptionName);
            // No product was added with the next id, so the page is null.
            Assert.Null(Product_BL.GetProductEntity(productId + 1, 2, 7));
        }

        [Fact]
        public void ListsTakeOneCategoryOrAllAndLeaveOutUnpublishedAndDeleted()
        {
            TestDb.Reset();
            int categoryA;
            using (var db = new BGEntities())
            {
                TestDb.AddLanguages(db);
                var rose = TestDb.AddProduct(db, 10m, "Rose", "ورد");
                var musk = TestDb.AddProduct(db, 20m, "Musk");
                var hidden = TestDb.AddProduct(db, 30m, "Hidden");
                var gone = TestDb.AddProduct(db, 40m, "Gone");
                // Display order, not insertion order, puts musk before rose. The unpublished and
                // deleted products are in category A only to show that they are left out.
                rose.DisplayOrder = 2;
                musk.DisplayOrder = 1;
                hidden.Published = false;
                gone.Deleted = true;
                categoryA = TestDb.AddCategory(db, "A", rose, hidden, gone).Id;
                TestDb.AddCategory(db, "B", musk, rose);
                db.SaveChanges();
                TestDb.AddCartLine(db, 7, musk, 1, ShoppingCartType.Wishlist);
            }

            // Category 0 stands for all categories, and rose appears once although it is in both A
            // and B.
            Assert.Equal(new[] { "ورد" }, Product_BL.GetProductsList(categoryA, 2).Select(p => p.ProductName));
            // Musk has no Arabic name and keeps its English one.
            Assert.Equal(new[] { "Musk", "ورد" }, Product_BL.GetProductsList(0, 2).Select(p => p.ProductName));

            // In language 1 for customer 7, musk's wishlist line sets IsWishList but not
            // IsCartList.
            var all = Product_BL.GetAllProductsList(1, 7);
            Assert.Equal(new[] { "Musk", "Rose" }, all.Select(p => p.ProductName));
            Assert.True(all[0].IsWishList);
            Assert.False(all[0].IsCartList);
            Assert.False(all[1].IsWishList);
        }

        [Fact]
        public void RelatedProductsArePublishedOnesLinkedFromTheProduct()
        {
            TestDb.Reset();
            int roseId;
            using (var db = new BGEntities())
            {
                TestDb.AddLanguages(db);
                var rose = TestDb.AddProduct(db, 10m, "Rose");
                var musk = TestDb.AddProduct(db, 20m, "Musk");
                var hidden = TestDb.AddProduct(db, 30m, "Hidden");
                hidden.Published = false;
                // Musk has 50 % off, so as a related product it shows 10 with 20 as its old price.
                // The unpublished product is linked too and must be dropped.
                TestDb.AddCategory(db, "A", rose, musk, hidden);
                TestDb.AddDiscount(db, 3, 50m, musk);
                db.RelatedProducts.Add(new RelatedProduct { ProductId1 = rose.Id, ProductId2 = musk.Id });
                db.RelatedProducts.Add(new RelatedProduct { ProductId1 = rose.Id, ProductId2 = hidden.Id });
                db.SaveChanges();
                roseId = rose.Id;
            }

            var related = Product_BL.GetRelatedProducts(roseId, 1, -1).Single();

            Assert.Equal("Musk", related.ProductName);
            Assert.Equal(10m, related.Price);
            Assert.Equal(20m, related.OldPrice);
        }
    }
}
