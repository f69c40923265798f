using System;

namespace DataAccess {
	/// <summary>
	/// The first page of a query: at most PageSize rows, never more than MaxPageSize, sorted by
	/// SortKey. int.MaxValue for both means no limit.
	/// </summary>
	public class SqlPaging
	{
		public int PageSize { get; set; } = int.MaxValue;
		public int MaxPageSize { get; set; } = int.MaxValue;
		public string SortKey { get; set; }

		public SqlPaging Clone() => (SqlPaging)MemberwiseClone();

		/// <summary>
		/// Wraps the query as a derived table in SQL Server syntax: with PageSize 100 and SortKey
		/// Name, "SELECT TOP 100 * FROM (query) AS P0 ORDER BY Name".
		/// </summary>
		public string PaginateQuery(string query)
		{
			int size = Math.Min(PageSize, MaxPageSize);
			return "SELECT " + (size == int.MaxValue ? "" : "TOP " + size + " ") + "* FROM (" + query + ") AS P0" +
				(string.IsNullOrEmpty(SortKey) ? "" : " ORDER BY " + SortKey);
		}
	}
}
