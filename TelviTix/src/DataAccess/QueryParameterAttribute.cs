/*
 * Per-property metadata that ParameterParsing reads: FieldName replaces the property name in SQL,
 * Formula replaces or wraps the column, Operator forces a comparison, with Auto letting the
 * value's type decide, and IsPrimaryKey marks the default sort key. The grouping, description,
 * converter, filter and input settings are only stored here. Operators maps each operator to the
 * SQL text placed between field and parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DataAccess {
	public class QueryParameterAttribute : Attribute {
		/// <summary>
		/// The other constructors forward to this one with defaults; fieldAlias becomes FieldName.
		/// </summary>
		public QueryParameterAttribute(string fieldAlias = null, bool isPrimaryKey = false, string formula = null,
		    QueryOperator @operator = DataAccess.QueryOperator.Auto, bool groupingProperty = false, string description = null,
		    Type converter = null, bool isFilterParameter = false, bool input = false)
		{
			FieldName = fieldAlias;
			IsFilterParameter = isFilterParameter;
			Input = input;
			IsPrimaryKey = isPrimaryKey;
			Formula = formula;
			Operator = @operator;

			GroupingProperty = groupingProperty;
			Description = description;

			// The converter type needs a public parameterless constructor, or GetConstructor
			// returns null and the call throws when the attribute is instantiated; a type that
			// does not implement IMauiValueConverter leaves Converter null.
			Converter = converter?.GetConstructor(Type.EmptyTypes).Invoke(Array.Empty<object>()) as IMauiValueConverter;
		}
		public QueryParameterAttribute(string fieldName, string formula) : this(fieldName, false, formula) { }
		public QueryParameterAttribute(string fieldName, QueryOperator @operator) : this(fieldName, false, null, @operator) { }
		public QueryParameterAttribute(bool isPrimaryKey) : this(null, isPrimaryKey) { }
		public QueryParameterAttribute(QueryOperator @operator) : this(null, false, null, @operator) { }
		public QueryParameterAttribute(bool isPrimaryKey, QueryOperator @operator) : this(null, isPrimaryKey, null, @operator) { }
		public QueryParameterAttribute(bool groupingProperty, string description) : this(null, false, null, DataAccess.QueryOperator.Auto, groupingProperty, description) { }
		public QueryParameterAttribute(bool groupingProperty, string description, Type converter) : this(null, false, null, DataAccess.QueryOperator.Auto, groupingProperty, description, converter) { }
		public QueryParameterAttribute(bool groupingProperty, string description, string formula) : this(null, false, formula, DataAccess.QueryOperator.Auto, groupingProperty, description) { }
		public QueryParameterAttribute(Type converter) : this(null, false, null, DataAccess.QueryOperator.Auto, false, null, converter) { }

		public string FieldName { get; }
		public bool IsPrimaryKey { get; }
		public string Formula { get; }
		public QueryOperator Operator { get; }
		public bool GroupingProperty { get; }
		public string Description { get; }
		public IMauiValueConverter Converter { get; }
		public bool IsFilterParameter { get; }
		public bool Input { get; }

		/// <summary>
		/// StartsWith, EndsWith and the Literal variants share LIKE or NOT LIKE text; they differ
		/// only in how ParameterParsing wraps and escapes the value. Auto maps to an empty string
		/// but is resolved before lookup, and the IN branch writes its own text.
		/// </summary>
		protected internal static readonly ReadOnlyDictionary<QueryOperator, string> Operators = new ReadOnlyDictionary<QueryOperator, string>(new Dictionary<QueryOperator, string>() {
			{ QueryOperator.Auto, ""},
			{ QueryOperator.Like, "LIKE"},
			{ QueryOperator.NotLike, "NOT LIKE"},
			{ QueryOperator.EqualTo, "="},
			{ QueryOperator.NotEqualTo, "!="},
			{ QueryOperator.GreaterThan, ">"},
			{ QueryOperator.LesserThan, "<"},
			{ QueryOperator.GreaterThanOrEqualTo, ">="},
			{ QueryOperator.LesserThanOrEqualTo, "<="},
			{ QueryOperator.Between, "BETWEEN"},
			{ QueryOperator.NotBetween, "NOT BETWEEN"},
			{ QueryOperator.StartsWith, "LIKE"},
			{ QueryOperator.EndsWith, "LIKE"},
			{ QueryOperator.LikeLiteral, "LIKE"},
			{ QueryOperator.NotLikeLiteral, "NOT LIKE"},
			{ QueryOperator.IN, "IN"}
		});
	}
	public enum QueryOperator { Auto, Like, NotLike, EqualTo, NotEqualTo, GreaterThan, LesserThan, GreaterThanOrEqualTo, LesserThanOrEqualTo, Between, NotBetween, StartsWith, EndsWith, LikeLiteral, NotLikeLiteral, IN }
}
