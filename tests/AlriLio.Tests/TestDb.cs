/*
 * Seeds the PostgreSQL database shared by all tests, and the assembly attribute turns off parallel
 * test runs because of that sharing. Reset empties every public table and restarts identities, so
 * the rows added next get ids from 1 upward. Tests rely on these ids: languages 1 and 2, the first
 * product 1, the discount types 1 to 3. Each Add helper builds a small entity graph on the
 * caller's context, saves it at once and returns the entity with its generated id.
 */
using System;
using System.Linq;
using AlriLio.EF;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlriLio.Tests
{
    /// <summary>
    /// The tests share the database of scripts/db.sh: each test empties it and adds the rows it
    /// uses.
    /// </summary>
    public static class TestDb
    {
        public static void Reset()
        {
            using (var db = new BGEntities())
            {
                // The DO block gathers every table of the public schema, quoted by format('%I'),
                // into one comma list and truncates them in one statement, so foreign keys among
                // them do not block the truncate.
                db.Database.ExecuteSqlCommand(
                    "DO $$ DECLARE t text; BEGIN " +
                    "SELECT string_agg(format('%I', tablename), ', ') INTO t FROM pg_tables WHERE schemaname = 'public'; " +
                    "EXECUTE 'TRUNCATE ' || t || ' RESTART IDENTITY'; END $$;");
            }
        }

        /// <summary>
        /// English (1) and Arabic (2), as LanguagesEnum numbers them.
        /// </summary>
        public static void AddLanguages(BGEntities db)
        {
            // After Reset the insertion order gives English id 1 and Arabic id 2.
            db.Languages.Add(new Language { Name = "English", UniqueSeoCode = "en", Published = true });
            db.Languages.Add(new Language { Name = "Arabic", UniqueSeoCode = "ar", Rtl = true, Published = true });
            db.SaveChanges();
        }

        /// <summary>
        /// A published product in stock, with a brand, and its name in each language given
        /// (English first).
        /// </summary>
        public static Product AddProduct(BGEntities db, decimal price, params string[] names)
        {
            var brand = new Brand { Published = true };
            // The brand gets a name in language 1 only, whatever languages the product has.
            brand.BrandLanguages.Add(new BrandLanguage { LanguageID = 1, BrandName = "Brand" });
            var product = new Product
            {
                Brand = brand, Price = price, OldPrice = 0, StockQuantity = 10, MarkAsNew = false, Published = true,
                CreatedOnUtc = DateTime.UtcNow, UpdatedOnUtc = DateTime.UtcNow
            };
            // names[i] becomes language i + 1, so names[0] is English and names[1] Arabic; a null
            // skips that language, e.g. (null, "x") gives an Arabic name only. The
            // ShortDescription wraps the name in <b> tags, which the order mail test looks for.
            for (int i = 0; i < names.Length; i++)
                if (names[i] != null)
                    product.ProductLanguages.Add(new ProductLanguage { LanguageID = i + 1, ProductName = names[i], ShortDescription = "<b>" + names[i] + "</b>", Sku = "SKU-" + names[i] });
            db.Products.Add(product);
            db.SaveChanges();
            return product;
        }

        public static Category AddCategory(BGEntities db, string name, params Product[] products)
        {
            var category = new Category { Published = true };
            category.CategoryLanguages.Add(new CategoryLanguage { LanguageID = 1, CategoryName = name });
            foreach (var product in products)
                category.Product_Category_Mapping.Add(new Product_Category_Mapping { Product = product });
            db.Categories.Add(category);
            db.SaveChanges();
            return category;
        }

        /// <summary>
        /// An active percentage discount of the given type (DiscountsEnum) that runs from yesterday
        /// to tomorrow, on the products given.
        /// </summary>
        public static Discount AddDiscount(BGEntities db, int typeId, decimal percentage, params Product[] products)
        {
            // The discount types are added once per reset, in the listed order, so after Reset
            // they get ids 1, 2 and 3 and typeId should be one of them.
            if (!db.DiscountTypes.Any())
            {
                foreach (string name in new[] { "Buy N get N free", "Order total", "Product in cart" })
                    db.DiscountTypes.Add(new DiscountType { Name = name, Active = true });
                db.SaveChanges();
            }
            // The window runs from a day before now to a day after, so the discount is current
            // whenever the test runs.
            var discount = new Discount
            {
                DiscountTypeID = typeId, UsePercentage = true, DiscountPercentage = percentage, Active = true,
                StartDate = DateTime.UtcNow.AddDays(-1), EndDate = DateTime.UtcNow.AddDays(1)
            };
            foreach (var product in products)
                discount.Discount_AppliedToProducts.Add(new Discount_AppliedToProducts { Product_Id = product.Id });
            db.Discounts.Add(discount);
            db.SaveChanges();
            return discount;
        }

        public static Customer AddCustomer(BGEntities db, string username)
        {
            // Active and with no password; the e-mail address is built from the user name.
            var customer = new Customer { Username = username, FirstName = username, Email = username + "@example.com", Active = true, CreatedOnUtc = DateTime.UtcNow };
            db.Customers.Add(customer);
            db.SaveChanges();
            return customer;
        }

        public static ShoppingCartItem AddCartLine(BGEntities db, int customerId, Product product, int quantity, ShoppingCartType type = ShoppingCartType.ShoppingCart, string discountJson = null)
        {
            // The defaults are a normal cart line with no product discount JSON and an empty
            // attribute list "[]".
            var line = new ShoppingCartItem
            {
                CustomerId = customerId, ProductId = product.Id, ShoppingCartTypeId = (int)type, Quantity = quantity, ProductDiscountJSON = discountJson,
                AttributesJSON = "[]", CreatedOnUtc = DateTime.UtcNow, UpdatedOnUtc = DateTime.UtcNow
            };
            db.ShoppingCartItems.Add(line);
            db.SaveChanges();
            return line;
        }

        /// <summary>
        /// A customer's earlier order, which takes first-order discounts away.
        /// </summary>
        public static Order AddOrder(BGEntities db, int customerId, params Product[] products)
        {
            // The order has no totals; each item is quantity 2 at the product's Price.Value, which
            // throws if the product has no price.
            var order = new Order { CustomerId = customerId, CustomerCurrencyCode = "EGP", CreatedOnUtc = DateTime.UtcNow };
            foreach (var product in products)
                order.OrderItems.Add(new OrderItem { ProductId = product.Id, Quantity = 2, UnitPriceExclTax = product.Price.Value, AttributesXml = "[{\"attributeId\":1}]" });
            db.Orders.Add(order);
            db.SaveChanges();
            return order;
        }
    }
}
