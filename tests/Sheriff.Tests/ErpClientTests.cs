/*
 * Exercises the client and model types with no server: a ReplyHandler answers each request with
 * canned XML and keeps the last request and its body for inspection. Other tests set model
 * properties and check the converted values, or save connection settings to a stream and load them
 * back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using BRAVOVO.Client;
using BRAVOVO.Client.Models;
using TelviTix;
using Xunit;
using Sb1Client = BRAVOVO.Client.Http.Sb1Client;

namespace Sheriff.Tests
{
    public class ErpClientTests
    {
        /// <summary>
        /// Wraps XML in a UTF-8 application/xml response; the status defaults to 200.
        /// </summary>
        static HttpResponseMessage Xml(string xml, HttpStatusCode status = HttpStatusCode.OK) =>
            new HttpResponseMessage(status) { Content = new StringContent(xml, Encoding.UTF8, "application/xml") };

        [Fact]
        public void Sb1ClientReadsAndSavesAnActivity()
        {
            var stored = new Contact(new Dictionary<string, Field>()) { Details = "Revisión de compresor", ActivityDate = new DateTime(2026, 12, 1) };
            // GET gets the serialized activity back; PUT and upload get an empty element, as their
            // replies carry no data.
            var handler = new ReplyHandler { Reply = (request, body) => request.Method == HttpMethod.Get ? Xml(DataContractSerialization.Serialize(DataFormat.Xml, stored)) : Xml("<anyType/>") };
            var client = new Sb1Client(handler, "http://erp.test/api", "SBODemo", "Tecnico", "clave");

            var activity = client.ClgGet(5);
            Assert.Equal("http://erp.test/api/clg/5", handler.Request.RequestUri.ToString());
            // Decoded, the Basic parameter holds the company and user name, lower-cased though the
            // user was given capitalized, then a colon, then the lower-case hex MD5 of that name
            // joined to the password.
            var credentials = Encoding.ASCII.GetString(Convert.FromBase64String(handler.Request.Headers.Authorization.Parameter));
            Assert.Equal(@"SBODemo\tecnico:" + Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(@"SBODemo\tecnicoclave"))), credentials);
            Assert.Equal("Revisión de compresor", activity.Details);

            activity.Details = "Compresor cambiado";
            client.ClgUpdate(activity);
            Assert.Equal(HttpMethod.Put, handler.Request.Method);
            Assert.Equal("http://erp.test/api/clg", handler.Request.RequestUri.ToString());
            // The kept PUT body shows the new text went out with the date read by the GET
            // unchanged.
            var sent = DataContractSerialization.DeserializeFromText<Contact>(handler.Body);
            Assert.Equal("Compresor cambiado", sent.Details);
            Assert.Equal(new DateTime(2026, 12, 1), sent.ActivityDate);

            client.FileUpload(new MemoryStream(new byte[] { 1 }), "orden.pdf", false);
            // The overwrite flag is written with bool.ToString, hence False and not false.
            Assert.Equal("?filePath=orden.pdf&overwrite=False", handler.Request.RequestUri.Query);
        }

        [Fact]
        public void ServiceFaultsBecomeSb1Exceptions()
        {
            var handler = new ReplyHandler
            {
                Reply = (request, body) => Xml("<Error><Message>Error</Message><Sb1Fault><ObjectType>33</ObjectType><ObjectKey>9</ObjectKey>" +
                    "<Message>No matching records found.</Message><ErrorCode>-2028</ErrorCode></Sb1Fault></Error>", HttpStatusCode.BadRequest)
            };
            // A 400 reply with an Sb1Fault element; the exception may arrive wrapped, so
            // TrySimplify unwraps it before the type check.
            var ex = Assert.ThrowsAny<Exception>(() => new Sb1Client(handler, "http://erp.test/api", "SBODemo", "tecnico", "clave").ClgGet(9)).TrySimplify();
            var fault = Assert.IsType<Sb1Exception>(ex);
            Assert.Equal(-2028, fault.ErrorCode);
            Assert.Equal("33", fault.ObjectType);
            // StartsWith allows extra text after the fault's own message.
            Assert.StartsWith("No matching records found.", fault.Message);
        }

        [Fact]
        public void UserFieldValuesFollowTheFieldDefinition()
        {
            // A numeric field of size 6 turns the text into a short.
            var quantity = new UserField(new Field { Name = "Qty", Type = BoFieldTypes.db_Numeric, Size = 6 }, "12");
            Assert.IsType<short>(quantity.Value);

            var time = new UserField(new Field { Name = "Hora", Type = BoFieldTypes.db_Date, SubType = BoFldSubTypes.st_Time }, new DateTime(2026, 5, 4, 13, 45, 30));
            // A time-subtype field keeps hours and minutes on a fixed base date; the seconds are
            // dropped.
            Assert.Equal(new DateTime(1899, 12, 30, 13, 45, 0), time.Value);

            var date = new UserField(new Field { Name = "Fecha", Type = BoFieldTypes.db_Date }, new DateTime(2026, 5, 4, 13, 45, 30));
            // A plain date field drops the time of day.
            Assert.Equal(new DateTime(2026, 5, 4), date.Value);

            var status = new Field { Name = "Estado", Type = BoFieldTypes.db_Alpha, ValidValues = { new ValidValue("A", "Abierto"), new ValidValue("C", "Cerrado") } };
            // With valid values, Value takes a description and sets the matching code; setting
            // ValidValue sets the description back.
            var field = new UserField(status) { Value = "Cerrado" };
            Assert.Equal("C", field.ValidValue);
            field.ValidValue = "A";
            Assert.Equal("Abierto", field.Value);
            // An unknown value, or a code on a field with no valid values, throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => field.Value = new object());
            Assert.Throws<ArgumentException>(() => new UserField(new Field()).ValidValue = "X");
        }

        [Fact]
        public void DatesAndTimesAreNormalizedOnSet()
        {
            var call = new ServiceCall { ClosingTimeEx = new DateTime(2026, 5, 4, 9, 15, 59) };
            // ClosingTimeEx is cut on set as a time field is: seconds gone, date moved to the base
            // date.
            Assert.Equal(new DateTime(1899, 12, 30, 9, 15, 0), call.ClosingTimeEx);

            // ActivityDate and CloseDate keep only the date; no user fields are involved, so the
            // definitions are empty.
            var activity = new Contact(new Dictionary<string, Field>()) { ActivityDate = new DateTime(2026, 5, 4, 14, 30, 0), CloseDate = new DateTime(2026, 5, 5, 8, 0, 0) };
            Assert.Equal(new DateTime(2026, 5, 4), activity.ActivityDate);
            Assert.Equal(new DateTime(2026, 5, 5), activity.CloseDate);
        }

        [Fact]
        public void ConnectionSettingsEncryptEveryTextField()
        {
            var settings = new Sb1ConSettings("erp.local", "SBODemo", "sa", "dbclave", BoDataServerTypes.dst_MSSQL2019, BoSuppLangs.ln_Spanish, "licencias:30000", false, "manager", "clave");
            var stream = new MemoryStream();
            settings.Save(stream);
            var xml = Encoding.UTF8.GetString(stream.ToArray());
            // Only the six listed texts are searched; for the license server, only its name part.
            foreach (var plain in new[] { "erp.local", "SBODemo", "dbclave", "licencias", "manager", "clave" })
                Assert.DoesNotContain(plain, xml);

            // Save leaves the stream at its end, so it must be rewound before loading.
            stream.Position = 0;
            var loaded = new Sb1ConSettings(stream);
            // Loading restores every text field and the language.
            Assert.Equal(("erp.local", "SBODemo", "sa", "dbclave", "licencias:30000", "manager", "clave", BoSuppLangs.ln_Spanish),
                (loaded.Server, loaded.CompanyDB, loaded.DBUserName, loaded.DBPassword, loaded.LicenseServer, loaded.SAPUserName, loaded.Password, loaded.Language));
        }
    }
}
