/*
 * Binds the list controller to an ObjectSourceBase and returns the source itself as the item
 * sequence. Each time data is rebuilt, it copies paging, filter and parameters into the source.
 * After a rebuild it records the source's count, raises SourceUpdated, and writes a status text
 * that compares the item count with the page size.
 */
using System;
using System.Collections.Generic;
using DataAccess;

namespace VmTools
{
    public class ObjectSourceController<T> : ListController<T> where T : class
    {
        #region basic properties

        protected ObjectSourceBase<T> objectSource = null;

        #endregion

        #region status text

        protected string statusText = null;
        public string StatusText
        {
            get => statusText;
            set
            {
                if (value != statusText)
                {
                    statusText = value;
                    NotifyPropertyChanged(nameof(StatusText));
                }
            }
        }

        public event EventHandler SourceUpdated;
        protected virtual void OnSourceUpdated(object sender, EventArgs e)
        {
            SourceUpdated?.Invoke(sender, e);

            var local_count = Count;
            // No paging counts as unlimited. The "de" form appears only when the count exceeds the
            // page size, e.g. a page of 50 with 120 items gives "50 de 120 elementos."
            var pageSize = Paging?.PageSize ?? int.MaxValue;

            StatusText = 1 == local_count
                ? "1 elemento."
                : pageSize < local_count
                    ? string.Format("{0} de {1} elementos.", pageSize, local_count)
                    : string.Format("{0} elementos.", local_count);
        }
        #endregion

        #region data

        protected int count = 0;

        public ObjectSourceController(ObjectSourceBase<T> objectSource, string keyPropertyName, SqlPaging defaultPaging)
            : base(keyPropertyName, defaultPaging)
        {
            // A null source is rejected here, because DataFactory writes into it unconditionally.
            this.objectSource
                = objectSource
                ?? throw new ArgumentNullException(nameof(objectSource));
        }

        protected override IEnumerable<T> DataFactory()
        {
            objectSource.Paging = Paging.Clone();
            objectSource.Filter = Filter;
            objectSource.ParamNames = ParamNames;
            objectSource.ParamValues = ParamValues;

            return objectSource;
        }

        public override IEnumerable<T> Data
        {
            get
            {
                if (data is null)
                {
                    data = DataFactory();
                    // The count is read from the source right after setup. Count returns this
                    // stored value instead of enumerating, so it stays 0 until Data is first read.
                    count = objectSource.Count;

                    OnSourceUpdated(this, EventArgs.Empty);
                }

                return data;
            }
        }

        public override int Count => count;

        #endregion
    }
}
