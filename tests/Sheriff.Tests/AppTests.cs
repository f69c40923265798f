/*
 * Starts the app and opens its pages on the dispatcher of Phone.Device, over the services of the
 * fixture's MauiApp. One test checks which page the app starts on, depending on whether a password
 * is saved. The other checks that each page gets its own view model as its BindingContext. The
 * tests sign in through AppFixture.SignIn before starting, and Use first points the client at this
 * fixture's back end.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Sheriff.Views;
using Xunit;

namespace Sheriff.Tests
{
    [Collection("App")]
    public class AppTests
    {
        readonly AppFixture app;
        public AppTests(AppFixture app) => this.app = app.Use();

        /// <summary>
        /// Builds a new App through dependency injection from the MauiApp's services, run on the
        /// phone dispatcher. Each call gives a fresh start.
        /// </summary>
        App Start() => Phone.Device.Dispatcher.Run(() => ActivatorUtilities.CreateInstance<App>(app.App.Services));

        [Fact]
        public async Task StartsAtTheLoginPageOrTheShell()
        {
            // With no saved password, the start lands on LoginPage wrapped in a NavigationPage.
            ViewModels.Login.ClearPassword();
            var started = Start();
            Assert.IsType<LoginPage>(Assert.IsType<NavigationPage>(started.MainPage).CurrentPage);

            // After signing in, a new start opens AppShell instead.
            await AppFixture.SignIn("tecnico");
            Assert.IsType<AppShell>(Start().MainPage);
        }

        /// <summary>
        /// Each row pairs a page type with the view model its BindingContext must hold.
        /// </summary>
        [Theory]
        [InlineData(typeof(StartPage), typeof(ViewModels.Start))]
        [InlineData(typeof(ActivitiesPage), typeof(ViewModels.Activities))]
        [InlineData(typeof(CallsPage), typeof(ViewModels.Calls))]
        [InlineData(typeof(CardsPage), typeof(ViewModels.Cards))]
        [InlineData(typeof(ContractsPage), typeof(ViewModels.Contracts))]
        [InlineData(typeof(ActivityPage), typeof(ViewModels.Activity))]
        [InlineData(typeof(CallPage), typeof(ViewModels.Call))]
        [InlineData(typeof(CardPage), typeof(ViewModels.Card))]
        [InlineData(typeof(ContractPage), typeof(ViewModels.Contract))]
        [InlineData(typeof(ActivitiesSearchPage), typeof(ViewModels.ActivitiesSearch))]
        [InlineData(typeof(CallsSearchPage), typeof(ViewModels.CallsSearch))]
        [InlineData(typeof(CardsSearchPage), typeof(ViewModels.CardsSearch))]
        [InlineData(typeof(ContractsSearchPage), typeof(ViewModels.ContractsSearch))]
        [InlineData(typeof(RequestServicePage), typeof(ViewModels.RequestService))]
        [InlineData(typeof(ScheduleServicePage), typeof(ViewModels.ScheduleService))]
        [InlineData(typeof(EndActivityPage), typeof(ViewModels.EndActivity))]
        [InlineData(typeof(CloseCallPage), typeof(ViewModels.CloseCall))]
        [InlineData(typeof(CallSupportPage), typeof(ViewModels.CallSupport))]
        [InlineData(typeof(DetailsPage), typeof(ViewModels.Details))]
        [InlineData(typeof(CaptureSignaturePage), typeof(ViewModels.CaptureSignature))]
        [InlineData(typeof(AddPartnerPage), typeof(ViewModels.AddPartner))]
        [InlineData(typeof(CustomerSignaturePage), typeof(ViewModels.CustomerSignature))]
        [InlineData(typeof(SendEmailPage), typeof(ViewModels.SendEmail))]
        [InlineData(typeof(UserProfilePage), typeof(ViewModels.UserProfile))]
        public async Task PagesOpenWithTheirViewModel(Type pageType, Type viewModelType)
        {
            await AppFixture.SignIn("tecnico");
            // Starts the app first, so an App exists when the page is built.
            Start();
            // Activator.CreateInstance needs a parameterless constructor on each page type.
            var page = Phone.Device.Dispatcher.Run(() => (Page)Activator.CreateInstance(pageType));
            Assert.IsType(viewModelType, page.BindingContext);
        }
    }
}
