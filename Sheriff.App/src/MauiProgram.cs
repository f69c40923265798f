using MauiTools;
using Plugin.FirebasePushNotifications;
using Plugin.FirebasePushNotifications.Infrastructure;

namespace Sheriff;

public static class MauiProgram
{
    /// <summary>
    /// The app with the services it resolves; on a device without a platform layer of its own the
    /// phone stand-in gives the device's id and location services.
    /// </summary>
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();
        builder.Services.AddSingleton<IFirebasePushNotification, FirebasePushNotification>();
        builder.Services.AddSingleton<INotificationPermissions, NotificationPermissions>();
#if !ANDROID && !IOS && !MACCATALYST
        builder.Services.AddSingleton<IDevicePropertiesService, Phone.DeviceProperties>();
        builder.Services.AddSingleton<IPlatformSpecificLocationService, Phone.LocationService>();
#endif

        App.RegisterDependencies();
        Client.Http.Sb1Client.BaseUri = AppSettings.Instance.BackEndUrl;

        return builder.Build();
    }
}
