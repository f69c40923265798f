/*
 * Exposes a read-only device identifier string to the service's users.
 */
using Microsoft.Maui.Devices.Sensors;

namespace MauiTools
{
	public interface IDevicePropertiesService
	{
		string DeviceId { get; }
	}
}
