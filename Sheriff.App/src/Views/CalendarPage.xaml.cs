/*
 * Passes two delegates, one listing dates and one listing a date's events, to the view model; each
 * appearance with no events yet populates it in the background, and selecting an event opens
 * ActivityPage with its ID.
 */
using System;
using System.Collections.Generic;

using Maui = Microsoft.Maui;

namespace Sheriff.Views;

using Sheriff.ViewModels;

partial class CalendarPage : ContentPage
{
    public CalendarPage(Func<IEnumerable<DateTime>> getDates, Func<DateTime, IEnumerable<CalendarEvent>> getDate)
    {
        InitializeComponent();

        ViewModel.GetDates = getDates;
        ViewModel.GetDate = getDate;
    }
    async void ViewModel_EventSelected(object sender, CalendarBase.EventSelectedEventArgs e)
    {
        // Only CalendarEvent items navigate; any other selected item is ignored.
        if (e.Item is CalendarEvent activity)
        {
            try
            {
                await Shell.Current.GoToAsync($"ActivityPage" +
                $"?id={activity.ID}");
            }

            catch 
            {
            
            }
        }
    }

    protected override void OnAppearing() 
    {
        if ((ViewModel.Events?.Count ?? 0) == 0) Task.Run(ViewModel.Populate);

        base.OnAppearing();
    }
}
