/*
 * Generates static navigation markup and an XML sitemap from database records and writes them to
 * files under the web root. SaveMenu_Html and SaveMobileMenu_Html read the published top-level
 * menu pages for one menu number and LanguageID, and build one list item per page. Under each item
 * they nest either that page's child pages, built recursively by CreateSubMenu_Html, or, for a
 * page named "shop", the category tree from the category builders. The finished string goes to
 * CreateFile, which overwrites a .aspx file whose folder comes from Language. CreateSitemapXML is
 * static and ignores both properties. Every output path is resolved through HttpContext.Current,
 * so all writers must run inside a web request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.IO;

using AlriLio.EF;
using Newtonsoft.Json;

namespace AlriLio.BL.WPM
{
    /// <summary>
    /// Set Language and LanguageID before calling the save methods. LanguageID filters every page
    /// and category query, while Language only picks the folder the menu file is written to.
    /// </summary>
    public class SaveSiteMenu
    {
        #region Fields

        /// <summary>
        /// Folder segment of the output path: "En" gives /Language/En/Menu1.aspx. The links written
        /// into the menus always use /Language/En/, whatever this value is.
        /// </summary>
        private string _Language = "";
        /// <summary>
        /// Compared with page LangID and with the LanguageID of category name rows; defaults to 2.
        /// </summary>
        private int _LanguageID = 2;

        #endregion

        #region Properties
        public string Language
        {
            get { return _Language; }
            set { _Language = value; }
        }

        public int LanguageID
        {
            get { return _LanguageID; }
            set { _LanguageID = value; }
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Builds the desktop menu for MenuNo 1 or 2 and writes it to
        /// /Language/{Language}/Menu{MenuNo}.aspx. Any other MenuNo matches no case, so the string
        /// stays empty and an empty file is written.
        /// </summary>
        public void SaveMenu_Html(int MenuNo, string UlParameters = "")
        {
            using (BGEntities bg = new BGEntities())
            {

                string menu = "";
                string middleItem = "<li>";
                

                // Only top-level pages qualify: no parent, a menu item, not deleted, published, in
                // LanguageID and in this menu, ordered by Wpm_DisplayOrder. Child pages are
                // fetched later, one query per item.
                List<WPM_Pages> wpmPages = bg.WPM_Pages.Where(p => p.Wpm_ParentID == null && p.Wpm_IsMenuItem == true && p.Wpm_IsDeleted == false && p.Wpm_Publish == true && p.LangID == this.LanguageID && p.Wpm_MenuNo == MenuNo).OrderBy(p => p.Wpm_DisplayOrder).ToList();
                switch (MenuNo)
                {
                    case 1:
                        {
                            for (int intIndex = 0; intIndex <= wpmPages.Count - 1; intIndex++)
                            {
                                string menuItemURL = "";
                                string menuItemTarget = "";
                                string PageSeperator = "|";
                                // An explicit Wpm_HttpURL wins and brings its own target.
                                // Otherwise the link is built from the page name: "Home" in any
                                // case goes to HomePage.aspx, and "about" goes to
                                // InnerPage.aspx?page=about, both opening in _self.
                                if (wpmPages[intIndex].Wpm_HttpURL.ToString() != "")
                                {
                                    menuItemURL = wpmPages[intIndex].Wpm_HttpURL;
                                    menuItemTarget = wpmPages[intIndex].Wpm_PageTarget;
                                }
                                else
                                {
                                    if (wpmPages[intIndex].Wpm_PageName.ToLower().ToString() == "home")
                                    {
                                        menuItemURL = "/Language/En/HomePage.aspx";
                                    }
                                    else
                                    {
                                        menuItemURL = "/Language/En/InnerPage.aspx?page=" + wpmPages[intIndex].Wpm_PageName.ToString();
                                    }
                                    menuItemTarget = "_self";
                                }
                                // Applied after the URL is chosen, so an inactive page still
                                // appears but links to "#", even when it has an explicit URL.
                                if (wpmPages[intIndex].Wpm_IsActive == false) { menuItemURL = "#"; }
                                // All three branches set the separator to empty, so the
                                // PageSeperator appended after each link and after each item adds
                                // nothing.
                                if (intIndex == 0) { PageSeperator = ""; }
                                else if (intIndex == wpmPages.Count - 1) { PageSeperator = ""; }
                                else { PageSeperator = ""; }

                                var subMenu = "";
                                // The page named "shop" (any case) gets the category tree instead
                                // of child pages. The megamenu <ul> is added only when the tree is
                                // non-empty, so a shop with no published root categories gets no
                                // empty list.
                                if (wpmPages[intIndex].Wpm_PageName.ToLower()=="shop")
                                {
                                    subMenu = CreateSubMenu_Html_Categories(0);
                                    if (subMenu != "")
                                    {
                                        subMenu = "<ul class='ht-dropdown megamenu megamenu-three'>" + System.Environment.NewLine + subMenu + System.Environment.NewLine;
                                        subMenu += "</ul> " + System.Environment.NewLine;
                                    }
                                }
                                else
                                {
                                    // Any other page gets its published child pages.
                                    // CreateSubMenu_Html returns an empty string when there are
                                    // none, so the item ends up as a plain link.
                                    subMenu = CreateSubMenu_Html(2, wpmPages[intIndex].Wpm_PageUID);
                                }


                                middleItem = "<li class='' >";
                                // '&' is replaced before '-' so that the '&' inside the inserted
                                // "&ndash;" is not escaped a second time. For example, "Hair &
                                // Skin-Care" becomes "Hair &amp; Skin&ndash;Care". Reversing the
                                // order would produce "&amp;ndash;".
                                menu = menu
                                    + middleItem + "<a  href='" + (menuItemURL == "" ? "#" : menuItemURL) + "'  Target=\"" + menuItemTarget + "\">"
                                    + wpmPages[intIndex].Wpm_PageTitleInMenu.ToString().Replace("&", "&amp;").Replace("-", "&ndash;")
                                    + "</a>" + PageSeperator + System.Environment.NewLine;
                                // The submenu goes inside the <li>, after the link and before the
                                // closing tag, so the dropdown is nested under its parent item.
                                menu = menu + subMenu;
                                menu = menu + "</li>" + System.Environment.NewLine;

                                menu = menu + PageSeperator + System.Environment.NewLine;
                            }
                        }
                        break;
                    // Menu 2 uses the same URL rules but never shows the category tree, and a page
                    // named "product-catalogue" is written without its children.
                    case 2:
                        {
                            for (int intIndex = 0; intIndex <= wpmPages.Count - 1; intIndex++)
                            {
                                string menuItemURL = "";
                                string menuItemTarget = "";
                                string PageSeperator = "|";
                                if (wpmPages[intIndex].Wpm_HttpURL.ToString() != "")
                                {
                                    menuItemURL = wpmPages[intIndex].Wpm_HttpURL;
                                    menuItemTarget = wpmPages[intIndex].Wpm_PageTarget;
                                }
                                else
                                {
                                    if (wpmPages[intIndex].Wpm_PageName.ToLower().ToString() == "home")
                                    {
                                        menuItemURL = "/Language/En/HomePage.aspx";
                                    }
                                    else
                                    {
                                        menuItemURL = "/Language/En/InnerPage.aspx?page=" + wpmPages[intIndex].Wpm_PageName.ToString();
                                    }
                                    menuItemTarget = "_self";
                                }
                                if (wpmPages[intIndex].Wpm_IsActive == false) { menuItemURL = "#"; }
                                if (intIndex == 0) { PageSeperator = ""; }
                                else if (intIndex == wpmPages.Count - 1) { PageSeperator = ""; }
                                else { PageSeperator = ""; }

                                middleItem = "<li>";
                                menu = menu
                                    + middleItem + "<a href='" + menuItemURL + "'  Target=\"" + menuItemTarget + "\">"
                                    + wpmPages[intIndex].Wpm_PageTitleInMenu.ToString().Replace("&", "&amp;").Replace("-", "&ndash;")
                                    + "</a>" + PageSeperator + System.Environment.NewLine;
                                if (wpmPages[intIndex].Wpm_PageName.ToLower() != "product-catalogue")
                                {
                                    menu = menu + CreateSubMenu_Html(2, wpmPages[intIndex].Wpm_PageUID);
                                }
                                menu = menu + "</li>" + System.Environment.NewLine;
                                menu = menu + PageSeperator + System.Environment.NewLine;
                            }
                        }
                        break;

                }//switch

                // Server.MapPath turns the virtual path into a disk path. For example, Language
                // "En" with MenuNo 2 targets the physical file behind /Language/En/Menu2.aspx, and
                // its old content is replaced.
                CreateFile(menu, HttpContext.Current.Server.MapPath("/Language/" + this.Language + "/Menu" + MenuNo.ToString() + ".aspx"));
            }
        }

        /// <summary>
        /// Same page selection and link rules as SaveMenu_Html, but with off-canvas classes and the
        /// mobile category builder for the "shop" page.
        /// </summary>
        public void SaveMobileMenu_Html(int MenuNo, string UlParameters = "")
        {
            using (BGEntities bg = new BGEntities())
            {

                string menu = "";
                string middleItem = "<li>";


                List<WPM_Pages> wpmPages = bg.WPM_Pages.Where(p => p.Wpm_ParentID == null && p.Wpm_IsMenuItem == true && p.Wpm_IsDeleted == false && p.Wpm_Publish == true && p.LangID == this.LanguageID && p.Wpm_MenuNo == MenuNo).OrderBy(p => p.Wpm_DisplayOrder).ToList();
                switch (MenuNo)
                {
                    case 1:
                        {
                            for (int intIndex = 0; intIndex <= wpmPages.Count - 1; intIndex++)
                            {
                                string menuItemURL = "";
                                string menuItemTarget = "";
                                string PageSeperator = "|";
                                if (wpmPages[intIndex].Wpm_HttpURL.ToString() != "")
                                {
                                    menuItemURL = wpmPages[intIndex].Wpm_HttpURL;
                                    menuItemTarget = wpmPages[intIndex].Wpm_PageTarget;
                                }
                                else
                                {
                                    if (wpmPages[intIndex].Wpm_PageName.ToLower().ToString() == "home")
                                    {
                                        menuItemURL = "/Language/En/HomePage.aspx";
                                    }
                                    else
                                    {
                                        menuItemURL = "/Language/En/InnerPage.aspx?page=" + wpmPages[intIndex].Wpm_PageName.ToString();
                                    }
                                    menuItemTarget = "_self";
                                }
                                if (wpmPages[intIndex].Wpm_IsActive == false) { menuItemURL = "#"; }
                                if (intIndex == 0) { PageSeperator = ""; }
                                else if (intIndex == wpmPages.Count - 1) { PageSeperator = ""; }
                                else { PageSeperator = ""; }

                                var subMenu = "";
                                if (wpmPages[intIndex].Wpm_PageName.ToLower() == "shop")
                                {
                                    // The mobile category list is wrapped in a plain <ul> with no
                                    // class, and only when it is non-empty.
                                    subMenu = CreateSubMenu_Html_CategoriesForMobile(0);
                                    if (subMenu != "")
                                    {
                                        subMenu = "<ul>" + System.Environment.NewLine + subMenu + System.Environment.NewLine;
                                        subMenu += "</ul> " + System.Environment.NewLine;
                                    }
                                }
                                else
                                {
                                    subMenu = CreateSubMenu_Html(2, wpmPages[intIndex].Wpm_PageUID);
                                }


                                // Top-level mobile items carry offcanvas-nav-parent, and their
                                // links carry offcanvas-nav-item.
                                middleItem = "<li class='offcanvas-nav-parent' >";
                                menu = menu
                                    + middleItem + "<a class='offcanvas-nav-item' href='" + (menuItemURL == "" ? "#" : menuItemURL) + "'  Target=\"" + menuItemTarget + "\">"
                                    + wpmPages[intIndex].Wpm_PageTitleInMenu.ToString().Replace("&", "&amp;").Replace("-", "&ndash;")
                                    + "</a>" + PageSeperator + System.Environment.NewLine;
                                menu = menu + subMenu;
                                menu = menu + "</li>" + System.Environment.NewLine;

                                menu = menu + PageSeperator + System.Environment.NewLine;
                            }
                        }
                        break;
                    case 2:
                        {
                            for (int intIndex = 0; intIndex <= wpmPages.Count - 1; intIndex++)
                            {
                                string menuItemURL = "";
                                string menuItemTarget = "";
                                string PageSeperator = "|";
                                if (wpmPages[intIndex].Wpm_HttpURL.ToString() != "")
                                {
                                    menuItemURL = wpmPages[intIndex].Wpm_HttpURL;
                                    menuItemTarget = wpmPages[intIndex].Wpm_PageTarget;
                                }
                                else
                                {
                                    if (wpmPages[intIndex].Wpm_PageName.ToLower().ToString() == "home")
                                    {
                                        menuItemURL = "/Language/En/HomePage.aspx";
                                    }
                                    else
                                    {
                                        menuItemURL = "/Language/En/InnerPage.aspx?page=" + wpmPages[intIndex].Wpm_PageName.ToString();
                                    }
                                    menuItemTarget = "_self";
                                }
                                if (wpmPages[intIndex].Wpm_IsActive == false) { menuItemURL = "#"; }
                                if (intIndex == 0) { PageSeperator = ""; }
                                else if (intIndex == wpmPages.Count - 1) { PageSeperator = ""; }
                                else { PageSeperator = ""; }

                                middleItem = "<li>";
                                menu = menu
                                    + middleItem + "<a href='" + menuItemURL + "'  Target=\"" + menuItemTarget + "\">"
                                    + wpmPages[intIndex].Wpm_PageTitleInMenu.ToString().Replace("&", "&amp;").Replace("-", "&ndash;")
                                    + "</a>" + PageSeperator + System.Environment.NewLine;
                                if (wpmPages[intIndex].Wpm_PageName.ToLower() != "product-catalogue")
                                {
                                    menu = menu + CreateSubMenu_Html(2, wpmPages[intIndex].Wpm_PageUID);
                                }
                                menu = menu + "</li>" + System.Environment.NewLine;
                                menu = menu + PageSeperator + System.Environment.NewLine;
                            }
                        }
                        break;

                }//switch

                // Both menu numbers are written to Menu4.aspx, so calling with 1 and then with 2
                // leaves only the second result in the file.
                CreateFile(menu, HttpContext.Current.Server.MapPath("/Language/" + this.Language + "/Menu" + 4 + ".aspx"));
            }
        }

        /// <summary>
        /// Recursively renders the published, non-deleted menu-item children of page pid in
        /// LanguageID, one &lt;li&gt; per child with that child's own children nested inside.
        /// Returns "" when pid has none. No OrderBy is applied, so children come in database order.
        /// menuLevel is only passed down, increased by one per level.
        /// </summary>
        private string CreateSubMenu_Html(int menuLevel, int pid)
        {
            using (BGEntities bg = new BGEntities())
            {
                string strOutput = "";
                string middleItem = "";
                // Unlike the top-level query, this one does not filter on Wpm_MenuNo, so children
                // are found through the parent link alone.
                List<WPM_Pages> wpmPages = bg.WPM_Pages.Where(p => p.Wpm_ParentID == pid && p.Wpm_IsMenuItem == true
                                & p.Wpm_IsDeleted == false & p.Wpm_Publish == true && p.LangID == this.LanguageID
                ).ToList();
                if (wpmPages.Count > 0 && wpmPages.Count > 0)
                {
                    // The <ul> class follows the Wpm_MenuNo of the first child: the megamenu class
                    // with role='menu' for 1, mini-sub-menu for 2.
                    if (wpmPages.Count > 0 && wpmPages[0].Wpm_MenuNo == 1)
                    {
                        strOutput = "<ul  class='ht-dropdown megamenu megamenu-three' role='menu'>" + System.Environment.NewLine;
                    }
                    else if (wpmPages.Count > 0 && wpmPages[0].Wpm_MenuNo == 2)
                    {
                        strOutput = "<ul  class='mini-sub-menu'>" + System.Environment.NewLine;
                    }


                    for (int intIndex = 0; intIndex <= wpmPages.Count - 1; intIndex++)
                    {
                        string menuItemURL = "";
                        string menuItemTarget = "";
                        if (wpmPages[intIndex].Wpm_HttpURL.ToString() != "")
                        {
                            menuItemURL = wpmPages[intIndex].Wpm_HttpURL.ToString();
                            menuItemTarget = wpmPages[intIndex].Wpm_PageTarget.ToString();
                        }
                        else
                        {
                            // Without an explicit URL, the EnableUrlRewrite setting picks the
                            // form. For a page "faq", "0" gives Default.aspx?PageName=faq and "1"
                            // gives /Pages/faq. Any other value leaves the URL empty.
                            var enableUrlRewrite = Common.GeneralUtilities.AppSettings("EnableUrlRewrite");
                            switch (enableUrlRewrite)
                            {
                                case "0":
                                    menuItemURL = "Default.aspx?PageName=" + wpmPages[intIndex].Wpm_PageName.ToString();
                                    break;
                                case "1":
                                    menuItemURL = "/Pages/" + wpmPages[intIndex].Wpm_PageName.ToString();
                                    break;
                                default:
                                    break;
                            }
                            menuItemTarget = "_self";
                        }
                        //Check active status
                        if (wpmPages[intIndex].Wpm_IsActive == false) { menuItemURL = "#"; }


                        middleItem = "<li>";
                        // In the href, '&' becomes '@' and '-' becomes '!', so /Pages/about-us is
                        // written as /Pages/about!us. The title instead gets the HTML entity
                        // replacements.
                        strOutput = strOutput
                            + middleItem + "<a href=\"" + menuItemURL.Replace("&", "@").Replace("-", "!") + "\" Target=\"" + menuItemTarget + "\">"
                            + wpmPages[intIndex].Wpm_PageTitleInMenu.ToString().Replace("&", "&amp;").Replace("-", "&ndash;")
                            + "</a>";

                        // Recursion depth follows the page tree. Each level opens its own context
                        // while its parent's context is still open.
                        strOutput += CreateSubMenu_Html(menuLevel + 1, wpmPages[intIndex].Wpm_PageUID);

                        strOutput = strOutput + "</li>" + System.Environment.NewLine;
                    }
                    if (wpmPages.Count > 0)
                    {
                        // Closes the list opened above; each call returns one complete <ul> or
                        // nothing.
                        strOutput += "</ul>";
                    }
                }
                return strOutput;
            }
        }

        /// <summary>
        /// Renders published categories under ParentCategoryId in DisplayOrder, each named in
        /// LanguageID. Called with 0, each root becomes an &lt;li&gt;&lt;ul&gt; that holds its own
        /// title link and its direct children. The recursive call passes the root's Id, and those
        /// children take the else branch, which does not recurse. So two levels are rendered, for
        /// example Hair &gt; Shampoo, and deeper categories are left out.
        /// </summary>
        private string CreateSubMenu_Html_Categories(int ParentCategoryId = 0)
        {
            string html = "";
            using (BGEntities bg = new BGEntities())
            {
                var query = (from s in bg.Categories
                             where s.Published && s.ParentCategoryId == ParentCategoryId
                             orderby s.DisplayOrder
                             select new
                             {
                                 s.Id,
                                 s.MainImage,
                                 s.ParentCategoryId,
                                 CategoryName =
                                 (from ls in s.CategoryLanguages
                                  where ls.LanguageID == LanguageID
                                  select ls.CategoryName).FirstOrDefault()
                             });


                foreach (var m in query.ToList())
                {
                    if (m.ParentCategoryId == 0)
                    {
                        html += "<li>";
                        html = html + "<ul>" + System.Environment.NewLine;
                        // CategoryName is the name for the current LanguageID, null when it has
                        // none. The link path uses the category id plus the name as processed by
                        // StripSpacesCategory.
                        html = html + "<li class='menu-title'><a href='/Language/En/CategoryProducts/" + m.Id.ToString() + "/" + Common.GeneralUtilities.StripSpacesCategory(m.CategoryName) + "'>" + m.CategoryName + System.Environment.NewLine + "</a></li>" + System.Environment.NewLine;
                        html += CreateSubMenu_Html_Categories(m.Id);
                        html += "</ul>";
                        html += "</li>";
                    }
                    else
                    {
                        html = html + "<li class='menu-title'><a href='/Language/En/CategoryProducts/" + m.Id.ToString() + "/" + Common.GeneralUtilities.StripSpacesCategory(m.CategoryName) + "'>" + m.CategoryName + System.Environment.NewLine + "</a></li>" + System.Environment.NewLine;
                    }
                }
                return html;
            }
        }

        /// <summary>
        /// Mobile form of the category list: each root becomes an &lt;li&gt; with its link,
        /// followed by a submobile-mega-dropdown list. The children inside are rendered by
        /// CreateSubMenu_Html_Categories, so they carry the desktop menu-title markup.
        /// </summary>
        private string CreateSubMenu_Html_CategoriesForMobile(int ParentCategoryId = 0)
        {
            string html = "";
            using (BGEntities bg = new BGEntities())
            {
                var query = (from s in bg.Categories
                             where s.Published && s.ParentCategoryId == ParentCategoryId
                             orderby s.DisplayOrder
                             select new
                             {
                                 s.Id,
                                 s.MainImage,
                                 s.ParentCategoryId,
                                 CategoryName =
                                 (from ls in s.CategoryLanguages
                                  where ls.LanguageID == LanguageID
                                  select ls.CategoryName).FirstOrDefault()
                             });


                foreach (var m in query.ToList())
                {
                    if (m.ParentCategoryId == 0)
                    {
                        html += "<li>";
                        html = html + "<a class='' href='/Language/En/CategoryProducts/" + m.Id.ToString() + "/" + Common.GeneralUtilities.StripSpacesCategory(m.CategoryName) + "'>" + m.CategoryName + System.Environment.NewLine + "</a>" + System.Environment.NewLine;
                        html = html + "<ul class='submobile-mega-dropdown'>" + System.Environment.NewLine;
                        // Passing the root's Id means the children take that method's else branch,
                        // one flat <li> each.
                        html += CreateSubMenu_Html_Categories(m.Id);
                        html += "</ul>";
                        html += "</li>";
                    }
                    else
                    {
                        html = html + "<li><a href='/Language/En/CategoryProducts/" + m.Id.ToString() + "/" + Common.GeneralUtilities.StripSpacesCategory(m.CategoryName) + "'>" + m.CategoryName + System.Environment.NewLine + "</a></li>" + System.Environment.NewLine;
                    }
                }
                return html;
            }
        }

        /// <summary>
        /// Writes txt to strFileName, creating the file or replacing its content, because the
        /// append argument is false.
        /// </summary>
        public static void CreateFile(string txt, string strFileName)
        {
            using (StreamWriter file = new StreamWriter(strFileName, false))
            {
                file.Write(txt);
                file.Close();
                file.Dispose();
            }

        }

        /// <summary>
        /// Rebuilds ~/Sitemap.XML in three parts: one entry for the site root, one for each listed
        /// menu page, and one for each published product, each with priority 0.2. The whole
        /// document is built as a string first and written once at the end.
        /// </summary>
        public static void CreateSitemapXML()
        {
            using (BGEntities bg = new BGEntities())
            {
                string hostName = HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.ServerVariables["HTTP_HOST"];
                string sitemapContent = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><?xml-stylesheet type=\"text/xsl\" href=\"https://www.sitemap-style.example/wp-content/plugins/google-sitemap-generator/sitemap.xsl\"?>" + Environment.NewLine;
                sitemapContent = sitemapContent + "<urlset" + Environment.NewLine;
                sitemapContent = sitemapContent + "xmlns=\"http://www.sitemaps.org/schemas/sitemap/0.9\"" + Environment.NewLine;
                sitemapContent = sitemapContent + "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"" + Environment.NewLine;
                sitemapContent = sitemapContent + "xsi:schemaLocation=\"http://www.sitemaps.org/schemas/sitemap/0.9 http://www.sitemaps.org/schemas/sitemap/0.9/sitemap.xsd\">" + Environment.NewLine;

                var allPages = bg.WPM_Pages.Where(p => p.LangID == 2 && p.Wpm_IsMenuItem == true & p.Wpm_IsDeleted == false && p.Wpm_Publish == true && p.Wpm_HttpURL.ToLower().Contains("https://")==false).OrderBy(p => p.Wpm_MenuNo).ThenBy(p => p.Wpm_DisplayOrder).ToList();
                // The root entry is stamped with the current local time rather than a stored
                // modification date.
                sitemapContent = sitemapContent + " <url>" + Environment.NewLine;
                sitemapContent = sitemapContent + " <loc>" + hostName + "</loc>" + Environment.NewLine;
                sitemapContent = sitemapContent + " <lastmod>" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz") + "</lastmod>" + Environment.NewLine;
                sitemapContent = sitemapContent + " <changefreq>always</changefreq>" + Environment.NewLine;
                sitemapContent = sitemapContent + " <priority>0.2</priority>" + Environment.NewLine;
                sitemapContent = sitemapContent + " </url>" + Environment.NewLine;
                for (int intIndex = 0; intIndex <= allPages.Count - 1; intIndex++)
                {
                    // DateModified must be set on every listed page: .Value on a null throws
                    // InvalidOperationException, and then no sitemap is written. "zzz" appends the
                    // UTC offset, for example +02:00.
                    var dt = allPages[intIndex].DateModified.Value;
                    var lastmodifiedDate = dt.ToString("yyyy-MM-ddTHH:mm:sszzz");
                    sitemapContent = sitemapContent + " <url>" + Environment.NewLine;

                    // A page without a URL maps to /{UniqueSeoCode}/pages/{name}. A URL containing
                    // "http" is used as is, and anything else is treated as a path relative to the
                    // host. A URL is escaped for XML, so '&' in a query string becomes '&amp;'.
                    if (String.IsNullOrEmpty(allPages[intIndex].Wpm_HttpURL))
                    {
                        // Example: UniqueSeoCode "en" and page name "faq" give
                        // {host}/en/pages/faq. This branch does not escape the name.
                        sitemapContent = sitemapContent + " <loc>" + hostName + "/" + allPages[intIndex].Language.UniqueSeoCode
                                                            + "/pages/" + allPages[intIndex].Wpm_PageName + "</loc>" + Environment.NewLine;
                    }
                    else if (allPages[intIndex].Wpm_HttpURL.ToLower().Contains("http"))
                    {
                        sitemapContent = sitemapContent + " <loc>" + System.Security.SecurityElement.Escape(allPages[intIndex].Wpm_HttpURL) + "</loc>" + Environment.NewLine;
                    }
                    else
                    {
                        // A relative URL such as /deals?a=1&b=2 becomes {host}/deals?a=1&amp;b=2,
                        // so it needs its own leading slash.
                        sitemapContent = sitemapContent + " <loc>" + hostName + System.Security.SecurityElement.Escape(allPages[intIndex].Wpm_HttpURL) + "</loc>" + Environment.NewLine;
                    }
                    sitemapContent = sitemapContent + " <lastmod>" + lastmodifiedDate + "</lastmod>" + Environment.NewLine;
                    sitemapContent = sitemapContent + " <changefreq>Always</changefreq>" + Environment.NewLine;
                    sitemapContent = sitemapContent + " <priority>0.2</priority>" + Environment.NewLine;
                    sitemapContent = sitemapContent + " </url>" + Environment.NewLine;
                }

                // Lists all published products, unordered. Each URL uses the first
                // ProductLanguages name, whatever its language, passed through StripSpaces, for
                // example {host}/Language/En/ProductDetails/15/{stripped name}.
                var products = (from p in bg.Products where p.Published select p).Select(p => p).ToList();
                for (int intIndex = 0; intIndex <= products.Count - 1; intIndex++)
                {
                    // UpdatedOnUtc is formatted with the same pattern as the pages.
                    var dt = products[intIndex].UpdatedOnUtc;
                    var lastmodifiedDate = dt.ToString("yyyy-MM-ddTHH:mm:sszzz");
                    sitemapContent = sitemapContent + " <url>" + Environment.NewLine;
                    sitemapContent = sitemapContent + " <loc>" + hostName + "/Language/En/ProductDetails/" + products[intIndex].Id.ToString() + "/" + Common.GeneralUtilities.StripSpaces(products[intIndex].ProductLanguages.Select(r => r.ProductName).FirstOrDefault()) + "</loc>" + Environment.NewLine;
                    sitemapContent = sitemapContent + " <lastmod>" + lastmodifiedDate + "</lastmod>" + Environment.NewLine;
                    sitemapContent = sitemapContent + " <changefreq>Always</changefreq>" + Environment.NewLine;
                    sitemapContent = sitemapContent + " <priority>0.2</priority>" + Environment.NewLine;
                    sitemapContent = sitemapContent + " </url>" + Environment.NewLine;
                }
                // Closing tag; every <url> above was closed inside its own loop iteration.
                sitemapContent = sitemapContent + "</urlset>" + Environment.NewLine;

                    // File.Create replaces any existing sitemap. Encoding.UTF8 matches the
                    // encoding declared in the XML header and writes a byte-order mark first.
                    StreamWriter file = new StreamWriter(File.Create(HttpContext.Current.Server.MapPath("~/Sitemap.XML")), Encoding.UTF8);
                    file.Write(sitemapContent);
                    file.Close();
                }
        }

        #endregion

    }
}
