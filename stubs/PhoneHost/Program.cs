// Stand-in for the phone's screen and touch: a console that starts the app through its own start
// (MauiProgram.CreateMauiApp), gives it a window and runs its lifecycle, prints the current page as
// text and takes typed commands the way a person uses the screen. It draws nothing: one generic
// walk over the visual tree finds what a page shows and what can be touched.
using System.Collections;
using System.Reflection;
using Maui.FreakyControls;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Storage;
using Plugin.FirebasePushNotifications;
using Phone;
using Device = Phone.Device;
using Sheriff;

// Settings come from --name=value arguments, then from PHONE_-prefixed environment variables, then
// from the defaults written here, and they set up storage, preferences, location and pickable
// files before the app is built. Screen.Start must run before the first Show, because it builds
// the app, window and handlers on the dispatcher that Show later reads. Each typed line goes to Do
// and then to Show, which waits for the app to settle, reprints the page and renumbers every
// target, so a number in a command refers to the last printout. Dialogs the app opens wait in
// Screen and are answered one at a time, oldest first.
var settings = args.Select(a => a.Split('=', 2)).Where(a => a.Length == 2 && a[0].StartsWith("--")).ToDictionary(a => a[0][2..], a => a[1]);
string Setting(string name, string fallback) => settings.TryGetValue(name, out var value) ? value : Environment.GetEnvironmentVariable("PHONE_" + name.ToUpperInvariant()) ?? fallback;

Device.Notice = text => Console.WriteLine($"  [teléfono] {text}");
// The phone's own storage: the app keeps its documents (downloaded files) under it.
var storage = Directory.CreateDirectory(Setting("storage", Path.Combine(AppContext.BaseDirectory, "phone-storage"))).FullName;
Environment.SetEnvironmentVariable("HOME", storage);
Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create));
Device.Install(Setting("prefs", Path.Combine(AppContext.BaseDirectory, "phone-preferences.json")), Setting("device", "phone-1"), Setting("platform", "Android"));
Device.Location = new Location(double.Parse(Setting("latitude", "19.4270")), double.Parse(Setting("longitude", "-99.1677")), double.Parse(Setting("altitude", "2240")));
Plugin.Media.CrossMedia.PictureFile = Setting("picture", null);
Device.PickedFile = Setting("pick", null);
if (settings.TryGetValue("backend", out var backEnd))
    Preferences.Set(nameof(AppSettings.BackEndUrl), backEnd);

var screen = new Screen(MauiProgram.CreateMauiApp());
screen.Start();
screen.Show();
for (string line; (line = Console.ReadLine()) != null;)
{
    if (line.Trim() == "quit") break;
    if (line.Trim().Length == 0 || line.TrimStart().StartsWith('#')) continue;
    Console.WriteLine("> " + line);
    try { screen.Do(line.Trim()); }
    catch (Exception ex) { Console.WriteLine("  (no se pudo: " + (ex.InnerException ?? ex).Message + ")"); }
    screen.Show();
}

class Screen
{
    readonly MauiApp mauiApp;
    readonly PhoneDispatcher ui = Device.Dispatcher;
    readonly List<(string Kind, object Request, TaskCompletionSource<object> Answer)> dialogs = new();
    readonly List<(string Kind, object Target)> targets = new();
    Application app;
    Window window;

    public Screen(MauiApp mauiApp) => this.mauiApp = mauiApp;

