/*
 * Checks the three discount calculators on small carts built after TestDb.Reset. DiscountAtProduct
 * picks the lowest price for one product or, given coupon codes, for the cart line a coupon
 * covers. DiscountAtOrder picks the lowest cart total, and DiscountBuyNGetNfree groups cart units
 * and frees the cheapest unit of each whole group. Each test stores products, customers, cart
 * lines and discounts first; the calculator then reads those rows itself. In these tests type 3
 * discounts price products, type 2 price orders and type 1 carries the buy-N offer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlriLio.DiscountsOrOffers;
using AlriLio.EF;
using Newtonsoft.Json;
using Xunit;

namespace AlriLio.Tests
{
    public class DiscountTests
    {
        [Fact]
        public void ProductDiscountIsTheLowestPriceItsRulesAllow()
        {
            TestDb.Reset();
            int roseId, plainId, returning, newcomer;
            Discount firstOrder;
            // Rose carries eight type-3 candidates at 200: 10 % gives 180, the capped 30 % gives
            // 150, the fixed 40 gives 160 and the first-order 45 % gives 110. The expired,
            // inactive, coupon-only and order-type 90 % discounts must all be ignored, or a price
            // of 20 would win.
            using (var db = new BGEntities())
            {
                TestDb.AddLanguages(db);
                var rose = TestDb.AddProduct(db, 200m, "Rose");
                var plain = TestDb.AddProduct(db, 200m, "Plain");
                returning = TestDb.AddCustomer(db, "old").Id;
                // The returning customer has an order, so the first-order discount is closed to
                // them; the plain product has no discount at all.
                TestDb.AddOrder(db, returning, plain);
                newcomer = TestDb.AddCustomer(db, "new").Id;
                TestDb.AddDiscount(db, 3, 10m, rose);
                TestDb.AddDiscount(db, 3, 30m, rose).MaximumDiscountAmount = 50m;
                var fixedAmount = TestDb.AddDiscount(db, 3, 0m, rose);
                fixedAmount.UsePercentage = false;
                fixedAmount.DiscountAmount = 40m;
                TestDb.AddDiscount(db, 3, 90m, rose).EndDate = DateTime.UtcNow.AddHours(-1);
                TestDb.AddDiscount(db, 3, 90m, rose).Active = false;
                var coupon = TestDb.AddDiscount(db, 3, 90m, rose);
                coupon.RequiresCouponCode = true;
                coupon.CouponCode = "ROSE90";
                TestDb.AddDiscount(db, 2, 90m, rose);
                firstOrder = TestDb.AddDiscount(db, 3, 45m, rose);
                firstOrder.IsFirstOrder = true;
                db.SaveChanges();
                roseId = rose.Id;
                plainId = plain.Id;
            }

            // 30 % of 200 is 60, capped at 50.
            var best = new DiscountAtProduct(returning, new List<string>(), roseId).CalculateDiscount();
            Assert.Equal(new object[] { 200m, 50m, 150m, 30m, 3, (long)roseId },
                new object[] { best.priceBeforeDiscount, best.discountValue, best.priceAfterDiscount, best.discountPercentage, best.discountTypeId, best.productId });
            // The newcomer qualifies for the first-order 45 %: 200 less 90 is 110.
            Assert.Equal(110m, new DiscountAtProduct(newcomer, new List<string>(), roseId).CalculateDiscount().priceAfterDiscount);
            // A product with no applicable discount gives null rather than an unchanged price.
            Assert.Null(new DiscountAtProduct(newcomer, new List<string>(), plainId).CalculateDiscount());

            using (var db = new BGEntities())
            {
                // Once rose has an old price and the first-order discount excludes such products,
                // the newcomer falls back to the capped 150.
                db.Products.Find(roseId).OldPrice = 250m;
                db.Discounts.Find(firstOrder.DiscountUID).NotApplayToProductHaveOldPrice = true;
                db.SaveChanges();
            }
            Assert.Equal(150m, new DiscountAtProduct(newcomer, new List<string>(), roseId).CalculateDiscount().priceAfterDiscount);

            // A regular discount kept off products with an old price: the capped 30 % gives way to 40 off.
            using (var db = new BGEntities())
            {
                db.Discounts.Single(d => d.MaximumDiscountAmount == 50m).NotApplayToProductHaveOldPrice = true;
                db.SaveChanges();
            }
            Assert.Equal(160m, new DiscountAtProduct(returning, new List<string>(), roseId).CalculateDiscount().priceAfterDiscount);
        }

        [Fact]
        public void CouponProductDiscountPricesTheCartLineItCovers()
        {
            TestDb.Reset();
            int roseLine;
            // Customer 7's cart has a musk line and a rose line. ROSE10 and MUSK50 need their
            // codes, and an automatic 60 % rose discount is present too.
            using (var db = new BGEntities())
            {
                TestDb.AddLanguages(db);
                var rose = TestDb.AddProduct(db, 200m, "Rose");
                var musk = TestDb.AddProduct(db, 100m, "Musk");
                TestDb.AddCartLine(db, 7, musk, 1);
                roseLine = TestDb.AddCartLine(db, 7, rose, 1).Id;
                foreach (var pair in new[] { Tuple.Create("ROSE10", 10m, rose), Tuple.Create("MUSK50", 50m, musk) })
                {
                    var coupon = TestDb.AddDiscount(db, 3, pair.Item2, pair.Item3);
                    coupon.RequiresCouponCode = true;
                    coupon.CouponCode = pair.Item1;
                }
                TestDb.AddDiscount(db, 3, 60m, rose);
                db.SaveChanges();
            }

            // Without a product id, the calculator works from the cart and the given codes. Only
            // ROSE10 is given, so the rose line is priced at 200 less 10 %, 180, not at the
            // automatic 80, and MUSK50 plays no part.
            var result = new DiscountAtProduct(7, new List<string> { "ROSE10" }).CalculateDiscount();

            Assert.Equal(roseLine, result.cartItemId);
            Assert.Equal(180m, result.priceAfterDiscount);
            Assert.Equal(new[] { "ROSE10" }, result.coponCode);
        }

        [Fact]
        public void OrderDiscountIsTheLowestTotalItsRulesAllow()
        {
            TestDb.Reset();
            using (var db = new BGEntities())
            {
                TestDb.AddLanguages(db);
                var rose = TestDb.AddProduct(db, 60m, "Rose");
                // Two roses at 60 make 120 for both customers 7 and 8, and customer 8 also has an
                // order.
                TestDb.AddCartLine(db, 7, rose, 2);
                TestDb.AddCartLine(db, 8, rose, 2);
                TestDb.AddOrder(db, 8, rose);
                // The 10 % needs 120 and applies, giving 108. The fixed 50 needs 120.01 and misses
                // by a cent. The first-order 20 % gives 96, BIG needs its code, and the type-3 90
                // % is a product discount that stays out of order totals.
                TestDb.AddDiscount(db, 2, 10m).OrderMinimumAmount = 120m;
                var fixedAmount = TestDb.AddDiscount(db, 2, 0m);
                fixedAmount.UsePercentage = false;
                fixedAmount.DiscountAmount = 50m;
                fixedAmount.OrderMinimumAmount = 120.01m;
                TestDb.AddDiscount(db, 2, 20m).IsFirstOrder = true;
                var coupon = TestDb.AddDiscount(db, 2, 50m);
                coupon.RequiresCouponCode = true;
                coupon.CouponCode = "BIG";
                TestDb.AddDiscount(db, 3, 90m, rose);
                db.SaveChanges();
            }

            // Customer 7 has no order, so the first-order 20 % is lowest: 24 off 120.
            var firstOrder = new DiscountAtOrder(7, new List<string>()).CalculateDiscount();
            Assert.Equal(new[] { 120m, 24m, 96m }, new[] { firstOrder.priceBeforeDiscount, firstOrder.discountValue, firstOrder.priceAfterDiscount });
            Assert.Equal(2, firstOrder.discountTypeId);
            // Customer 8 is returning and gets the 10 %.
            Assert.Equal(108m, new DiscountAtOrder(8, new List<string>()).CalculateDiscount().priceAfterDiscount);
            // With a code list, only the named coupon counts: BIG gives 60, while an unknown code
            // gives null even though the automatic discounts would give 96 without codes.
            Assert.Equal(60m, new DiscountAtOrder(7, new List<string> { "BIG" }).CalculateDiscount().priceAfterDiscount);
            Assert.Null(new DiscountAtOrder(7, new List<string> { "NONE" }).CalculateDiscount());
        }

        [Fact]
        public void BuyNGetNFreeDiscountsTheCheapUnitOfEachWholeGroupOnce()
        {
            TestDb.Reset();
            int roseId, muskId, muskLine, musk10, plainId;
            using (var db = new BGEntities())
            {
                TestDb.AddLanguages(db);
                var musk = TestDb.AddProduct(db, 40m, "Musk");
                var rose = TestDb.AddProduct(db, 50m, "Rose");
                // Musk's line already holds a saved 10 % entry, 40 down to 36. The offer covers
                // both products and frees 1 unit for every 2 bought, so units are grouped in
                // threes.
                var tenOff = TestDb.AddDiscount(db, 3, 10m, musk);
                var saved = new[] { new DiscountAtProductModel { discountId = tenOff.DiscountUID, discountTypeId = 3, priceBeforeDiscount = 40m, priceAfterDiscount = 36m } };
                muskLine = TestDb.AddCartLine(db, 7, musk, 2, discountJson: JsonConvert.SerializeObject(saved)).Id;
                TestDb.AddCartLine(db, 7, rose, 2);
                var offer = TestDb.AddDiscount(db, 1, 100m, rose, musk);
                offer.Discount_ByNgetN_List.Add(new Discount_ByNgetN_List { BuyN = 2, GetNfree = 1 });
                db.SaveChanges();
                // Customer 8: seven roses priced by the better of two product discounts, and two cheap units not on the offer.
                var twoOffs = new[] { 45m, 48m }.Select((price, i) => new DiscountAtProductModel { discountId = 901 + i, discountTypeId = 3, priceBeforeDiscount = 50m, priceAfterDiscount = price });
                TestDb.AddCartLine(db, 8, rose, 7, discountJson: JsonConvert.SerializeObject(twoOffs));
                plainId = TestDb.AddCartLine(db, 8, TestDb.AddProduct(db, 10m, "Plain"), 2).ProductId;
                roseId = rose.Id;
                muskId = musk.Id;
                musk10 = tenOff.DiscountUID;
            }

            List<int> productIds;
            // RunDiscount runs twice on the same instance, and the second call's cart and product
            // ids are the ones checked.
            var offers = new DiscountBuyNGetNfree(7, new List<string>());
            offers.RunDiscount(out productIds, 1);
            var cart = offers.RunDiscount(out productIds, 1);

            // productIds lists the products the offer reached, while the cart comes back in rose,
            // musk order.
            Assert.Equal(new[] { muskId, roseId }, productIds.OrderBy(id => id));
            Assert.Equal(new[] { roseId, muskId }, cart.Select(c => c.ProductId));
            Assert.Empty(cart[0].productDiscountJSON);
            // Of the four units (50, 50, 36, 36) one whole group of three is made, and its cheapest unit is free.
            var muskDiscounts = cart[1].productDiscountJSON;
            Assert.Equal(new[] { 3, 1 }, muskDiscounts.Select(d => d.discountTypeId));
            Assert.Equal(musk10, muskDiscounts[0].discountId);
            Assert.Equal(new[] { 36m, 0m, 100m }, new[] { muskDiscounts[1].discountValue, muskDiscounts[1].priceAfterDiscount, muskDiscounts[1].discountPercentage });
            // The free unit is added to the musk line after its existing type-3 entry and carries
            // that line's cart item id.
            Assert.Equal(muskLine, muskDiscounts[1].cartItemId);

            // Two whole groups of roses, each with its free rose at the better price; the plain units are never free.
            var cart8 = new DiscountBuyNGetNfree(8, new List<string>()).RunDiscount(out productIds, 1);
            // Seven roses divide into two groups of three with one left over. The rose line's
            // Price shows 45 and the plain line keeps its untouched 10.
            Assert.Equal(new[] { 45m, 10m }, cart8.Select(c => c.Price));
            Assert.Equal(new[] { 45m, 45m }, cart8[0].productDiscountJSON.Where(d => d.discountTypeId == 1).Select(d => d.discountValue));
            Assert.Empty(cart8.Single(c => c.ProductId == plainId).productDiscountJSON);
        }
    }
}
