/*
 * Adds a busy flag and a page title to DbObjectBase for objects built from a base query.
 * Constructors start empty, start from a field dictionary, or load a given id. Both added
 * properties carry attributes from the data layer, and subclasses must supply Refresh.
 */
using DataAccess;
using System.Collections.Generic;

namespace VmTools
{
    public abstract class ReadOnlyDbObjectVM<T, TId>
        : DbObjectBase<T, TId> where T : class
    {
        #region basic properties

        public ReadOnlyDbObjectVM(string baseQuery) : base(baseQuery) { }
        public ReadOnlyDbObjectVM(string baseQuery, Dictionary<string, object> data)
            : base(baseQuery, data) { }

        /// <summary>
        /// Load runs inside the constructor, so the object is populated from the given source
        /// before construction returns.
        /// </summary>
        public ReadOnlyDbObjectVM(string baseQuery,
            ISqlDataSource sqlDB, TId id) : base(baseQuery) => Load(sqlDB, id);

        protected bool isWorking = false;
        [NonQueryParameter, SkipUpdate]
        public bool IsWorking
        {
            get => isWorking;
            set => SetProperty(ref isWorking, value, nameof(IsWorking));
        }

        protected string title = string.Empty;
        [NonQueryParameter]
        public string PageTitle
        {
            get => title;
            set => SetProperty(ref title, value, nameof(PageTitle));
        }

        #endregion

        public abstract T Refresh();
    }
}