    public void Start() => ui.Run(() =>
    {
        var context = new MauiContext(new Services(mauiApp.Services, this));
        app = (Application)mauiApp.Services.GetRequiredService<IApplication>();
        // The app's context, where a view that has left the screen still finds the animation clock.
        var appHandler = new PhoneApplicationHandler();
        appHandler.SetMauiContext(context);
        app.Handler = appHandler;
        window = (Window)((IApplication)app).CreateWindow(new ActivationState(context));
        var handler = new PhoneWindowHandler();
        handler.SetMauiContext(context);
        window.Handler = handler;
        // The platform subscribes the window's dialogs once its window is up, and again for each
        // page the window is given (MainPage), once that page is on the screen.
        var alerts = typeof(Window).GetProperty("AlertManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
        void Subscribe() => alerts.GetType().GetMethod("Subscribe").Invoke(alerts, null);
        Subscribe();
        window.ChildAdded += (_, e) => { if (e.Element is Page) Subscribe(); };
        ((IWindow)window).Created();
        ((IWindow)window).Activated();
    });

    Task<object> Dialog(string kind, object request)
    {
        // A real platform shows a native dialog and completes it when the user taps a button; here
        // the request waits in the list until an answer command completes it, and Show prints only
        // the oldest one.
        var answer = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
        lock (dialogs) dialogs.Add((kind, request, answer));
        return answer.Task;
    }

    public Task<bool> Alert(Page page, AlertArguments a) => Dialog("alert", a).ContinueWith(t => (bool)t.Result);
    public Task<string> ActionSheet(Page page, ActionSheetArguments a) => Dialog("sheet", a).ContinueWith(t => (string)t.Result);
    public Task<string> Prompt(Page page, PromptArguments a) => Dialog("prompt", a).ContinueWith(t => (string)t.Result);

    /// <summary>
    /// Waits until the app has been idle for a moment: its UI thread has nothing queued and no
    /// background work is known to be running.
    /// </summary>
    static void Settle()
    {
        for (int quiet = 0, i = 0; quiet < 4 && i < 100; i++)
        {
            Thread.Sleep(100);
            quiet = Device.Dispatcher.Run(() => true) && ThreadPool.PendingWorkItemCount == 0 ? quiet + 1 : 0;
        }
    }

    Page shown;
    static readonly PropertyInfo IsPlatformEnabled = typeof(VisualElement).GetProperty(nameof(IsPlatformEnabled), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    /// <summary>
    /// The page on top: a modal page, else the top of the navigation page or of the shell's current
    /// section, whose root page the shell makes from its template. A page that comes on top gets
    /// Appearing, the one it covers Disappearing, as a phone's screen does.
    /// </summary>
    Page CurrentPage()
    {
        IsPlatformEnabled.SetValue(window.Page, true);
        Page page = window.Page.Navigation.ModalStack.LastOrDefault() ?? window.Page;
        while (true)
        {
            // Shown on the screen, each page on the way takes the dialogs it asks for.
            IsPlatformEnabled.SetValue(page, true);
            if (page is Shell { CurrentItem.CurrentItem: ShellSection section })
                page = section.Stack.LastOrDefault() ?? ((IShellContentController)section.CurrentItem).GetOrCreateContent();
            else if (page is NavigationPage navigation && navigation.CurrentPage != null) page = navigation.CurrentPage;
            else break;
        }
        IsPlatformEnabled.SetValue(page, true);
        if (page != shown)
        {
            (shown as IPageController)?.SendDisappearing();
            ((IPageController)page).SendAppearing();
            shown = page;
        }
        return page;
    }

    public void Show()
    {
        Settle();
        ui.Run(() =>
        {
            targets.Clear();
            var page = CurrentPage();
            Console.WriteLine($"=== {page.Title} ({page.GetType().Name})");
            foreach (var item in page.ToolbarItems)
                Line(0, $"{Number("tap", item)} ⋮ {item.Text}");
            if (window.Page is Shell shell && Shell.GetSearchHandler(page) is SearchHandler search)
            {
                Line(0, $"{Number("type", search)} 🔍 {search.Placeholder}: {search.Query}");
                foreach (var suggestion in search.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
                    Line(1, $"{Number("suggestion", (search, suggestion))} {suggestion}");
            }
            Walk(page, 0);
        });
        lock (dialogs)
            foreach (var (kind, request, _) in dialogs.Take(1))
                Console.WriteLine(request switch
                {
                    AlertArguments a => $"  ¡ {a.Title}: {a.Message} [{a.Accept ?? a.Cancel}{(a.Accept != null ? " / " + a.Cancel : "")}] (answer yes|no)",
                    ActionSheetArguments a => $"  ¡ {a.Title}: {string.Join(" | ", a.Buttons.Select((b, i) => $"{i + 1}. {b}"))} | {a.Cancel} (answer <n>|no)",
                    PromptArguments a => $"  ¡ {a.Title}: {a.Message} (answer <texto>|no)",
                    _ => ""
                });
    }

    string Number(string kind, object target)
    {
        targets.Add((kind, target));
        return $"[{targets.Count}]";
    }

    static void Line(int depth, string text) => Console.WriteLine(new string(' ', 2 + 2 * depth) + text?.Replace("\n", "\n" + new string(' ', 4 + 2 * depth)));

    static bool Tappable(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

    void Walk(Element element, int depth)
    {
        if (element is VisualElement { IsVisible: false })
            return;
        var tap = element is View view && Tappable(view) ? Number("tap", view) + " " : "";
        switch (element)
        {
            case Label label:
                var text = label.FormattedText?.ToString() ?? label.Text;
                if (!string.IsNullOrWhiteSpace(text) || tap.Length > 0) Line(depth, tap + text);
                return;
            case Button button:
                Line(depth, $"{Number("tap", button)} ({button.Text}){(button.IsEnabled ? "" : " -inactivo-")}");
                return;
            case Entry or Editor:
                var input = (InputView)element;
                Line(depth, $"{Number("type", input)} {input.Placeholder}: {(element is Entry { IsPassword: true } && input.Text?.Length > 0 ? "****" : input.Text)}{(input.IsEnabled ? "" : " -inactivo-")}");
                return;
            case Picker picker:
                var options = picker.ItemsSource?.Cast<object>().Select(o => picker.ItemDisplayBinding is Binding b ? Display(o, b.Path) : o?.ToString()).ToList() ?? picker.Items.ToList();
                Line(depth, $"{Number("pick", picker)} {picker.Title}: {(picker.SelectedIndex >= 0 && picker.SelectedIndex < options.Count ? options[picker.SelectedIndex] : "")} <{string.Join(" | ", options.Select((o, i) => $"{i + 1}. {o}"))}>");
                return;
            case Switch toggle:
                Line(depth, $"{Number("toggle", toggle)} [{(toggle.IsToggled ? "x" : " ")}]");
                return;
            case CheckBox box:
                Line(depth, $"{Number("toggle", box)} [{(box.IsChecked ? "x" : " ")}]");
                return;
            case RadioButton radio:
                Line(depth, $"{Number("toggle", radio)} ({(radio.IsChecked ? "o" : " ")}) {radio.Content}");
                return;
            case DatePicker date:
                Line(depth, $"{Number("date", date)} 📅 {date.Date:d}");
                return;
            case TimePicker time:
                Line(depth, $"{Number("time", time)} 🕑 {time.Time:hh\\:mm}");
                return;
            case FreakySignatureCanvasView pad:
                Line(depth, $"{Number("draw", pad)} (panel de firma{(pad.IsBlank ? ", vacío" : ", firmado")})");
                return;
            case Image image:
                if (image.Source != null || tap.Length > 0) Line(depth, tap + "(imagen)");
                return;
            case ActivityIndicator { IsRunning: true }:
                Line(depth, "(cargando...)");
                return;
            case ItemsView or ListView:
                WalkItems((VisualElement)element, depth);
                return;
        }
        if (tap.Length > 0)
            Line(depth, tap + "↓");
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            Walk(child, tap.Length > 0 ? depth + 1 : depth);
    }

    static string Display(object item, string path) => path.Split('.', StringSplitOptions.RemoveEmptyEntries).Aggregate(item, (o, p) => o?.GetType().GetProperty(p)?.GetValue(o))?.ToString();

    /// <summary>
    /// A list draws nothing here, so each item is made from the list's template and walked.
    /// </summary>
    void WalkItems(VisualElement list, int depth)
    {
        var (source, template, header, grouped) = list switch
        {
            ListView l => (l.ItemsSource, l.ItemTemplate, l.GroupHeaderTemplate, l.IsGroupingEnabled),
            GroupableItemsView g => (g.ItemsSource, g.ItemTemplate, g.GroupHeaderTemplate, g.IsGrouped),
            ItemsView i => (i.ItemsSource, i.ItemTemplate, null, false),
            _ => (null, null, null, false)
        };
        foreach (var item in source?.Cast<object>() ?? Enumerable.Empty<object>())
        {
            if (grouped && item is IEnumerable group)
            {
                if (header != null) WalkTemplate(list, header, item, depth);
                else Line(depth, item.ToString());
                foreach (var inner in group)
                    WalkItem(list, template, inner, depth + 1);
            }
            else
                WalkItem(list, template, item, depth);
        }
    }

    void WalkItem(VisualElement list, DataTemplate template, object item, int depth)
    {
        var selectable = list is ListView || list is SelectableItemsView { SelectionMode: not SelectionMode.None };
        var prefix = selectable ? Number("item", (list, item)) + " " : "";
        if (template == null)
            Line(depth, prefix + item);
        else
        {
            if (prefix.Length > 0) Line(depth, prefix + "↓");
            WalkTemplate(list, template, item, prefix.Length > 0 ? depth + 1 : depth);
        }
    }

    void WalkTemplate(VisualElement list, DataTemplate template, object item, int depth)
    {
        var content = (template is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : template).CreateContent();
        var view = content is ViewCell cell ? cell.View : content as View;
        if (view == null) { Line(depth, item?.ToString()); return; }
        view.BindingContext = item;
        view.Parent = list;
        Walk(view, depth);
    }

    public void Do(string command)
    {
        var parts = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        var verb = parts[0];
        object Target(string kind) => targets[int.Parse(parts[1]) - 1] is var t && (t.Kind == kind || kind == null) ? t.Target : throw new InvalidOperationException($"[{parts[1]}] no es para {verb}");
        switch (verb)
        {
            case "answer":
                (string Kind, object Request, TaskCompletionSource<object> Answer) dialog;
                lock (dialogs) { dialog = dialogs.First(); dialogs.RemoveAt(0); }
                var reply = parts.Length > 1 ? command[(command.IndexOf(' ') + 1)..] : "";
                dialog.Answer.SetResult(dialog.Request switch
                {
                    AlertArguments => reply is "yes" or "si" or "sí" or "ok",
                    ActionSheetArguments a => int.TryParse(reply, out var n) && n >= 1 && n <= a.Buttons.Count() ? a.Buttons.ElementAt(n - 1) : reply == "no" ? a.Cancel : reply,
                    _ => reply == "no" ? null : reply
                });
                return;
            case "back":
                ui.Run(() =>
                {
                    if (window.Navigation.ModalStack.Count > 0) window.Navigation.PopModalAsync();
                    else if (window.Page is Shell shell) shell.GoToAsync("..");
                    else window.Page.Navigation.PopAsync();
                });
                return;
            case "menu":
                ui.Run(() =>
                {
                    if (window.Page is not Shell shell) { Console.WriteLine("  (sin menú)"); return; }
                    var entries = shell.Items.SelectMany(i => i.GetType().GetProperty("MenuItem", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.GetValue(i) is MenuItem m
                        ? new Element[] { m } : i.Items.SelectMany(s => s.Items).Where(c => Shell.GetFlyoutItemIsVisible(c)).Cast<Element>()).ToList();
                    menu = entries;
                    for (int i = 0; i < entries.Count; i++)
                        Line(0, $"<{i + 1}> {(entries[i] is BaseShellItem b ? b.Title : ((MenuItem)entries[i]).Text)}");
                });
                return;
            case "go":
                ui.Run(() =>
                {
                    var entry = menu[int.Parse(parts[1]) - 1];
                    if (entry is MenuItem item) ((IMenuItemController)item).Activate();
                    else ((IShellController)window.Page).OnFlyoutItemSelected(entry);
                });
                return;
            case "link":
                ui.Run(() => app.SendOnAppLinkRequestReceived(new Uri(parts[1])));
                return;
            case "push":
                var message = command[5..].Split('|', 2);
                var data = new Dictionary<string, object> { ["title"] = message[0].Trim(), ["body"] = message.Length > 1 ? message[1].Trim() : message[0].Trim() };
                if (!((FirebasePushNotification)mauiApp.Services.GetRequiredService<IFirebasePushNotification>()).RaiseNotificationReceived(data))
                    Console.WriteLine("  (la app no está registrada para recibir mensajes)");
                return;
            case "sleep":
                ui.Run(() => { ((IWindow)window).Deactivated(); ((IWindow)window).Stopped(); });
                return;
            case "resume":
                ui.Run(() => { ((IWindow)window).Resumed(); ((IWindow)window).Activated(); });
                return;
            case "wait":
                Thread.Sleep(1000);
                return;
            case "help":
                Console.WriteLine("  tap N | type N texto | pick N n | toggle N | date N aaaa-mm-dd | time N hh:mm | draw N | answer yes|no|n|texto\n" +
                                  "  back | menu | go N | link URL | push título|mensaje | sleep | resume | wait | quit");
                return;
        }
        var target = Target(null);
        ui.Run(() =>
        {
            switch (target)
            {
                case ToolbarItem item: ((IMenuItemController)item).Activate(); break;
                case Button button: button.SendClicked(); break;
                case View view when verb == "tap":
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                        typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tap, new object[] { view, null });
                    break;
                // The whole text is set in one assignment, so TextChanged fires once rather than
                // once per keystroke as it would with a real keyboard.
                case InputView input: input.Focus(); input.Text = parts.Length > 2 ? parts[2] : ""; input.Unfocus(); break;
                case SearchHandler search: search.Query = parts.Length > 2 ? parts[2] : ""; break;
                case ValueTuple<SearchHandler, object> suggestion: typeof(SearchHandler).GetMethod("OnItemSelected", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(suggestion.Item1, new[] { suggestion.Item2 }); break;
                case Picker picker: picker.SelectedIndex = int.Parse(parts[2]) - 1; break;
                case Switch toggle: toggle.IsToggled = !toggle.IsToggled; break;
                case CheckBox box: box.IsChecked = !box.IsChecked; break;
                case RadioButton radio: radio.IsChecked = true; break;
                case DatePicker date: date.Date = DateTime.Parse(parts[2]); break;
                case TimePicker time: time.Time = TimeSpan.Parse(parts[2]); break;
                // The stroke is always the same sine-shaped line of 40 points, not a path drawn by
                // a finger.
                case FreakySignatureCanvasView pad: pad.AddStroke(Enumerable.Range(0, 40).Select(i => new PointF(10 + i * 5, 40 + (float)Math.Sin(i / 3.0) * 25))); break;
                case ValueTuple<VisualElement, object> row when row.Item1 is ListView list:
                    var cell = list.ItemTemplate?.CreateContent() as Cell ?? new TextCell();
                    cell.BindingContext = row.Item2;
                    cell.Parent = list;
                    list.SelectedItem = row.Item2;
                    list.NotifyRowTapped(list.ItemsSource.Cast<object>().ToList().IndexOf(row.Item2), cell);
                    break;
                case ValueTuple<VisualElement, object> row when row.Item1 is SelectableItemsView items: items.SelectedItem = row.Item2; break;
                default: throw new InvalidOperationException($"[{parts[1]}] no se puede {verb}");
            }
        });
    }

    List<Element> menu = new();

    /// <summary>
    /// The window's handler has no platform window behind it; it gives the window the context the
    /// app's dialogs are found in.
    /// </summary>
    class PhoneWindowHandler : WindowHandler
    {
        /// <summary>
        /// On a real platform this builds the native window (an activity on Android); here it is a
        /// bare object, so nothing is drawn.
        /// </summary>
        protected override object CreatePlatformElement() => new();
    }

    class PhoneApplicationHandler : ApplicationHandler
    {
        protected override object CreatePlatformElement() => new();
    }

    /// <summary>
    /// The app's services, with the phone's dialogs as the handlers of alerts, action sheets and
    /// prompts, and the clock that runs animations.
    /// </summary>
    class Services : IServiceProvider, IKeyedServiceProvider
    {
        readonly IServiceProvider services;
        readonly Screen screen;
        public Services(IServiceProvider services, Screen screen) { this.services = services; this.screen = screen; }
        /// <summary>
        /// Real platforms drive animations from a ticker tied to the display; this one uses the
        /// platform-neutral Ticker.
        /// </summary>
        readonly Microsoft.Maui.Animations.IAnimationManager animations = new Microsoft.Maui.Animations.AnimationManager(new Microsoft.Maui.Animations.Ticker());
        public object GetService(Type serviceType) => serviceType == typeof(Microsoft.Maui.Animations.IAnimationManager) ? animations : services.GetService(serviceType);
        public object GetKeyedService(Type serviceType, object serviceKey) => serviceKey switch
        {
            "Microsoft.Maui.Controls.DisplayAlert" => new Func<Page, AlertArguments, Task<bool>>(screen.Alert),
            "Microsoft.Maui.Controls.DisplayActionSheet" => new Func<Page, ActionSheetArguments, Task<string>>(screen.ActionSheet),
            "Microsoft.Maui.Controls.DisplayPrompt" => new Func<Page, PromptArguments, Task<string>>(screen.Prompt),
            _ => (services as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey)
        };
        public object GetRequiredKeyedService(Type serviceType, object serviceKey) => GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException(serviceType.Name);
    }
}
