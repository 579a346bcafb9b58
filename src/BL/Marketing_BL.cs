/*
 * Writes fbq tracking scripts into fixed .js files under /Language/En for the add-to-cart and
 * purchase events. AddToCart_Track gathers the product ids of one customer's shopping cart, and
 * Purchase_Track gathers the product ids and total of one order. Each builds a script string and
 * hands it, with a mapped path, to CreateFile. CreateFile overwrites the target under a single
 * lock, so each file holds only the last script written. Both trackers need a live HttpContext to
 * map their paths.
 */
using AlriLio.EF;
using AlriLio.Models;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Web;

namespace AlriLio.BL
{
    public class Marketing_BL
    {
        #region Track Customer adding to Cart
        /// <summary>
        /// Rewrites the shared AddToCart script with the product ids in this customer's cart. Each
        /// call overwrites the file, so it reflects only the latest customer to change a cart.
        /// </summary>
        public static void AddToCart_Track(int CustomerId)
        {
            using (BGEntities db = new BGEntities())
            {
                #region Get Total Order
                decimal orderTotal = ShoppingCart_BL.GetShoppingCart(CustomerId, (int)ShoppingCartType.ShoppingCart, 2)
                              .Sum(r => ((decimal)r.Quantity * r.Price));
                var OrderTotal = Convert.ToString(orderTotal);
                #endregion

                #region Create File
                // HttpContext.Current must be set. Outside a web request MapPath throws, and the
                // caller's cart add stands without the script.
                CreateFile(
                       "<script>" +
                       "fbq('track', 'AddToCart', {" +
                       "content_ids:" +
                       "[" + CreateProductIds(CustomerId) + "]" +
                     "," +
                     "content_type: 'product'" +
                       "});" +
                   "</script>",
                   HttpContext.Current.Server.MapPath("/Language/En/TrackAddToCart.js")
               );
                #endregion
            }
        }
        #endregion

        #region Create Product Ids
      
        /// <summary>
        /// Returns the cart's product ids as a comma list, one per line in the order the query
        /// returns them: lines for products 5, 9 and 5 give "5,9,5", and an empty cart gives an
        /// empty string, making content_ids an empty array.
        /// </summary>
        private static String CreateProductIds(int CustomerId)
        {
            using (BGEntities db = new BGEntities())
            {
                var ProductIds = "";
                // Only the shopping cart is read, so wishlist products stay out of the AddToCart
                // ids.
                var _ShoppingCart = db.ShoppingCartItems.Where(d => d.CustomerId == CustomerId && d.ShoppingCartTypeId == (int)ShoppingCartType.ShoppingCart).ToList();
                ArrayList productIdsList = new ArrayList();
                foreach (var item in _ShoppingCart)
                {
                    productIdsList.Add(item.ProductId);
                }
                // The ids are boxed in the ArrayList and converted back to int one by one.
                object[] productIds = productIdsList.ToArray();
                int[] producIdInt = new int[productIds.Length];
                for (int i = 0; i < productIds.Length; i++)
                {
                    producIdInt[i] = Convert.ToInt32(productIds[i]);
                }
                for (int i = 0; i < producIdInt.Length; i++)
                {
                    // value ends up as the count minus one, so every id but the last is followed
                    // by a comma: with three ids, indexes 0 and 1 get one and index 2 does not.
                    int value = producIdInt.Length;
                    ProductIds += producIdInt[i].ToString();
                    value--;
                    if (i < value)
                    {
                        ProductIds += ",";
                    }
                }
                return ProductIds;
            }
        }
        /// <summary>
        /// Uses the same joining as CreateProductIds, over the items of one order instead of a
        /// cart; an order with no items gives an empty string.
        /// </summary>
        private static String CreateProductPurchaseIds(int OrderId)
        {
            using (BGEntities db = new BGEntities())
            {
                var ProductIds = "";
                var _ShoppingCart = db.OrderItems.Where(d => d.OrderId == OrderId).ToList();
                ArrayList productIdsList = new ArrayList();
                foreach (var item in _ShoppingCart)
                {
                    productIdsList.Add(item.ProductId);
                }
                object[] productIds = productIdsList.ToArray();
                int[] producIdInt = new int[productIds.Length];
                for (int i = 0; i < productIds.Length; i++)
                {
                    producIdInt[i] = Convert.ToInt32(productIds[i]);
                }
                for (int i = 0; i < producIdInt.Length; i++)
                {
                    int value = producIdInt.Length;
                    ProductIds += producIdInt[i].ToString();
                    value--;
                    if (i < value)
                    {
                        ProductIds += ",";
                    }
                }
                return ProductIds;
            }

        }
        #endregion
        #region Purchase_Track
        /// <summary>
        /// orderTotal is written with decimal.ToString(), which follows the current thread culture,
        /// and the currency is fixed at EGP. Like AddToCart_Track, this needs HttpContext.Current
        /// to map the path.
        /// </summary>
        public static void Purchase_Track(int orderId, decimal orderTotal)
        {
            using (BGEntities db = new BGEntities())
            {
          
                #region Create File
                CreateFile(
                    "<script>" +
                    "fbq('track', 'Purchase', {" +
                    "content_ids:" +
                    "[" + CreateProductPurchaseIds(orderId) + "]" +
                  "," +
                  "value:"+ orderTotal.ToString()+"," +
                  "currency: 'EGP'," +
                  "content_type: 'product'," +
                    "});" +
                "</script>",
                    HttpContext.Current.Server.MapPath("/Language/En/TrackPurchase.js")
                );
                #endregion
            }
        }
        #endregion

        #region CreateFile()
        /// <summary>
        /// One static lock serves every path, so writes to different files also wait for each
        /// other; it orders threads within this application domain only.
        /// </summary>
        private static readonly object createFileLock = new object();

        public static void CreateFile(String txt, String strFileName)
        {
            // Passing false overwrites the file. Requests that write at the same time take turns,
            // so their writes do not collide.
            lock (createFileLock)
            {
                // StreamWriter creates the file when it is missing and truncates it otherwise; the
                // directory must already exist or the constructor throws.
                using (StreamWriter outfile = new StreamWriter(strFileName, false))
                {
                    outfile.Write(txt);
                    outfile.Close();
                    outfile.Dispose();
                }
            }
        }
        #endregion
    }
}
