using Microsoft.Maui.ApplicationModel;
using static Microsoft.Maui.ApplicationModel.Permissions;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls;
using Microsoft.Extensions.DependencyInjection;
using System.Runtime.CompilerServices;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
#if ANDROID
using Android.Content;
using Android.Provider;
#endif

namespace MauiTools
{
    public static class UITools
    {
		/// <summary>
		/// Check the permission status and ask the permission to the user
		/// </summary>
		/// <param name="permission">The permission</param>
		/// <param name="promptOpenAppSettings">An optional method to prompt the user to open the AppSettings to change the location permission</param>
		/// <typeparam name="T">The type of the permission</typeparam>
		/// <returns>The status of the permission after checking and asking</returns>
		public static async Task<PermissionStatus?> CheckAndRequestAsync<T>(this T permission, IPlatformSpecificLocationService platformLctnSrvc, Func<Task<bool>> promptOpenAppSettings) where T : BasePermission
        {
            return await permission.CheckAndRequestAsync(platformLctnSrvc, promptOpenAppSettings, null);
        }

		/// <summary>
		/// Check the permission status and ask the permission to the user
		/// </summary>
		/// <param name="permission">The permission</param>
		/// <param name="promptOpenAppSettings">An optional method to prompt the user to open the AppSettings to change the location permission</param>
		/// <param name="promptOpenLctnSrvcSettings">An optional method to prompt the user to open the device location settings</param>
		/// <typeparam name="T">The type of the permission</typeparam>
		/// <returns>The status of the permission after checking and asking</returns>
		public static async Task<PermissionStatus?> CheckAndRequestAsync<T>(this T permission, IPlatformSpecificLocationService platformLctnSrvc, Func<Task<bool>> promptOpenAppSettings, Func<Task<bool>>? promptOpenLctnSrvcSettings) where T : BasePermission
		{
			if (permission is LocationAlways || permission is LocationWhenInUse)
			{
				if (!platformLctnSrvc.IsLocationServiceEnabled)
				{
					if ((DevicePlatform.Android == DeviceInfo.Platform) &&
							(promptOpenLctnSrvcSettings != null) && await promptOpenLctnSrvcSettings())
                    {
                        platformLctnSrvc.OpenDeviceLocationSettingsPage();
                    }
                    return default;
				}
			}
			var status = await permission.CheckStatusAsync();

			if (PermissionStatus.Granted == status)
				return status;

			if ((PermissionStatus.Denied == status && DevicePlatform.iOS != DeviceInfo.Platform) || status == PermissionStatus.Unknown)
			{
				if (permission.ShouldShowRationale())
				{
				}

				status = await permission.RequestAsync();

				if (PermissionStatus.Denied == status && promptOpenAppSettings != null && await promptOpenAppSettings())
				{
					AppInfo.ShowSettingsUI();
					return default;
				}
			}
			else if (DevicePlatform.iOS == DeviceInfo.Platform && PermissionStatus.Denied == status && promptOpenAppSettings != null && await promptOpenAppSettings())
			{
				// On iOS once a permission has been denied it may not be requested again from the application
				AppInfo.ShowSettingsUI();
				return default;
			}

			return status;
		}

		public static async Task<Location?> GetCurrentLocation(this Page page, IServiceProvider serviceProvider, CancellationToken cancelToken)
        {
			try
			{
                IPlatformSpecificLocationService platformLctnSrvc = serviceProvider.GetRequiredService<IPlatformSpecificLocationService>();
                if (!platformLctnSrvc.IsLocationServiceEnabled)
                {
                    await page.DisplayAlert(page.Title, "El acceso a la ubicación es necesario para el control de la empresa.\nDebe habilitar manualmente los servicios de ubicación.", "OK");
                    platformLctnSrvc.OpenDeviceLocationSettingsPage();
                    return null;
                }
				var request = new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(10));
                return await Geolocation.GetLocationAsync(request, cancelToken);
            }
			catch (Exception ex)
			{
                await page.DisplayAlert(page.Title, ex.Message, "OK");
                return null;
            }
        }

        public static async Task<bool> RequestStorage(this Page page)
        {
            _ = await new StorageWrite().RequestAsync();
            _ = await new StorageRead().RequestAsync();
            PermissionStatus status = await new Photos().RequestAsync();
            return PermissionStatus.Granted == status;
        }

        public static void Activate(this ShellContent content)
        {
            Element element = content;
            while (!((element as Shell) is not null)) { element = element.Parent; }
            ((Shell)element).CurrentItem = content;
        }

	}

}
