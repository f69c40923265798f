/*
 * Holds search criteria for an IListController and turns them into the controller's filter,
 * parameters, grouping key and page size. Changes to grouping, page size or parameters only set
 * NeedsRefreshing, which is what ApplyFilterCommand's CanExecute checks. ApplyFilter then parses
 * the subclass's criteria into a query, pushes it to the controller, refreshes the controller and
 * clears the flag. GetQueryFilter builds the same query as a QueryInfo without touching the
 * controller.
 */
using DataAccess;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace VmTools
{
    public abstract class SearchController : BaseViewModel
    {
        protected ICommand deleteParamsCommand = null;
        protected ICommand applyFilterCommand = null;

        #region Search

        protected bool needsRefreshing = false;
        public bool NeedsRefreshing
        {
            get => needsRefreshing;
            protected set => needsRefreshing = value;
        }


        protected IListController search;
        public IListController Search
        {
            get => search;
            set => SetProperty(ref search, value, nameof(Search), SearchChanged);
        }

        protected virtual void SearchChanged()
        {
            NotifyPropertyChanged(nameof(GroupingProperty));
            NotifyPropertyChanged(nameof(PageListSize));
        }

        #endregion

        public SearchController() { }
        public SearchController(IListController search)
        {
            this.search = search;
        }

        /// <summary>
        /// Rebuilt on every read, so each GroupingProperty access scans a fresh array.
        /// </summary>
        [SkipUpdate]
        public virtual IList<GroupingProperty> GroupingProperties
            => GroupingProperty.GetGroupingProperties(this).ToArray();

        public GroupingProperty GroupingProperty
        {
            // Matches by name against the controller's current key, so Search must be set before
            // this is read.
            get => GroupingProperties.FirstOrDefault(item => item.Name == Search.KeyPropertyName);
            set
            {
                // A null value clears the key and turns grouping off. The controller drops its
                // cached groups immediately, while the filter waits for ApplyFilter.
                if (value?.Name != Search.KeyPropertyName)
                {
                    Search.KeyPropertyName = value?.Name;
                    NeedsRefreshing = true;
                }
            }
        }

        [SkipUpdate]
        public IList<int?> PageListSizes
            => new List<int?>(7) { null, 10, 50, 100, 500, 1000, 2000, };
        public int? PageListSize
        {
            // int.MaxValue is the no-limit page size and maps to null in both directions; for
            // instance, selecting null stores int.MaxValue.
            get => int.MaxValue == Search.Paging.PageSize ? null : (int?)Search.Paging.PageSize;
            set
            {
                if ((value ?? int.MaxValue) != Search.Paging.PageSize)
                {
                    Search.Paging.PageSize = value ?? int.MaxValue;

                    NeedsRefreshing = true;
                }
            }
        }

        /// <summary>
        /// NeedsRefreshing is set before ApplyFilterCommand re-queries CanExecute, so the command
        /// sees the new state. The casts require both commands to be Command instances.
        /// </summary>
        protected virtual void ParamsChanged()
        {
            ((Command)DeleteParamsCommand).ChangeCanExecute();
            NotifyPropertyChanged(nameof(HasValues));

            NeedsRefreshing = true;
            ((Command)ApplyFilterCommand).ChangeCanExecute();
        }

        public virtual void ApplyFilter()
        {

            // Clearing first means a search with no values leaves the controller unfiltered after
            // the refresh.
            search.Filter = null;
            search.ParamNames = null;
            search.ParamValues = null;

            if (HasValues)
            {
                ParameterParsing.Parse(
                    this, ParameterParsing.Mode.Exclusive, out string query,
                    out List<string> paramNames, out List<object> paramValues,
                    out string order);

                // A parsed order is used only when the paging has no sort key yet, so an existing
                // sort choice wins.
                if (!(order is null) && string.IsNullOrEmpty(search.Paging.SortKey))
                    search.Paging.SortKey = order;

                search.Filter = query;
                search.ParamNames = paramNames?.ToArray();
                search.ParamValues = paramValues?.ToArray();
            }

            search.Refresh();
            NeedsRefreshing = false;
        }

        public QueryInfo GetQueryFilter()
        {
            if (HasValues)
            {
                ParameterParsing.Parse(
                    this, ParameterParsing.Mode.Exclusive, out string query,
                    out List<string> paramNames, out List<object> paramValues, out _);

                return new QueryInfo()
                {
                    Query = query,
                    ParamNames = paramNames?.ToArray(),
                    ParamValues = paramValues?.ToArray(),
                };
            }
            else return null;
        }

        public ICommand DeleteParamsCommand
        {
            get => deleteParamsCommand ?? (deleteParamsCommand = new Command(DeleteParams, () => HasValues));
        }


        public ICommand ApplyFilterCommand
        {
            get => applyFilterCommand ?? (applyFilterCommand = new Command(OnApplyFilter, () => NeedsRefreshing));
        }

        /// <summary>
        /// ApplyFilter has cleared NeedsRefreshing, so the following CanExecute update disables the
        /// command until the criteria change again.
        /// </summary>
        protected virtual void OnApplyFilter()
        {
            ApplyFilter();

            ((Command)ApplyFilterCommand).ChangeCanExecute();
        }

        protected abstract void DeleteParams();

        public abstract bool HasValues { get; }


    }
}
