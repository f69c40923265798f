/*
 * A sortable, optionally grouped list view model re-queries its Data through the abstract GetList
 * on every read, using the last QueryInfo it received. The SortKey, Order, Grouped and QueryInfo
 * setters each end by notifying Data, either directly or via Refresh, so any change prompts the
 * view to fetch again. An attached AdvancedSearchController pushes new query info through its
 * SetFilter event. SortChangedEventArgs carries the current key and grouping state to
 * SortKeyChanged and GroupedChanged subscribers.
 */
using DataAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace VmTools
{
    public class SortChangedEventArgs : EventArgs
    {
        #region SortKey

        public string SortKey { get; protected set; }

        #endregion
        #region GroupBy

        public bool GroupBy { get; protected set; }

        #endregion

        public SortChangedEventArgs(string sortKey, bool groupBy)
        {
            SortKey = sortKey;
            GroupBy = groupBy;
        }
    }
    public abstract class ListViewModel<TElement> : BaseViewModel
    {
        #region calculated/sorted list

        protected string defaultSortKey = "";
        protected string objectKey = "";
        protected string sortKey = null;
        protected int order = 0;
        protected bool grouped = false;

        private AdvancedSearchController searchParams = null;
        public AdvancedSearchController SearchParams
        {
            get => searchParams;
            set
            {
                searchParams = value;
                // Subscribing routes the controller's SetFilter result into QueryInfo, whose
                // setter then calls Refresh.
                if (searchParams != null)
                    searchParams.SetFilter += SearchParams_SetFilter;
            }
        }

        private void SearchParams_SetFilter(object sender, SetFilterEventArgs e)
        {
            QueryInfo = e.QueryInfo;
        }

        public ListViewModel(string defaultSortKey, string objectKey)
        {
            this.defaultSortKey = defaultSortKey;
            this.objectKey = objectKey;
        }

        public string SortKey
        {
            // The first read falls back to defaultSortKey through the setter, so that read itself
            // raises the change notifications and SortKeyChanged.
            get => sortKey ?? (SortKey = defaultSortKey);
            set => SetProperty(ref sortKey, value, nameof(SortKey), SortKeyChangedProc);
        }
        protected virtual void SortKeyChangedProc()
        {
            NotifyPropertyChanged(nameof(GroupBy));
            NotifyPropertyChanged(nameof(Data));

            OnSortKeyChanged(this, new SortChangedEventArgs(SortKey, GroupBy));
        }

        public event EventHandler<SortChangedEventArgs> SortKeyChanged;
        protected virtual void OnSortKeyChanged(object sender, SortChangedEventArgs e)
        {
            SortKeyChanged?.Invoke(sender, e);
        }

        public int Order
        {
            get => order;
            set => SetProperty(ref order, value, nameof(Order), Refresh);
        }

        public bool Grouped
        {
            get => grouped;
            set => SetProperty(ref grouped, value, nameof(Grouped), GroupedChangedProc);
        }

        protected virtual void GroupedChangedProc()
        {
            NotifyPropertyChanged(nameof(GroupBy));
            NotifyPropertyChanged(nameof(Data));

            OnGroupedChanged(this, new SortChangedEventArgs(SortKey, GroupBy));
        }

        public event EventHandler<SortChangedEventArgs> GroupedChanged;
        protected virtual void OnGroupedChanged(object sender, SortChangedEventArgs e)
        {
            GroupedChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// A new key resets order to 0 through the field, so no extra Refresh fires before the
        /// SortKey setter notifies Data. Choosing the current key again flips Order, e.g. 0 becomes
        /// 1, which does refresh. A null key is ignored.
        /// </summary>
        public void ChangeSort(string sortKey)
        {
            if (sortKey != null)
            {
                if (SortKey != sortKey)
                {
                    order = 0;
                    SortKey = sortKey;
                }
                else Order = (0 == Order ? 1 : 0);
            }
        }

        /// <summary>
        /// Refresh only notifies Data; IsWorking covers the notification and whatever handlers do
        /// during it.
        /// </summary>
        public virtual void Refresh()
        {
            try
            {
                IsWorking = true;
                NotifyPropertyChanged(nameof(Data));
            }
            finally
            {
                IsWorking = false;
            }
        }

        protected ICommand refreshCommand;
        public ICommand RefreshCommand
        {
            get => refreshCommand ?? (refreshCommand = new Command(() => Refresh()));
        }

        #endregion
        #region Group By

        /// <summary>
        /// GroupBy holds only when Grouped is set and the sort key is neither objectKey nor
        /// defaultSortKey; sorting by the default key therefore never groups.
        /// </summary>
        public virtual bool GroupBy => !new[] { objectKey, defaultSortKey }.Contains(SortKey) && Grouped;

        #endregion

        #region data

        protected QueryInfo queryInfo = null;
        public virtual QueryInfo QueryInfo
        {
            get => queryInfo;
            set => SetProperty(ref queryInfo, value, nameof(QueryInfo), Refresh);
        }

        protected abstract IEnumerable<TElement> GetList(QueryInfo queryInfo);

        /// <summary>
        /// Nothing is cached: each read calls GetList with the current queryInfo, which stays null
        /// until a filter arrives.
        /// </summary>
        public virtual IEnumerable<TElement> Data => GetList(queryInfo);

        #endregion
    }
}
