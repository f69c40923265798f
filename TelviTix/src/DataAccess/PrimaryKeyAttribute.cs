/*
 * Class-level attribute carrying a primary key name, set once through the constructor and exposed
 * read-only.
 */
using System;

namespace DataAccess {
	[AttributeUsage(AttributeTargets.Class)]
	public class PrimaryKeyAttribute : Attribute
	{
		public PrimaryKeyAttribute(string primaryKeyName) { _primaryKeyName = primaryKeyName; }
		protected string _primaryKeyName;
		public string PrimaryKeyName => _primaryKeyName;
	}
}
