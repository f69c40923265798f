/*
 * Adds insert, update and delete to the data object base by building parameterized SQL from the
 * type's public property names. The insert and update templates are made per instance from the
 * table name and primary key, then filled on each call with the chosen columns. Each column is
 * bound as a parameter named "@_" plus the property name, and the key value comes from the cached
 * id getter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using TelviTix;

namespace DataAccess
{
    [DataContract]
    public abstract class DbObject<T, TId> : DbObjectBase<T, TId> where T : class
    {
        [DataMember]
        protected readonly IEnumerable<string> propertyNames = GetPropertyNames();
        [DataMember]
        protected readonly string insert, update;

        protected static string GetInsert(string tableName) =>
            string.Format("INSERT INTO {0} ([{{0}}]) VALUES (@_{{1}})",
                tableName?.StartsWith("@") == true ? "[" + tableName + "]" : tableName);
        protected static string GetUpdate(string tableName, string pk) =>
            string.Format("UPDATE {0} SET {{0}} WHERE {1} = {2}",
                tableName?.StartsWith("@") == true ? "[" + tableName + "]" : tableName, pk, IdParameter);

        public DbObject(string query) : this(query, new Dictionary<string, object>()) { }
        public DbObject(string tableName, string query) : this(tableName, query, new Dictionary<string, object>()) { }
        public DbObject(string query, Dictionary<string, object> data) : base(query, data)
        {
            // The base treats a query starting with "SELECT " as a full query and leaves the table
            // name null, so no templates are built in that case.
            if (tableName != null)
            {
                insert = GetInsert(tableName);
                update = GetUpdate(tableName, pk);
            }
        }
        public DbObject(string tableName, string query, Dictionary<string, object> data) : base(tableName, query, data)
        {
            insert = GetInsert(tableName);
            update = GetUpdate(tableName, pk);
        }
        public DbObject(string query, ISqlDataSource sqlDB, TId id) : this(query)
        {
            Load(sqlDB, id);
        }
        public DbObject(string tableName, string query, ISqlDataSource sqlDB, TId id) : this(tableName, query)
        {
            Load(sqlDB, id);
            insert = GetInsert(tableName);
            update = GetUpdate(tableName, pk);
        }

        protected virtual void Create(ISqlDataSource sqlDB, string insert, string[] properties, object[] values) =>
            sqlDB.Execute(
                string.Format(insert,
                    string.Join("], [", properties),
                    string.Join(", @_", properties)),
                properties.Convert(property => "@_" + property).ToArray(), values,
                30);
        protected virtual void Create(ISqlDataSource sqlDB)
        {
            // Only columns that have a non-null value and a public setter are inserted, and the
            // key is skipped, so unset columns are left to the database.
            string[] properties = propertyNames
                .Where(property => property != pk && data.ContainsKey(property) && data[property] != null &&
                    typeof(T).GetProperty(property).SetMethod?.IsPublic == true)
                .ToArray();
            object[] values = properties.Convert(property => data[property]).ToArray();
            Create(sqlDB, insert, properties, values);
        }
        protected virtual void Update(ISqlDataSource sqlDB)
        {
            string[] properties = propertyNames
                .Where(property => property != pk && typeof(T).GetProperty(property).SetMethod?.IsPublic == true)
                .ToArray();
            // Unlike Create, every settable non-key column is written, with missing or null values
            // sent as DBNull; the id is added last to line up with IdParameter at the end of the
            // names.
            object[] values = properties
                .Convert(property => data.ContainsKey(property) && data[property] != null ? data[property] : DBNull.Value)
                .ToArray()
                .Add(idGet.GetValue(this));
            sqlDB.Execute(
                string.Format(update,
                    string.Join(", ", properties.Convert(property => "[" + property + "] = @_" + property))),
                properties.Convert(property => "@_" + property).ToArray().Add(IdParameter), values,
                30);
        }
        protected virtual void Delete(ISqlDataSource sqlDB)
        {
            string q = "DELETE FROM " + tableName + " WHERE " + pk + " = " + IdParameter;
            sqlDB.Execute(q, new string[] { IdParameter }, new object[] { idGet.GetValue(this) }, 30);
        }
    }
}
