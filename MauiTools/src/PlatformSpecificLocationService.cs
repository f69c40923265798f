namespace MauiTools;

#if ANDROID
using Android;
using Android.Content;
using Android.Locations;
using Android.Provider;

class PlatformSpecificLocationService : IPlatformSpecificLocationService
{
	public bool IsLocationServiceEnabled
	{
		get
		{
			var locationManager = (LocationManager?)Platform.AppContext.GetSystemService(Context.LocationService);

			var gpsEnabled = locationManager?.IsProviderEnabled(LocationManager.GpsProvider);
			var networkEnabled = locationManager?.IsProviderEnabled(LocationManager.NetworkProvider);

			return (gpsEnabled ?? false) || (networkEnabled ?? false);
		}
	}

	public bool OpenDeviceLocationSettingsPage()
    {
		try
		{
			Platform.AppContext.GetCurrentActivity().StartActivity(new Intent(Settings.ActionLocationSourceSettings).SetFlags(ActivityFlags.NewTask));
			return true;
		}
		catch (Exception ex)
        {
        }
		return false;
    }
}
#endif

#if IOS || MACCATALYST

using CoreLocation;
using Foundation;
using UIKit;

class PlatformSpecificLocationService : IPlatformSpecificLocationService {
	public bool IsLocationServiceEnabled => CLLocationManager.LocationServicesEnabled;

	public bool OpenDeviceLocationSettingsPage()
    {
		try
		{
			UIApplication.SharedApplication.OpenUrl(new NSUrl(UIApplication.OpenSettingsUrlString));
			return true;
		}
		catch (Exception ex)
        {
        }
		return false;
    }
}

#endif
