// Stand-in for the phone that hosts the app: the parts of the device that MAUI's platform layer
// supplies and that throw on plain net10.0 (the UI thread's dispatcher, the preferences store, the
// device and app information, the location, the phone dialer, the file launcher and picker, the
// vibration and the permissions, which are granted: Lib.Harmony replaces the generic permission
// checks, the picker's file types and the reading of a picked file, which only throw), and
// the app's own device services (MauiTools' device id and location settings).
using System.Collections.Concurrent;
using HarmonyLib;
using System.Reflection;
using System.Text.Json;
using MauiTools;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;

namespace Phone;

public static class Device
{
    public static string DeviceId { get; private set; } = "phone-1";
    public static PhoneDispatcher Dispatcher { get; private set; }
    /// <summary>
    /// Where the phone is; the app's location requests get it.
    /// </summary>
    public static Location Location { get; set; } = new(19.4270, -99.1677, 2240);
    /// <summary>
    /// The file the user picks when the app opens the file picker; none means the user cancelled.
    /// </summary>
    public static string PickedFile { get; set; }
    /// <summary>
    /// Told what the phone does outside the app: a number dialled, a file opened, a vibration.
    /// </summary>
    public static Action<string> Notice { get; set; } = _ => { };

    /// <summary>
    /// Makes this process the phone: a UI thread with its dispatcher, preferences kept in the given
    /// file (in memory when null), and the device's id and platform.
    /// </summary>
    public static void Install(string preferencesFile = null, string deviceId = "phone-1", string platform = "Android")
    {
        DeviceId = deviceId;
        Dispatcher ??= new PhoneDispatcher();
        DispatcherProvider.SetCurrent(Dispatcher);
        SetDefault(typeof(Preferences), "SetDefault", new FilePreferences(preferencesFile));
        SetDefault(typeof(DeviceInfo), "SetCurrent", new PhoneDeviceInfo(DevicePlatform.Create(platform)));
        SetDefault(typeof(AppInfo), "SetCurrent", new PhoneAppInfo());
        SetDefault(typeof(Geolocation), "SetDefault", new PhoneGeolocation());
        SetDefault(typeof(PhoneDialer), "SetDefault", new PhoneServices());
        SetDefault(typeof(Launcher), "SetDefault", new PhoneServices());
        SetDefault(typeof(FilePicker), "SetDefault", new PhoneServices());
        SetDefault(typeof(Vibration), "SetDefault", new PhoneServices());
        DependencyService.Register<IFontNamedSizeService, PhoneFontSizes>();
        var harmony = new Harmony("Phone");
        foreach (var method in new[] { "CheckStatusAsync", "RequestAsync" })
            harmony.Patch(typeof(Permissions.BasePlatformPermission).GetMethod(method), prefix: new HarmonyMethod(typeof(Device).GetMethod(nameof(Granted), BindingFlags.Static | BindingFlags.NonPublic)));
        // The picker's file types (Pdf, Images...) are the platform's MIME types.
        foreach (var method in typeof(FilePickerFileType).GetMethods(BindingFlags.Static | BindingFlags.NonPublic).Where(m => m.Name.EndsWith("FileType")))
            harmony.Patch(method, prefix: new HarmonyMethod(typeof(Device).GetMethod(nameof(FileType), BindingFlags.Static | BindingFlags.NonPublic)));
        // A picked file is read from the phone's storage.
        harmony.Patch(typeof(FileBase).GetMethod("PlatformOpenReadAsync", BindingFlags.Instance | BindingFlags.NonPublic), prefix: new HarmonyMethod(typeof(Device).GetMethod(nameof(OpenRead), BindingFlags.Static | BindingFlags.NonPublic)));
    }

    static bool OpenRead(FileBase __instance, ref Task<Stream> __result)
    {
        __result = Task.FromResult<Stream>(File.OpenRead(__instance.FullPath));
        return false;
    }

