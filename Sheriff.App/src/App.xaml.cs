/*
 * Sets up the application object: it picks the start page, registers services in TinyIoC, routes
 * incoming app links to Shell pages, and turns Firebase push notifications on or off. Push state
 * lives in _pushNotifications and the token-refresh subscription. Each token change goes through
 * RegisterForNotification, which reports the device ID, platform and token to the data provider.
 * Notifications received while IsInForeground is set are shown as alerts on the current page.
 * OnStart, OnSleep and OnResume keep that flag up to date.
 */
namespace Sheriff;

using DataAccess;

using TelviTix;

using MauiTools;

using Plugin.FirebasePushNotifications;
using Plugin.FirebasePushNotifications.Infrastructure;
using Plugin.FirebasePushNotifications.Model;

using Sheriff.ViewModels;

using TinyIoC;

public partial class App
{
    protected IServiceProvider _serviceProvider;

    /// <summary>
    /// Points to the user's documents folder on the device.
    /// </summary>
    public static string DataFolder
    {
        get => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    }

    protected virtual void OnTokenRefresh(object s, FirebasePushNotificationTokenEventArgs p)
    {
        System.Diagnostics.Debug.WriteLine("TOKEN REC: " + p.Token);

        RegisterForNotification(p.Token);
    }

    protected bool _pushNotifications = false;

    readonly IFirebasePushNotification _firebasePushNotification;
    readonly INotificationPermissions _notificationPermissions;

    /// <summary>
    /// DeviceID is read here, once, so that every later RegisterForNotification call sends the same
    /// identifier.
    /// </summary>
    public App(IServiceProvider serviceProvider, IDevicePropertiesService devicePropertiesService, 
        IFirebasePushNotification firebasePushNotification, INotificationPermissions notificationPermissions)
    {
        this.InitializeComponent();

        this.UserAppTheme = AppTheme.Light; 

        _serviceProvider = serviceProvider;
        _firebasePushNotification = firebasePushNotification;
        _notificationPermissions = notificationPermissions;

        // Stores the accent color as a resource, so XAML can refer to it by key.
        this.Resources["AccentColor"] = KnownColor.Accent;

        DeviceID = devicePropertiesService.DeviceId;

        System.Diagnostics.Debug.Print("DeviceID: " + DeviceID);

        // Starts in the Shell when the login test passes; otherwise the login page is wrapped in a
        // NavigationPage.
        if (new Login().Test())
            this.MainPage = new AppShell();
        else
            this.MainPage = new NavigationPage(new Views.LoginPage());
    }

    internal IServiceProvider ServiceProvider => _serviceProvider;

    /// <summary>
    /// Static, so it can run before any App instance exists. Sb1Client backs two interfaces: one
    /// shared instance for ISecuredApp, and a new instance on each resolve of ISheriffSb1Client.
    /// </summary>
    public static void RegisterDependencies()
    {
        TinyIoCContainer.Current.Register(typeof(ISecuredApp), typeof(Client.Http.Sb1Client)).AsSingleton();
        TinyIoCContainer.Current.Register(typeof(Client.ISheriffSb1Client), typeof(Client.Http.Sb1Client)).AsMultiInstance();
        TinyIoCContainer.Current.Register(typeof(ISettingsManager), typeof(SecureSettingsManager)).AsSingleton();
    }

    static readonly string AppName = "mobileapp.example";

    /// <summary>
    /// Links whose lowercased text does not start with the https prefix for AppName return early
    /// and skip the base call. For a link ending in orders?id=5, the remainder splits into orders
    /// and id=5. The first segment goes through ProperCase and gets Page appended. The query is
    /// then joined back after a question mark to form the Shell route.
    /// </summary>
    protected override void OnAppLinkRequestReceived(Uri uri)
    {
        try
        {
            string prefix = "https://" + AppName.ToLowerInvariant() + "/";

            if (!uri.ToString().ToLowerInvariant().StartsWith(prefix, StringComparison.Ordinal))
                return;

            string appLink = uri.ToString().Replace(prefix, string.Empty).Trim();

            string[] parts = appLink.Split('?');

            parts[0] = parts[0].ProperCase() + "Page";

            Dispatcher.Dispatch(() => Shell.Current.GoToAsync(parts.Length > 1 ? parts[0] + "?" + parts[1] : parts[0]));
        }
        catch (Exception ex)
        {
            // Errors are shown on the UI thread. Outside the Shell, the user is told to sign in
            // before the requested page can open.
            Dispatcher.Dispatch(() =>
    {
        if (MainPage is AppShell)
            MainPage.DisplayAlert(MainPage.Title, ex.ExtendedMessage(), "Aceptar");
        else
            MainPage?.DisplayAlert(MainPage.Title, "Debe iniciar sesión para poder abrir la página solicitada.", "Aceptar");
    });
        }
        base.OnAppLinkRequestReceived(uri);
    }

