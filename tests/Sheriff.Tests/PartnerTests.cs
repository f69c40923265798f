/*
 * Runs add, read, update, list and delete round trips for partners, journal entries, sales
 * employees, equipment cards, contracts, calls, activities and projects through a client signed in
 * to the test back end. The class shares one fixture and one database across its tests; each test
 * uses its own codes and names, so Single checks on a listing match only its own rows.
 */
using System;
using System.Linq;
using BRAVOVO.Client;
using BRAVOVO.Client.Models;
using DataAccess;
using TelviTix;
using Xunit;
using Sb1Client = BRAVOVO.Client.Http.Sb1Client;
using BusinessPartner = BRAVOVO.Client.BusinessPartner;

namespace Sheriff.Tests
{
    /// <summary>
    /// Business partners and service objects through the client and the back-end stand-in.
    /// </summary>
    public class PartnerTests : IClassFixture<ErpServiceFixture>
    {
        readonly Sb1Client client;

        /// <summary>
        /// A new client per test, on the fixture's address, company and credentials.
        /// </summary>
        public PartnerTests(ErpServiceFixture service) =>
            client = new Sb1Client(service.BaseUri, ErpServiceFixture.Company, "ana", ErpServiceFixture.Password);

        [Fact]
        public void ABusinessPartnerIsAddedReadUpdatedListedAndDeleted()
        {
            // Addresses.Add and ContactEmployees.Add return the new line, which is filled in place
            // before CrdAdd sends the whole partner.
            var partner = new BusinessPartner(client) { CardCode = "P100", CardName = "Frío Total", CompanyPrivate = BoCardCompanyTypes.cCompany };
            partner.Addresses.Add().AddressName = "Matriz";
            partner.ContactEmployees.Add().Name = "Luis";
            client.CrdAdd(partner);

            // The indexer reads one partner by code, lines included.
            var read = client.BusinessPartners["P100"];
            Assert.Equal("Frío Total", read.CardName);
            Assert.Equal("Matriz", Assert.Single(read.Addresses).AddressName);
            Assert.Equal("Luis", Assert.Single(read.ContactEmployees).Name);
            read.CardName = "Frío Total SA";
            client.CrdUpdate(read);
            // The company type set as cCompany is filtered by its letter C.
            var listed = client.BusinessPartners.Query(new SqlPaging(), new BusinessPartnerParameters { CardCode = "P100", CompanyPrivate = "C" }).ToList();
            Assert.Equal("Frío Total SA", Assert.Single(listed).CardName);

            client.CrdDelete("P100");
            // A read after delete fails; TrySimplify unwraps it to an Sb1Exception carrying the
            // code of the no-matching-records fault in the client tests.
            Assert.Equal(-2028, Assert.IsType<Sb1Exception>(Assert.ThrowsAny<Exception>(() => client.CrdGet("P100")).TrySimplify()).ErrorCode);
        }

        [Fact]
        public void AJournalEntryIsAddedWithLinesReadAndUpdated()
        {
            var entry = new JournalEntry(client) { Memo = "Ajuste" };
            // Lines.Add returns the new line, and the indexer reaches it again; debits and credits
            // balance at 50.
            entry.Lines.Add().AccountCode = "1100";
            entry.Lines[0].Debit = 50m;
            entry.Lines.Add().AccountCode = "2100";
            entry.Lines[1].Credit = 50m;
            // JdtAdd returns the key that the listing shows as JdtNum.
            int transId = client.JdtAdd(entry);

            var read = client.JournalEntries[transId];
            Assert.Equal("Ajuste", read.Memo);
            // Lines come back in the order they were added.
            Assert.Equal(new[] { "1100", "2100" }, read.Lines.Select(l => l.AccountCode));
            read.Memo = "Ajuste revisado";
            client.JdtUpdate(read);
            Assert.Equal("Ajuste revisado", client.JournalEntries.Query(new SqlPaging(), new JournalEntryParameters()).Single(e => e.JdtNum == transId).Memo);
        }

