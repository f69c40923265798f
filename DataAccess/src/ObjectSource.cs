/*
 * Fetches a single T by id through the base source, filtering on its primary key and handing the
 * resolved query to the builder.
 */
using System.Linq;
using TelviTix;

namespace DataAccess
{
    public class ObjectSource<T, TId> : ObjectSourceBase<T>, IObjectSource where T : class
    {
        public ObjectSource(ISqlDataSource sqlDB, string baseQuery) : base(sqlDB, baseQuery) { }

        public T this[TId id]
        {
            get
            {
                string paramName = "@_id_";
                QueryInfo queryInfo = ResolveQuery($"{pk} = {paramName}", false);
                // The id is passed after the filter's own parameters.
                queryInfo.ParamNames = queryInfo.ParamNames?.Add(paramName);
                queryInfo.ParamValues = queryInfo.ParamValues?.Add(id);
                // First throws when no row matches the id.
                return builder.Builder(queryInfo, sqlDataSource).First();
            }
        }
        /// <summary>
        /// Casts the untyped id to TId, so an id of another type throws InvalidCastException.
        /// </summary>
        object IObjectSource.this[object id] { get => this[(TId)id]; }
    }
}
