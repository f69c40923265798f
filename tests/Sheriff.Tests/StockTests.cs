using System;
using System.Collections.Generic;
using System.Linq;
using BRAVOVO.Client;
using BRAVOVO.Client.Models;
using DataAccess;
using Npgsql;
using TelviTix;
using Xunit;
using Sb1Client = BRAVOVO.Client.Http.Sb1Client;

namespace Sheriff.Tests
{
    /// <summary>
    /// Bin locations, sublevel codes, exchange rates, item prices, business-object and UDO data
    /// rows and attachments through the client against the back-end stand-in.
    /// </summary>
    public class StockTests : IClassFixture<ErpServiceFixture>
    {
        readonly ErpServiceFixture service;
        readonly Sb1Client client;

        public StockTests(ErpServiceFixture service)
        {
            this.service = service;
            // The literal "ana" is the service user the fixture seeds for its company.
            client = new Sb1Client(service.BaseUri, ErpServiceFixture.Company, "ana", ErpServiceFixture.Password);
        }

        /// <summary>
        /// Opens a new connection for each statement and writes straight to the fixture database,
        /// bypassing the client. Seeded rows stay for the rest of the class, since the database is
        /// shared.
        /// </summary>
        void Sql(string sql)
        {
            using var connection = new NpgsqlConnection(service.ConnectionString);
            connection.Open();
            new NpgsqlCommand(sql, connection).ExecuteNonQuery();
        }

        /// <summary>
        /// The call must throw. After TrySimplify, the exception must be exactly Sb1Exception, not
        /// a subclass or some other failure.
        /// </summary>
        static void AssertMissing(Action action) =>
            Assert.IsType<Sb1Exception>(Assert.ThrowsAny<Exception>(action).TrySimplify());

        [Fact]
        public void BinLocationsAreAddedReadChangedListedAndDeleted()
        {
            int entry = client.BinAdd(new BinLocation { BinCode = "01-A1", Warehouse = "01" });
            Assert.Equal("01-A1", client.BinGet(entry).BinCode);
            client.BinUpdate(new BinLocation { AbsEntry = entry, BinCode = "01-A2", Warehouse = "01" });
            // The duplicate is expected to carry AbsEntry 0 rather than the source bin's entry.
            Assert.Equal(0, client.BinDuplicate(entry).AbsEntry);
            // Single fails if the warehouse listing holds the entry zero times or more than once.
            var listed = client.BinLocations.Query(new SqlPaging(), new BinLocationParameters { Warehouse = "01" }).Single(b => b.AbsEntry == entry);
            Assert.Equal("01-A2", listed.BinCode);
            client.BinDelete(entry);
            AssertMissing(() => client.BinGet(entry));
            // Deleting a bin that is already gone must fail too, not pass silently.
            AssertMissing(() => client.BinDelete(entry));
        }

        [Fact]
        public void ExchangeRatesAreSetReadAndChanged()
        {
            var date = new DateTime(2026, 12, 1);
            client.RttSet("USD", date, 17.25m);
            Assert.Equal(17.25m, client.RttGet("USD", date));
            client.RttSet("USD", date, 17.5m);
            // The second RttSet overwrote the first: RttRead sees 17.5, not 17.25.
            Assert.Equal(17.5m, client.RttRead("USD", date));
            // No EUR rate exists for that date, so the read fails.
            AssertMissing(() => client.RttGet("EUR", date));
        }

        [Fact]
        public void ItemPricesComeFromTheStoredPriceList()
        {
            Sql("INSERT INTO OITM (ItemCode, ItemName) VALUES ('FIL-01', 'Filtro'); INSERT INTO OPLN (ListNum, ListName) VALUES (1, 'Base'), (2, 'Mayoreo'); " +
                "INSERT INTO ITM1 (ItemCode, PriceList, Price, Currency) VALUES ('FIL-01', 1, 120, 'MXN'), ('FIL-01', 2, 100, 'MXN');");
            // With these arguments the price from list 2 (100 MXN) is expected. The call below
            // expects list 1's 120, and an unknown item code fails.
            var price = client.GetItemPrice("C1", "FIL-01", -1, 3, "MXN", new DateTime(2026, 12, 1), 2);
            Assert.Equal((100m, "MXN"), (price.Price, price.Currency));
            Assert.Equal(120m, client.GetItemPrice("C1", "FIL-01", -1, 1, "MXN", new DateTime(2026, 12, 1), 0).Price);
            AssertMissing(() => client.GetItemPrice("C1", "NO-EXISTE", -1, 1, "MXN", new DateTime(2026, 12, 1), 1));
        }

