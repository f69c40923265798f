/*
 * Exposes company database, user and password as typed properties over a wrapped settings manager,
 * each read and written under its own key name, so each getter and setter pair must use the same
 * key.
 */
using TelviTix;

namespace DataAccess
{
    public class CredentialsManager : SettingsManager
    {
        public CredentialsManager(ISettingsManager settingsManager) : base(settingsManager) { }

        public string CompanyDB { get => GetProperty<string>("CompanyDB"); set => SetProperty(value, "CompanyDB"); }
        public string User { get => GetProperty<string>("User"); set => SetProperty(value, "User"); }
        public string Password { get => GetProperty<string>("Password"); set => SetProperty(value, "Password"); }
    }
}
