/*
 * Declares the asynchronous location operations: getting the current position, and checking,
 * requesting or testing the location permission as a status or a yes/no answer.
 */
using Microsoft.Maui.ApplicationModel;
using System.Threading.Tasks;
using Microsoft.Maui.Devices.Sensors;

namespace MauiTools
{
	/// <summary>
	/// Cross platform to manage location
	/// </summary>
	internal interface ILocationService
	{
		public Task<Location?> GetCurrentLocation();
		public Task<PermissionStatus> RequestLocationPermission();
		public Task<PermissionStatus> CheckLocationPermission();
		public Task<bool> IsLocationPermissionGranted();
	}
}
