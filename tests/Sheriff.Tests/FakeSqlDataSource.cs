/*
 * A test double for ISqlDataSource. Every read and execute goes through Record, which logs the
 * call, and the answer comes from whatever Rows or Scalar hold at that moment. A test sets those
 * fields before the call and inspects Calls afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using DataAccess;

namespace Sheriff.Tests
{
    /// <summary>
    /// Records every call and answers from the rows the test hands it.
    /// </summary>
    public class FakeSqlDataSource : ISqlDataSource
    {
        /// <summary>
        /// Calls are kept in the order they were made. Each entry keeps the query, names and values
        /// exactly as passed.
        /// </summary>
        public readonly List<(string Query, string[] Names, object[] Values)> Calls = new();
        public List<Dictionary<string, object>> Rows = new();
        public object Scalar;

        Dictionary<string, object> Record(string query, string[] names, object[] values)
        {
            Calls.Add((query, names, values));
            // ReadRow gets the first row, or null when Rows is empty.
            return Rows.FirstOrDefault();
        }

        public Dictionary<string, IEnumerable<Dictionary<string, object>>> ReadAll(string query, string[] paramNames, object[] paramValues)
        {
            Record(query, paramNames, paramValues);
            // The whole Rows list is returned as one result set under the key "Table", whatever
            // the query.
            return new() { { "Table", Rows } };
        }
        public IEnumerable<Dictionary<string, object>> ReadTable(string query, string[] paramNames, object[] paramValues)
        {
            Record(query, paramNames, paramValues);
            return Rows;
        }
        public Dictionary<string, object> ReadRow(string query, string[] paramNames, object[] paramValues) => Record(query, paramNames, paramValues);
        public object ReadScalar(string query, string[] paramNames, object[] paramValues)
        {
            Record(query, paramNames, paramValues);
            // Scalar is null until a test sets it.
            return Scalar;
        }
        public int Execute(string query, string[] paramNames, object[] paramValues, int timeOut)
        {
            Record(query, paramNames, paramValues);
            // Execute ignores timeOut and always reports one affected row.
            return 1;
        }
    }
}
