/*
 * Turns the public properties of a parameter object into a SQL WHERE fragment joined with AND,
 * plus parallel lists of parameter names and values. Parse picks the properties, skips null values
 * and fully empty ranges, and hands each one to SetParameter, which settles the operator and calls
 * the LIKE, comparison, BETWEEN or IN builder. Each builder appends its clause and adds as many
 * names as values, creating the lists on first use, so names[i] pairs with values[i].
 * CalculateParams, GetSQLStr and Escape are standalone text helpers, and GetRangePropertyValue
 * packs From/To properties into the two-element arrays that SetParameter reads as ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using TelviTix;

namespace DataAccess {
	public static class ParameterParsing {
		public static List<string> CalculateParams(string query)
		{
			string[] raw = query.TrimDuplicatedDelimiter(" ").Split(new char[] { ' ', '=', '(', ')', ',', ';', '+', '-', '/', '*' }, StringSplitOptions.RemoveEmptyEntries);
			var list = new List<string>();
			foreach (string str in raw) {
				if (!string.IsNullOrWhiteSpace(str) && str[0] == '@') {
					if (list.FindIndex(s => s == str) < 0) {
						list.Add(str);
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Quotes a literal by doubling the single quotes inside it: it's becomes 'it''s'.
		/// </summary>
		public static string GetSQLStr(string data) => $"'{data.Replace("'", "''")}'";

		/// <summary>
		/// The escape character is doubled first so the escapes added afterwards are not doubled
		/// again; with '!', "50%_off!" becomes "50!%!_off!!".
		/// </summary>
		public static string Escape(this string str, char escapeChar)
		{
			string escapeCharStr = escapeChar.ToString();
			return str.Replace(escapeCharStr, escapeChar + escapeCharStr)
								.Replace("%", escapeCharStr + "%")
								.Replace("_", escapeCharStr + "_")
								.Replace("[", escapeCharStr + "[")
								.Replace("]", escapeCharStr + "]")
								.Replace("^", escapeCharStr + "^");
		}

		/// <summary>
		/// Inclusive uses every public property not marked NonQueryParameter, while Exclusive also
		/// requires a QueryParameterAttribute.
		/// </summary>
		public enum Mode { Inclusive, Exclusive }

		/// <summary>
		/// All outputs stay null when there is nothing to add, and callers must handle null lists.
		/// </summary>
		public static void Parse(object parameters, Mode mode, out string filter, out List<string> names, out List<object> values, out string defaultSortKey)
		{
			filter = null;
			names = null;
			values = null;
			defaultSortKey = null;

			if (parameters == null) return;

			var type = parameters.GetType();
			var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(pi => pi.GetCustomAttribute<NonQueryParameterAttribute>() == null);
			foreach (var property in properties) {
				var queryParameter = property.GetCustomAttribute<QueryParameterAttribute>();
				if (mode == Mode.Exclusive && queryParameter == null) continue;
				// The attribute's field alias, when set, replaces the property name in the SQL and
				// in the parameter names.
				string propertyName = queryParameter?.FieldName ?? property.Name;
				object value = property.GetValue(parameters);
				// An object[] is read as a from/to pair and must hold at least two elements; when
				// both ends are null the property adds nothing.
				if (value != null && (!(value is object[] ar) || ar[0] != null || ar[1] != null)) {
					SetParameter(ref filter, ref names, ref values, propertyName, queryParameter?.Formula, queryParameter?.Operator ?? QueryOperator.Auto, value);
				}
				// This runs even when the value was skipped, and when several properties are
				// marked as primary key the last one wins.
				if (queryParameter?.IsPrimaryKey ?? false) defaultSortKey = propertyName;
			}
		}

		#region TryParse

		/// <summary>
		/// Returns true when Parse produced a filter or at least one name or value.
		/// </summary>
		public static bool TryParse(object parameters, Mode mode, out string filter, out List<string> names, out List<object> values, out string defaultSortKey)
		{
			Parse(parameters, mode, out filter, out names, out values, out defaultSortKey);
			return filter?.Length > 0 || names?.Count > 0 || values?.Count > 0;
		}

		public static bool TryParse(object parameters, Mode mode, out string filter, out Dictionary<string, object> sqlParameters, out string defaultSortKey)
		{
			Parse(parameters, mode, out filter, out var names, out var values, out defaultSortKey);
			bool result = filter?.Length > 0 || names?.Count > 0 || values?.Count > 0;
			if (result) {
				var dic = new Dictionary<string, object>();
				// The leading '@' is removed from each key, so "@Name" becomes "Name";
				// Dictionary.Add throws if two names become equal.
				for (int i = 0; i < names.Count; i++) dic.Add(names[i].Substring(1), values[i]);
				sqlParameters = dic;
			} else {
				sqlParameters = null;
			}

			return result;
		}
		#endregion

		/// <summary>
		/// With Auto, the operator is inferred from the value; an explicit operator is used as
		/// given, and the value must then match what its branch casts to.
		/// </summary>
		public static void SetParameter(ref string filter, ref List<string> names, ref List<object> values, string fieldName, string formula, QueryOperator @operator, object value)
		{
			//Inferring operator kind
			if (@operator == QueryOperator.Auto) {
				// A one-dimensional array of any element type is copied to object[] and needs at
				// least two elements: [5,5] gives = 5, [1,10] gives BETWEEN, [3,null] gives >= 3,
				// [null,7] gives <= 7, and [null,null] adds nothing.
				if (value is Array ar && ar.Rank == 1) {
					var p = ar.Cast<object>().ToArray();
					value = p;
					if (p[0] != null && p[1] != null) {
						if (p[0].Equals(p[1])) {
							@operator = QueryOperator.EqualTo;
							value = p[0];
						} else {
							@operator = QueryOperator.Between;
						}
					} else if (p[0] != null && p[1] == null) {
						@operator = QueryOperator.GreaterThanOrEqualTo;
						value = p[0];
					} else if (p[0] == null && p[1] != null) {
						@operator = QueryOperator.LesserThanOrEqualTo;
						value = p[1];
					} else {
						return;
					}
				} else {
					// Non-array strings default to a contains match, and all other values to
					// equality.
					if (value is string) {
						@operator = QueryOperator.Like;
					} else {
						@operator = QueryOperator.EqualTo;
					}
				}
			}
			switch (@operator) {
				case QueryOperator.Like:
				case QueryOperator.NotLike:
				case QueryOperator.StartsWith:
				case QueryOperator.EndsWith:
				case QueryOperator.LikeLiteral:
				case QueryOperator.NotLikeLiteral:
					string str = (string)value;
					// An empty string adds no clause only under Like; the other LIKE variants
					// still add one, with a pattern such as "%%".
					if (!(str.Length == 0 && @operator == QueryOperator.Like)) {
						string operatorText = QueryParameterAttribute.Operators[@operator];
						LikeOperationType operationType;
						switch (@operator) {
							case QueryOperator.StartsWith:
								operationType = LikeOperationType.StartsWith;
								break;
							case QueryOperator.EndsWith:
								operationType = LikeOperationType.EndsWith;
								break;
							case QueryOperator.Like:
							case QueryOperator.NotLike:
							case QueryOperator.LikeLiteral:
							case QueryOperator.NotLikeLiteral:
								operationType = LikeOperationType.Contains;
								break;
							default:
								throw new ArgumentOutOfRangeException(nameof(@operator), $"Not expected operator value: {@operator}");
						}
						// Escaped operators treat % _ [ ] ^ in the value as literal text, while
						// the Literal variants pass them through as wildcards and still wrap the
						// value in %.
						bool escape;
						switch (@operator) {
							case QueryOperator.StartsWith:
							case QueryOperator.EndsWith:
							case QueryOperator.Like:
							case QueryOperator.NotLike:
								escape = true;
								break;
							case QueryOperator.LikeLiteral:
							case QueryOperator.NotLikeLiteral:
								escape = false;
								break;
							default:
								throw new ArgumentOutOfRangeException(nameof(@operator), $"Not expected operator value: {@operator}");
						}
						LikeOperation(ref filter, operatorText, operationType, escape, ref names, ref values, fieldName, formula, str);
					}
					break;
				case QueryOperator.EqualTo:
				case QueryOperator.NotEqualTo:
				case QueryOperator.GreaterThan:
				case QueryOperator.LesserThan:
				case QueryOperator.GreaterThanOrEqualTo:
				case QueryOperator.LesserThanOrEqualTo:
					ComparisonOperation(ref filter, QueryParameterAttribute.Operators[@operator], ref names, ref values, fieldName, formula, value);
					break;
				case QueryOperator.Between:
				case QueryOperator.NotBetween:
					BinaryOperation(ref filter, QueryParameterAttribute.Operators[@operator], ref names, ref values, fieldName, formula, (object[])value);
					break;
				case QueryOperator.IN:
					// A comma-separated string gives one parameter per code: "Y,N" on field F gives
					// "F IN (@F_0, @F_1)".
					var codes = ((string)value).Split(',', StringSplitOptions.TrimEntries);
					// The formula is not applied here, and each code is added as a string value.
					filter = (filter?.Length > 0 ? filter + " AND " : "") + fieldName + " IN (" + string.Join(", ", codes.Select((code, i) => $"@{fieldName}_{i}")) + ")";
					(names ?? (names = new List<string>())).AddRange(codes.Select((code, i) => $"@{fieldName}_{i}"));
					(values ?? (values = new List<object>())).AddRange(codes);
					break;
				// Every defined operator except Auto has a case, and Auto is resolved above, so
				// only values outside the enum reach this.
				default: throw new NotImplementedException();
			}
		}

		private static void ComparisonOperation(ref string filter, string @operator, ref List<string> names, ref List<object> values, string fieldName, string formula, object value)
		{
			// The parameter name is made unique against names already added, ignoring case: if
			// @Price is taken, @Price_0 and then @Price_1 are tried, so two conditions on Price
			// give "Price > @Price AND Price < @Price_0".
			var parameter = "@" + fieldName;
			for (int i = 0; names?.Any(p => string.Compare(p, parameter, true) == 0) == true; i++) {
				parameter = $"@{fieldName}_{i}";
			}

			// A formula containing {0} wraps the field: "UPPER({0})" with Name gives UPPER(Name);
			// any other formula is used verbatim as the left side.
			string field = string.IsNullOrEmpty(formula) ? fieldName : formula.Contains(@"{0}") ? string.Format(formula, fieldName) : formula;

			filter = (filter?.Length > 0 ? filter + " AND " : "") + field + " " + @operator + " " + parameter;
			(names ?? (names = new List<string>())).Add(parameter);
			(values ?? (values = new List<object>())).Add(value.TryGetEnumUnderlyingType());
		}

		private static void LikeOperation(ref string filter, string @operator, LikeOperationType operationType, bool escape, ref List<string> names, ref List<object> values, string fieldName, string formula, string value)
		{
			var parameter = "@" + fieldName;
			for (int i = 0; names?.Any(p => string.Compare(p, parameter, true) == 0) == true; i++) {
				parameter = $"@{fieldName}_{i}";
			}

			string field = string.IsNullOrEmpty(formula) ? fieldName : formula.Contains(@"{0}") ? string.Format(formula, fieldName) : formula;
			// The ESCAPE '!' clause must stay in step with the '!' passed to Escape below, or
			// escaped characters would be matched wrongly.
			string filterTmp = $"{field} {@operator} {parameter}" + (escape ? " ESCAPE '!'" : "");
			filter = (filter?.Length > 0 ? filter + " AND " : "") + filterTmp;

			value = (escape ? Escape(value, '!') : value);
			switch (operationType) {
				// The value "ab" becomes "%ab%", "ab%" for StartsWith and "%ab" for EndsWith.
				case LikeOperationType.Contains: value = "%" + value + "%"; break;
				case LikeOperationType.StartsWith: value = value + "%"; break;
				case LikeOperationType.EndsWith: value = "%" + value; break;
				default: throw new NotImplementedException();
			}
			(names ?? (names = new List<string>())).Add(parameter);
			(values ?? (values = new List<object>())).Add(value);
		}

		private static void BinaryOperation(ref string filter, string @operator, ref List<string> names, ref List<object> values, string fieldName, string formula, object[] data)
		{
			string field = string.IsNullOrEmpty(formula) ? fieldName : formula.Contains(@"{0}") ? string.Format(formula, fieldName) : formula;
			filter = (filter?.Length > 0 ? filter + " AND " : "") + $"{field} {@operator} @{fieldName}From AND @{fieldName}To";
			(names ?? (names = new List<string>())).Add($"@{fieldName}From");
			names.Add($"@{fieldName}To");

			(values ?? (values = new List<object>())).Add(data[0]);
			values.Add(data[1]);
		}

		private enum LikeOperationType { Contains, StartsWith, EndsWith }

		/// <summary>
		/// Called from a property getter, the caller's name picks the pair: inside property Date it
		/// reads DateFrom and DateTo, and both must exist. The null it returns when both ends are
		/// null makes Parse skip the property.
		/// </summary>
		public static object[] GetRangePropertyValue(object data, [CallerMemberName]string propertyName = "")
		{
			Type type = data.GetType();
			object from = type.GetProperty(propertyName + "From").GetValue(data);
			object to = type.GetProperty(propertyName + "To").GetValue(data);
			return from == null && to == null ? null : new object[] { from, to };
		}

		/// <summary>
		/// This works the same way but casts each end to T and returns a T[].
		/// </summary>
		public static T[] GetRangePropertyValue<T>(object data, [CallerMemberName]string propertyName = "")
		{
			Type type = data.GetType();
			T from = (T)type.GetProperty(propertyName + "From").GetValue(data);
			T to = (T)type.GetProperty(propertyName + "To").GetValue(data);
			return from == null && to == null ? null : new T[] { from, to };
		}
	}
}
