/*
 * Maps name/value rows onto objects by reflection and builds SQL text from a type's members and
 * attributes. ForceCast coerces a raw column value to a member's type, handling DBNull, enums,
 * nullable value types and one-argument constructors. FillObject and the GetObject methods use it
 * to write each row entry into a same-named property or field. The SQL helpers read the
 * QueryParameter, SqlQuery, PrimaryKey, SqlQueryFilter and SqlOrderBy attributes:
 * BuildSqlFieldNames produces the select list, CreateQuery wraps it into a SELECT, and
 * CreateItemQuery appends a WHERE on the primary key. The shared state is the converter cache
 * keyed by nullable type.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace DataAccess {
    public static class DataTools {
        /// <summary>
        /// Compiled unboxing delegates keyed by the Nullable&lt;T&gt; type. Two threads may both
        /// build one for the same key, and the later write simply replaces an equivalent delegate.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Func<object, object>> _convertNullableCache = new ConcurrentDictionary<Type, Func<object, object>>();
        /// <summary>
        /// Expects a Nullable&lt;T&gt; type, because GetGenericArguments()[0] supplies T. The value
        /// is unboxed as T and boxed again, so a value whose runtime type is not exactly T fails
        /// with InvalidCastException.
        /// </summary>
        public static object ConvertWithCaching(this Type nullableType, object value) {
            if (!_convertNullableCache.TryGetValue(nullableType, out var converter)) {
                // The lookup is by name with NonPublic|Static because the generic helper below is
                // private, so renaming that helper breaks this lookup.
                var method = typeof(DataTools).GetMethod("ConvertWithCachingGeneric", BindingFlags.NonPublic | BindingFlags.Static);
                var generic = method.MakeGenericMethod(nullableType.GetGenericArguments()[0]);
                converter = (Func<object, object>)generic.CreateDelegate(typeof(Func<object, object>));
                _convertNullableCache[nullableType] = converter;
            }
            return converter(value);
        }
        /// <summary>
        /// Unboxes to T. ForceCast never passes null here, since null and DBNull return earlier.
        /// </summary>
        private static object ConvertWithCachingGeneric<T>(object value) where T : struct {
            return (T)value;
        }
        /// <summary>
        /// Converts a database value to propType. Example: for propType int? and value 5L, int?
        /// differs from long, so the nullable is unwrapped to int, Convert.ToInt32 gives 5, and
        /// ConvertWithCaching(int?, 5) returns a boxed int 5.
        /// </summary>
        public static object ForceCast(Type propType, object value) {
            // Both database null and CLR null become null, whatever propType is.
            if (value == DBNull.Value || null == value) {
                return null;
            }
            // Kept so the Nullable wrapper is still known after propType is replaced by its
            // underlying type.
            var propTypeOriginal = propType;
            Type enumType = null;
            // An enum is compared and converted as its underlying integral type, so a matching
            // integer value is returned unchanged, not as an enum instance.
            if (propType.IsEnum) {
                enumType = propType;
                propType = propType.GetEnumUnderlyingType();
            }
            var valueType = value.GetType();
            if (propType == valueType) {
                return value;
            }
            if (propType.IsValueType) {
                if (propType.IsGenericType) {
                    // Any generic value type other than Nullable<T> has no underlying type and is
                    // rejected.
                    propType = Nullable.GetUnderlyingType(propType);
                    if (null == propType) {
                        throw new ArgumentException("Tipo nullable no válido", "propType");
                    }
                    if (propType.IsEnum) {
                        enumType = propType;
                        propType = propType.GetEnumUnderlyingType();
                    }
                }
                // Only the listed primitive types are converted, and any other value type, such as
                // DateTime or Guid, keeps the value as it came. Errors other than FormatException
                // propagate, for example the OverflowException from converting 300 to byte.
                if (propType != valueType) {
                    try {
                        if (propType == typeof(bool)) {
                            value = Convert.ToBoolean(value);
                        } else if (propType == typeof(int)) {
                            value = Convert.ToInt32(value);
                        } else if (propType == typeof(short)) {
                            value = Convert.ToInt16(value);
                        } else if (propType == typeof(decimal)) {
                            value = Convert.ToDecimal(value);
                        } else if (propType == typeof(double)) {
                            value = Convert.ToDouble(value);
                        } else if (propType == typeof(float)) {
                            value = Convert.ToSingle(value);
                        } else if (propType == typeof(long)) {
                            value = Convert.ToInt64(value);
                        } else if (propType == typeof(byte)) {
                            value = Convert.ToByte(value);
                        } else if (propType == typeof(uint)) {
                            value = Convert.ToUInt32(value);
                        } else if (propType == typeof(ushort)) {
                            value = Convert.ToUInt16(value);
                        } else if (propType == typeof(ulong)) {
                            value = Convert.ToUInt64(value);
                        }
                    } catch (FormatException) {
                        // A string that does not parse as a number is handled here. An empty
                        // string means no value and yields null, and for an enum target the string
                        // is parsed as a member name such as "Active". Anything else rethrows.
                        if (value is string s) {
                            if (s.Length == 0) {
                                return null;
                            } else if (null != enumType) {
                                value = Enum.Parse(enumType, s);
                            } else {
                                throw;
                            }
                        } else {
                            throw;
                        }
                    }
                }
                // Only a Nullable target reaches ConvertWithCaching. A plain value type or enum
                // returns the converted underlying value.
                if (propTypeOriginal.IsGenericType) {
                    return ConvertWithCaching(propTypeOriginal, value);
                } else {
                    return value;
                }
            } else if (typeof(string) == propType) {
                return Convert.ToString(value);
            } else {
                // Other reference types are built from the value. The code first tries a
                // constructor taking exactly the value's runtime type, then the first
                // single-parameter constructor found, whatever its parameter type. With neither,
                // the result is null.
                var ctior = propType.GetConstructor(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, new[] { value.GetType() }, null);
                if (null == ctior) {
                    ctior = propType.GetConstructors(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Where(ctor => 1 == ctor.GetParameters().Length).FirstOrDefault();
                }
                return ctior?.Invoke(new[] { value });
            }
        }
        /// <summary>
        /// The final cast must succeed for T, so a null result only works when T accepts null.
        /// </summary>
        public static T ForceCast<T>(object value) {
            return (T)ForceCast(typeof(T), value);
        }
        /// <summary>
        /// Matches each key case-sensitively to an instance property, public or not. It falls back
        /// to a same-named field only when no writable property exists, and readonly fields and
        /// unknown keys are skipped without error. A later duplicate key overwrites an earlier one,
        /// and each value goes through ForceCast for the member's declared type.
        /// </summary>
        public static T FillObject<T>(this IEnumerable<KeyValuePair<string, object>> data, T obj) {
            if (null == data) throw new ArgumentNullException("data");
            var t = typeof(T);
            foreach (var d in data) {
                var p = t.GetProperty(d.Key, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (null != p && p.CanWrite) {
                    p.SetValue(obj, ForceCast(p.PropertyType, d.Value));
                } else {
                    var f = t.GetField(d.Key, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    if (null != f && false == f.IsInitOnly) {
                        f.SetValue(obj, ForceCast(f.FieldType, d.Value));
                    }
                }
            }
            return obj;
        }
        /// <summary>
        /// The instance comes from calling the Invoker&lt;T&gt;.New delegate and is then filled
        /// from the row.
        /// </summary>
        public static T GetObject<T>(this IEnumerable<KeyValuePair<string, object>> data) {
            var constructor = Invoker<T>.New;
            return FillObject<T>(data, constructor());
        }
        public static T GetObject<T>(this IEnumerable<KeyValuePair<string, object>> data, Func<T> constructor) {
            return FillObject<T>(data, constructor());
        }
        /// <summary>
        /// Lazy: nothing is read or constructed until enumeration, and each row gets a fresh
        /// instance from the same constructor delegate.
        /// </summary>
        public static IEnumerable<T> GetObjectList<T>(this IEnumerable<IEnumerable<KeyValuePair<string, object>>> dataList) {
            var constructor = Invoker<T>.New;
            foreach (var data in dataList) {
                yield return FillObject<T>(data, constructor());
            }
        }
        /// <summary>
        /// Properties keep their CLR name as the default, while fields go through
        /// FixPrivateFieldName.
        /// </summary>
        public static string GetSqlFieldName(PropertyInfo property) {
            return GetSqlFieldName(property.GetCustomAttribute<QueryParameterAttribute>(), property.Name);
        }
        /// <summary>
        /// Get the SQL field name for a FieldInfo. If no field name has been set in the QueryParameterAttribute,
        /// the CLR name is used (with capital first character).
        /// </summary>
        public static string GetSqlFieldName(FieldInfo field) {
            return GetSqlFieldName(field.GetCustomAttribute<QueryParameterAttribute>(), FixPrivateFieldName(field, true));
        }
        /// <summary>
        /// Builds one select-list entry. With name Code: no attribute gives Code, FieldName cod
        /// gives cod AS [Code], and Formula UPPER({0}) with no FieldName gives UPPER(Code) AS
        /// [Code]. A formula without {0} is used verbatim and aliased to FieldName, or to name when
        /// FieldName is null.
        /// </summary>
        public static string GetSqlFieldName(QueryParameterAttribute queryParameter, string name) {
            if (null != queryParameter) {
                var fieldName = queryParameter.FieldName;
                var formula = queryParameter.Formula;
                if (null != formula) {
                    return (formula.Contains("{0}") ? string.Format(formula, fieldName ?? name) : formula) + " AS [" + (fieldName ?? name) + "]";
                } else {
                    return null == fieldName ? name : fieldName + " AS [" + name + "]";
                }
            }
            return name;
        }
        /// <summary>
        /// Only non-public names are altered. A leading underscore is dropped and, when fixCase is
        /// set, the first letter is uppercased, so _userId becomes UserId. A null field gives null.
        /// </summary>
        public static string FixPrivateFieldName(FieldInfo field, bool fixCase = true) {
            if (null != field) {
                var fieldName = field.Name;
                if (false == field.IsPublic) {
                    if ('_' == fieldName[0]) {
                        fieldName = fieldName.Substring(1);
                    }
                    if (fixCase && char.IsLower(fieldName[0])) {
                        fieldName = char.ToUpperInvariant(fieldName[0]).ToString() + fieldName.Substring(1);
                    }
                }
                return fieldName;
            }
            return null;
        }

        /// <summary>
        /// A DataContract type includes non-public members, but only those marked DataMember;
        /// otherwise only public members count. NonQueryParameter members, read-only properties and
        /// readonly fields are excluded. Property entries come before field entries, with
        /// GetSqlFieldName as the converter for each.
        /// </summary>
        public static IEnumerable<string> BuildSqlFieldNames(Type type) {
            var isDataContract = type.GetCustomAttribute<DataContractAttribute>() is not null;
            return TelviTix.Tools.Convert(
                from p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance | (isDataContract ? BindingFlags.NonPublic : BindingFlags.Default))
                where p.CanWrite && (!isDataContract || p.GetCustomAttribute<DataMemberAttribute>() is not null) && p.GetCustomAttribute<NonQueryParameterAttribute>() is null
                select p, GetSqlFieldName)
                .Concat(
                TelviTix.Tools.Convert(
                from f in type.GetFields(BindingFlags.Public | BindingFlags.Instance | (isDataContract ? BindingFlags.NonPublic : BindingFlags.Default))
                where false == f.IsInitOnly && (!isDataContract || f.GetCustomAttribute<DataMemberAttribute>() is not null) && f.GetCustomAttribute<NonQueryParameterAttribute>() is null
                select f, GetSqlFieldName));
        }
        public static IEnumerable<string> GetSqlFieldNames<T>() {
            return GetSqlFieldNames(typeof(T));
        }
        public static IEnumerable<string> GetSqlFieldNames(this Type type) {
            return BuildSqlFieldNames(type);
        }

        public static string CreateQuery(string tableName, Type type) {
            return CreateQuery(tableName, type.GetCustomAttribute<SqlQueryAttribute>(), GetSqlFieldNames(type));
        }
        /// <summary>
        /// A SqlQuery attribute's query is returned verbatim, ignoring tableName and the field
        /// list. Otherwise, for table Users with fields Id and cod AS [Code], the result is SELECT
        /// Id, cod AS [Code] FROM [Users].
        /// </summary>
        public static string CreateQuery(string tableName, SqlQueryAttribute sqlQuery, IEnumerable<string> sqlFieldNames) {
            var query = sqlQuery?.Query;
            if (null != query) {
                return query;
            } else {
                return FixOutputFields("SELECT * FROM [" + tableName + "]", sqlFieldNames, "{0}", false);
            }
        }
        /// <summary>
        /// Splits at the first " FROM ", ignoring case, so the text before it must be the select
        /// list only. A query without " FROM " makes Substring throw ArgumentOutOfRangeException.
        /// With concatenate, the existing list is kept and the new names follow a comma; otherwise
        /// the list is replaced. The default format brackets each name.
        /// </summary>
        public static string FixOutputFields(string query, IEnumerable<string> propertyNames, string propertyFormat = "[{0}]", bool concatenate = false) {
            var firstIndex = query.IndexOf(" FROM ", StringComparison.InvariantCultureIgnoreCase);
            return (concatenate ? query.Substring(0, firstIndex) + ", " : "SELECT ") + string.Join(", ", TelviTix.Tools.Convert(propertyNames, p => string.Format(propertyFormat, p))) + query.Substring(firstIndex);
        }
        /// <summary>
        /// Public properties are searched before fields, and fields include non-public ones. A
        /// property result uses FieldName or the raw property name, and a field result uses
        /// FieldName or the FixPrivateFieldName form. With no primary-key member the result is
        /// null.
        /// </summary>
        public static string GetPk(Type type) {
            var propertyPk = type.GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(item => item.GetCustomAttribute<QueryParameterAttribute>()?.IsPrimaryKey ?? false);
            var fieldPk = null == propertyPk ? null : propertyPk.GetCustomAttribute<QueryParameterAttribute>()?.FieldName ?? propertyPk.Name;
            if (null != fieldPk) {
                return fieldPk;
            }
            var field = type.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(item => item.GetCustomAttribute<QueryParameterAttribute>()?.IsPrimaryKey ?? false);
            return field?.GetCustomAttribute<QueryParameterAttribute>()?.FieldName ?? FixPrivateFieldName(field, true);
        }
        public static string GetPk<T>() {
            return GetPk(typeof(T));
        }
        /// <summary>
        /// Filter is in/out: a null filter is replaced by the type's SqlQueryFilter, and the caller
        /// receives it with any appended AND.
        /// </summary>
        public static string CreateItemQuery(string baseQuery, string primaryKeyName, Type type, ref string filter, string defaultPk = null) {
            return CreateItemQuery(baseQuery, primaryKeyName, type.GetCustomAttribute<PrimaryKeyAttribute>(), type.GetCustomAttribute<SqlQueryFilterAttribute>(), type.GetCustomAttribute<SqlOrderByAttribute>(), ref filter, defaultPk);
        }

        public static string CreateItemQuery(string baseQuery, Type type, ref string filter, string defaultPk = null) {
            return CreateItemQuery(baseQuery, GetPk(type), type, ref filter, defaultPk);
        }

        /// <summary>
        /// Key precedence is primaryKeyName, then defaultPk, then the PrimaryKey attribute; with
        /// none, NotSupportedException is thrown. Example: base SELECT Id FROM [Users], key Id,
        /// filter Active = 1 and order Name give SELECT Id FROM [Users] WHERE Active = 1 AND Id =
        /// @{0} ORDER BY Name, where @{0} stays as a literal placeholder.
        /// </summary>
        public static string CreateItemQuery(string baseQuery, string primaryKeyName, PrimaryKeyAttribute primaryKey, SqlQueryFilterAttribute sqlQueryFilter, SqlOrderByAttribute sqlOrderBy, ref string filter, string defaultPk = null) {
            var pk = primaryKeyName ?? defaultPk ?? primaryKey?.PrimaryKeyName;
            if (null != pk) {
                // Only null brings in the attribute default. An empty string passed in leaves the
                // WHERE with just the key condition.
                if (null == filter) {
                    filter = sqlQueryFilter?.Filter;
                }
                if (filter?.Length > 0) {
                    filter = filter + " AND ";
                }
                var orderBy = sqlOrderBy?.OrderBy;
                if (orderBy?.Length > 0) {
                    orderBy = " ORDER BY " + orderBy;
                }
                return baseQuery + " WHERE " + filter + pk + " = @{0}" + orderBy;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// The adjusted filter is discarded, and only the query is returned.
        /// </summary>
        public static string CreateItemQuery<T>(string baseQuery) {
            string filter = null;
            return CreateItemQuery(baseQuery, typeof(T), ref filter);
        }

        /// <summary>
        /// Adds to paramNames, in place, every parameter ParameterParsing.CalculateParams finds in
        /// the type's SqlQueryFilter that is not already listed, comparing case-insensitively.
        /// Returns the filter text, or null when the type has no filter attribute.
        /// </summary>
        public static string GetFilter(List<string> paramNames, Type type) {
            var filter = type.GetCustomAttribute<SqlQueryFilterAttribute>()?.Filter;
            if (filter?.Length > 0) {
                foreach (var p in ParameterParsing.CalculateParams(filter)) {
                    var newParam = p.ToLowerInvariant();
                    if (false == paramNames.Any(n => n.ToLowerInvariant() == newParam)) {
                        paramNames.Add(p);
                    }
                }
            }
            return filter;
        }
    }
}
