using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Mail;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Data.SqlTypes;
using System.Resources;
using System.Globalization;
using System.Numerics;
#if DNX
using ReportingServices.DataInterface;
#endif


namespace TelviTix
{
    public static class HtmlDataTools
    {
        /// <summary>
        /// Returns an IEnumerable<Dictionary<string, object>> as a formated html table.
        /// </summary>
        /// <param name="dataList">The <see cref="IEnumerable{Dictionary{string, object}}"/> object that contains the data.</param>
        /// <param name="culture">Culture to be used in dates and numbers formating.</param>
        /// <param name="tableId">This will be the id of the output html table element.</param>
        /// <param name="style">By default will format the table with a border="1px solid black" and default borders collapse and enough padding.</param>
        public static StringBuilder FormatHtmlDataTable(this IEnumerable<Dictionary<string, object>> dataList, CultureInfo culture = null, string tableId = null, string style = null)
        {
            if (culture == null)
                culture = CultureInfo.CurrentCulture;

            StringBuilder textBuilder = new StringBuilder();

            if (dataList?.Count() > 0)
            {
                string format = "<th style=\"text-align: {0};\">{1}</th>";

                if (style == null)
                    style = "table, th, td { border: 1px solid black; border-collapse: collapse; padding: 5px; }";

                if (!string.IsNullOrWhiteSpace(style))
                    textBuilder.AppendFormat("<style>{0}</style>", style);

                if (tableId == null)
                    tableId = Tools.GetUniqueKey("rsT_");

                textBuilder.Append("<table" + (string.IsNullOrWhiteSpace(tableId) ? "" : " id='" + tableId + "'") + " style='margin-top: 5px;'>" +
                                    "<thead><tr>");

                textBuilder.AppendFormat(format, "right", "#");
                foreach (var item in dataList.First())
                    textBuilder.AppendFormat(format, item.Value != null && Tools.IsNumeric(item.Value.GetType()) ? "right" : "left", StringTools.ToHtml(item.Key));

                textBuilder.Append("</tr></thead><tbody>");

                int n = 0;
                foreach (IDictionary<string, object> data in dataList)
                {
                    textBuilder.Append("<tr>");
                    textBuilder.Append(string.Format("<td style=\"text-align: right;\">{0}</td>", ++n));
                    foreach (string key in data.Keys)
                        textBuilder.Append("<td style=\"text-align: " + (ObjectTools.IsNumeric(data[key]) ? "right" : "left") + ";\">" + StringTools.ToHtml(FormatDBValue(data[key], culture)) + "</td>");
                    textBuilder.Append("</tr>");
                }

                textBuilder.Append("</tbody></table>");
            }
            return textBuilder;
        }
        /// <summary>
        /// Formats a value to be displayed in TextBbox or Labels.
        /// </summary>
        /// <param name="value">The DB value.</param>
        /// <param name="culture">Culture to be used in dates and numbers formating.</param>
        public static string FormatDBValue(object value, CultureInfo culture = null)
        {
            if (culture == null)
                culture = CultureInfo.CurrentCulture;

            if (value == null)
                return "";

            if (Tools.IsReal(value.GetType()))       // Is a number..
                return value == null ? "" : Convert.ToDecimal(value, culture).ToString("N", culture);
            else if (Tools.IsDate(value))     // Is a date..
                return value == null ? "" : Convert.ToDateTime(value, culture).ToString(culture.DateTimeFormat.ShortDatePattern, culture);
            else if (Tools.IsTime(value)) // Is a time..
                return value == null ? "" : value is IConvertible ?
                                                Convert.ToDateTime(value, culture).ToString(culture.DateTimeFormat.ShortTimePattern, culture) :
                                                    (value as TimeSpan?).HasValue ?
                                                        new DateTime(((TimeSpan)value).Ticks).ToString(culture.DateTimeFormat.ShortTimePattern, culture) :
                                                            value.ToString();
            else if (Tools.IsDateTime(value)) // Is a datetime..
                return value == null ? "" : Convert.ToDateTime(value, culture).ToString(culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.ShortTimePattern, culture);
            else                                                  // Is another type..
                return value.ToString();
        }
    }
}
