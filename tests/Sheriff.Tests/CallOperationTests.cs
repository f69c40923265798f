/*
 * Calls, the online status, registration requests and contact persons, tested through the view
 * models over the shared OperationsFixture database. Customer actions run after signing in as the
 * customer, and technician actions after signing in as the technician. Each test creates the calls
 * and requests it checks, instead of relying on those of other tests.
 */
using System.Linq;
using System.Threading.Tasks;
using Sheriff.Services;
using Sheriff.ViewModels;
using Xunit;

namespace Sheriff.Tests
{
    [Collection("Operations")]
    public class CallOperationTests
    {
        /// <summary>
        /// Use points the client at this fixture's back end before any sign-in.
        /// </summary>
        public CallOperationTests(OperationsFixture app) => app.Use();

        /// <summary>
        /// Signs in as the customer and opens a type 1 call on card 1. It returns the new call's ID
        /// and leaves the customer signed in.
        /// </summary>
        static async Task<int> RequestService(string subject)
        {
            await AppFixture.SignIn("cliente@example.com");
            return await new RequestService(1) { CallType = 1, Subject = subject, ProblemDescription = "El chiller no enfría." }.CreateCall();
        }

        [Fact]
        public async Task RequestServiceOpensACallOnTheCard()
        {
            var call = new Call(await RequestService("No enfría"));
            // Five fields are compared as one array, so a failure shows all of them: the status is
            // a short -3, on contract 1.
            Assert.Equal(new object[] { 1, "No enfría", (short)-3, 1, "Laura Ramírez" }, new object[] { call.InsID, call.Subject, call.Status, call.ContractID, call.CntctName });
        }

        [Fact]
        public async Task CloseCallClosesItWithTheCustomersResolution()
        {
            var close = new CloseCall(await RequestService("Ruido en el compresor")) { RatingPoints = 5, Comments = "Resuelto por teléfono" };
            close.DoClose();
            var call = new Call(close.ID);
            Assert.Equal((short)-1, call.Status);
            // CloseCall's resolution text is fixed, whatever the rating and comments.
            Assert.Equal("Resuelto por el usuario", call.Resolution);
            Assert.NotNull(call.CloseDate);
        }

        [Fact]
        public async Task OnlineStatusTogglesOnAndOff()
        {
            await AppFixture.SignIn("tecnico");
            var start = new Start();
            start.ToggleOnlineStatus(19.4270, -99.1677, 2240);
            Assert.True(start.IAmOnline);
            Assert.True(DataProvider.UserData.IsOnline());
            // The second toggle passes null as the third coordinate and turns the status off.
            start.ToggleOnlineStatus(19.4270, -99.1677, null);
            Assert.False(DataProvider.UserData.IsOnline());
        }

        [Fact]
        public async Task RegistrationRequestIsSavedThenApprovedIntoAContactPerson()
        {
            await AppFixture.SignIn("tecnico");
            var request = new RegRequest { CustomerName = "Ana Torres", CustomerEmail = "ana.torres@example.com", Position = "Compras", CustomerMobile = "55 1000 2000" };
            // A business partner must be added before CanSave is true.
            request.BusinessPartners.Add(new ViewModels.BusinessPartner("C20000"));
            Assert.True(request.CanSave);
            request.SaveCommand.Execute(null);

            var saved = Assert.Single(new RegRequests().Data, r => r.ID == request.ID);
            Assert.Equal("Ana Torres", saved.CustomerName);
            // Reloads the request by ID to check that the partner list was saved with it.
            var loaded = new RegRequest(DataProvider.Login.GetBravovo(), request.ID);
            Assert.Equal("C20000", Assert.Single(loaded.BusinessPartners).CardCode);

            // Approval turns the request into a contact person of C20000 and removes it from the
            // pending list.
            loaded.ApproveRequest();
            Assert.Contains(DataProvider.GetContactPersons("C20000"), c => c.E_MailL == "ana.torres@example.com");
            Assert.DoesNotContain(new RegRequests().Data, r => r.ID == request.ID);
        }

        [Fact]
        public async Task CustomerSignatureAddsTheSignerAsAContactPerson()
        {
            await AppFixture.SignIn("tecnico");
            var signer = new CustomerSignature(1) { Email = "supervisor@example.com", Title = "Ing.", FirstName = "Rosa", LastName = "Vega", Position = "Supervisora" };
            // Fills CntctCode, which is read back to check that the contact belongs to C20000 with
            // the given name and email.
            signer.CreateOrUpdateContactPerson();
            var contact = DataProvider.GetContactPerson(signer.CntctCode);
            Assert.Equal(new[] { "C20000", "Rosa", "Vega", "supervisor@example.com" }, new[] { contact.CardCode, contact.FirstName, contact.LastName, contact.E_MailL });
        }
    }
}

