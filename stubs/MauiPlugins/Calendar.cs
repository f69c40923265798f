// Stand-in for Plugin.Maui.Calendar: the event collection and one event-args type, written from the
// app's calls.

using System.Collections;

namespace Plugin.Maui.Calendar.Models
{
    /// <summary>
    /// Events of each day, keyed by date. A null value is allowed (day marked, events not loaded).
    /// </summary>
    public class EventCollection : Dictionary<DateTime, ICollection>
    {
    }
}

namespace Plugin.Maui.Calendar.EventArg
{
    public class DateTimeEventArgs : EventArgs
    {
        public DateTimeEventArgs(DateTime? selectedDate)
        {
            SelectedDate = selectedDate;
        }

        public DateTime? SelectedDate { get; }
    }
}
