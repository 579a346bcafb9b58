/*
 * Tests of the cart, the wish list and returning an order to the cart, run against a shared
 * WebSite fixture and the database that TestDb sets up. Each test resets the database, adds its
 * own languages, products, discounts, cart lines or orders through a BGEntities context, then
 * calls the business layer and checks the saved ShoppingCartItem rows. Adds that must write the
 * tracking script go through WebSite.Run. Other calls are made directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlriLio.BL;
using AlriLio.DiscountsOrOffers;
using AlriLio.EF;
using Newtonsoft.Json;
using Xunit;

namespace AlriLio.Tests
{
    /// <summary>
    /// The cart, the wish list and returned orders. Adding to the cart writes the tracking script,
    /// so it runs in a request.
    /// </summary>
    public class CartTests : IClassFixture<WebSite>
    {
        /// <summary>
        /// One WebSite instance, which xUnit shares across every test in this class through
        /// IClassFixture.
        /// </summary>
        private readonly WebSite site;

        public CartTests(WebSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Customer_BL.AddToShopingCart inside a request; the argument is "customer,type,product,quantity".
        /// </summary>
        private int Add(int customerId, int typeId, int productId, int quantity)
        {
            // The lambda takes its numbers only from the string it is given, never from the
            // captured parameters. For example, "7,1,12,2" splits to n = {7,1,12,2}. The method's
            // int result comes back as text and is parsed here.
            return int.Parse(site.Run(a =>
            {
                int[] n = a.Split(',').Select(int.Parse).ToArray();
                return Customer_BL.AddToShopingCart(n[0], n[1], n[2], n[3], "[]").ToString();
            }, customerId + "," + typeId + "," + productId + "," + quantity));
        }

        /// <summary>
        /// Each call opens a fresh context, so it reads what has been saved. Ordering by Id puts
        /// lines in the order they were added, which the index-based asserts depend on.
        /// </summary>
        private static List<ShoppingCartItem> Lines(int customerId)
        {
            using (var db = new BGEntities())
                return db.ShoppingCartItems.Where(l => l.CustomerId == customerId).OrderBy(l => l.Id).ToList();
        }

        [Fact]
        public void NewLinesKeepTheirDiscountGetFreeUnitsOnceAndAreTracked()
        {
            // The asserts on customer 7's lines assume the reset leaves no rows from earlier
            // tests.
            TestDb.Reset();
            Product rose, musk;
            using (var db = new BGEntities())
            {
                TestDb.AddLanguages(db);
                rose = TestDb.AddProduct(db, 100m, "Rose");
                musk = TestDb.AddProduct(db, 50m, "Musk");
                TestDb.AddDiscount(db, 3, 20m, rose);
                var offer = TestDb.AddDiscount(db, 1, 100m, rose);
                offer.Discount_ByNgetN_List.Add(new Discount_ByNgetN_List { BuyN = 2, GetNfree = 1 });
                db.SaveChanges();
            }

            // Two roses are bought and the offer is buy 2, get 1 free, so the saved quantity
            // becomes 3. Musk has no discount, so it stays at 1 with "[]" as its discount JSON.
            Assert.Equal(1, Add(7, 1, rose.Id, 2));
            Assert.Equal(1, Add(7, 1, musk.Id, 1));

            var lines = Lines(7);
            // Rose's discount of 20 on a price of 100 gives the priceAfterDiscount of 80 checked
            // below.
            Assert.Equal(new[] { 3, 1 }, lines.Select(l => l.Quantity));
            Assert.True(lines[0].BuyNGetNFree);
            var discount = JsonConvert.DeserializeObject<List<DiscountAtProductModel>>(lines[0].ProductDiscountJSON).Single();
            Assert.Equal(80m, discount.priceAfterDiscount);
            Assert.Equal("Please buy 2 product/s to enjoy discount by 1 for free", discount.anotherNote);
            Assert.Equal("[]", lines[1].ProductDiscountJSON);
            // The customer's product ids, in the order the database gives them.
            Assert.Matches(@"^<script>fbq\('track', 'AddToCart', \{content_ids:\[(" + rose.Id + "," + musk.Id + "|" + musk.Id + "," + rose.Id + @")\],content_type: 'product'\}\);</script>$",
                File.ReadAllText(Path.Combine(site.Folder, "Language/En/TrackAddToCart.js")));
        }

        [Fact]
        public void RepeatedAddsSumCartQuantitiesAndKeepTheWishListApart()
        {
            TestDb.Reset();
            Product rose;
            using (var db = new BGEntities())
            {
                TestDb.AddLanguages(db);
                rose = TestDb.AddProduct(db, 100m, "Rose");
            }

            // Type 0 is the wish list and type 1 is the cart, as the type ids asserted below show.
            // The cart adds sum to 1 + 2 = 3. The second wish-list add of 4 leaves that line at 5.
            Assert.Equal(1, Add(7, 0, rose.Id, 5));
            Assert.Equal(1, Add(7, 1, rose.Id, 1));
            Assert.Equal(1, Add(7, 1, rose.Id, 2));
            Assert.Equal(1, Add(7, 0, rose.Id, 4));

            var lines = Lines(7);
            Assert.Equal(new[] { 5, 3 }, lines.Select(l => l.Quantity));
            Assert.Equal(new[] { (int)ShoppingCartType.Wishlist, (int)ShoppingCartType.ShoppingCart }, lines.Select(l => l.ShoppingCartTypeId));

            // Outside a request the tracking script can't be written; the adds stand all the same.
            Assert.Equal(1, Customer_BL.AddToShopingCart(8, 1, rose.Id, 1, "[]"));
            // Two adds of 1 for customer 8 sum to 2, with no request around them.
            Assert.Equal(1, Customer_BL.AddToShopingCart(8, 1, rose.Id, 1, "[]"));
            Assert.Equal(2, Lines(8).Single().Quantity);
        }

        [Fact]
        public void CartAndWishListRefreshTheirSavedDiscounts()
        {
            TestDb.Reset();
            using (var db = new BGEntities())
            {
                TestDb.AddLanguages(db);
                var kept = TestDb.AddProduct(db, 100m, "Kept");
                var renewed = TestDb.AddProduct(db, 100m, "Renewed");
                var plain = TestDb.AddProduct(db, 100m, "Plain");
                var soldOut = TestDb.AddProduct(db, 100m, "Sold out");
                var hidden = TestDb.AddProduct(db, 100m, "Hidden");
                // A sold-out product and an unpublished one are left out of the cart. The wish
                // list still lists the sold-out one, as the last assert checks.
                soldOut.StockQuantity = 0;
                hidden.Published = false;
                var active = TestDb.AddDiscount(db, 3, 20m, kept, plain);
                var off = TestDb.AddDiscount(db, 3, 50m, kept, renewed);
                off.Active = false;
                TestDb.AddDiscount(db, 3, 10m, renewed);
                Func<Discount, decimal, DiscountAtProductModel> saved = (d, price) => new DiscountAtProductModel { discountId = d.DiscountUID, discountTypeId = 3, priceBeforeDiscount = 100m, priceAfterDiscount = price };
                // Kept's saved JSON holds the active discount (80) and the inactive one. After
                // refresh only the active one is left, so its count is 1.
                TestDb.AddCartLine(db, 7, kept, 1, discountJson: JsonConvert.SerializeObject(new[] { saved(active, 80m), saved(off, 50m) }));
                // Renewed only saved the inactive discount. It is refreshed to its active discount
                // of 10, which gives 90.
                TestDb.AddCartLine(db, 7, renewed, 1, discountJson: JsonConvert.SerializeObject(new[] { saved(off, 50m) }));
                // Plain belongs to the active discount but has no saved discount. It stays at 100
                // with an OldPrice of 0, and its row keeps "[]".
                TestDb.AddCartLine(db, 7, plain, 1);
                TestDb.AddCartLine(db, 7, soldOut, 1);
                TestDb.AddCartLine(db, 7, hidden, 1);
                TestDb.AddCartLine(db, 7, soldOut, 1, ShoppingCartType.Wishlist);
            }

            var cart = ShoppingCart_BL.GetShoppingCart(7, 1, 1).OrderBy(c => c.ProductId).ToList();

            Assert.Equal(new[] { "Kept", "Renewed", "Plain" }, cart.Select(c => c.productName));
            Assert.Equal(new[] { 80m, 90m, 100m }, cart.Select(c => c.Price));
            Assert.Equal(new[] { 100m, 100m, 0m }, cart.Select(c => c.OldPrice));
            Assert.Equal(new[] { 1, 1, 0 }, cart.Select(c => c.productDiscountJSON.Count));
            Assert.Equal("[]", Lines(7)[2].ProductDiscountJSON);
            Assert.Equal(new[] { "Sold out" }, ShoppingCart_BL.GetShoppingCart(7, 0, 1).Select(c => c.productName));
        }

        [Fact]
        public void CancelledOrderGoesBackToTheCartOnce()
        {
            TestDb.Reset();
            int orderId;
            using (var db = new BGEntities())
            {
                TestDb.AddLanguages(db);
                var rose = TestDb.AddProduct(db, 100m, "Rose");
                var musk = TestDb.AddProduct(db, 50m, "Musk");
                // The order holds rose and musk. The asserts expect both back in the cart at
                // quantity 2 with product ids 1 and 2, which follow from the reset.
                orderId = TestDb.AddOrder(db, 7, rose, musk).OrderUID;
            }

            Assert.True(Order_BL.ReturnOrderToCart(orderId));
            // A second return of the same order, or a return of an unknown order id, gives false
            // and adds no lines.
            Assert.False(Order_BL.ReturnOrderToCart(orderId));
            Assert.False(Order_BL.ReturnOrderToCart(orderId + 1));

            var lines = Lines(7);
            Assert.Equal(new[] { 1, 2 }, lines.Select(l => l.ProductId));
            Assert.All(lines, l => Assert.Equal(2, l.Quantity));
            Assert.All(lines, l => Assert.Equal((int)ShoppingCartType.ShoppingCart, l.ShoppingCartTypeId));
            Assert.All(lines, l => Assert.Equal("[{\"attributeId\":1}]", l.AttributesJSON));
            using (var db = new BGEntities())
                Assert.True(db.Orders.Find(orderId).Deleted);
        }
    }
}