    static bool FileType(MethodBase __originalMethod, ref FilePickerFileType __result)
    {
        var kind = __originalMethod.Name["Platform".Length..^"FileType".Length].ToLowerInvariant();
        __result = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
        {
            [DeviceInfo.Current.Platform] = new[] { kind is "image" or "video" ? kind + "/*" : kind == "pdf" ? "application/pdf" : "image/" + kind }
        });
        return false;
    }

    static bool Granted(ref Task<PermissionStatus> __result)
    {
        __result = Task.FromResult(PermissionStatus.Granted);
        return false;
    }

    static void SetDefault(Type type, string method, object implementation) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new[] { implementation });
}

/// <summary>
/// The UI thread: actions dispatched to it run one at a time, in order.
/// </summary>
public class PhoneDispatcher : IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> queue = new();
    readonly Thread thread;

    public PhoneDispatcher()
    {
        thread = new Thread(() =>
        {
            // Awaits on the UI thread come back to it, as on the phone.
            SynchronizationContext.SetSynchronizationContext(new UiContext(this));
            foreach (var action in queue.GetConsumingEnumerable()) action();
        }) { IsBackground = true, Name = "UI" };
        thread.Start();
    }

    public bool IsDispatchRequired => Thread.CurrentThread != thread;
    public IDispatcher GetForCurrentThread() => this;

    public bool Dispatch(Action action)
    {
        queue.Add(() =>
        {
            try { action(); }
            catch (Exception ex) { Console.Error.WriteLine(ex); }
        });
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new PhoneDispatcherTimer(this);

    /// <summary>
    /// Runs the function on the UI thread and waits for its result.
    /// </summary>
    public T Run<T>(Func<T> function)
    {
        if (!IsDispatchRequired)
            return function();
        var done = new TaskCompletionSource<T>();
        queue.Add(() =>
        {
            try { done.SetResult(function()); }
            catch (Exception ex) { done.SetException(ex); }
        });
        return done.Task.GetAwaiter().GetResult();
    }

    public void Run(Action action) => Run(() => { action(); return true; });

    class UiContext : SynchronizationContext
    {
        readonly PhoneDispatcher dispatcher;
        public UiContext(PhoneDispatcher dispatcher) => this.dispatcher = dispatcher;
        public override void Post(SendOrPostCallback callback, object state) => dispatcher.Dispatch(() => callback(state));
        public override void Send(SendOrPostCallback callback, object state) => dispatcher.Run(() => callback(state));
        public override SynchronizationContext CreateCopy() => this;
    }
}

class PhoneDispatcherTimer : IDispatcherTimer
{
    readonly IDispatcher dispatcher;
    Timer timer;

    public PhoneDispatcherTimer(IDispatcher dispatcher) => this.dispatcher = dispatcher;

    public TimeSpan Interval { get; set; }
    public bool IsRepeating { get; set; } = true;
    public bool IsRunning => timer != null;
    public event EventHandler Tick;

    public void Start() => timer ??= new Timer(_ => dispatcher.Dispatch(() =>
    {
        if (!IsRepeating) Stop();
        Tick?.Invoke(this, EventArgs.Empty);
    }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);

    public void Stop()
    {
        timer?.Dispose();
        timer = null;
    }
}

/// <summary>
/// The preferences store, kept as JSON in a file so it lasts between runs.
/// </summary>
class FilePreferences : IPreferences
{
    readonly string file;
    readonly Dictionary<string, string> values;

    public FilePreferences(string file)
    {
        this.file = file;
        values = file != null && File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new();
    }

    static string Key(string key, string sharedName) => sharedName == null ? key : sharedName + "/" + key;

    public bool ContainsKey(string key, string sharedName = null) { lock (values) return values.ContainsKey(Key(key, sharedName)); }

    public void Remove(string key, string sharedName = null)
    {
        lock (values) { values.Remove(Key(key, sharedName)); Save(); }
    }

