/*
 * Class-level attribute holding an order-by string, fixed at construction and exposed read-only.
 */
using System;

namespace DataAccess {
	[AttributeUsage(AttributeTargets.Class)]
	public class SqlOrderByAttribute : Attribute
	{
		public SqlOrderByAttribute(string orderBy) { _orderBy = orderBy; }
		protected string _orderBy;
		public string OrderBy => _orderBy;
	}
}
