/*
 * Class-level attribute holding a SQL query text supplied through its constructor.
 */
using System;

namespace DataAccess {
	[AttributeUsage(AttributeTargets.Class)]
	public class SqlQueryAttribute : Attribute
	{
		public SqlQueryAttribute(string query) { _query = query; }
		protected string _query;
		public string Query => _query;
	}
}
