using System.Collections.Generic;

namespace DataAccess {
	/// <summary>
	/// Runs T-SQL with named parameters; paramNames and paramValues go together by position.
	/// </summary>
	public interface ISqlDataSource
	{
		Dictionary<string, IEnumerable<Dictionary<string, object>>> ReadAll(string query, string[] paramNames, object[] paramValues);
		IEnumerable<Dictionary<string, object>> ReadTable(string query, string[] paramNames, object[] paramValues);
		Dictionary<string, object> ReadRow(string query, string[] paramNames, object[] paramValues);
		object ReadScalar(string query, string[] paramNames, object[] paramValues);
		int Execute(string query, string[] paramNames, object[] paramValues, int timeOut);
	}

	/// <summary>
	/// Calls for queries that take no parameters or carry them in a QueryInfo.
	/// </summary>
	public static class SqlDataSourceTools
	{
		public static IEnumerable<Dictionary<string, object>> ReadTable(this ISqlDataSource sqlDataSource, string query) => sqlDataSource.ReadTable(query, null, null);
		public static IEnumerable<Dictionary<string, object>> ReadTable(this ISqlDataSource sqlDataSource, QueryInfo query) => sqlDataSource.ReadTable(query.Query, query.ParamNames, query.ParamValues);
		public static object ReadScalar(this ISqlDataSource sqlDataSource, string query) => sqlDataSource.ReadScalar(query, null, null);
		public static int Execute(this ISqlDataSource sqlDataSource, string query) => sqlDataSource.Execute(query, null, null, 30);
	}
}
