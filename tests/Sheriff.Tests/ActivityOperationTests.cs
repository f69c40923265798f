/*
 * Exercises the service-order lifecycle of an activity: start, end, signature, PDF and closing.
 * Each step goes through the view models the pages use, and tests check the result through those
 * view models or by reading the tables directly. Every test shares the OperationsFixture database,
 * so changes made by one test are visible to later ones. Tests that need a call with no other open
 * activity create one with RequestService and CallSupport.Schedule. Ending must come before
 * signing, and signing before AttachPdf. OrdersToSign signs in as the customer, so a test that
 * acts as the technician afterwards must sign in again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Npgsql;
using Sheriff.Models;
using Sheriff.Services;
using Sheriff.ViewModels;
using Xunit;

namespace Sheriff.Tests
{
    /// <summary>
    /// Starting and ending activities, signing and sending their service orders, through the view
    /// models that call these operations, over the data file: activity 1 is ended and has order 1;
    /// 3 and 5 are open on call 1, and other tests only add open activities to it.
    /// </summary>
    [Collection("Operations")]
    public class ActivityOperationTests
    {
        /// <summary>
        /// Kept for its connection string, which SendingPutsTheOrderInTheOutbox uses to read the
        /// outbox table without going through the app.
        /// </summary>
        readonly OperationsFixture fixture;

        /// <summary>
        /// Use points the client at this fixture's back end, in case another fixture's tests ran
        /// before. The cast is needed because Use returns AppFixture.
        /// </summary>
        public ActivityOperationTests(OperationsFixture fixture) => this.fixture = (OperationsFixture)fixture.Use();

        /// <summary>
        /// Built once and reused as the signature image bytes. Sign wraps the bytes in a new
        /// MemoryStream on each call, so separate saves never share a stream position.
        /// </summary>
        static readonly byte[] Png = ErpService.ServiceOrderRenderer.Png(new[] { "Firma" }, 20, 10);

        /// <summary>
        /// Ends the activity as the end page does, with no measuring equipments.
        /// </summary>
        static void End(int id, int callID, bool closeCall, string notes = "Se cambió el filtro.")
        {
            // The end time of 11:30 today is what EndingLeavesTheActivityToSign expects as
            // EndDate. HasMeasuringEquipments false is what adds the sentence about no measuring
            // equipment to the notes.
            var end = new EndActivity
            {
                ID = id, CallID = callID, Notes = notes, Remarks = "Sin observaciones.",
                HasMeasuringEquipments = false, TransportDuration = 1, EndDate = DateTime.Today, EndTime = new TimeSpan(11, 30, 0), CloseCall = closeCall
            };
            end.Save(19.4270, -99.1677, 2240);
        }

        /// <summary>
        /// The customer's signature on the order, taken by the technician for contact 1.
        /// </summary>
        static void Sign(int id) => new CaptureSignature { ActivityCode = id, CntctCode = 1 }.Save(new MemoryStream(Png), true);

        /// <summary>
        /// Leaves the customer signed in, so the caller's later operations run as that user unless
        /// it signs in again.
        /// </summary>
        static async Task<int[]> OrdersToSign()
        {
            await AppFixture.SignIn("cliente@example.com");
            var start = new Start();
            start.LoadStatus();
            // Single throws unless exactly one status group has that title. The group's items are
            // cast to ActivitySummary only to collect their IDs.
            return start.Data.Single(g => g.Key == "Órdenes de servicio por firmar").Cast<ActivitySummary>().Select(a => a.ID).ToArray();
        }

        [Fact]
        public async Task StartingRecordsTheStartAndMakesTheOrder()
        {
            await AppFixture.SignIn("tecnico");
            var activity = new Activity(3);
            var start = DateTime.Today.AddHours(10).AddMinutes(15);
            // Saving the start stamps StartDate and also writes the order row that the next
            // assertion reads.
            activity.SaveActivity(19.4270, -99.1677, 2240, start);
            Assert.Equal(start, activity.StartDate);
            // The order's number, as Activity.UploadPdf reads it.
            Assert.True((int)DataAccess.SqlDataSourceTools.ReadScalar(SheriffVM.Sb1Factory(), "SELECT Number FROM SheriffApp.dbo.OrdenDeServicio WHERE CompanyID = 1 AND ClgCode = 3") > 1);
        }

        [Fact]
        public async Task EndingLeavesTheActivityToSign()
        {
            await AppFixture.SignIn("tecnico");
            End(3, 1, false, "Se revisó el compresor.");
            var activity = new Activity(3);
            // The notes are the given text, a newline, then the sentence produced by
            // HasMeasuringEquipments being false.
            Assert.StartsWith("Se revisó el compresor.\nNo se utilizaron equipos de medición.", activity.Notes);
            Assert.Equal(2, activity.Status);
            Assert.Equal(DateTime.Today.AddHours(11).AddMinutes(30), activity.EndDate);
            Assert.True(activity.CanSign);
        }

        [Fact]
        public async Task SigningTakesTheOrderOffTheListToSign()
        {
            // Checking that order 1 is listed first makes the DoesNotContain below prove that the
            // signature removed it.
            Assert.Contains(1, await OrdersToSign());
            await AppFixture.SignIn("tecnico");
            Sign(1);
            Assert.True(DataProvider.GetHasSignature(1));
            Assert.DoesNotContain(1, await OrdersToSign());
        }

        [Fact]
        public async Task SendingPutsTheOrderInTheOutbox()
        {
            await AppFixture.SignIn("tecnico");
            new SendEmail(1) { Email = "compras@example.com", CompleteName = "Laura Ramírez" }.Send();
            // Reads the outbox through Npgsql directly. The attachment bytes must begin with the
            // PDF header.
            using var connection = new NpgsqlConnection(fixture.ConnectionString);
            connection.Open();
            using var reader = new NpgsqlCommand("SELECT Attachment FROM dbo.Outbox WHERE Recipient = 'compras@example.com'", connection).ExecuteReader();
            Assert.True(reader.Read());
            Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString((byte[])reader[0]));
        }

        [Fact]
        public async Task SavingThePdfClosesTheActivityAndTheCall()
        {
            // A call of its own with one activity, which no other test's activity keeps open.
            await AppFixture.SignIn("cliente@example.com");
            int callID = await new RequestService(1) { CallType = 2, Subject = "Revisión anual", ProblemDescription = "Revisión anual del chiller." }.CreateCall();
            await AppFixture.SignIn("tecnico");
            int id = new CallSupport(callID).Schedule();
            // closeCall is true and the call has only this activity, so AttachPdf can close both.
            // Compare AnOpenActivityKeepsItsCallOpen.
            End(id, callID, true);
            Sign(id);
            var activity = new Activity(id);
            activity.AttachPdf();
            Assert.True(activity.Closed);
            Assert.Equal(-3, activity.Status);
            Assert.Single(activity.Attachments);
            // -1 for the call here, against -3 for call 1, which still has open activities.
            Assert.Equal(-1, new Call(callID).Status);
        }

        /// <summary>
        /// An activity of a call of its own, started and ended by the technician: its order waits
        /// for the signatures.
        /// </summary>
        static async Task<int> EndedActivity()
        {
            await AppFixture.SignIn("cliente@example.com");
            int callID = await new RequestService(1) { CallType = 2, Subject = "Revisión del tablero", ProblemDescription = "El tablero se calienta." }.CreateCall();
            await AppFixture.SignIn("tecnico");
            int id = new CallSupport(callID).Schedule();
            // Unlike SavingThePdfClosesTheActivityAndTheCall, this activity is started at 9:00
            // before it is ended. It is left unsigned.
            new Activity(id).SaveActivity(19.4270, -99.1677, 2240, DateTime.Today.AddHours(9));
            End(id, callID, false);
            return id;
        }

        [Fact]
        public async Task ACustomerSignsTheOrderAsTheirContact()
        {
            int id = await EndedActivity();
            Assert.Contains(id, await OrdersToSign());
            // Counted before and after the signature, which shows the customer's signature did not
            // add an employee signature.
            string signatures = "SELECT COUNT(*) FROM SheriffApp.dbo.Employees WHERE Signature IS NOT NULL";
            var employeeSignatures = DataAccess.SqlDataSourceTools.ReadScalar(SheriffVM.Sb1Factory(), signatures);
            // No CntctCode is set, and OrdersToSign left the customer signed in. The order then
            // takes contact 1, as the ReadScalar below checks.
            new CaptureSignature { ActivityCode = id }.Save(new MemoryStream(Png), true);
            Assert.DoesNotContain(id, await OrdersToSign());
            Assert.Equal(1, DataAccess.SqlDataSourceTools.ReadScalar(SheriffVM.Sb1Factory(), $"SELECT CntctCode FROM SheriffApp.dbo.OrdenDeServicio WHERE ClgCode = {id}"));
            Assert.Equal(employeeSignatures, DataAccess.SqlDataSourceTools.ReadScalar(SheriffVM.Sb1Factory(), signatures));
        }

        [Fact]
        public async Task UploadingTheSignedOrderClosesTheActivity()
        {
            var activity = new Activity(await EndedActivity());
            activity.UploadPdf(new MemoryStream(System.Text.Encoding.ASCII.GetBytes("%PDF-1.4 firmada")));
            Assert.True(activity.Closed);
            Assert.Equal(-3, activity.Status);
            // The single attachment downloads as exactly the bytes that were uploaded.
            using var file = new StreamReader(activity.Download(Assert.Single(activity.Attachments)));
            Assert.Equal("%PDF-1.4 firmada", file.ReadToEnd());
        }

        [Fact]
        public async Task NoOrderNoPdf()
        {
            await AppFixture.SignIn("tecnico");
            // Activity 5 has no order row, so UploadPdf throws. A fresh Activity(5) is loaded
            // below to confirm the activity stayed open.
            var activity = new Activity(5);
            var error = Assert.Throws<ApplicationException>(() => activity.UploadPdf(new MemoryStream()));
            Assert.Equal("No se encontró el número de Orden de Servicio.", error.Message);
            Assert.False(new Activity(5).Closed);
        }

        [Fact]
        public async Task AnOpenActivityKeepsItsCallOpen()
        {
            await AppFixture.SignIn("tecnico");
            // Ends activity 1 and asks to close call 1, which activities 3 and 5 or those added by
            // other tests keep open.
            End(1, 1, true);
            var activity = new Activity(1);
            var error = Assert.Throws<ApplicationException>(activity.AttachPdf);
            Assert.StartsWith("No es posible cerrar la llamada", error.Message);
            // The activity is closed even though the call closing threw, and call 1 stays at -3.
            Assert.True(activity.Closed);
            Assert.Equal(-3, new Call(1).Status);
        }
    }
}
