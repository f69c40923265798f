// Stand-in for Mopups: popups shown as modal pages of the current window's page, written from the
// app's calls.

namespace Mopups.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Mopups.Services
{
    using Mopups.Pages;

    public class MopupService
    {
        public static MopupService Instance { get; } = new MopupService();

        private readonly Stack<(PopupPage Page, INavigation Navigation)> stack = new();

        /// <summary>
        /// Popups pushed and not yet popped, topmost first.
        /// </summary>
        public IReadOnlyList<PopupPage> PopupStack => stack.Select(p => p.Page).ToList();

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            ArgumentNullException.ThrowIfNull(page);
            INavigation navigation = CurrentPage().Navigation;
            await navigation.PushModalAsync(page, animate);
            stack.Push((page, navigation));
        }

        public async Task PopAsync(bool animate = true)
        {
            if (stack.Count == 0)
                throw new InvalidOperationException("No popup to pop.");
            var (page, navigation) = stack.Pop();
            if (navigation.ModalStack.Contains(page))
            {
                // Pop modals above the popup too, so the popup itself is removed.
                while (navigation.ModalStack.Count > 0 && navigation.ModalStack[^1] != page)
                    await navigation.PopModalAsync(false);
                await navigation.PopModalAsync(animate);
            }
        }

        private static Page CurrentPage()
        {
            var app = Application.Current ?? throw new InvalidOperationException("No application.");
            Page page = app.Windows.Count > 0 ? app.Windows[0].Page : app.MainPage;
            return page ?? throw new InvalidOperationException("No page to show the popup on.");
        }
    }
}
