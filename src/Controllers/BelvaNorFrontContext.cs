using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using AlriLio.Security;
using AlriLio.EF;
using System.Net.NetworkInformation;
using System.Web.Caching;
using System.Data.SqlClient;
using System.Data;
using System.Linq.Expressions;
using System.Web.Hosting;
using Newtonsoft.Json;

namespace AlriLio.Controllers
{
    public class BelvaNorFrontContext
    {
        /// <summary>
        /// The context for language and text lookups, one for each instance, so a request (or a
        /// thread outside requests) never shares it.
        /// </summary>
        private AlriLio.EF.BGEntities _BelvaNorEntities = new AlriLio.EF.BGEntities();
        /// <summary>
        /// Public and mutable; nothing shown reads it.
        /// </summary>
        public static int dbContextTimeout = 1200;


        public const String CONST_UsernameCOOKIE = "BelvaNorFront.UsernameCOOKIE";
        public const String CONST_UserPasswordCOOKIE = "BelvaNorFront.UserPasswordCOOKIE";
        public const String CONST_LanguageCOOKIE = "BelvaNorFront.LanguageCookie";

        public static UserFrontProfile UserFrontProfile
        {

            get
            {
                // Requires an active session; outside a request HttpContext.Current is null and
                // this throws.
                return (UserFrontProfile)HttpContext.Current.Session[BelvaNorFrontContext.c_Session_UserFrontProfile];
            }
            set
            {
                HttpContext.Current.Session[BelvaNorFrontContext.c_Session_UserFrontProfile] = value;
            }
        }

        private static string GetCurrentSession()
        {
            //on purpose, we did not use the session for storing the language because session times out. 
            String langSesssion = String.Empty;
            // Returns an empty string when the cookie or its value is missing, which the language
            // getter reads as the default language.
            if (HttpContext.Current.Request.Cookies[CONST_LanguageCOOKIE] != null && HttpContext.Current.Request.Cookies[CONST_LanguageCOOKIE].Value != null)
            {
                langSesssion = HttpContext.Current.Request.Cookies[CONST_LanguageCOOKIE].Value;
            }

            return langSesssion;
        }

        private void SetCookie(string cookieName, string cookieValue, TimeSpan ts)
        {
            try
            {
                HttpCookie cookie = new HttpCookie(cookieName);
                cookie.Value = cookieValue;
                cookie.Expires = DateTime.Now.Add(ts);
                // Removing first keeps a single cookie of this name in the response if it was
                // already set during this request.
                HttpContext.Current.Response.Cookies.Remove(cookieName);
                HttpContext.Current.Response.Cookies.Add(cookie);

            }
            catch (Exception ex)
            {
                // Failures are only written to the console, so a failed write leaves the visitor's
                // language unchanged without raising an error.
                Console.Write(ex.Message);
            }


        }

        public static BelvaNorFrontContext Current
        {
            get
            {
                //check if in web
                if (HttpContext.Current == null)
                {
                    // Outside a web request, one instance is kept per thread in a named data slot
                    // and reused by later calls on that thread.
                    object jsonObject = System.Threading.Thread.GetData(System.Threading.Thread.GetNamedDataSlot("BelvaNorFrontContext"));
                    if (jsonObject != null)
                    {
                        return (BelvaNorFrontContext)jsonObject;
                    }
                    else
                    {
                        BelvaNorFrontContext temp = new BelvaNorFrontContext();
                        System.Threading.Thread.SetData(System.Threading.Thread.GetNamedDataSlot("BelvaNorFrontContext"), temp);
                        return temp;
                    }
                }
                else
                {
                    // Within a request, one instance is cached in HttpContext.Items, so it lives
                    // only for that request.
                    if (HttpContext.Current.Items["BelvaNorFrontContext"] == null)
                    {
                        BelvaNorFrontContext temp = new BelvaNorFrontContext();
                        HttpContext.Current.Items.Add("BelvaNorFrontContext", temp);
                        return temp;
                    }
                    else
                    {
                        return (BelvaNorFrontContext)HttpContext.Current.Items["BelvaNorFrontContext"];
                    }
                }
            }
        }

        private const String c_SessionCulture = "Culture";
        private const String c_Session_UserFrontProfile = "SESSION_USER_Front_PROFILE";

        private Language _workingLanguage;

        public Language WorkingLanguage
        {
            get
            {

                // The language is cached per instance; since instances last one request, a cookie
                // change shows up from the next request.
                if (this._workingLanguage != null)
                    return this._workingLanguage;

                String sess_Language = GetCurrentSession();
                // A cookie value that is not a number reads as 0, which matches no language.
                int lang_id;
                int.TryParse(sess_Language, out lang_id);

                if (!String.IsNullOrEmpty(sess_Language))
                {
                    this._workingLanguage = _BelvaNorEntities.Languages.Where(x => x.LangUID == lang_id).FirstOrDefault();
                }
                if (this._workingLanguage == null)
                {

                    // Without a cookie, or when it names no language, the language with LangUID 1
                    // is used.
                    this._workingLanguage = _BelvaNorEntities.Languages.Where(x => x.LangUID == 1).FirstOrDefault();

                }

                return this._workingLanguage;
            }

            // The setter writes the cookie and the cached value, so the rest of this request
            // uses the new language too.
            set
            {

                if (value == null)
                    return;

                CreateNewLanguageSession(value.LangUID);
                this._workingLanguage = value;

            }
        }


        private void CreateNewLanguageSession(int LanguageID)
        {
            /*1. COOKIES cannot be shared between http and https, therefore on purpose to decide not to use the session to store the language 
             * 1. session lifetime is not permanent  
             * 2. if a user completes purchase, the session expires, and back to the language 1 which is the english 
             * 3. it is more performance wise to use the cookies
             * 4. even if the user change computers, the users language is stored, this is helpfull
             * */

            String Session_LanguageId = String.Empty;
            Session_LanguageId = Convert.ToString(LanguageID);

            // 10000 days, so the cookie keeps the choice for about 27 years.
            SetCookie(CONST_LanguageCOOKIE, Session_LanguageId, new TimeSpan(10000, 0, 0, 0, 0));
        }

        public static string GetLocalResourcevalue(string ResourceName)
        {
            String resultvalue = String.Empty;

            // Reading the current WorkingLanguage throws NullReferenceException when no language
            // row was found.
            LocaleStringResource Localevalue = BelvaNorFrontContext.Current._BelvaNorEntities.LocaleStringResources.Where(x => x.ResourceName == ResourceName && x.LanguageId == BelvaNorFrontContext.Current.WorkingLanguage.LangUID).FirstOrDefault();

            // A missing translation falls back to the resource name itself, so pages show the key
            // rather than an empty text.
            if (Localevalue == null)
                return ResourceName;
            else
            {
                resultvalue = Localevalue.ResourceValue;
                return resultvalue;
            }

        }


    }
}