        [Fact]
        public void BusinessObjectRowsAreAddedReadChangedAndDeleted()
        {
            var added = client.BobDataRowAdd(new BobDataRow { ObjectType = nameof(BoObjectTypes.oBusinessPartners), ObjectKey = "C90", Properties = { ["CardName"] = "Cliente Noventa" } });
            // An ErrorCode of 0 marks success in the reply.
            Assert.Equal(0, added.ErrorCode);
            Assert.Equal("Cliente Noventa", client.BobDataRowGet(new BobData(BoObjectTypes.oBusinessPartners, "C90")).Properties["CardName"]);
            // BobDataAdd takes child rows, so the key travels as CardCode in Properties rather
            // than as ObjectKey.
            client.BobDataAdd(BoObjectTypes.oBusinessPartners, new[] { new BobChildDataRow { Properties = { ["CardCode"] = "C91", ["CardName"] = "Cliente 91" } } });
            // With the flag true, C92 does not exist yet and is created. The read of C92 below
            // depends on that.
            client.BobDataUpdate(BoObjectTypes.oBusinessPartners, new[]
            {
                new BobDataRow { ObjectKey = "C91", Properties = { ["CardName"] = "Cliente Noventa y uno" } },
                new BobDataRow { ObjectKey = "C92", Properties = { ["CardName"] = "Cliente 92" } },
            }, true);
            Assert.Equal("Cliente Noventa y uno", client.BobDataRowGet(new BobData(BoObjectTypes.oBusinessPartners, "C91")).Properties["CardName"]);
            Assert.Equal("Cliente 92", client.BobDataRowGet(new BobData(BoObjectTypes.oBusinessPartners, "C92")).Properties["CardName"]);
            // With the flag true, the unknown C99 is passed over. With false, as further down, the
            // same key makes the call fail.
            client.BobDataDelete(BoObjectTypes.oBusinessPartners, new[] { "C91", "C92", "C99" }, true);
            Assert.Equal(0, client.BobDataRowDelete(new BobData(BoObjectTypes.oBusinessPartners, "C90")).ErrorCode);
            // A second delete of C90 does not throw. It reports -2028 in the reply's ErrorCode.
            Assert.Equal(-2028, client.BobDataRowDelete(new BobData(BoObjectTypes.oBusinessPartners, "C90")).ErrorCode);
            // C91 went away with the bulk delete above.
            AssertMissing(() => client.BobDataRowGet(new BobData(BoObjectTypes.oBusinessPartners, "C91")));
            AssertMissing(() => client.BobDataDelete(BoObjectTypes.oBusinessPartners, new[] { "C99" }, false));
        }

        [Fact]
        public void UdoRowsAreAddedReadChangedAndDeleted()
        {
            var added = client.UdoDataRowAdd("EQME", new BobChildDataRow { Properties = { ["Code"] = "M1", ["Name"] = "Marca uno" } });
            // The returned row's ObjectKey is expected to equal the Code property, "M1".
            Assert.Equal(("M1", "Marca uno"), (added.ObjectKey, added.Properties["Name"]));
            client.UdoDataRowUpdate("EQME", new BobChildDataRow { Properties = { ["Code"] = "M1", ["Name"] = "Marca 1" } });
            Assert.Equal("Marca 1", client.UdoDataRowGet("EQME", "M1").Properties["Name"]);
            client.UdoDataAdd("EQME", new[] { new BobChildDataRow { Properties = { ["Code"] = "M2", ["Name"] = "Marca 2" } } });
            // With the flag true, the missing M3 is added. That makes M1, M2 and M3, which is the
            // count of 3 checked next.
            client.UdoDataUpdate("EQME", new[] { new BobChildDataRow { Properties = { ["Code"] = "M3", ["Name"] = "Marca 3" } } }, true);
            // The query uses the bracketed UDO table name [@EQME], read back as rows through the
            // client's SQL call.
            Assert.Equal(3, client.SqlReadTable("SELECT Code FROM [@EQME] WHERE Code LIKE 'M%'", null, null).Count());
            client.UdoDataDelete("EQME", new[] { "M2", "M3" }, false);
            client.UdoDataRowDelete("EQME", "M1");
            AssertMissing(() => client.UdoDataRowGet("EQME", "M1"));
            AssertMissing(() => client.UdoDataRowDelete("EQME", "M1"));
            // With the flag false, updating the absent M4 fails instead of adding it.
            AssertMissing(() => client.UdoDataUpdate("EQME", new[] { new BobChildDataRow { Properties = { ["Code"] = "M4", ["Name"] = "Marca 4" } } }, false));
        }

        [Fact]
        public void AttachmentsAreReadByEntry()
        {
            // Attachments are seeded directly; the test needs no client call to add them.
            Sql(@"INSERT INTO ATC1 (AbsEntry, Line, srcPath, trgtPath, FileName, FileExt, Date) VALUES (50, 1, 'C:\SAP\Attachments', 'C:\SAP\Attachments', 'foto', 'jpg', '2026-12-01');");
            var attachment = client.AtcGet(50).Single();
            // FileName joins the stored name and extension with a dot: 'foto' and 'jpg' give
            // "foto.jpg".
            Assert.Equal(("foto.jpg", 1), (attachment.FileName, attachment.Line));
            // An unknown attachment entry returns an empty list rather than throwing, unlike the
            // other reads here.
            Assert.Empty(client.AtcGet(51));
        }
    }
}
