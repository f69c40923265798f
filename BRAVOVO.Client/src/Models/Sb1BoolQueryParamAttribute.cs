/*
 * Maps a 'Y'/'N' column to 1/0 in SQL. The parameterless form keeps {0} as a placeholder for the
 * column, while the other form embeds the given field name.
 */
using DataAccess;

namespace BRAVOVO.Client.Models
{
    public class Sb1BoolQueryParamAttribute : QueryParameterAttribute
    {
        public Sb1BoolQueryParamAttribute() : base(null, "CASE {0} WHEN 'N' THEN 0/*tNO*/ WHEN 'Y' THEN 1/*tYES*/ END") { }
        /// <summary>
        /// Passing "Active" gives "CASE Active WHEN 'N' THEN 0 ... END"; any value other than 'N'
        /// or 'Y' yields NULL.
        /// </summary>
        public Sb1BoolQueryParamAttribute(string fieldName) : base($"CASE {fieldName} WHEN 'N' THEN 0/*tNO*/ WHEN 'Y' THEN 1/*tYES*/ END") { }
    }
}
