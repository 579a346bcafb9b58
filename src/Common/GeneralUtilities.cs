using System;
using System.Configuration;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Common
{
    public class GeneralUtilities
    {
        /// <summary>
        /// The appSettings value of the key in the configuration file, or null when it is missing.
        /// </summary>
        public static string AppSettings(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// Takes the current culture's currency symbol out of an amount formatted with {0:c}, so the
        /// currency code can follow the bare number.
        /// </summary>
        public static string CurrencyReplacer(string amount)
        {
            return amount.Replace(NumberFormatInfo.CurrentInfo.CurrencySymbol, "").Trim();
        }

        /// <summary>
        /// Makes a URL slug of a product name: spaces become '-', and only letters, digits and '-'
        /// stay. Example: "Rose Oil 50 ml" gives "Rose-Oil-50-ml".
        /// </summary>
        public static string StripSpaces(string text)
        {
            string slug = Regex.Replace((text ?? "").Trim(), @"\s+", "-");
            return Regex.Replace(slug, @"[^\p{L}\p{N}\-]", "");
        }

        /// <summary>
        /// Makes a URL slug of a category name, in the same way as StripSpaces.
        /// </summary>
        public static string StripSpacesCategory(string text)
        {
            return StripSpaces(text);
        }

        /// <summary>
        /// Removes the HTML tags from a text, keeping what stands between them.
        /// </summary>
        public static string StripTags(string html)
        {
            return Regex.Replace(html, "<[^>]*>", string.Empty);
        }
    }
}