    public void Clear(string sharedName = null)
    {
        lock (values)
        {
            foreach (var key in values.Keys.Where(k => sharedName == null ? !k.Contains('/') : k.StartsWith(sharedName + "/")).ToList())
                values.Remove(key);
            Save();
        }
    }

    public void Set<T>(string key, T value, string sharedName = null)
    {
        lock (values)
        {
            if (value is null) values.Remove(Key(key, sharedName));
            else values[Key(key, sharedName)] = JsonSerializer.Serialize(value);
            Save();
        }
    }

    public T Get<T>(string key, T defaultValue, string sharedName = null)
    {
        lock (values)
            return values.TryGetValue(Key(key, sharedName), out var json) ? JsonSerializer.Deserialize<T>(json) : defaultValue;
    }

    void Save()
    {
        if (file != null)
            File.WriteAllText(file, JsonSerializer.Serialize(values));
    }
}

class PhoneGeolocation : IGeolocation
{
    public Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Device.Location);
    public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Task.FromResult(Device.Location);
    public bool IsListeningForeground => false;
    public bool IsEnabled => Device.Location != null;
    public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged { add { } remove { } }
    public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed { add { } remove { } }
    public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request) => Task.FromResult(false);
    public void StopListeningForeground() { }
}

/// <summary>
/// The dialer, the launcher and the vibration only tell what they would do; the file picker gives
/// the file the user picks.
/// </summary>
class PhoneServices : IPhoneDialer, ILauncher, IVibration, IFilePicker
{
    public bool IsSupported => true;
    public void Open(string number) => Device.Notice($"Marcando {number}");
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
    public Task<bool> OpenAsync(Uri uri) { Device.Notice($"Abriendo {uri}"); return Task.FromResult(true); }
    public Task<bool> OpenAsync(OpenFileRequest request) { Device.Notice($"Abriendo el archivo {request.File.FullPath}"); return Task.FromResult(true); }
    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    public void Vibrate() => Device.Notice("Vibrando");
    public void Vibrate(TimeSpan duration) => Vibrate();
    public void Cancel() { }
    public Task<FileResult> PickAsync(PickOptions options = null) => Task.FromResult(Device.PickedFile == null ? null : new FileResult(Path.GetFullPath(Device.PickedFile)));
    public async Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null) => await PickAsync(options) is FileResult file ? new[] { file } : Array.Empty<FileResult>();
}

/// <summary>
/// The screen's sizes for the named font sizes.
/// </summary>
class PhoneFontSizes : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10, NamedSize.Small or NamedSize.Caption => 12, NamedSize.Medium or NamedSize.Subtitle => 16,
        NamedSize.Large => 20, NamedSize.Header => 18, NamedSize.Title => 22, _ => 14
    };
}

class PhoneDeviceInfo : IDeviceInfo
{
    public PhoneDeviceInfo(DevicePlatform platform) => Platform = platform;
    public string Model => "Phone";
    public string Manufacturer => "Sheriff";
    public string Name => Device.DeviceId;
    public string VersionString => "1.0";
    public Version Version => new(1, 0);
    public DevicePlatform Platform { get; }
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
}

class PhoneAppInfo : IAppInfo
{
    static readonly AssemblyName App = (Assembly.GetEntryAssembly() ?? typeof(PhoneAppInfo).Assembly).GetName();
    public void ShowSettingsUI() { }
    public string PackageName => App.Name;
    public string Name => App.Name;
    public string VersionString => Version.ToString();
    public Version Version => App.Version ?? new Version(1, 0);
    public string BuildString => Version.Build.ToString();
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

/// <summary>
/// The device id the app registers its push token under.
/// </summary>
public class DeviceProperties : IDevicePropertiesService
{
    public string DeviceId => Device.DeviceId;
}

/// <summary>
/// The phone's location service is always on, so there is no settings page to open.
/// </summary>
public class LocationService : IPlatformSpecificLocationService
{
    public bool IsLocationServiceEnabled => true;
    public bool OpenDeviceLocationSettingsPage() => false;
}
