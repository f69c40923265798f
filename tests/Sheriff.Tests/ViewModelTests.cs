using System;
using System.Linq;
using System.Threading.Tasks;
using Sheriff.Services;
using Sheriff.ViewModels;
using VmTools;
using Xunit;

namespace Sheriff.Tests
{
    public class ViewModelTests : IClassFixture<AppFixture>
    {
        public ViewModelTests(AppFixture app) { }

        [Fact]
        public async Task LogInWithTheRightPasswordOnly()
        {
            var login = new Login();
            login.Refresh();
            Assert.Equal("SBODemo", login.CompanyDB);
            bool invalid = false, success = false;
            login.InvalidCredentials += (s, e) => invalid = true;
            login.Success += (s, e) => success = true;
            login.User = "tecnico";
            login.Password = "otra";
            await login.SignIn();
            Assert.True(invalid);
            Assert.False(success);

            login.Password = "clave";
            await login.SignIn();
            Assert.True(success);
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
            Assert.Equal(4, start.Options.Count);
            Assert.True(start.MissingSignature);
            Assert.False(start.IAmOnline);
            var today = Assert.Single(start.Data);
            Assert.Equal("Actividades para hoy", today.Key);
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
            Assert.Equal(new[] { "Mantenimientos por agendar", "Órdenes de servicio por firmar" }, start.Data.Select(g => g.Key));
            Assert.Equal(5, ((Models.ActivitySummary)Assert.Single(start.Data[0])).ID);
            Assert.Equal(1, ((Models.ActivitySummary)Assert.Single(start.Data[1])).ID);
        }
    }
}
