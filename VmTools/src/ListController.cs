/*
 * A generic list view model builds its items lazily from a factory that subclasses supply. When a
 * key property name is set, it groups those items by that property's value into observable
 * groupings. Data, KeyProperty and GroupedData are cached in fields and rebuilt only after Refresh
 * or a key change clears them. Result hands the view either the grouped or the flat form,
 * depending on whether grouping is on. The refresh command runs the reset on a worker task while
 * IsWorking is raised, and header taps toggle a group's expansion and then raise an event.
 */
using DataAccess;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;

namespace VmTools
{
    public interface IListController
    {
        string KeyPropertyName { get; set; }

        ICommand RefreshCommand { get; }
        void Refresh();

        string Filter{ get; set; }
        string[] ParamNames { get; set; }
        object[] ParamValues { get; set; }
        SqlPaging Paging { get; }

        bool IsGroupingEnabled { get; }

        int Count { get; }

        bool IsWorking { get; }
        IEnumerable Result { get; }
    }

    public abstract partial class ListController<T> : BaseViewModel, IListController
    {
        #region basic properties

        protected ListController(string keyPropertyName, SqlPaging defaultPaging)
        {
            this.keyPropertyName = keyPropertyName;
            Paging = defaultPaging;
        }

        protected string keyPropertyName = null;
        public string KeyPropertyName
        {
            get => keyPropertyName;
            // Changing the key drops the cached PropertyInfo and groups, so the next read regroups
            // by the new property.
            set => SetProperty(ref keyPropertyName, value, nameof(KeyPropertyName), KeyPropertyNameChanged);
        }

        /// <summary>
        /// Grouping is on whenever a key name is set; a null key makes Result return the flat Data.
        /// </summary>
        public bool IsGroupingEnabled => keyPropertyName != null;

        protected void KeyPropertyNameChanged()
        {
            keyProperty = null;
            groupedData = null;

            NotifyPropertyChanged(nameof(IsGroupingEnabled));
        }

        #endregion
        #region property

        protected PropertyInfo keyProperty = null;
        /// <summary>
        /// Resolved by reflection once per key name and then cached. The name must match a public
        /// property of T, or GetProperty yields null.
        /// </summary>
        protected PropertyInfo KeyProperty => keyProperty ?? (keyProperty = typeof(T).GetProperty(keyPropertyName));

        #endregion

        #region filtering

        protected string filter = null;
        public virtual string Filter
        {
            get => filter;
            set => SetProperty(ref filter, value, nameof(Filter), () => NotifyPropertyChanged(nameof(Filtered)));
        }

        public virtual string[] ParamNames { get; set; }
        public virtual object[] ParamValues { get; set; }

        public SqlPaging Paging { get; protected set; }

        public virtual bool Filtered => Filter?.Length > 0;

        #endregion
        #region value conversion for sortable values

        /// <summary>
        /// With a QueryParameterAttribute converter, the converted value's string form is returned,
        /// so groups are keyed on that text rather than the raw value.
        /// </summary>
        protected virtual object ConvertPropertyValue(PropertyInfo property, object obj)
        {
            var converter = property.GetCustomAttribute<QueryParameterAttribute>()?.Converter;
            return converter is null
                ? property.GetValue(obj)
                : converter?.Convert(property.GetValue(obj))?.ToString();
        }

        protected virtual object GetSortableValue(T item)
        {
            var itemValue = ConvertPropertyValue(KeyProperty, item);
            // DateTime values are cut to the day, so items stamped 09:00 and 17:30 on the same
            // date land in one group.
            return itemValue is DateTime dateTime ? dateTime.Date : itemValue;
        }

        #endregion

        #region data

        protected IEnumerable<T> data = null;
        public virtual IEnumerable<T> Data => data ?? (data
            = DataFactory());

        protected abstract IEnumerable<T> DataFactory();

        #endregion
        #region grouped data

