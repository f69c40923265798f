/*
 * Shows a popup and returns its result to an awaiting caller. GetDateTime pushes the page, then
 * awaits a completion source. That source is completed by the constructor's callback, which is
 * attached to the bound GetDateTime model's Closed event only while the page is showing.
 */
using System;
using Mopups.Pages;
using Sheriff.Models;
using Sheriff.ViewModels;

namespace Sheriff.Views;

public partial class GetDateTimePage : PopupPage
{
    private readonly Action<GetDateTimeResult> _onClosedPopup;

    public GetDateTimePage( Action<GetDateTimeResult> onClosedPopup )
    {
        _onClosedPopup = onClosedPopup;
        InitializeComponent();
    }

    /// <summary>
    /// Shows the popup over the page and gives back what the user confirmed or cancelled.
    /// </summary>
    public static async Task<GetDateTimeResult> GetDateTime(Page page)
    {
        var result = new TaskCompletionSource<GetDateTimeResult>();
        // TrySetResult ignores every Closed after the first, so the awaited task completes once.
        await Mopups.Services.MopupService.Instance.PushAsync(new GetDateTimePage(closed => result.TrySetResult(closed)));
        return await result.Task;
    }


    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (BindingContext is GetDateTime model)
        {
            model.Closed += _onClosedPopup;
        }
    }

    
    protected override void OnDisappearing()
    {
        if (BindingContext is GetDateTime model)
        {
            // Detaching here balances OnAppearing, so a popup that reappears never calls the
            // callback twice.
            model.Closed -= _onClosedPopup;
        }
        base.OnDisappearing();
    }

}
