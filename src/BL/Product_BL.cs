/*
 * Builds catalogue product views: one product, the products of a category, all products, and up to
 * ten related products. Each method opens its own BGEntities context and, when the customer id is
 * not -1, loads that customer's shopping cart rows and splits them into cart ids (type 1) and wish
 * list ids (type 0). Each selected product is handed with both id lists to ProductProvider, which
 * builds the returned entity. The final ToList of each method runs those fill calls inside the
 * using block, while the context they are given is still open.
 */
using AlriLio.EF;
using AlriLio.Models;
using AlriLio.Providers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlriLio.BL
{
    public class Product_BL
    {
        /// <summary>
        /// A CustomerID of -1 means no customer: no cart query runs and both id lists are passed to
        /// the provider empty.
        /// </summary>
        public static C_Product GetProductEntity(int ProductUID, int LanguageID, int CustomerID)
        {
            using (BGEntities dbContext = new BGEntities())
            {
                #region WishList Products
                List<int> cartListProducts = new List<int>();
                List<int> wishListProducts = new List<int>();

                if (CustomerID != -1)
                {
                    int customerid = Convert.ToInt32(CustomerID);
                    // The customer's rows are read once, then split in memory; rows whose type is
                    // neither 0 nor 1 fall into neither list. For example, rows (product 5, type
                    // 1), (7, 0) and (5, 0) give cart [5] and wish list [7, 5].
                    var customerShoppingCart = dbContext.ShoppingCartItems.Where(w => w.CustomerId == customerid).Select(s => new { s.ProductId, s.ShoppingCartTypeId }).ToList();
                    cartListProducts = customerShoppingCart.Where(w => w.ShoppingCartTypeId == 1).Select(s => s.ProductId).ToList();
                    wishListProducts = customerShoppingCart.Where(w => w.ShoppingCartTypeId == 0).Select(s => s.ProductId).ToList();
                }
                #endregion

                // Only the first category mapping of the product is used. If the product is
                // missing, unpublished or deleted, product is null and so is the result.
                var product = dbContext.Product_Category_Mapping.FirstOrDefault(p => p.Product.Id == ProductUID && p.Product.Published == true && p.Product.Deleted == false);

                // The provider receives null when no mapping matched, so it must handle a null
                // product.
                return ProductProvider.Fill_ProductEntity(dbContext, product != null ? product.Product : null, LanguageID, CustomerID, wishListProducts, cartListProducts);

            }
        }

        /// <summary>
        /// CustomerID defaults to -1, so callers that pass no customer get the empty cart and wish
        /// lists.
        /// </summary>
        public static List<C_ProductList> GetProductsList(int CategoryID, int LanguageID, int CustomerID = -1)
        {
            using (BGEntities dbContext = new BGEntities())
            {
                #region WishList Products
                List<int> cartListProducts = new List<int>();
                List<int> wishListProducts = new List<int>();

                if (CustomerID != -1)
                {
                    int customerid = Convert.ToInt32(CustomerID);
                    var customerShoppingCart = dbContext.ShoppingCartItems.Where(w => w.CustomerId == customerid).Select(s => new { s.ProductId, s.ShoppingCartTypeId }).ToList();
                    cartListProducts = customerShoppingCart.Where(w => w.ShoppingCartTypeId == 1).Select(s => s.ProductId).ToList();
                    wishListProducts = customerShoppingCart.Where(w => w.ShoppingCartTypeId == 0).Select(s => s.ProductId).ToList();
                }
                #endregion

                // A CategoryID of zero or less skips the category filter and lists every published
                // product, once however many categories it is in. ToList() ends the database
                // query, so filling entities and sorting by DisplayOrder happen in memory.
                return dbContext.Product_Category_Mapping.Where(w => w.Product.Published == true && w.Product.Deleted == false)
                    .WhereIf(() => CategoryID > 0, x => x.Category.Id == CategoryID).ToList().Select(s => s.Product).Distinct().Select(s => ProductProvider.Fill_ProductEntity_List(dbContext, s, LanguageID, CustomerID, wishListProducts, cartListProducts))
                    .OrderBy(o => o.DisplayOrder).ToList();
            }
        }
        /// <summary>
        /// Gives the same result as GetProductsList called with a CategoryID of zero or less.
        /// </summary>
        public static List<C_ProductList> GetAllProductsList(int LanguageID, int CustomerID = -1)
        {
            using (BGEntities dbContext = new BGEntities())
            {
                #region WishList Products
                List<int> cartListProducts = new List<int>();
                List<int> wishListProducts = new List<int>();

                if (CustomerID != -1)
                {
                    int customerid = Convert.ToInt32(CustomerID);
                    var customerShoppingCart = dbContext.ShoppingCartItems.Where(w => w.CustomerId == customerid).Select(s => new { s.ProductId, s.ShoppingCartTypeId }).ToList();
                    cartListProducts = customerShoppingCart.Where(w => w.ShoppingCartTypeId == 1).Select(s => s.ProductId).ToList();
                    wishListProducts = customerShoppingCart.Where(w => w.ShoppingCartTypeId == 0).Select(s => s.ProductId).ToList();
                }
                #endregion

                // One entry is built per product, so a product in two categories appears once in
                // the result.
                return dbContext.Product_Category_Mapping.Where(w => w.Product.Published == true && w.Product.Deleted == false).ToList()
                    .Select(s => s.Product).Distinct().Select(s => ProductProvider.Fill_ProductEntity_List(dbContext, s, LanguageID, CustomerID, wishListProducts, cartListProducts))
                    .OrderBy(o => o.DisplayOrder).ToList();
            }
        }

        /// <summary>
        /// Here customerId has no default, and -1 still means no customer.
        /// </summary>
        public static List<C_ProductList> GetRelatedProducts(int ProductID, int LanguageID, int customerId)
        {
            using (BGEntities dbContext = new BGEntities())
            {
                #region Customer WishList
                List<int> cartListProducts = new List<int>();
                List<int> wishListProducts = new List<int>();

                if (customerId != -1)
                {
                    int customerid = Convert.ToInt32(customerId);
                    // This query has no ToList, so each of the two lists below sends its own
                    // database query for the customer's rows.
                    var customerShoppingCart = dbContext.ShoppingCartItems.Where(w => w.CustomerId == customerid).Select(s => new { s.ProductId, s.ShoppingCartTypeId });
                    cartListProducts = customerShoppingCart.Where(w => w.ShoppingCartTypeId == 1).Select(s => s.ProductId).ToList();
                    wishListProducts = customerShoppingCart.Where(w => w.ShoppingCartTypeId == 0).Select(s => s.ProductId).ToList();
                }
                #endregion

                // Only links where ProductID is ProductId1 are followed; a link stored the other
                // way round is not found. An empty id list makes the next query match no mappings
                // and return an empty list, and a related product with no category mapping is
                // never returned.
                var ProdRelated = dbContext.RelatedProducts.Where(pc => pc.ProductId1 == ProductID).Select(pc => pc.ProductId2).ToList();

                // The published and deleted filter runs in memory after loading every mapping for
                // the related ids, and Take(10) counts products, so a product listed in several
                // categories fills one of the ten slots.
                return dbContext.Product_Category_Mapping.Where(x => ProdRelated.Contains(x.ProductId)).ToList()
                    .Where(w => w.Product.Published && !w.Product.Deleted).Select(w => w.Product).Distinct().ToList()
                    .Take(10)
                    .Select(p => ProductProvider.Fill_ProductEntity_List(dbContext, p, LanguageID, customerId, wishListProducts, cartListProducts))
                    .ToList();
            }
        }
    }
}
