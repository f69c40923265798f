using Plugin.Maui.Calendar.Models;
using Sheriff.ViewModels;
using Sheriff.Models;
using System.Diagnostics;
using VmTools;
using Colors = Microsoft.Maui.Graphics.Colors;
using Label = Microsoft.Maui.Controls.Label;

namespace Sheriff.Views;

public partial class ActivitiesPage : ContentPage
{
    Label _lastItem;

    public ActivitiesPage()
	{
		InitializeComponent();
		// This page's view model becomes the target of the shared activities search, so filters
		// applied from the search page update this list.
		ActivitiesSearch.Current.Search = ViewModel;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Agregado para evitar el error "Fatal Exception NSInternalInconsistencyException Collection <UICollectionView: 0x153087000; frame = (0 0; 414 635); clipsToBounds = YES; animations = { offset=<CAKeyframeAnimation: 0x283b034e0>; bounds.size=<CAKeyframeAnimation: 0x283b03360>; bounds.origin=<CAKeyframeAnimation: 0x283b03390>; position=<CAKeyframeAnimation: 0x283b033c0>; hidden=<CAKeyframeAnimation: 0x283b033f0> }; layer = <CALayer: 0x283ac1120>; contentOffset: {0, 27.333333333333371}; contentSize: {414, 5656}; adjustedContentInset: {60, 0, 32, 0}; layout: <Microsoft_Maui_Controls_Handlers_Items_MauiCollectionView: 0x10085cf40>; dataSource: <Microsoft_Maui_Controls_Handlers_Items2_ReorderableItemsViewController: 0x153827480>> has been mutated without a corresponding batched update api call.  All collection mutation operations *must* go through the batching api: insertSections, moveSection, deleteSections, insertItems, moveItems, deleteItems"
        await Task.Run(() =>
        {
            if (ActivitiesSearch.Current.NeedsRefreshing)
                ActivitiesSearch.Current.ApplyFilter();
        });
    }

    private void ListItem_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            if (sender is Label lbl)
            {
                // Only one label stays highlighted: the previous one is reset before the tapped
                // one is coloured.
                if (_lastItem is not null)
                    _lastItem.BackgroundColor = Colors.Transparent;

                (_lastItem = lbl).BackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb("#ffd07d");
            
                object param = e.Parameter;

                if (param is ActivitySummary selectedItem)
                    Dispatcher.DispatchAsync(() 
                        => Shell.Current.GoToAsync(nameof(ActivityPage) + $"?id={selectedItem.ID}"));
            }
        }
        catch (Exception x)
        {
            Debug.Print(x.Message);
        }
    }

    private async void ViewModel_Search(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync(nameof(ActivitiesSearchPage));
    }

    private async void ViewModel_ShowCalendar(object sender, EventArgs e)
    {
        // The calendar receives the view model's loaders directly, so it must be pushed rather
        // than routed, since routes pass only query strings.
        await Shell.Current.Navigation.PushAsync(new CalendarPage(ViewModel.GetDates, ViewModel.GetDate));
    }

}
