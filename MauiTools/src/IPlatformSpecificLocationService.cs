namespace MauiTools
{
	/// <summary>
	/// Platform-specific location services
	/// </summary>
	public interface IPlatformSpecificLocationService
	{
		/// <summary>
		/// Check if the location service is enabled
		/// </summary>
		public bool IsLocationServiceEnabled { get; }

		/// <summary>
		/// Prompt the user to enable the location service in the settings
		/// </summary>
		public bool OpenDeviceLocationSettingsPage();
	}
}
