/*
 * Exercises the coupon business layer against a shop that AddShop rebuilds at the start of each
 * test. AddShop gives four customers two 100-priced roses each and registers seven coupons with
 * chosen usage rows. The tests then call DiscountCoupon_BL through Add and read the results back
 * through PendingRows and CartDiscounts. Answers from AddCustomerCoupoun are dictionaries keyed by
 * an integer code, so the tests check both the key and the value stored under it. AddShop must run
 * first in every test, because it also sets roseId.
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
    public class CouponTests
    {
        /// <summary>
        /// These constants are used as customer ids, so they match only if AddShop's four customers
        /// are numbered 1 to 4 in the order ann, bob, carol, dan are added.
        /// </summary>
        private const int Ann = 1, Bob = 2, Carol = 3, Dan = 4;
        private int roseId;

        /// <summary>
        /// Builds a coupon-only discount usable once under the given limitation. It adds a
        /// language-1 brief of the code plus " off", which GetCoupons shows when no brief exists in
        /// the requested language, and saves so the caller can use DiscountUID.
        /// </summary>
        private static Discount Coupon(BGEntities db, string code, int typeId, decimal percentage, DiscountsEnum limitation, params Product[] products)
        {
            var coupon = TestDb.AddDiscount(db, typeId, percentage, products);
            coupon.CouponCode = code;
            coupon.RequiresCouponCode = true;
            coupon.DiscountLimitationId = (int)limitation;
            coupon.LimitationTimes = 1;
            coupon.DiscountLanguages.Add(new DiscountLanguage { DiscountLanguageID = 1, DiscountBrief = code + " off" });
            db.SaveChanges();
            return coupon;
        }

        /// <summary>
        /// Ann, Bob (who has ordered), Carol and Dan, each with two roses (100 each) in the cart, and
        /// the shop's coupons.
        /// </summary>
        private void AddShop()
        {
            TestDb.Reset();
            using (var db = new BGEntities())
            {
                TestDb.AddLanguages(db);
                var rose = TestDb.AddProduct(db, 100m, "Rose");
                roseId = rose.Id;
                foreach (string name in new[] { "ann", "bob", "carol", "dan" })
                    TestDb.AddCartLine(db, TestDb.AddCustomer(db, name).Id, rose, 2);
                // Bob's order makes him a returning customer, which is why FIRST is refused to
                // him.
                TestDb.AddOrder(db, Bob, rose);
                var order10 = Coupon(db, "ORDER10", 2, 10m, DiscountsEnum.LIMITATION_WITH_CUSTOMER_ONETIME);
                order10.DiscountLanguages.Add(new DiscountLanguage { DiscountLanguageID = 2, DiscountBrief = "خصم عشرة" });
                var rose20 = Coupon(db, "ROSE20", 3, 20m, DiscountsEnum.LIMITATION_N_TIMES_PER_CUSTOMER, rose);
                // IsFirstOrder and OLD's EndDate are set after Coupon has saved, so the closing
                // SaveChanges is what stores them.
                Coupon(db, "FIRST", 2, 15m, (DiscountsEnum)88).IsFirstOrder = true;
                var once = Coupon(db, "ONCE", 2, 5m, DiscountsEnum.LIMITATION_N_TIMES_ONLY);
                Coupon(db, "ODD", 2, 5m, (DiscountsEnum)77);
                var old = Coupon(db, "OLD", 2, 5m, DiscountsEnum.LIMITATION_WITH_CUSTOMER_ONETIME);
                old.EndDate = DateTime.UtcNow.AddDays(-1);
                // Dan has used ONCE and ORDER10 and Ann has used ROSE20. Ann also holds an OLD row
                // with IsUsed left unset, which keeps the expired coupon in her list.
                db.Discount_CustomerCoupons.Add(new Discount_CustomerCoupons { DiscountId = once.DiscountUID, CustomerId = Dan, IsUsed = true });
                db.Discount_CustomerCoupons.Add(new Discount_CustomerCoupons { DiscountId = order10.DiscountUID, CustomerId = Dan, IsUsed = true });
                db.Discount_CustomerCoupons.Add(new Discount_CustomerCoupons { DiscountId = rose20.DiscountUID, CustomerId = Ann, IsUsed = true });
                db.Discount_CustomerCoupons.Add(new Discount_CustomerCoupons { DiscountId = old.DiscountUID, CustomerId = Ann });
                db.SaveChanges();
            }
        }

        private static Dictionary<int, object> Add(string code, int customerId, int languageId = 1)
        {
            return DiscountCoupon_BL.AddCustomerCoupoun(new CouponModel { couponCode = code, customerId = customerId }, languageId);
        }

        /// <summary>
        /// Counts a customer's coupon rows not yet marked used; an accepted coupon leaves one such
        /// row.
        /// </summary>
        private static int PendingRows(int customerId)
        {
            using (var db = new BGEntities())
                return db.Discount_CustomerCoupons.Count(c => c.CustomerId == customerId && !c.IsUsed);
        }

        /// <summary>
        /// Reads the discount entries saved as JSON on the customer's cart line; Single throws
        /// unless there is exactly one line, which holds for every AddShop customer.
        /// </summary>
        private List<DiscountAtProductModel> CartDiscounts(int customerId)
        {
            using (var db = new BGEntities())
                return JsonConvert.DeserializeObject<List<DiscountAtProductModel>>(db.ShoppingCartItems.Single(l => l.CustomerId == customerId).ProductDiscountJSON);
        }

        [Fact]
        public void DiscountTypeOfACurrentCode()
        {
            AddShop();
            // Live codes give their discount type, 3 for the product coupon and 2 for the order
            // coupon; an expired or unknown code gives 0.
            Assert.Equal(3, DiscountCoupon_BL.GetDiscountTypeId("ROSE20"));
            Assert.Equal(2, DiscountCoupon_BL.GetDiscountTypeId("ORDER10"));
            Assert.Equal(0, DiscountCoupon_BL.GetDiscountTypeId("OLD"));
            Assert.Equal(0, DiscountCoupon_BL.GetDiscountTypeId("NOPE"));
        }

        [Fact]
        public void CustomerCouponsWithDescriptionsAndTheActiveOnes()
        {
            AddShop();
            Assert.Equal(201, Add("ORDER10", Ann).Keys.First());

            // Sorting by discountId follows creation order, and only coupons Ann has a row for
            // appear. In language 2 only ORDER10 has its own brief, ROSE20 is used but still
            // active, and OLD is inactive because it has ended.
            var all = DiscountCoupon_BL.GetCoupons(Ann, 2).OrderBy(c => c.discountId).ToList();
            Assert.Equal(new[] { "ORDER10", "ROSE20", "OLD" }, all.Select(c => c.couponCode));
            Assert.Equal(new[] { "خصم عشرة", "ROSE20 off", "OLD off" }, all.Select(c => c.couponDescription));
            Assert.Equal(new[] { false, true, false }, all.Select(c => c.isUsed));
            Assert.Equal(new[] { true, true, false }, all.Select(c => c.isActive));

            // Only ORDER10 is both unused and current for Ann, so it is her single active coupon.
            var active = DiscountCoupon_BL.GetActiveCoupons(Ann, 1).Single();
            Assert.Equal(new object[] { "ORDER10", "ORDER10 off", true, Ann }, new object[] { active.couponCode, active.couponDescription, active.IsPercentage, active.customerId });
        }

        [Fact]
        public void RefusedCouponsAnswerWithTheirCodeAndKeepNoRow()
        {
            AddShop();
            // A used coupon is refused both when the customer used it himself (ROSE20, ORDER10)
            // and, for ONCE, when another customer (Dan) used it.
            Assert.Equal("wrong or expired this coupon code ..", Add("NOPE", Carol)[504]);
            Assert.Equal("رمز القسيمة خاطئ أو منتهي الصلاحية", Add("OLD", Carol, 2)[504]);
            Assert.Equal("wrong or expired this coupon code ..", Add("FIRST", Bob)[409]);
            Assert.Equal("this coupon code already used", Add("ONCE", Carol)[409]);
            Assert.Equal("this coupon code already used", Add("ROSE20", Ann)[409]);
            Assert.Equal("this coupon code already used", Add("ORDER10", Dan)[409]);
            Assert.Equal("User limitation types not defined", Add("ODD", Carol)[404]);
            Assert.Equal(0, PendingRows(Carol));
            Assert.Equal(0, PendingRows(Bob));
            Assert.Equal(0, PendingRows(Dan));

            // An extra 30 % type-2 discount with no coupon code would take the 200 cart to 140,
            // below ORDER10's 180. With it in place, ORDER10 is refused under 501.
            using (var db = new BGEntities())
                TestDb.AddDiscount(db, 2, 30m);
            var refused = Add("ORDER10", Carol);
            Assert.Equal("Can't apply coupon now.", refused.Single().Value);
            Assert.Equal(501, refused.Single().Key);
            Assert.Equal(0, PendingRows(Carol));
        }

        [Fact]
        public void AcceptedCouponsKeepOnePendingRowAndPriceTheOrderOrTheCart()
        {
            AddShop();
            // Adding the same code twice still leaves a single pending row.
            var first = Add("ORDER10", Carol);
            Add("ORDER10", Carol);

            Assert.Equal(new[] { 201, 200 }, first.Keys);
            var order = (DiscountAtOrderModel)first[201];
            // Two roses at 100 make 200, and 10 % off gives 180.
            Assert.Equal(new[] { 200m, 180m }, new[] { order.priceBeforeDiscount, order.priceAfterDiscount });
            Assert.Equal("ORDER10", ((IList<CouponModel>)first[200]).Single().couponCode);
            Assert.Equal(1, PendingRows(Carol));

            // A product coupon answers only with the coupon list and prices the cart line instead:
            // 20 % off a 100 rose gives 80 per unit.
            var product = Add("ROSE20", Dan);
            Assert.Equal(200, product.Keys.Single());
            var entry = CartDiscounts(Dan).Single();
            Assert.Equal(new object[] { 80m, 3, (long)roseId }, new object[] { entry.priceAfterDiscount, entry.discountTypeId, entry.productId });
            Assert.Equal(1, PendingRows(Dan));
            Add("FIRST", Dan);
            Assert.Equal(1, PendingRows(Dan));
        }

        [Fact]
        public void RemovedCouponLeavesTheCartAndAnAutomaticDiscountTakesItsPlace()
        {
            // Dan's line first gets a saved type-1 entry, so deleting the coupon must keep entries
            // it did not add.
            AddShop();
            int automatic, offer;
            using (var db = new BGEntities())
            {
                automatic = TestDb.AddDiscount(db, 3, 10m, db.Products.Find(roseId)).DiscountUID;
                offer = TestDb.AddDiscount(db, 1, 100m, db.Products.Find(roseId)).DiscountUID;
                var saved = new[] { new DiscountAtProductModel { discountId = offer, discountTypeId = 1, priceBeforeDiscount = 100m, priceAfterDiscount = 100m } };
                db.ShoppingCartItems.Single(l => l.CustomerId == Dan).ProductDiscountJSON = JsonConvert.SerializeObject(saved);
                db.SaveChanges();
            }
            // ROSE20's id is read from Ann's list, where she holds a row for it.
            int rose20 = DiscountCoupon_BL.GetCoupons(Ann, 1).Single(c => c.couponCode == "ROSE20").discountId;
            Add("ROSE20", Dan);
            Assert.Contains(CartDiscounts(Dan), d => d.discountId == rose20);

            // Deleting answers with Dan's remaining active coupons, none here, and reprices the
            // line: the offer entry stays and the automatic 10 % gives 90.
            var active = DiscountCoupon_BL.DeleteCustomerCoupoun("ROSE20", Dan, 1);

            Assert.Empty(active);
            Assert.Equal(0, PendingRows(Dan));
            var left = CartDiscounts(Dan);
            Assert.DoesNotContain(left, d => d.discountId == rose20);
            Assert.Contains(left, d => d.discountId == offer);
            Assert.Equal(90m, Assert.Single(left, d => d.discountId == automatic).priceAfterDiscount);
            // An unknown code is reported by throwing, with the message in the requested language.
            var error = Assert.Throws<Exception>(() => DiscountCoupon_BL.DeleteCustomerCoupoun("NOPE", Dan, 2));
            Assert.Equal("رمز القسيمة خاطئ أو منتهي الصلاحية", error.Message);
        }
    }
}
