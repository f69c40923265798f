/*
 * Calendar view model that loads day events lazily. Populate marks each date from GetDates with a
 * null slot and fills only today's slot, and selecting a date fills that day from GetDate on the
 * first visit.
 */
using Plugin.Maui.Calendar.Models;
using System.Collections;

namespace Sheriff.ViewModels;

public class Calendar : CalendarBase
{
    public Func<IEnumerable<DateTime>>? GetDates;
    public Func<DateTime, IEnumerable<CalendarEvent>>? GetDate;

    protected EventCollection events = new();

    public Calendar()
    {
        PageTitle = "Calendario";
    }

    public EventCollection Events
    {
        get => events;
        set => SetProperty(ref events, value, nameof(Events));
    }

    public void SetDayEvents(EventCollection eventsCollection, DateTime date)
    {
        // Only a date already present as a key with a null value is filled. Days without events
        // are ignored, and days already loaded are not fetched again. Keys must match the exact
        // DateTime, such as the midnight value from .Date.
        if (eventsCollection.TryGetValue(date, out ICollection? dayEvents) && dayEvents is null)
            eventsCollection[date] = GetDate?.Invoke(date)?.ToList() ?? throw new InvalidOperationException();
    }

    public override void Populate()
    {
        EventCollection collection = new();
        foreach (DateTime date in GetDates?.Invoke() ?? throw new InvalidOperationException())
            collection.Add(date, null);
        SetDayEvents(collection, DateTime.Now.Date);
        Events = collection;
    }

    protected override void OnSelectedDateChanged(object sender, EventArgs e)
    {
        if (SelectedDate.HasValue)
            SetDayEvents(Events, SelectedDate.Value);
        base.OnSelectedDateChanged(sender, e);
    }
}
