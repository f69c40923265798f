using System;
using System.Linq;
using System.Threading.Tasks;
using Sheriff.Services;
using Sheriff.ViewModels;
using VmTools;
using Xunit;

namespace Sheriff.Tests
{
    /// <summary>
    /// The name here must match the string in every Collection attribute that should share
    /// AppFixture.
    /// </summary>
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture> { }

    [Collection("App")]
    public class ViewModelTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so Use runs before every test.
        /// </summary>
        public ViewModelTests(AppFixture app) => app.Use();

        [Fact]
        public async Task LogInWithTheRightPasswordOnly()
        {
            var login = new Login();
            // Refresh fills CompanyDB, which the fixture data sets to "SBODemo".
            login.Refresh();
            Assert.Equal("SBODemo", login.CompanyDB);
            bool invalid = false, success = false;
            login.InvalidCredentials += (s, e) => invalid = true;
            login.Success += (s, e) => success = true;
            login.User = "tecnico";
            login.Password = "otra";
            // A wrong password raises only InvalidCredentials; Success must stay unraised.
            await login.SignIn();
            Assert.True(invalid);
            Assert.False(success);

            // The same Login is reused; only the password changes between the two attempts.
            login.Password = "clave";
            await login.SignIn();
            Assert.True(success);
            // A fresh Login passes Test, so the signed-in state outlives the instance that signed
            // in, as does DataProvider.UserData.
            Assert.True(new Login().Test());
            Assert.Equal("Juan Pérez", DataProvider.UserData.Name);
            Assert.Equal(1, DataProvider.UserData.CompanyID);
        }

        [Fact]
        public async Task EmployeeHomeShowsTodaysActivities()
        {
            await AppFixture.SignIn("tecnico");
            var start = new Start();
            start.Load();
            start.LoadStatus();
            Assert.StartsWith("Buen", start.Welcome);
            // A technician gets 4 home options; the customer test below expects 5.
            Assert.Equal(4, start.Options.Count);
            Assert.True(start.MissingSignature);
            Assert.False(start.IAmOnline);
            var today = Assert.Single(start.Data);
            Assert.Equal("Actividades para hoy", today.Key);
            // The IDs are sorted before comparing because their order in the group is not part of
            // the check.
            Assert.Equal(new[] { 1, 2 }, today.Cast<Models.ActivitySummary>().Select(a => a.ID).OrderBy(id => id));
        }

        [Fact]
        public async Task CustomerHomeShowsOrdersToSign()
        {
            await AppFixture.SignIn("cliente@example.com");
            var start = new Start();
            start.Load();
            start.LoadStatus();
            Assert.Equal(5, start.Options.Count);
            // Here the group order is checked as well as the group names.
            Assert.Equal(new[] { "Mantenimientos por agendar", "Órdenes de servicio por firmar" }, start.Data.Select(g => g.Key));
            Assert.Equal(5, ((Models.ActivitySummary)Assert.Single(start.Data[0])).ID);
            Assert.Equal(1, ((Models.ActivitySummary)Assert.Single(start.Data[1])).ID);
        }

        /// <summary>
        /// A list shows one page of the filtered rows and counts them all; the search's ID range
        /// filters it, and its grouping is the list's, by customer.
        /// </summary>
        static void ListPagesAndFilters<T>(ObjectSourceController<T> list, IDSearch search, int total, int id) where T : class
        {
            // With one row per page, Data holds a single row while Count still counts all of them.
            // For Activities the total is 5, so the text reads "1 de 5 elementos.".
            list.Paging.PageSize = 1;
            Assert.Single(list.Data);
            Assert.Equal(total, list.Count);
            Assert.Equal($"1 de {total} elementos.", list.StatusText);

            // Linking the list to the search gives the search the list's grouping, by customer.
            search.Search = list;
            Assert.Equal("Cliente", search.GroupingProperty?.Description);
            search.IDFrom = id;
            search.IDTo = id;
            // Changing the ID range only marks the search as stale; the list filters once
            // ApplyFilter runs.
            Assert.True(search.NeedsRefreshing);
            search.ApplyFilter();
            var row = Assert.Single(list.Data);
            // ID is read by reflection because T is only constrained to be a class.
            Assert.Equal(id, (int)typeof(T).GetProperty("ID").GetValue(row));
            // A single result uses the singular status text.
            Assert.Equal("1 elemento.", list.StatusText);
        }

