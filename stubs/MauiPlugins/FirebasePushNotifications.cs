// Stand-in for Plugin.FirebasePushNotifications: a local push service with no Firebase behind it,
// written from the app's calls. The host raises pushes through the Raise* methods.

namespace Plugin.FirebasePushNotifications.Model
{
    public enum AuthorizationStatus
    {
        NotDetermined,
        Denied,
        Authorized,
    }

    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    /// <summary>
    /// Carries the data of a received, opened or deleted push message.
    /// </summary>
    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }
}

namespace Plugin.FirebasePushNotifications.Infrastructure
{
    using Plugin.FirebasePushNotifications.Model;

    /// <summary>
    /// Starts NotDetermined; becomes Authorized once permission is requested.
    /// </summary>
    public class NotificationPermissions : INotificationPermissions
    {
        private AuthorizationStatus status = AuthorizationStatus.NotDetermined;

        public Task<AuthorizationStatus> GetAuthorizationStatusAsync() => Task.FromResult(status);

        public Task<AuthorizationStatus> RequestPermissionAsync()
        {
            status = AuthorizationStatus.Authorized;
            return Task.FromResult(status);
        }
    }
}

namespace Plugin.FirebasePushNotifications
{
    using Plugin.FirebasePushNotifications.Model;

    public interface INotificationPermissions
    {
        Task<AuthorizationStatus> GetAuthorizationStatusAsync();

        Task<AuthorizationStatus> RequestPermissionAsync();
    }

    public interface IFirebasePushNotification
    {
        string Token { get; }

        event EventHandler<FirebasePushNotificationTokenEventArgs> TokenRefreshed;

        event EventHandler<FirebasePushNotificationDataEventArgs> NotificationReceived;

        event EventHandler<FirebasePushNotificationDataEventArgs> NotificationOpened;

        event EventHandler<FirebasePushNotificationDataEventArgs> NotificationDeleted;

        Task RegisterForPushNotificationsAsync();

        Task UnregisterForPushNotificationsAsync();
    }

    /// <summary>
    /// Plain stand-in for the phone's push service. Registering issues a new token; the host
    /// delivers messages with RaiseNotificationReceived/Opened/Deleted.
    /// </summary>
    public class FirebasePushNotification : IFirebasePushNotification
    {
        public string Token { get; private set; }

        /// <summary>
        /// True between RegisterForPushNotificationsAsync and UnregisterForPushNotificationsAsync.
        /// </summary>
        public bool IsRegistered { get; private set; }

        public event EventHandler<FirebasePushNotificationTokenEventArgs> TokenRefreshed;

        public event EventHandler<FirebasePushNotificationDataEventArgs> NotificationReceived;

        public event EventHandler<FirebasePushNotificationDataEventArgs> NotificationOpened;

        public event EventHandler<FirebasePushNotificationDataEventArgs> NotificationDeleted;

        public Task RegisterForPushNotificationsAsync()
        {
            IsRegistered = true;
            RefreshToken();
            return Task.CompletedTask;
        }

        public Task UnregisterForPushNotificationsAsync()
        {
            IsRegistered = false;
            Token = null;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Issues a new token and raises TokenRefreshed, as the service does when it rotates tokens.
        /// </summary>
        public string RefreshToken()
        {
            Token = Guid.NewGuid().ToString("N");
            TokenRefreshed?.Invoke(this, new FirebasePushNotificationTokenEventArgs(Token));
            return Token;
        }

        /// <summary>
        /// Delivers a push message. Returns false (and raises nothing) when not registered.
        /// </summary>
        public bool RaiseNotificationReceived(IDictionary<string, object> data)
            => Raise(NotificationReceived, data);

        /// <summary>
        /// Reports that the user tapped a delivered notification.
        /// </summary>
        public bool RaiseNotificationOpened(IDictionary<string, object> data)
            => Raise(NotificationOpened, data);

        /// <summary>
        /// Reports that the user dismissed a delivered notification.
        /// </summary>
        public bool RaiseNotificationDeleted(IDictionary<string, object> data)
            => Raise(NotificationDeleted, data);

        private bool Raise(EventHandler<FirebasePushNotificationDataEventArgs> handler, IDictionary<string, object> data)
        {
            if (!IsRegistered)
                return false;
            var copy = new Dictionary<string, object>(data ?? new Dictionary<string, object>());
            handler?.Invoke(this, new FirebasePushNotificationDataEventArgs(copy));
            return true;
        }
    }
}
