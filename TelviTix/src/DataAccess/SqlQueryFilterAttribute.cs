/*
 * Class-level attribute holding a SQL filter text supplied once through its constructor.
 */
using System;

namespace DataAccess {
	[AttributeUsage(AttributeTargets.Class)]
	public class SqlQueryFilterAttribute : Attribute
	{
		public SqlQueryFilterAttribute(string filter) { _filter = filter; }
		protected string _filter;
		public string Filter => _filter;
	}
}
