using System;

namespace VmTools
{
    /// <summary>
    /// Carries the query built by GetQueryFilter to SetFilter handlers.
    /// </summary>
    public class SetFilterEventArgs : EventArgs
    {
        public DataAccess.QueryInfo QueryInfo { get; protected set; }

        public SetFilterEventArgs(DataAccess.QueryInfo queryInfo)
        {
            QueryInfo = queryInfo;
        }
    }
    public abstract class AdvancedSearchController : SearchController
    {
        /// <summary>
        /// Occurs when [set filter].
        /// </summary>
        public event EventHandler<SetFilterEventArgs> SetFilter;
        /// <summary>
        /// Called when [set filter].
        /// </summary>
        protected virtual void OnSetFilter(object sender, SetFilterEventArgs e)
        {
            SetFilter?.Invoke(sender, e);
        }
        /// <summary>
        /// Applies the filter.
        /// </summary>
        public override void ApplyFilter()
        {
            // Handlers run before NeedsRefreshing is cleared, so if a handler throws, the flag
            // keeps its old value.
            OnSetFilter(this, new SetFilterEventArgs(GetQueryFilter()));
            NeedsRefreshing = false;
        }

        /// <summary>
        /// Deletes the parameters.
        /// </summary>
        protected override void DeleteParams()
        {
            // Clearing parameters reapplies the filter through ApplyFilterCommand rather than
            // calling ApplyFilter directly.
            ApplyFilterCommand.Execute();
        }

    }
}