        [Fact]
        public async Task ListsPageAndFilter()
        {
            await AppFixture.SignIn("tecnico");
            // The arguments are the technician's total for each list and an ID known to exist in
            // it.
            ListPagesAndFilters(new Activities(), ActivitiesSearch.Current, 5, 3);
            ListPagesAndFilters(new Calls(), CallsSearch.Current, 2, 2);
            ListPagesAndFilters(new Cards(), CardsSearch.Current, 3, 2);
            ListPagesAndFilters(new Contracts(), ContractsSearch.Current, 2, 1);

            await AppFixture.SignIn("cliente@example.com");
            var customer = new Activities();
            // A page size of 10 is large enough that all 5 of the customer's activities come back
            // on one page.
            customer.Paging.PageSize = 10;
            Assert.Equal(5, customer.Data.Count());
        }

        [Fact]
        public async Task RecordsLoadWithTheirRelatedLists()
        {
            await AppFixture.SignIn("tecnico");
            var activity = new Activity(1);
            Assert.Equal("Industrias Alfa S.A. de C.V.", activity.CardName);
            Assert.Equal(1, activity.CallID);
            // The seeded start is relative to the run date: today at 08:05.
            Assert.Equal(DateTime.Today.AddHours(8).AddMinutes(5), activity.StartDate);
            Assert.Equal("Juan Pérez", DataProvider.AllEmployees[activity.AttendEmpl.Value].ToString());
            Assert.Equal("Por firmar", DataProvider.ActivityStatuses[activity.Status.Value].Name);
            Assert.Equal("María Elena López", DataProvider.GetActivityContact(1).Name);

            var call = new Call(1);
            Assert.Equal(new[] { 1, 3, 5 }, call.Activities.Select(a => a.ID).OrderBy(id => id));
            Assert.Equal("55 5555 0011", call.PhoneNumber);

            var card = new Card(1);
            Assert.Equal("CH30-0001", card.ManufSN);
            Assert.Equal(1, Assert.Single(card.Calls).ID);
            Assert.Equal(1, Assert.Single(card.Contracts).ID);

            var contract = new Contract(2);
            Assert.Equal(2, Assert.Single(contract.Calls).ID);
            Assert.Equal(2, Assert.Single(contract.Items).InsID);

            // Details takes ObjType as an int, here the equipment-card object type. Card 2 yields
            // two groups with one entry each.
            var details = new Details { ObjType = (int)BRAVOVO.Client.Models.BoObjectTypes.oCustomerEquipmentCards, ObjectKey = 2 };
            details.Refresh();
            Assert.Equal(new[] { 1, 1 }, details.Data.Select(g => g.Count));
            Assert.Contains("Multímetro digital", DataProvider.GetMeasuringEquipments().Select(m => m.Description));
            Assert.Equal(3, DataProvider.ActivityNotesList.Count);
            Assert.Equal(3, DataProvider.DepartamentosList.Count);
        }

        [Fact]
        public async Task AnActivitysDetailsListItsAttachments()
        {
            await AppFixture.SignIn("tecnico");
            // Here ObjType is the activity source type, so the details list the activity's
            // attachments.
            var details = new Details { ObjType = (int)Models.SourceType.Activity, ObjectKey = 4 };
            details.Refresh();
            var attachments = Assert.Single(details.Data);
            Assert.Equal("Anexos", attachments.Key);
            Assert.Equal("Bitacora de la UPS.txt", Assert.IsType<Models.AttachmentSummary>(Assert.Single(attachments)).FileName);
        }

        [Fact]
        public async Task CalendarShowsTheDaysWithActivities()
        {
            await AppFixture.SignIn("tecnico");
            var activities = new Activities();
            // GetDates yields one entry per day with activities, compared after sorting.
            Assert.Equal(new[] { DateTime.Today, DateTime.Today.AddDays(1), DateTime.Today.AddDays(5) }, activities.GetDates().OrderBy(d => d));
            var events = activities.GetDate(DateTime.Today.AddDays(1)).ToList();
            Assert.Equal(new[] { 3, 4 }, events.Select(e => e.ID));
            // A time inside the day selects the same events as midnight does: 10:00 tomorrow still
            // gives 3 and 4.
            Assert.Equal(new[] { 3, 4 }, activities.GetDate(DateTime.Today.AddDays(1).AddHours(10)).Select(e => e.ID));
            Assert.All(events, e => Assert.Equal("Industrias Alfa S.A. de C.V.", e.CardName));
        }

        [Fact]
        public async Task UserProfileShowsTheSignedInUser()
        {
            await AppFixture.SignIn("tecnico");
            var profile = new UserProfile();
            Assert.Equal("Juan Pérez", profile.CompleteName);
            Assert.Equal("Empleado", profile.Role);
            Assert.Equal("55 1234 5678", profile.Mobile);
            // The technician has neither a photo nor a stored signature.
            Assert.Null(profile.Photo);
            Assert.False(profile.HasSignature);
        }
    }
}
