/*
 * Attribute holding a table name; the parameterless form leaves it null.
 */
using System;

namespace DataAccess
{
    public class DbTableNameAttribute : Attribute
    {
        protected string tableName;

        public string TableName => tableName;

        public DbTableNameAttribute(string tableName) { this.tableName = tableName; }
        public DbTableNameAttribute() { }
    }
}
