/*
 * Lists activity summaries for a view from a Models.Activities source over DataProvider.Bravovo,
 * passing a key property and paging to the ObjectSourceController base. Listings keyed by a date
 * also sort on that key. Calendar dates and per-day events pass straight through to the model. A
 * command raises ShowCalendar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VmTools;
using DataAccess;
using System.Windows.Input;
using Sheriff.Models;
using Sheriff.Services;

namespace Sheriff.ViewModels
{
    public class Activities : ObjectSourceController<ActivitySummary>
    {
        #region Constructor(s)

        /// <summary>
        /// Only this constructor keys on "CardName" and sets the page title.
        /// </summary>
        public Activities() :
            base(new Sheriff.Models.Activities(DataProvider.Bravovo), "CardName", DataProvider.DefaultPaging) {
            this.PageTitle = "Actividades";
        }

        public Activities(string keyPropertyName) : this(keyPropertyName, DataProvider.DefaultPaging) { }

        public Activities(string keyPropertyName, SqlPaging paging) :
            base(new Sheriff.Models.Activities(DataProvider.Bravovo), keyPropertyName, paging) {
        }

        #endregion

        protected override IEnumerable<ActivitySummary> DataFactory()
        {
            IEnumerable<ActivitySummary> output = base.DataFactory();
            // Only "ScheduledStart" and "StartDate" become the paging sort key; other keys leave
            // it unchanged.
            if (new[] { "ScheduledStart", "StartDate" }.Contains(this.keyPropertyName))
                this.objectSource.Paging.SortKey = this.keyPropertyName;
            return output;
        }

        /// <summary>
        /// The cast relies on objectSource being the Models.Activities built by the constructors;
        /// any other source throws InvalidCastException.
        /// </summary>
        public IEnumerable<DateTime> GetDates() => ((Models.Activities)(object)this.objectSource).GetDates();

        public IEnumerable<CalendarEvent> GetDate(DateTime selectedDate) => ((Models.Activities)(object)this.objectSource).GetDate(selectedDate);

        #region ICommands

        protected ICommand showCalendarCommand;

        public ICommand ShowCalendarCommand {
            // The command is created on first read and then reused; its sender is this view model.
            get => this.showCalendarCommand ?? (this.showCalendarCommand = new Command(() => OnShowCalendar(this, EventArgs.Empty)));
        }

        public event EventHandler ShowCalendar;
        protected virtual void OnShowCalendar(object sender, EventArgs e)
        {
            ShowCalendar?.Invoke(sender, e);
        }

        #endregion
    }
}
