/*
 * Root shell of the app: its constructor registers the pushable page routes, resets the four
 * search objects, binds the markup to the shell itself and then queues enabling push
 * notifications. Static Current and the four ShellContent properties let other code reach this
 * shell and its contents, and OnLogout clears the stored password before returning to the login
 * route.
 */
using Sheriff.ViewModels;
using Sheriff.Views;
using VmTools;

namespace Sheriff;

public partial class AppShell : Shell
{ 
    /// <summary>
    /// Casts the base Shell.Current, so a null stays null and a shell of any other type throws
    /// InvalidCastException.
    /// </summary>
    public static new AppShell Current => (AppShell)Shell.Current;

    /// <summary>
    /// These expose the markup-named contents; their backing fields are not declared here, so they
    /// come from the generated part of this partial class.
    /// </summary>
    public ShellContent Activities
    {
        get => activities;
    }
    public ShellContent Calls
    {
        get => calls;
    }
    public ShellContent Cards
    {
        get => cards;
    }
    public ShellContent Contracts
    {
        get => contracts;
    }

    public AppShell()
    {
        InitializeComponent();

        Routing.RegisterRoute(nameof(ActivityPage), typeof(ActivityPage));
        Routing.RegisterRoute(nameof(CallPage), typeof(CallPage));
        Routing.RegisterRoute(nameof(CardPage), typeof(CardPage));
        Routing.RegisterRoute(nameof(ContractPage), typeof(ContractPage));

        // These summary and signature route names resolve to the full page types, so navigating to
        // ActivitySummaryPage, for example, opens an ActivityPage.
        Routing.RegisterRoute(nameof(ActivitySummaryPage), typeof(ActivityPage));
        Routing.RegisterRoute(nameof(CallSummaryPage), typeof(CallPage));
        Routing.RegisterRoute(nameof(CardSummaryPage), typeof(CardPage));
        Routing.RegisterRoute(nameof(ContractSummaryPage), typeof(ContractPage));
        Routing.RegisterRoute(nameof(SignaturePage), typeof(CaptureSignaturePage));

        Routing.RegisterRoute(nameof(ActivitiesSearchPage), typeof(ActivitiesSearchPage));
        Routing.RegisterRoute(nameof(CalendarPage), typeof(CalendarPage));
        Routing.RegisterRoute(nameof(CallsSearchPage), typeof(CallsSearchPage));
        Routing.RegisterRoute(nameof(CardsSearchPage), typeof(CardsSearchPage));
        Routing.RegisterRoute(nameof(ContractsSearchPage), typeof(ContractsSearchPage));

        Routing.RegisterRoute(nameof(RequestServicePage), typeof(RequestServicePage));
        Routing.RegisterRoute(nameof(ScheduleServicePage), typeof(ScheduleServicePage));
        Routing.RegisterRoute(nameof(EndActivityPage), typeof(EndActivityPage));
        Routing.RegisterRoute(nameof(CloseCallPage), typeof(CloseCallPage));
        Routing.RegisterRoute(nameof(CallSupportPage), typeof(CallSupportPage));
        Routing.RegisterRoute(nameof(DetailsPage), typeof(DetailsPage));
        Routing.RegisterRoute(nameof(CaptureSignaturePage), typeof(CaptureSignaturePage));
        Routing.RegisterRoute(nameof(ActivityImgPreviewerPage), typeof(ActivityImgPreviewerPage));
        Routing.RegisterRoute(nameof(AddPartnerPage), typeof(AddPartnerPage));
        Routing.RegisterRoute(nameof(CustomerSignaturePage), typeof(CustomerSignaturePage));
        Routing.RegisterRoute(nameof(SendEmailPage), typeof(SendEmailPage));
        Routing.RegisterRoute(nameof(UserProfilePage), typeof(UserProfilePage));    

        ActivitiesSearch.ResetCurrent();
        CallsSearch.ResetCurrent();
        CardsSearch.ResetCurrent();
        ContractsSearch.ResetCurrent();

        // Bindings in the markup resolve against the shell itself, which makes properties such as
        // VersionInfo available to them.
        BindingContext = this;

        // The returned task is not awaited, so the constructor returns before notifications are
        // enabled.
        Dispatcher.DispatchAsync(async () =>
        {
            await App.Current.SetPushNotificationsAsync(true);
        });
    }

    public string VersionInfo => $"Ejemplo Sistemas, S.A.\nCopyright © 2021-2024.\nSheriff App {AppInfo.Version}";

    private async void OnLogout(object sender, EventArgs e)
    {
        Login.ClearPassword();
        // The leading // makes this an absolute route, so it replaces the current navigation stack
        // instead of pushing onto it.
        await GoToAsync("//LoginPage");
    }
}
