using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace DataAccess
{
    /// <summary>
    /// Base object for database objects. Stores base query and table info.
    /// </summary>
    /// <typeparam name="T">Type of data object.</typeparam>
    /// <typeparam name="TId">Type of the object's primary key.</typeparam>
    [DataContract]
    public abstract class DbObjectBase<T, TId> : DoBase<T> where T : class
    {
        [DataMember]
        protected string tableName;

        /// <summary>
        /// Alias used by the base query and the WHERE clause; both must use the same alias.
        /// </summary>
        protected internal const string TableAlias = "T0";
        /// <summary>
        /// Shared parameter name for the key in load, update and delete statements.
        /// </summary>
        protected internal const string IdParameter = "@_id_";

        [DataMember]
        protected string query;

        protected static string GetBaseQuery(string tableName) =>
            string.Format("SELECT {0}.* FROM {1} AS {0}", TableAlias,
                tableName?.StartsWith("@") == true ? "[" + tableName + "]" : tableName);

        /// <summary>
        /// Creates data object connected to specified SQL table or stored procedure.
        /// </summary>
        /// <param name="query">Query or table name.</param>
        public DbObjectBase(string query) : this(query, new Dictionary<string, object>()) { }

        public DbObjectBase(string query, Dictionary<string, object> data) : base(data)
        {
            // A query starting with "SELECT " is used as is and leaves tableName null, so such
            // objects have no table.
            if (query?.StartsWith("SELECT ") ?? false)
                this.query = query;
            else
            {
                // Otherwise the argument is treated as a table name and a "SELECT T0.* FROM table
                // AS T0" query is built.
                tableName = query?.StartsWith("@") == true ? "[" + query + "]" : query;
                this.query = GetBaseQuery(tableName);
            }
        }

        /// <summary>
        /// Builds full query string by concatenating with the WHERE clause.
        /// </summary>
        /// <returns>Full query SQL command.</returns>
        protected virtual string BuildQuery() =>
            $"{query} WHERE {TableAlias}.{(Regex.IsMatch(query, @"^SELECT \* FROM \(.*?\) AS T0$") ? GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .First(item => item.GetCustomAttribute<QueryParameterAttribute>()?.IsPrimaryKey ?? false).Name : pk)} = {IdParameter}";
        /// <summary>
        /// Loads data object with a value from the database.
        /// </summary>
        /// <param name="sqlDB">SQL Data Source.</param>
        /// <param name="id">Loads by this object ID.</param>
        protected virtual T Load(ISqlDataSource sqlDB, TId id)
        {
            // Loads from the single row read for the id.
            Load(sqlDB.ReadRow(BuildQuery(), new string[] { IdParameter }, new object[] { id }));
            return this as T;
        }

        /// <summary>
        /// Creates data object connected to specified SQL table or stored procedure and immediately loads it with data.
        /// </summary>
        /// <param name="query">Query or table name.</param>
        /// <param name="sqlDB">SQL Data Source.</param>
        /// <param name="id">ID to load by.</param>
        public DbObjectBase(ISqlDataSource sqlDB, string query, TId id) : this(query, (Dictionary<string, object>)null) => Load(sqlDB, id);

        /// <summary>
        /// Here query is stored unchanged; it is not checked for a SELECT prefix.
        /// </summary>
        public DbObjectBase(string tableName, string query) : base(new Dictionary<string, object>())
        {
            this.tableName = tableName?.StartsWith("@") == true ? "[" + tableName + "]" : tableName;
            this.query = query;
        }
        public DbObjectBase(string tableName, string query, Dictionary<string, object> data) : base(data)
        {
            this.tableName = tableName?.StartsWith("@") == true ? "[" + tableName + "]" : tableName;
            this.query = query;
        }

        /// <summary>
        /// Rewrites the query's output fields using the given property names, each formatted like
        /// T0.[Name] by default.
        /// </summary>
        public static string FixOutputFields(string query, IEnumerable<string> propertyNames,
            string propertyFormat = "T0.[{0}]") =>
            DataTools.FixOutputFields(query, propertyNames, propertyFormat, false);
        public static string FixOutputFields(string query, string propertyFormat = "T0.[{0}]") =>
            FixOutputFields(query, GetPropertyNames(), propertyFormat);
    }
}