        protected ObservableCollection<Grouping<object, T>> groupedData = null;
        protected virtual ObservableCollection<Grouping<object, T>> GetGroupedData()
        {
            // Items are ordered by the sortable value before grouping, so groups come out in
            // ascending key order. Each group starts collapsed, which is the false argument.
            var gData = new ObservableCollection<Grouping<object, T>>(

                (from item in Data.OrderBy(item => GetSortableValue(item))
                 group item by GetSortableValue(item) into itemGroup
                 select new Grouping<object, T>(itemGroup.Key, new ObservableCollection<T>(itemGroup), false))
            );

            // A lone group is expanded at once so its items are visible without a tap.
            if (gData != null && 1 == gData.Count)
                gData.First().Expanded = true;

            return gData;
        }

        public ObservableCollection<Grouping<object, T>> GroupedData
        {
            get => groupedData ?? (groupedData = GetGroupedData());
            protected set
            {
                SetProperty(
                    ref groupedData, value, nameof(GroupedData),
                    GroupedDataChanged
                );
            }
        }

        #endregion
        #region result

        public IEnumerable Result => IsGroupingEnabled ? (IEnumerable)GroupedData : Data;

        protected virtual void GroupedDataChanged()
        {
            NotifyPropertyChanged(nameof(Result));
        }

        /// <summary>
        /// The grouped count sums group sizes, e.g. groups of 3 and 4 give 7. The flat count
        /// enumerates Data, which may run the factory.
        /// </summary>
        public virtual int Count => IsGroupingEnabled
            ? GroupedData.Sum(item => item.Count)
            : Data.Count();

        #endregion

        #region commands

        protected ICommand refreshCommand = null;
        public ICommand RefreshCommand
        {
            get => refreshCommand ?? (refreshCommand = new Command(OnRefresh));
        }


        public virtual void Refresh()
        {
            // Clearing both caches makes the next reads call DataFactory and regroup;
            // GroupedDataChanged then tells the view that Result changed.
            data = null;
            NotifyPropertyChanged(nameof(Data));
            groupedData = null;
            NotifyPropertyChanged(nameof(GroupedData));

            GroupedDataChanged();
        }
        protected virtual async void OnRefresh()
        {
            try
            {
                IsWorking = true;

                // Refresh runs on a thread-pool task, so the notifications it raises come from
                // that thread.
                await Task.Run(() => Refresh());
            }
            finally
            {
                // The busy flag is lowered whether or not Refresh throws.
                IsWorking = false;
            }
        }

        protected ICommand headerTappedCommand = null;
        public ICommand HeaderTappedCommand
        {
            get => headerTappedCommand ?? (headerTappedCommand = new Command<Grouping<object, T>>(HeaderTapped));
        }

        protected virtual void HeaderTapped(Grouping<object, T> itemData)
        {
            // The flip happens before the event, so handlers see the new expansion state.
            itemData.Expanded = !itemData.Expanded;

            OnHeaderTapped(new HeaderTappedEventArgs(itemData));
        }

        protected ICommand selectParametersCommand = null;
        public ICommand SelectParametersCommand
        {
            get => selectParametersCommand ?? (selectParametersCommand = new Command(() => OnSelectParameters(this, EventArgs.Empty)));
        }

        public class HeaderTappedEventArgs
        {
            public HeaderTappedEventArgs(IGrouping grouping) => Grouping = grouping;

            public IGrouping Grouping { get; }
        }

        public delegate void HeaderTappedEventDelegate(object sender, HeaderTappedEventArgs e);

        public event EventHandler SelectParameters;
        protected virtual void OnSelectParameters(object sender, EventArgs e)
        {
            SelectParameters?.Invoke(sender, e);
        }

        public event HeaderTappedEventDelegate HeaderTappedEvent;
        protected virtual void OnHeaderTapped(HeaderTappedEventArgs e)
        {
            HeaderTappedEvent?.Invoke(this, e);
        }
        #endregion
    }
}
