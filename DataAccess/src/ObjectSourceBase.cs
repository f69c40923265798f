using System;
using System.Collections;
using System.Collections.Generic;
using TelviTix;

namespace DataAccess
{
    /// <summary>
    /// Rows of a base query, built as objects of T. Filter, parameters and paging can change between
    /// enumerations; each enumeration runs the query again.
    /// </summary>
    public class ObjectSourceBase<T> : IEnumerable<T> where T : class
    {
        protected readonly ISqlDataSource sqlDataSource;
        protected readonly string baseQuery;
        protected readonly string pk = DataTools.GetPk<T>();
        protected readonly ObjectBuilder<T> builder = new ObjectBuilder<T>();

        protected string filter;
        protected string[] paramNames;
        protected object[] paramValues;
        protected SqlPaging paging;
        /// <summary>
        /// Set when the filter, parameters or paging change, so an override can keep a built query
        /// until then.
        /// </summary>
        protected bool queryChanged = true;
        protected QueryInfo query;

        public ObjectSourceBase(ISqlDataSource sqlDB, string baseQuery)
        {
            sqlDataSource = sqlDB ?? throw new ArgumentNullException(nameof(sqlDB));
            this.baseQuery = baseQuery;
        }

        public string Filter { get => filter; set { filter = value; queryChanged = true; } }
        public string[] ParamNames { get => paramNames; set { paramNames = value; queryChanged = true; } }
        public object[] ParamValues { get => paramValues; set { paramValues = value; queryChanged = true; } }
        public SqlPaging Paging { get => paging; set { paging = value; queryChanged = true; } }

        /// <summary>
        /// All the rows that match the filter, without paging.
        /// </summary>
        public int Count
        {
            get
            {
                var resolved = ResolveQuery(filter, false);
                return System.Convert.ToInt32(sqlDataSource.ReadScalar($"SELECT COUNT(*) FROM ({resolved.Query}) AS C0", resolved.ParamNames, resolved.ParamValues));
            }
        }

        /// <summary>
        /// The base query with the filter as its WHERE clause (a filter starting with INNER JOIN
        /// brings its own WHERE), paginated when asked and a paging is set. The primary key sorts the page when no sort key is given.
        /// </summary>
        protected virtual QueryInfo ResolveQuery(string filter, bool paginate)
        {
            var result = new QueryInfo(baseQuery + (string.IsNullOrEmpty(filter) ? "" : (filter.TrimStart().StartsWith("INNER JOIN") ? " " : " WHERE ") + filter),
                paramNames ?? Array.Empty<string>(), paramValues ?? Array.Empty<object>());
            if (paginate && paging != null)
            {
                var pagingCopy = paging.Clone();
                if (string.IsNullOrEmpty(pagingCopy.SortKey))
                    pagingCopy.SortKey = pk;
                result.Query = pagingCopy.PaginateQuery(result.Query);
            }
            return result;
        }

        public IEnumerable Query() => this;

        public IEnumerator<T> GetEnumerator() => builder.Builder(ResolveQuery(filter, true), sqlDataSource).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
