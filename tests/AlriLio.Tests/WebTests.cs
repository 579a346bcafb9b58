/*
 * Runs the site's request-bound jobs inside the shared WebSite fixture, then checks what they
 * leave behind. Each test seeds the database when it needs rows, then calls business code through
 * site.Run. It then inspects the results: menu, sitemap and tracking files under the site folder,
 * mails caught by the fixture's SMTP sink, resource texts and session values. Delegates passed to
 * Run take and return a string and capture nothing, so data such as an order id travels as that
 * string argument.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using AlriLio.BL;
using AlriLio.BL.WPM;
using AlriLio.Controllers;
using AlriLio.EF;
using AlriLio.Security;
using Xunit;

namespace AlriLio.Tests
{
    /// <summary>
    /// The jobs that run inside a request, in a real ASP.NET application over a copy of the site.
    /// </summary>
    public class WebTests : IClassFixture<WebSite>
    {
        /// <summary>
        /// One fixture instance serves every test in the class.
        /// </summary>
        private readonly WebSite site;

        public WebTests(WebSite site)
        {
            this.site = site;
            // Captured mail builds up over the whole class, so clearing it here makes index 0 the
            // first mail of the current test.
            site.Mail.Messages.Clear();
        }

        /// <summary>
        /// Reads a file that site code wrote inside the fixture's folder.
        /// </summary>
        private string Read(string path)
        {
            return File.ReadAllText(Path.Combine(site.Folder, path));
        }

        /// <summary>
        /// Builds an active, published menu page in language 1 opening in "_blank"; the title gets
        /// " &amp; co" appended so the tests can check that "&amp;" comes out as "&amp;amp;".
        /// </summary>
        private static WPM_Pages Page(string name, int menuNo, int order, string url = "", int? parent = null)
        {
            return new WPM_Pages
            {
                Wpm_PageName = name, Wpm_PageTitleInMenu = name + " & co", Wpm_MenuNo = menuNo, Wpm_DisplayOrder = order, Wpm_ParentID = parent,
                Wpm_HttpURL = url, Wpm_PageTarget = "_blank", Wpm_IsMenuItem = true, Wpm_IsDeleted = false, Wpm_Publish = true, Wpm_IsActive = true,
                LangID = 1, DateModified = new DateTime(2026, 1, 2)
            };
        }

        [Fact]
        public void MenusAndSitemapHoldPagesLinksAndTheShopCategories()
        {
            // Reset makes the categories ids 1 and 2 and the product id 1, which the asserted URLs
            // contain.
            TestDb.Reset();
            using (var db = new BGEntities())
            {
                TestDb.AddLanguages(db);
                var oils = TestDb.AddCategory(db, "Body Oils");
                var rose = TestDb.AddCategory(db, "Rose");
                // Makes the second category a child of the first; the next SaveChanges stores the
                // link.
                rose.ParentCategoryId = oils.Id;
                // This category has a name in language 2 only.
                var arabicOnly = new Category { Published = true };
                arabicOnly.CategoryLanguages.Add(new CategoryLanguage { LanguageID = 2, CategoryName = "عود" });
                db.Categories.Add(arabicOnly);
                TestDb.AddProduct(db, 10m, "Rose oil");
                db.WPM_Pages.Add(Page("home", 1, 1));
                db.WPM_Pages.Add(Page("shop", 1, 2));
                var about = Page("about", 1, 3);
                db.WPM_Pages.Add(about);
                db.WPM_Pages.Add(Page("contact", 2, 1, "https://example.com/contact"));
                // An inactive page; the menu 2 assertions still expect it, linked to "#" with
                // target "_self".
                var hidden = Page("old", 2, 2);
                hidden.Wpm_IsActive = false;
                db.WPM_Pages.Add(hidden);
                // Saved here so the parent page has its generated Wpm_PageUID before the child
                // page refers to it.
                db.SaveChanges();
                db.WPM_Pages.Add(Page("team", 1, 1, "", about.Wpm_PageUID));
                var arabic = Page("faq", 1, 1);
                arabic.LangID = 2;
                db.WPM_Pages.Add(arabic);
                // A language 2 page with a relative URL holding "&", which the sitemap must write
                // as "&amp;".
                var offers = Page("offers", 1, 2, "/shop?page=2&sort=price");
                offers.LangID = 2;
                db.WPM_Pages.Add(offers);
                db.SaveChanges();
            }

            // Builds menus 1 and 2, the mobile menu and the sitemap inside a request; the results
            // come back only as files.
            site.Run(_ =>
            {
                var menu = new SaveSiteMenu { Language = "En", LanguageID = 1 };
                menu.SaveMenu_Html(1);
                menu.SaveMenu_Html(2);
                menu.SaveMobileMenu_Html(1);
                SaveSiteMenu.CreateSitemapXML();
                return null;
            });

            string menu1 = Read("Language/En/Menu1.aspx");
            // Menu 1 should hold the language 1 pages in display order, the shop categories linked
            // by id and dashed name, and the child page under its parent's dropdown, but no
            // language 2 page.
            Assert.Contains("<a  href='/Language/En/HomePage.aspx'  Target=\"_self\">home &amp; co</a>", menu1);
            Assert.Contains("<li class='menu-title'><a href='/Language/En/CategoryProducts/1/Body-Oils'>Body Oils", menu1);
            Assert.Contains("<li class='menu-title'><a href='/Language/En/CategoryProducts/2/Rose'>Rose", menu1);
            Assert.Contains("<a  href='/Language/En/InnerPage.aspx?page=about'", menu1);
            Assert.Contains("<ul  class='ht-dropdown megamenu megamenu-three' role='menu'>", menu1);
            Assert.Contains("<a href=\"/Pages/team\" Target=\"_self\">team &amp; co</a>", menu1);
            Assert.DoesNotContain("faq", menu1);
            // Checks display order: home before shop before about.
            Assert.True(menu1.IndexOf("home") < menu1.IndexOf("shop") && menu1.IndexOf("shop") < menu1.IndexOf("about"));

            string menu2 = Read("Language/En/Menu2.aspx");
            Assert.Contains("<li><a href='https://example.com/contact'  Target=\"_blank\">contact &amp; co</a>", menu2);
            Assert.Contains("<li><a href='#'  Target=\"_self\">old &amp; co</a>", menu2);

            // The mobile menu for menu 1 ends up in Menu4.aspx.
            string mobile = Read("Language/En/Menu4.aspx");
            Assert.Contains("<a class='offcanvas-nav-item' href='/Language/En/InnerPage.aspx?page=shop'", mobile);
            Assert.Contains("<ul class='submobile-mega-dropdown'>", mobile);

            string sitemap = Read("Sitemap.XML");
            // Parse throws on malformed XML, so a raw "&" in any URL would fail here.
            System.Xml.Linq.XDocument.Parse(sitemap);
            Assert.Contains("<loc>http://localhost/shop?page=2&amp;sort=price</loc>", sitemap);
            // The site root has its own entry, the language 2 page sits under /ar/pages/, home has
            // no pages entry, and the product uses its id and dashed name.
            Assert.Contains("<loc>http://localhost</loc>", sitemap);
            Assert.Contains("<loc>http://localhost/ar/pages/faq</loc>", sitemap);
            Assert.DoesNotContain("pages/home", sitemap);
            Assert.Contains("<loc>http://localhost/Language/En/ProductDetails/1/Rose-oil</loc>", sitemap);
        }

        /// <summary>
        /// Seeds two products, the first with a picture, one customer with a billing address, and
        /// order number 1001. The items are 3 × 12.5 = 37.5 and 1 × 5 = 5, so the subtotal is 42.5
        /// and with 5 shipping the total is 47.5. It returns the generated OrderUID, not the 1001
        /// the subjects show, and the caller must reset first.
        /// </summary>
        private static int AddOrder()
        {
            using (var db = new BGEntities())
            {
                TestDb.AddLanguages(db);
                var rose = TestDb.AddProduct(db, 12.5m, "Rose oil");
                var musk = TestDb.AddProduct(db, 5m, "Musk");
                rose.ProductPictures.Add(new ProductPicture { PhotoName = "rose.jpg", PhotoOrderBy = 1 });
                var customer = new Customer { Username = "ann", FirstName = "Ann", LastName = "Lee", Email = "ann@example.com", Active = true, CreatedOnUtc = DateTime.UtcNow };
                db.Customers.Add(customer);
                var address = new Address { City = "Cairo", Address1 = "1 Nile St", PhoneNumber = "0100" };
                db.Addresses.Add(address);
                db.SaveChanges();
                var order = new Order
                {
                    OrderGuidInt = 1001, CustomerId = customer.Id, BillingAddressId = address.Id, CustomerCurrencyCode = "EGP",
                    OrderSubtotalExclTax = 42.5m, OrderShippingExclTax = 5m, OrderTotal = 47.5m, CreatedOnUtc = DateTime.UtcNow
                };
                order.OrderItems.Add(new OrderItem { ProductId = rose.Id, Quantity = 3, UnitPriceExclTax = 12.5m });
                order.OrderItems.Add(new OrderItem { ProductId = musk.Id, Quantity = 1, UnitPriceExclTax = 5m });
                db.Orders.Add(order);
                db.SaveChanges();
                return order.OrderUID;
            }
        }

        [Fact]
        public void OrderMailsReachTheShopAndTheBuyer()
        {
            TestDb.Reset();
            int orderId = AddOrder();

            // The order id goes in as the string argument because the delegate must not capture
            // it.
            site.Run(id =>
            {
                using (var db = new BGEntities())
                {
                    var order = db.Orders.Find(int.Parse(id));
                    Order_BL.SendOrderMail(db, order);
                    Order_BL.SendOrderConfirmationMail(db, order);
                }
                return null;
            }, orderId.ToString());

            // Mails arrive in send order: the shop's notice first, then the buyer's confirmation.
            var notice = site.Mail.Messages[0];
            Assert.Equal("orders@alrilio.localhost", notice.To.ToString());
            Assert.Equal("AlriLio -  New order #1001 placed", notice.Subject);
            // The body carries the generated order id, while the subject carries the order number
            // 1001.
            foreach (string text in new[] { "Ann Lee", "ann@example.com", "Cairo", "1 Nile St", "0100", "new order #" + orderId })
                Assert.Contains(text, notice.HtmlBody);
            // The picture URL is built from the host, the product id and the photo name.
            Assert.Contains("src='http://localhost/Uploads/Products/1/rose.jpg'", notice.HtmlBody);
            // Shows unit price, quantity and line total with two decimals and the currency code:
            // 12.50 × 3 = 37.50 EGP.
            Assert.Contains("<b>Rose oil</b></td><td style= 'text-align:center'>12.50 EGP</td><td style= 'text-align:center'>3</td><td style= 'text-align:center'>37.50 EGP", notice.HtmlBody);
            Assert.Contains("Sub total</td><td class='text-align-center' style= 'text-align:center'>42.50 EGP", notice.HtmlBody);
            Assert.Contains("Shopping fees</td><td class='text-align-center' style= 'text-align:center'>5.00 EGP", notice.HtmlBody);
            Assert.Contains("Total</td><td class='text-align-center' style= 'text-align:center'>47.50 EGP", notice.HtmlBody);

            var confirmation = site.Mail.Messages[1];
            Assert.Equal("ann@example.com", confirmation.To.ToString());
            Assert.Equal("AlriLio - order #1001 placed", confirmation.Subject);
            Assert.Contains("Dear Ann,", confirmation.HtmlBody);
            Assert.Contains("<b>Musk</b>", confirmation.HtmlBody);
        }

        [Fact]
        public void TrackingScriptsListTheCartsAndTheOrdersProducts()
        {
            TestDb.Reset();
            int orderId = AddOrder();
            using (var db = new BGEntities())
            {
                // Cart lines for customer 1, the customer AddOrder created, for product 2 and then
                // product 1.
                foreach (int productId in new[] { 2, 1 })
                    TestDb.AddCartLine(db, 1, db.Products.Find(productId), 1);
            }

            site.Run(id =>
            {
                // Both calls write script files under Language/En, read back below.
                Marketing_BL.AddToCart_Track(1);
                Marketing_BL.Purchase_Track(int.Parse(id), 47.5m);
                return null;
            }, orderId.ToString());

            // The customer's product ids, in the order the database gives them.
            Assert.Matches(@"^<script>fbq\('track', 'AddToCart', \{content_ids:\[(2,1|1,2)\],content_type: 'product'\}\);</script>$", Read("Language/En/TrackAddToCart.js"));
            // The purchase lists the order's products 1 and 2, and the value is written as 47.5
            // with a dot.
            Assert.Equal("<script>fbq('track', 'Purchase', {content_ids:[1,2],value:47.5,currency: 'EGP',content_type: 'product',});</script>", Read("Language/En/TrackPurchase.js"));
        }

        [Fact]
        public void WorkingLanguageComesFromTheCookieAndTextsFollowIt()
        {
            TestDb.Reset();
            using (var db = new BGEntities())
            {
                TestDb.AddLanguages(db);
                db.LocaleStringResources.Add(new LocaleStringResource { LanguageId = 1, ResourceName = "Products.Title", ResourceValue = "Our products" });
                db.LocaleStringResources.Add(new LocaleStringResource { LanguageId = 2, ResourceName = "Products.Title", ResourceValue = "منتجاتنا" });
                db.SaveChanges();
            }
            // Joins the working language id, a text that exists and a key that does not; a missing
            // key comes back as the key itself.
            Func<string, string> language = _ => BelvaNorFrontContext.Current.WorkingLanguage.LangUID + " " + BelvaNorFrontContext.GetLocalResourcevalue("Products.Title") + " " + BelvaNorFrontContext.GetLocalResourcevalue("No.Such.Key");

            // With no cookie the working language is 1; a cookie of 2 switches both the id and the
            // text.
            Assert.Equal("1 Our products No.Such.Key", site.Run(language));
            Assert.Equal("2 منتجاتنا No.Such.Key", site.Run(language, cookie: BelvaNorFrontContext.CONST_LanguageCOOKIE + "=2"));
            Assert.Equal("2", site.Run(_ =>
            {
                // Setting the working language must add a response cookie holding the new id that
                // expires more than 20 years ahead.
                BelvaNorFrontContext.Current.WorkingLanguage = new Language { LangUID = 2 };
                HttpCookie cookie = HttpContext.Current.Response.Cookies[BelvaNorFrontContext.CONST_LanguageCOOKIE];
                return cookie.Expires > DateTime.Now.AddYears(20) ? cookie.Value : "expires too soon";
            }));

            // Requests served at the same time, each looking texts up on its own thread.
            Assert.Equal("", site.Run(_ =>
            {
                // Eight threads each set their own HttpContext and look the text up 50 times; any
                // wrong text or exception is collected, and the test expects none.
                var failures = new System.Collections.Concurrent.ConcurrentBag<string>();
                var threads = Enumerable.Range(0, 8).Select(n => new System.Threading.Thread(() =>
                {
                    HttpContext.Current = new HttpContext(new System.Web.Hosting.SimpleWorkerRequest("Default.aspx", "", new StringWriter()));
                    try { for (int i = 0; i < 50; i++) if (BelvaNorFrontContext.GetLocalResourcevalue("Products.Title") != "Our products") failures.Add("wrong text"); }
                    catch (Exception e) { failures.Add(e.Message); }
                })).ToList();
                threads.ForEach(t => t.Start());
                threads.ForEach(t => t.Join());
                return string.Join(" ", failures.Distinct());
            }));

            // A real page rendered through ProcessRequest, using the BelvaNorFrontResources
            // expression prefix and the language cookie set to 2, must show the Arabic text.
            string page = site.Page("Title.aspx", "<%@ Page Language=\"C#\" %><h1><asp:Literal runat=\"server\" Text=\"<%$ BelvaNorFrontResources: Products.Title %>\" /></h1>",
                BelvaNorFrontContext.CONST_LanguageCOOKIE + "=2");
            Assert.Contains("<h1>منتجاتنا</h1>", page);
        }

        [Fact]
        public void SessionKeepsTheProfilesAndTheCulture()
        {
            // Needs no database rows. Each Run starts a new session, so the culture starts empty;
            // after setting, Session["Culture"] holds "ar-EG" and both profiles come back as the
            // same objects.
            Assert.Equal("|ar-EG|True|True", site.Run(_ =>
            {
                string before = BaseGlobal.SessionCulture;
                BaseGlobal.SessionCulture = "ar-EG";
                var admin = new UserProfile();
                BaseGlobal.UserProfile = admin;
                var customer = new UserFrontProfile();
                BelvaNorFrontContext.UserFrontProfile = customer;
                return before + "|" + HttpContext.Current.Session["Culture"] + "|" + ReferenceEquals(BaseGlobal.UserProfile, admin)
                    + "|" + ReferenceEquals(HttpContext.Current.Session["SESSION_USER_Front_PROFILE"], customer);
            }));
        }
    }
}
