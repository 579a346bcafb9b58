/*
 * Turns a placed order back into shopping-cart rows, and builds and sends the two order e-mails.
 * ReturnOrderToCart opens its own context. The two mail methods take a context and an order from
 * the caller. Each reads an HTML template from the site's MailTemplates folder, replaces its
 * @@...@@ markers, and fills @@OrderDetails@@ with the item table from GetProductHTNL. Template
 * paths, the server name and image URLs come from HttpContext.Current, so the mail methods need a
 * live web request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using AlriLio.EF;

namespace AlriLio.BL
{
    public class Order_BL
    {
        /// <summary>
        /// Marks the order deleted and copies each of its items into a new cart row for the same
        /// customer. It returns false, and changes nothing, when no undeleted order has that ID.
        /// </summary>
        public static bool ReturnOrderToCart(int OrderID)
        {
            var result = false;
            using (var dbcontext = new BGEntities())
            {
                var OrderEntity = dbcontext.Orders.Where(w => w.Deleted == false && w.OrderUID == OrderID).FirstOrDefault();
                if (OrderEntity != null)
                {
                    OrderEntity.Deleted = true;
                    foreach (var item in OrderEntity.OrderItems)
                    {
                        // Attributes are copied as they are from the item's AttributesXml into
                        // AttributesJSON. Each row goes to store 0 as a plain shopping-cart entry.
                        ShoppingCartItem _shoppingCartItemEntity = new ShoppingCartItem()
                        {
                            CustomerId = OrderEntity.CustomerId,
                            ProductId = item.ProductId,
                            Quantity = item.Quantity,
                            StoreId = 0,
                            ShoppingCartTypeId = (int)ShoppingCartType.ShoppingCart,
                            AttributesJSON = item.AttributesXml,
                            CreatedOnUtc = DateTime.UtcNow,
                            UpdatedOnUtc = DateTime.UtcNow
                        };
                        dbcontext.ShoppingCartItems.Add(_shoppingCartItemEntity);
                        // Saving inside the loop commits each cart row as it is built. Because the
                        // context tracks the order, the first save also writes the Deleted flag
                        // set above.
                        dbcontext.SaveChanges();
                    }
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Sends the new-order notice to the address in the ContactMail setting. It includes the
        /// customer's name, e-mail and VAT number, and the billing city, address and phone.
        /// </summary>
        public static void SendOrderMail(BGEntities dbcontext, Order OrderEntity)
        {
            string AdminMail = Common.GeneralUtilities.AppSettings("ContactMail");
            string SenderMail = Common.GeneralUtilities.AppSettings("Sender");
            string Subject = Common.GeneralUtilities.AppSettings("ProjectName") + " -  New order #" + OrderEntity.OrderGuidInt + " placed";


            string ContentBody2;

            // MapPath resolves the template against the site root, which needs HttpContext.Current
            // to be set, so this works only during a request.
            var ReadMailContentFile = File.OpenText(HttpContext.Current.Server.MapPath("/Admins/MailTemplates/OrderMail.aspx"));

            //get data
            var list2 = dbcontext.Customers.Where(x => x.Id == OrderEntity.CustomerId).ToList();
            // The billing address must exist, because its City, Address1 and PhoneNumber are read
            // below without a null check.
            var list3 = dbcontext.Addresses.Where(x => x.Id == OrderEntity.BillingAddressId).FirstOrDefault();

            ContentBody2 = ReadMailContentFile.ReadToEnd();
            ContentBody2 = ContentBody2.Replace("@@ServerName@@", HttpContext.Current.Request.ServerVariables["Server_Name"]);
            ContentBody2 = ContentBody2.Replace("@@ProjectName@@", Common.GeneralUtilities.AppSettings("ProjectName"));
            ContentBody2 = ContentBody2.Replace("@@OrderID@@", OrderEntity.OrderUID.ToString());
            // Customer-entered values are HTML-encoded before they go into the template, so markup
            // characters in them show as text.
            ContentBody2 = ContentBody2.Replace("@@FirstName@@", HttpUtility.HtmlEncode(OrderEntity.Customer.FirstName));
            ContentBody2 = ContentBody2.Replace("@@LastName@@",  HttpUtility.HtmlEncode(OrderEntity.Customer.LastName));
            // A null or empty VAT number is written as an empty string.
            ContentBody2 = ContentBody2.Replace("@@VatNumber@@", OrderEntity.VatNumber == "" || OrderEntity.VatNumber==null ? "" : HttpUtility.HtmlEncode(OrderEntity.VatNumber));
            ContentBody2 = ContentBody2.Replace("@@Email@@",  HttpUtility.HtmlEncode(OrderEntity.Customer.Email));
            ContentBody2 = ContentBody2.Replace("@@City@@",  HttpUtility.HtmlEncode(list3.City));
            ContentBody2 = ContentBody2.Replace("@@Address@@",  HttpUtility.HtmlEncode(list3.Address1));
            ContentBody2 = ContentBody2.Replace("@@Mobile@@", HttpUtility.HtmlEncode(list3.PhoneNumber));

            var Item_Details = "";
            Item_Details = GetProductHTNL(dbcontext, OrderEntity);
            ContentBody2 = ContentBody2.Replace("@@OrderDetails@@", Item_Details);
            // The date is UTC moved two hours ahead, formatted with the current culture's default
            // date format.
            ContentBody2 = ContentBody2.Replace("@@Date@@", Convert.ToString(DateTime.UtcNow.AddHours(2)));

            // Port, SSL and default-credential flags are parsed from settings at send time. A
            // missing or malformed value makes Convert throw before any mail goes out.
            Common.SendMail.SendSMTPEmail_English(SenderMail, AdminMail, Subject,
             ContentBody2, Common.GeneralUtilities.AppSettings("SMTP"), Common.GeneralUtilities.AppSettings("MailUsername"), Common.GeneralUtilities.AppSettings("MailPassword"),
             Convert.ToInt32(Common.GeneralUtilities.AppSettings("OutPort")), Common.GeneralUtilities.AppSettings("Domain"), Convert.ToBoolean(Common.GeneralUtilities.AppSettings("EnabelSsl")), Convert.ToBoolean(Common.GeneralUtilities.AppSettings("UseDefaultCredentials")), "");

        }


        /// <summary>
        /// Sends the order summary to the customer's own e-mail address and greets them by the
        /// first name of the matching customer row.
        /// </summary>
        public static void SendOrderConfirmationMail(BGEntities dbcontext, Order OrderEntity)
        {
            string UserRegisteredEmail = OrderEntity.Customer.Email;
            string SenderMail = Common.GeneralUtilities.AppSettings("Sender");
            string Subject = Common.GeneralUtilities.AppSettings("ProjectName") + " - order #" + OrderEntity.OrderGuidInt + " placed";


            string ContentBody2 = File.OpenText(HttpContext.Current.Server.MapPath("/Admins/MailTemplates/OrderMailConfirmation.aspx")).ReadToEnd();

            //get data
            List<Customer> _CustomerInformationList = dbcontext.Customers.Where(x => x.Id == OrderEntity.CustomerId).ToList();

            ContentBody2 = ContentBody2.Replace("@@ServerName@@", HttpContext.Current.Request.ServerVariables["Server_Name"]);
            ContentBody2 = ContentBody2.Replace("@@OrderID@@", OrderEntity.OrderUID.ToString());
            ContentBody2 = ContentBody2.Replace("@@ProjectName@@", Common.GeneralUtilities.AppSettings("ProjectName"));
            // Only the first matching customer's first name is used.
            ContentBody2 = ContentBody2.Replace("@@Name@@", HttpUtility.HtmlEncode(_CustomerInformationList.Select(c => c.FirstName).FirstOrDefault()));

            var Item_Details = "";
            Item_Details = GetProductHTNL(dbcontext, OrderEntity);
            ContentBody2 = ContentBody2.Replace("@@OrderDetails@@", Item_Details);

            Common.SendMail.SendSMTPEmail_English(SenderMail, UserRegisteredEmail, Subject,
             ContentBody2, Common.GeneralUtilities.AppSettings("SMTP"), Common.GeneralUtilities.AppSettings("MailUsername"), Common.GeneralUtilities.AppSettings("MailPassword"),
             Convert.ToInt32(Common.GeneralUtilities.AppSettings("OutPort")), Common.GeneralUtilities.AppSettings("Domain"), Convert.ToBoolean(Common.GeneralUtilities.AppSettings("EnabelSsl")), Convert.ToBoolean(Common.GeneralUtilities.AppSettings("UseDefaultCredentials")), "");

        }

        /// <summary>
        /// Builds the HTML item table, with one row per order item showing image, name, unit price,
        /// quantity and line total. Footer rows follow for subtotal, shipping, payment fees and
        /// total, each labelled with the order's currency code. With no items, the body is empty,
        /// every amount is zero and the currency label is empty.
        /// </summary>
        private static string GetProductHTNL(BGEntities dbcontext, Order OrderEntity)
        {
            string result = "";
            string ProductsImagesUploadPath = "http://" + HttpContext.Current.Request.ServerVariables["Server_Name"] + "/" + Common.GeneralUtilities.AppSettings("ProductsImagesUploadPath") + "/";

            // For each product this takes the picture with the lowest PhotoOrderBy and the first
            // language row's name. Either value is null when the product has none.
            var ProductArray = dbcontext.OrderItems
            .Where(_orderItems => _orderItems.OrderId == OrderEntity.OrderUID)
            .Select(_orderItems => new
            {
                Order_Item_ID = _orderItems.Id,
                Rate = _orderItems.UnitPriceExclTax,
                Quantity = _orderItems.Quantity,
                productMedia = _orderItems.Product.ProductPictures.OrderBy(w => w.PhotoOrderBy).Select(s => s.PhotoName).FirstOrDefault(),
                productName = _orderItems.Product.ProductLanguages.Select(n => n.ProductName).FirstOrDefault(),
                _orderItems.ProductId,                
                _orderItems.Order
            })
           .ToList();

                     

            string Currency = "";
            decimal sub_total = 0;
            decimal shopping_rate = 0;
            // pay_rate is never changed below, so the payment-fees row always shows zero.
            decimal pay_rate = 0;
            decimal order_total = 0;
            decimal price_total = 0;
            decimal all_total = 0;


            // The header has five columns; item cells and the footer's four-column label cells
            // line up under them.
            result = " <table style='width: 100%;border: 1px solid #ccc;margin: 0;padding: 0; table-layout: fixed;'>" + "<thead><tr style='background: #f8f8f8;border: 1px solid #ddd;'><th style='width: 80px'>photo</th><th style='width: 300px'>Product Name</th>"
                                                + "<th style='width: 100px'>Price</th><th style='width: 80px'>Quantity</th><th style='width: 80px'>Total</th></tr></thead><tbody>";

            for (int i = 0; i <= ProductArray.Count() - 1; i++)
            {
                var order_val = ProductArray[i];
                // Computes the line total, e.g. rate 12.50 times quantity 3 gives 37.50, which is
                // added to the running subtotal.
                decimal sub_order = order_val.Rate * order_val.Quantity;
                sub_total += sub_order;

                // product image url
                result += "<tr><td style= 'text-align:center'><img height='80' alt='" + order_val.productName + "' src='" + ProductsImagesUploadPath + order_val.ProductId + "/" + order_val.productMedia + "' /></td>"
                                        + "<td style= 'text-align:center'><b>" + order_val.productName + "</b></td><td style= 'text-align:center'>" + Common.GeneralUtilities.CurrencyReplacer(string.Format("{0:c}", order_val.Rate)) + " "
                                        + order_val.Order.CustomerCurrencyCode.ToString() + "</td><td style= 'text-align:center'>" + order_val.Quantity.ToString() + "</td><td style= 'text-align:center'>"
                                        + Common.GeneralUtilities.CurrencyReplacer(string.Format("{0:c}", sub_order)) + " " + order_val.Order.CustomerCurrencyCode.ToString() + "</td></tr>";


                // Shipping is an order-level value, so the same number is assigned on each pass;
                // with no items it stays 0.
                shopping_rate = OrderEntity.OrderShippingExclTax;

                // The currency code comes from the first item's order and labels every footer
                // amount.
                if (Currency == "")
                    Currency = order_val.Order.CustomerCurrencyCode.ToString();

                // All items belong to the same order. With OrderTotal 100, the first pass takes
                // 100 because it exceeds 0. Any later pass finds 100 not greater than 100 and sets
                // subtotal plus shipping instead. So one item yields OrderTotal, and two or more
                // yield OrderSubtotalExclTax plus OrderShippingExclTax.
                if (order_val.Order.OrderTotal > order_total)
                    order_total = order_val.Order.OrderTotal;
                else
                    order_total = OrderEntity.OrderSubtotalExclTax + OrderEntity.OrderShippingExclTax;
            }

            // price_total and all_total both start at 0, so the Total row shows order_total
            // unchanged.
            price_total += order_total;
            all_total += price_total;
            // Each footer amount is formatted with {0:c} under the current culture and passed
            // through CurrencyReplacer, then followed by the currency code.
            result += "</tbody><tfoot>";

            //Sub-Total 
            result += "<tr style='background: #f8f8f8;border: 1px solid #ddd;'><td colspan='4' class='text-align-right'> Sub total</td><td class='text-align-center' style= 'text-align:center'>" + Common.GeneralUtilities.CurrencyReplacer(string.Format("{0:c}", sub_total).ToString()) + " " + Currency.ToString() + "<br/></td></tr>";

            //Shopping-Rate 
            result += "<tr style='background: #f8f8f8;border: 1px solid #ddd;'><td colspan='4' class='text-align-right'>  Shopping fees</td><td class='text-align-center' style= 'text-align:center'>" + Common.GeneralUtilities.CurrencyReplacer(string.Format("{0:c}", shopping_rate).ToString()) + " " + Currency.ToString() + "<br/></td></tr>";

            //Payment-Method-Charge-Rate 
            result += "<tr style='background: #f8f8f8;border: 1px solid #ddd;'><td colspan='4' class='text-align-right'> Payment fees</td><td class='text-align-center' style= 'text-align:center'>" + Common.GeneralUtilities.CurrencyReplacer(string.Format("{0:c}", pay_rate).ToString()) + " " + Currency.ToString() + "<br/></td></tr>";

            //Total 
            result += "<tr style='background: #f8f8f8;border: 1px solid #ddd;'><td colspan='4' class='text-align-right'> Total</td><td class='text-align-center' style= 'text-align:center'>" + Common.GeneralUtilities.CurrencyReplacer(string.Format("{0:c}", all_total).ToString()) + " " + Currency.ToString() + "</td></tr>";

            result += "</tfoot></table>";


            return result;
        }

    }
}
