/*
 * Three delegate shapes for running a query with parallel lists of parameter names and values,
 * returning one row, one table of rows, or several named tables.
 */
using System.Collections.Generic;

namespace DataAccess {
	public delegate IEnumerable<KeyValuePair<string, IEnumerable<IEnumerable<KeyValuePair<string, object>>>>> MultipleTablesReader(string query, IReadOnlyList<string> paramNames, IReadOnlyList<object> paramValues);


	public delegate IEnumerable<KeyValuePair<string, object>> RowReader(string query, IReadOnlyList<string> paramNames, IReadOnlyList<object> paramValues);

	public delegate IEnumerable<IEnumerable<KeyValuePair<string, object>>> TableReader(string query, IReadOnlyList<string> paramNames, IReadOnlyList<object> paramValues);
}
