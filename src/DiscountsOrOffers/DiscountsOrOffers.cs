/*
 * Holds a base class for discount calculators plus per-unit cart records. Subclasses supply the
 * discounts read from the database, the calculation itself and a note. The shared helpers convert
 * between amounts and percentages, split cart lines into one record per unit, and total a cart
 * using the prices after discount recorded in each item's productDiscountJSON. Passing a discount
 * to TotalCartItemPrice leaves that discount's own entries out, so a total can be worked out as if
 * it had not been applied.
 */
using AlriLio.EF;
using AlriLio.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlriLio.DiscountsOrOffers
{
    /// <summary>
    /// One unit of a cart line as built by breakShoppingCart, with qty 1 and the discount entries
    /// of the line it came from.
    /// </summary>
    public class TempShoppingCart
    {
        public TempShoppingCart()
        {
            this.productDiscountJSON = new List<DiscountAtProductModel>();
        }
        public int id { get; set; }
        public int cartId { get; set; }
        public int productId { get; set; }
        public int qty { get; set; }
        public decimal price { get; set; }
        public string note { get; set; }
        public List<DiscountAtProductModel> productDiscountJSON { get; set; } = new List<DiscountAtProductModel>();
    }
    public abstract class DiscountsOrOffers<TEntity> where TEntity : class
    {

        internal abstract List<Discount> GetDiscounts(BGEntities dbContext);

        public abstract TEntity CalculateDiscount();

        internal abstract string AnotherNote(long id, BGEntities dbContext);

        protected Decimal DiscountValue(Discount discount, Decimal price)
        {
            if (discount.UsePercentage)
            {
                // For example, price 200 at 15 percent gives 30; if MaximumDiscountAmount is 20,
                // then 20 is returned instead. A cap that converts to zero or less is ignored.
                var discountAmount = price * (decimal)discount.DiscountPercentage / 100;
                if (Convert.ToDecimal(discount.MaximumDiscountAmount) > 0 && discount.MaximumDiscountAmount < discountAmount)

                    return Convert.ToDecimal(discount.MaximumDiscountAmount);
                else
                    return discountAmount;
            }
            else
            {
                // A fixed amount is returned as it is, without comparing it to the price.
                return discount.DiscountAmount;
            }
        }

        protected Decimal DiscountValue(Decimal productPrice, Decimal discountPercentage)
        {
            // The percentage is taken as a fraction here, not divided by 100: 0.1 with price 50
            // gives 5.
            return discountPercentage * productPrice;
        }
        protected Decimal DiscountPercentage(Discount discount, Decimal price)
        {
            if (discount.UsePercentage)
            {
                return discount.DiscountPercentage;
            }
            else
            {
                // A fixed amount becomes a percentage of the price: 30 off 200 gives 15. A price
                // of zero throws DivideByZeroException.
                return (discount.DiscountAmount / price * 100);
            }
        }
        protected Decimal DiscountPercentage(Decimal totalProductPrice, Decimal productPrice)
        {
            // Gives the first price as a percentage of the second: 150 against 200 gives 75. A
            // zero productPrice throws.
            return totalProductPrice / productPrice * 100;
        }

        //break the shopping cart records to represent an instance per actual unit, which helps later in calculatino of the discount
        protected List<TempShoppingCart> breakShoppingCart(List<C_Customer_ShoppingCartItem> shoppingCart)
        {
            List<TempShoppingCart> newItems = new List<TempShoppingCart>();
            // Ids start at 1 and run on across all lines. A cart with 2 of product A and 1 of
            // product B yields three units with ids 1, 2 and 3. A line with quantity zero or less
            // adds no units.
            int i = 1;
            for (int ix = 0; ix < shoppingCart.Count; ix++)
            {
                C_Customer_ShoppingCartItem item = shoppingCart[ix];
                for (int iq = 0; iq < item.Quantity; iq++)
                {
                    newItems.Add(new TempShoppingCart { id = i++, cartId = item.CartItemUID, productId = item.ProductId, price = item.Price, qty = 1, productDiscountJSON = item.productDiscountJSON });
                }
            }

            return newItems;
        }

        protected decimal TotalCartItemPrice(Discount discount, List<C_Customer_ShoppingCartItem> shoppingCart)
        {
            var totalshippingCartAmount = new decimal();
            shoppingCart.ForEach(cart =>
            {
                if (cart.productDiscountJSON.Count > 0)
                {

                    var cartItemDiscountList = cart.productDiscountJSON;

                    // Passing null keeps every entry.
                    if (discount != null)
                        cartItemDiscountList = cart.productDiscountJSON.Where(x => x.discountId != discount.DiscountUID).ToList();

                    // The lowest price after discount of each type among the remaining entries
                    // is taken, and those are added up over the types; if that is zero or less,
                    // the catalogue price is used instead.
                    var pricesLeft = cartItemDiscountList.GroupBy(x => x.discountTypeId).Sum(g => g.Min(x => x.priceAfterDiscount));
                    // For example, type 1 entries at 80 and 90 plus a type 2 entry at 70 give 80 +
                    // 70 = 150 per unit. If the filter leaves no entries, the sum is 0 and the
                    // catalogue price applies.
                    if (pricesLeft > 0)
                    {

                        totalshippingCartAmount += cart.Quantity * pricesLeft;
                    }
                    else
                    {
                        totalshippingCartAmount += cart.Quantity * cart.Price;
                    }

                }
                else
                {
                    totalshippingCartAmount += cart.Quantity * cart.Price;
                }
            });
            return totalshippingCartAmount;
        }
        protected decimal TotalCartItemPrice(Discount discount, List<TempShoppingCart> shoppingCart)
        {
            var totalshippingCartAmount = new decimal();
            shoppingCart.ForEach(cart =>
            {
                if (cart.productDiscountJSON.Count > 0)
                {

                    var cartItemDiscountList = cart.productDiscountJSON;

                    if (discount != null)
                        cartItemDiscountList = cart.productDiscountJSON.Where(x => x.discountId != discount.DiscountUID).ToList();

                    // Unlike the overload above, the remaining entries are summed with no grouping
                    // by type: entries at 80 and 70 give 150 per unit.
                    if (cartItemDiscountList.Sum(x => x.priceAfterDiscount) > 0)
                    {

                        totalshippingCartAmount += cart.qty * cartItemDiscountList.Sum(x => x.priceAfterDiscount);
                    }
                    else
                    {
                        totalshippingCartAmount += cart.qty * cart.price;
                    }

                }
                else
                {
                    totalshippingCartAmount += cart.qty * cart.price;
                }
            });
            return totalshippingCartAmount;
        }

        protected decimal TotalCartItemPrice(List<TempShoppingCart> shoppingCart)
        {
            var totalshippingCartAmount = new decimal();
            shoppingCart.ForEach(cart =>
            {
                if (cart.productDiscountJSON.Count > 0)
                {
                    // No discount is left out here, and there is no fallback to the unit price
                    // when the sum is zero.
                    totalshippingCartAmount += cart.qty * cart.productDiscountJSON.Sum(x => x.priceAfterDiscount);
                }
                else
                {
                    totalshippingCartAmount += cart.qty * cart.price;
                }
            });
            return totalshippingCartAmount;
        }
        protected decimal GetProductPrice(long productId, List<C_Customer_ShoppingCartItem> shoppingCart)
        {
            if (shoppingCart.Count > 0)
            {
                // SingleOrDefault throws InvalidOperationException if two lines hold the same
                // product, so each product must appear on at most one line.
                var cartItem = shoppingCart.SingleOrDefault(x => x.ProductId == productId);
                if (cartItem == null)
                {
                    return 0;
                }
                // The result is 0 when the cart is empty, the product is absent, or its line has
                // no discount entries.
                if (cartItem.productDiscountJSON.Count > 0)
                {
                    return cartItem.productDiscountJSON.Sum(x => x.priceAfterDiscount); // because the price is the same for all the item in the cart
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

    }
}