        [Fact]
        public void ServiceObjectsAreAddedReadUpdatedAndDeleted()
        {
            // SlpAdd returns the code used by the indexer and by the listing's SalesEmployeeCode.
            int slp = client.SlpAdd(new SalesPerson(client) { SalesEmployeeName = "Marta" });
            var person = client.SalesPersons[slp];
            Assert.Equal("Marta", person.SalesEmployeeName);
            person.SalesEmployeeName = "Marta R.";
            client.SlpUpdate(person);
            Assert.Equal("Marta R.", client.SalesPersons.Query(new SqlPaging(), new SalesPersonParameters()).Single(p => p.SalesEmployeeCode == slp).SalesEmployeeName);
            client.SlpDelete(slp);
            // Only that the read fails is checked, not the exception type.
            Assert.ThrowsAny<Exception>(() => client.SlpGet(slp));

            var saved = new SalesPerson(client) { SalesEmployeeName = "Rosa" };
            // Save on a new object adds it and returns its code; the second Save updates the same
            // row and returns that code, and the single row matching the name prefix shows nothing
            // was added twice.
            int code = saved.Save();
            saved.SalesEmployeeName = "Rosa M.";
            Assert.Equal(code, saved.Save());
            Assert.Equal("Rosa M.", Assert.Single(client.SalesPersons.Query(new SqlPaging(), new SalesPersonParameters()), p => p.SalesEmployeeName.StartsWith("Rosa")).SalesEmployeeName);

            // InsAdd returns the number the listing shows as EquipmentCardNum.
            int ins = client.InsAdd(new CustomerEquipmentCard { CustomerCode = "C1", ItemCode = "COMP-1", ManufacturerSerialNum = "SN-9" });
            var card = client.InsGet(ins);
            Assert.Equal("SN-9", card.ManufacturerSerialNum);
            card.InstallLocation = "Azotea";
            client.InsUpdate(card);
            Assert.Equal("Azotea", client.CustomerEquipmentCards.Query(new SqlPaging(), new CustomerEquipmentCardParameters()).Single(c => c.EquipmentCardNum == ins).InstallLocation);

            int ctr = client.CtrAdd(new ServiceContract(client) { CustomerCode = "C1", Description = "Mantenimiento anual" });
            // Contracts are checked only through the listing.
            var contract = client.ServiceContracts.Query(new SqlPaging(), new ServiceContractParameters()).Single(c => c.ContractID == ctr);
            Assert.Equal("Mantenimiento anual", contract.Description);

            int callID = client.SclAdd(new ServiceCall(client) { CustomerCode = "C1", Subject = "Ruido" });
            Assert.Equal("Ruido", client.SclGet(callID).Subject);
            // Activities and projects are built from the table's user-field definitions fetched
            // with UFsGet; the activity is deleted after the check.
            int clg = client.ClgAdd(new Contact(client.UFsGet(Contact.TableName)) { CardCode = "C1", Details = "Visita" });
            Assert.Equal("Visita", client.Contacts.Query(new SqlPaging(), new ContactParameters()).Single(c => c.ActivityCode == clg).Details);
            client.ClgDelete(clg);
        }

        [Fact]
        public void AProjectIsAddedReadUpdatedAndDeleted()
        {
            // PrjAdd returns nothing, so the project is read back by its code.
            client.PrjAdd(new Project(client.UFsGet(Project.TableName)) { Code = "PRJ1", Name = "Obra", Active = BoYesNoEnum.tYES });
            var read = client.PrjGet("PRJ1");
            Assert.Equal(("Obra", BoYesNoEnum.tYES), (read.Name, read.Active));
            read.Active = BoYesNoEnum.tNO;
            client.PrjUpdate(read);
            Assert.Equal(BoYesNoEnum.tNO, client.PrjGet("PRJ1").Active);
            client.PrjDelete("PRJ1");
            // The deleted project fails to read with the same code as a deleted partner.
            Assert.Equal(-2028, Assert.IsType<Sb1Exception>(Assert.ThrowsAny<Exception>(() => client.PrjGet("PRJ1")).TrySimplify()).ErrorCode);
        }
    }
}
