using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace TelviTix
{
    public static class StringTools
    {
        /// <summary>
        /// The first length characters, or the whole text when it is shorter. A null text stays null.
        /// </summary>
        public static string Left(this string text, int length) =>
            text == null || text.Length <= length ? text : text.Substring(0, Math.Max(0, length));

        public static string ToHtml(string text) => WebUtility.HtmlEncode(text ?? string.Empty);

        /// <summary>
        /// Capitalizes the first letter of every word and lower-cases the rest: "aCTIVITY" gives
        /// "Activity".
        /// </summary>
        public static string ProperCase(this string text) =>
            text == null ? null : CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text.ToLowerInvariant());

        /// <summary>
        /// Collapses every run of the delimiter into one: "a   b" with " " gives "a b".
        /// </summary>
        public static string TrimDuplicatedDelimiter(this string text, string delimiter) =>
            Regex.Replace(text, "(" + Regex.Escape(delimiter) + ")+", delimiter);

        public static byte[] ToBytes(this string text) => Encoding.UTF8.GetBytes(text);

        public static MemoryStream ToStream(this string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));
    }
}
