/*
 * Carries one attribute of a shopping cart item as settable properties: attribute id and name,
 * value id, and a free-text value.
 */
using AlriLio.EF;
using AlriLio.Models;
using AlriLio.Security;
using System.Web;
using System.Web.Caching;

namespace AlriLio.Controllers
{
    public class ShoppingCartItemAttributes
    {
        public int attributeId { get; set; }
        public string attributeName { get; set; }
        public int attributeValueId { get; set; }
        public string freeTextValue { get; set; }

    }
}