    /// <summary>
    /// A direct cast, so it throws if the running Application is not this App type.
    /// </summary>
    public static new App Current => (App)Application.Current;

    public async Task SetPushNotificationsAsync(bool enabled)
    {
        try
        {
            // Asking for the state already set does nothing, so repeated toggles never
            // double-subscribe TokenRefreshed.
            if (this._pushNotifications == enabled)
                return;

            if (enabled)
            {
                // Permission is requested only when not already authorized. Registration goes
                // ahead whatever the answer is.
                if (await _notificationPermissions.GetAuthorizationStatusAsync() != AuthorizationStatus.Authorized)
                    await _notificationPermissions.RequestPermissionAsync();

                await _firebasePushNotification.RegisterForPushNotificationsAsync();

                _firebasePushNotification.TokenRefreshed += OnTokenRefresh;

                // A token that already exists will not raise TokenRefreshed, so it is sent right
                // away.
                if (!string.IsNullOrEmpty(_firebasePushNotification.Token)) 
                    RegisterForNotification(_firebasePushNotification.Token);
            }
            else
            {
                _firebasePushNotification.TokenRefreshed -= OnTokenRefresh;

                await _firebasePushNotification.UnregisterForPushNotificationsAsync();

                // Sending an empty token tells the data provider that this device no longer
                // receives notifications.
                RegisterForNotification("");
            }

            System.Diagnostics.Debug.Print($"PushNotifications = {enabled}");
            System.Diagnostics.Debug.WriteLine("TOKEN REC: " + _firebasePushNotification.Token);

            // The flag is set only after every step succeeds, so a call that threw can be retried
            // with the same value.
            this._pushNotifications = enabled;

            return;
        }
        catch (Exception ex)
        {
            MainPage?.DisplayAlert(MainPage.Title, ex.ExtendedMessage(), "Aceptar");
        }
    }

    public void RegisterForNotification(string token) => Services.DataProvider.RegisterForNotification(DeviceID, DeviceInfo.Platform.ToString(), token);

    public string DeviceID { get; }

    public static bool IsInForeground
    {
        get; set;
    } = false;

    protected override void OnStart()
    {
        IsInForeground = true;

        // Handlers are attached when the app starts and are never detached in this class.
        _firebasePushNotification.NotificationReceived += (s, p) =>
        {
            try
            {
                System.Diagnostics.Debug.WriteLine("Received");

                // A vibration failure is ignored so that the alert is still shown.
                try
                {
                    Vibration.Vibrate();
                }
                catch
                {
                }

                if (p.Data.TryGetValue("body", out object body))
                {
                    System.Diagnostics.Debug.WriteLine($"{body}");

                    if (IsInForeground)
                    {
                        Dispatcher.Dispatch(() =>
                        {
                            var page = MainPage;

                            if (page is null)
                                return;

                            // Uses the payload's title when it is a string; otherwise it falls
                            // back to the page title.
                            page.DisplayAlert(p.Data.TryGetValue("title", out object? title) && title is string ? title as string : MainPage.Title, body?.ToString(), "Aceptar");
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ExtendedMessage());
            }
        };

        _firebasePushNotification.NotificationOpened += (s, p) =>
        {
            System.Diagnostics.Debug.WriteLine("Opened");

            foreach (var data in p.Data)
            {
                System.Diagnostics.Debug.WriteLine($"{data.Key} : {data.Value}");
            }
        };

        _firebasePushNotification.NotificationDeleted += (s, p) =>
        {
            System.Diagnostics.Debug.WriteLine("Dismissed");
        };
    }


    /// <summary>
    /// Clearing the flag stops received notifications from raising alerts while the app is in the
    /// background.
    /// </summary>
    protected override void OnSleep()
    {
        IsInForeground = false;
    }

    protected override void OnResume()
    {
        IsInForeground = true;
    }
}
