using System;
using System.IO;
using System.Linq;
using System.Text;
using BRAVOVO.Client.Models;
using DataAccess;
using TelviTix;
using Xunit;
using Sb1Client = BRAVOVO.Client.Http.Sb1Client;

namespace Sheriff.Tests
{
    public class ErpServiceTests : IClassFixture<ErpServiceFixture>
    {
        readonly ErpServiceFixture service;
        readonly Sb1Client client;

        public ErpServiceTests(ErpServiceFixture service)
        {
            this.service = service;
            client = new Sb1Client(service.BaseUri, ErpServiceFixture.Company, "Ana", ErpServiceFixture.Password);
        }

        [Fact]
        public void LoginIsAcceptedOrRefused()
        {
            Assert.Equal(7, client.UserInfo.Id);
            Assert.Equal("Employee", client.UserInfo.Role);
            var refused = new Sb1Client(service.BaseUri, ErpServiceFixture.Company, "ana", "otra");
            Assert.IsType<UnauthorizedAccessException>(Assert.ThrowsAny<Exception>(() => refused.UserInfo).TrySimplify());
        }

        [Fact]
        public void QueriesTakeParametersAndKeepTheirColumnNames()
        {
            var row = client.SqlReadRow("SELECT TOP 1 [CardCode], Details, ISNULL(AttendEmpl, 0) AS AttendEmpl, (SELECT COUNT(*) FROM SCL5 WHERE ClgID = T0.ClgCode) AS Lines " +
                "FROM OCLG AS T0 WHERE ClgCode = @code AND Details LIKE @text ESCAPE '!'", new[] { "@code", "@text" }, new object[] { 10, "%COMPRESOR%" });
            Assert.Equal("C1", row["CardCode"]);
            Assert.Equal("Revisión de compresor", row["Details"]);
            Assert.Equal(7, row["AttendEmpl"]);
            Assert.Equal(1, row["Lines"]);
            Assert.Null(client.SqlReadRow("SELECT ClgCode FROM OCLG WHERE ClgCode = @code", new[] { "@code" }, new object[] { -1 }));
        }

        [Fact]
        public void ExecuteRunsUpdatesThroughSapScalar()
        {
            ((ISqlDataSource)client).Execute("UPDATE OCLG SET Notes = 'Ver' + ' ' + @note WHERE ClgCode = 10", new[] { "@note" }, new object[] { "manual" }, 30);
            Assert.Equal("Ver manual", client.SqlReadValue("SELECT Notes FROM OCLG WHERE ClgCode = 10", null, null));
        }

        [Fact]
        public void AnActivityIsReadChangedAndSaved()
        {
            var activity = client.ClgGet(10);
            Assert.Equal("Revisión de compresor", activity.Details);
            Assert.Equal(BoYesNoEnum.tNO, activity.Closed);
            activity.Closed = BoYesNoEnum.tYES;
            activity.Status = -3;
            activity.CloseDate = new DateTime(2026, 12, 2, 17, 0, 0);
            client.ClgUpdate(activity);

            var row = client.SqlReadRow("SELECT Closed, status, CloseDate, Details FROM OCLG WHERE ClgCode = 10", null, null);
            Assert.Equal("Y", row["Closed"]);
            Assert.Equal(-3, row["status"]);
            Assert.Equal(new DateTime(2026, 12, 2), row["CloseDate"]);
            Assert.Equal("Revisión de compresor", row["Details"]);
        }

        [Fact]
        public void AServiceCallsLinesAndUserFieldsAreReadAndSaved()
        {
            var call = client.SclGet(20);
            Assert.Equal("No enfría", call.Subject);
            var line = Assert.Single(call.Activities);
            Assert.Equal(10, line.ActivityCode);
            Assert.Equal((short)0, call.UserFields["AG"].Value);

            line.UserFields["OrdenDeServicio"].Value = "OSD-0057";
            call.Resolution = "Resuelto";
            call.Status = -1;
            client.SclUpdate(call);

            Assert.Equal("OSD-0057", client.SqlReadValue("SELECT U_OrdenDeServicio FROM SCL5 WHERE SrvcCallId = 20 AND Line = 0", null, null));
            Assert.Equal("OSD-0057", client.SclGet(20).Activities.Single().UserFields["OrdenDeServicio"].Value);
            Assert.Equal((short)-1, client.SqlReadValue("SELECT status FROM OSCL WHERE callID = 20", null, null));
        }

        [Fact]
        public void FilesAreUploadedAndDownloaded()
        {
            client.FileUpload(new MemoryStream(Encoding.UTF8.GetBytes("orden de servicio")), @"C:\SAP\Attachments\OSD-0057.pdf", true);
            using var reader = new StreamReader(client.FileDownload(@"C:\SAP\Attachments\OSD-0057.pdf"));
            Assert.Equal("orden de servicio", reader.ReadToEnd());
            Assert.IsType<Sb1Exception>(Assert.ThrowsAny<Exception>(() => client.FileDownload(@"C:\SAP\Attachments\no.pdf")).TrySimplify());
        }
    }
}
