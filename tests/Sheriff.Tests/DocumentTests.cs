/*
 * Drives the documents, drafts, approval requests, stock transfers and landed costs of the back
 * end behind ErpServiceFixture through Sb1Client. Each test writes objects and then checks them
 * either with the client's getters or by reading the tables through SqlReadValue. NewDocument
 * builds every document with the same customer, currency, warehouse and date, so totals depend
 * only on line quantities and prices. The tests share one fixture database but only read the
 * objects they add themselves.
 */
using System;
using System.Linq;
using BRAVOVO.Client;
using BRAVOVO.Client.Models;
using TelviTix;
using Xunit;
using Sb1Client = BRAVOVO.Client.Http.Sb1Client;

namespace Sheriff.Tests
{
    /// <summary>
    /// Documents, drafts and approvals, stock transfers and landed costs through the back-end
    /// stand-in, and the tables their queries read.
    /// </summary>
    public class DocumentTests : IClassFixture<ErpServiceFixture>
    {
        readonly Sb1Client client;
        /// <summary>
        /// A single fixed date fills every date field of each new document.
        /// </summary>
        static readonly DateTime Date = new DateTime(2026, 12, 1);

        public DocumentTests(ErpServiceFixture service) =>
            client = new Sb1Client(service.BaseUri, ErpServiceFixture.Company, "ana", ErpServiceFixture.Password);

        /// <summary>
        /// Positional arguments fill the header. Every line gets the same currency and warehouse
        /// "01".
        /// </summary>
        static Document NewDocument(BoObjectTypes type, bool draft = false, DocumentAuthorizationStatusEnum authorization = DocumentAuthorizationStatusEnum.dasWithout, params (string Item, decimal Quantity, decimal Price)[] lines)
        {
            var document = new Document(null, type, draft, 0, 0, 0, BoYesNoEnum.tNO, BoStatus.bost_Open, BoDocumentSubType.bod_None, CancelStatusEnum.csNo,
                PrintStatusEnum.psNo, BoDocumentTypes.dDocument_Items, authorization, BoYesNoEnum.tNO, Date, Date, Date, "MXN", 1m, "C1", "Cliente Uno", null, 0,
                null, -1, -1, BoYesNoEnum.tNO, null, null, null, null, -1, "Primera", null, null, 0m, 0m, null, null, null);
            foreach (var (item, quantity, price) in lines)
                document.Lines.Add(new DocumentLine { ItemCode = item, Currency = "MXN", Quantity = quantity, UnitPrice = price, WarehouseCode = "01" });
            return document;
        }

        object Value(string query, BobData id) => client.SqlReadValue(query, new[] { "@entry" }, new object[] { id.ObjectKey });

        [Fact]
        public void ADocumentIsAddedReadUpdatedClosedAndCancelled()
        {
            var id = client.Documents.Add(NewDocument(BoObjectTypes.oInvoices, lines: new[] { ("A1", 2m, 10m), ("A2", 1m, 5m) }));
            Assert.Equal(BoObjectTypes.oInvoices, id.ObjectType);
            Assert.True(client.DocExists(id));
            // 2 × 10 + 1 × 5 = 25.
            Assert.Equal(25m, Value("SELECT DocTotal FROM OINV WHERE DocEntry = @entry", id));

            var invoice = client.Documents[id];
            Assert.Equal("C1", invoice.CardCode);
            Assert.Equal(new[] { "A1", "A2" }, invoice.Lines.Select(l => l.ItemCode));
            // First line: 2 × 10 = 20.
            Assert.Equal(20m, invoice.Lines[0].LineTotal);
            invoice.Comments = "Cambiada";
            client.DocUpdate(invoice);
            Assert.Equal("Cambiada", client.DocGet(id).Comments);

            client.DocClose(id);
            Assert.Equal(BoStatus.bost_Close, client.DocGet(id).DocumentStatus);

            // The cancellation's lines point back to the original entry. Adding it marks the
            // original CANCELED = "Y".
            var cancellation = client.DocGenerateCancellation(id);
            Assert.Equal(CancelStatusEnum.csCancellation, cancellation.CancelStatus);
            Assert.Equal((int)id.ObjectKey, cancellation.Lines[0].BaseEntry);
            client.DocAdd(cancellation);
            Assert.Equal("Y", Value("SELECT CANCELED FROM OINV WHERE DocEntry = @entry", id));
        }

        [Fact]
        public void DocumentsAreCopiedDuplicatedAndDraftsApprovedAndSaved()
        {
            var order = client.DocAdd(NewDocument(BoObjectTypes.oOrders, lines: new[] { ("A1", 3m, 10m) }));
            // Copying an order to an invoice gives lines based on the order. Adding that invoice
            // closes the order, so its DocStatus becomes "C".
            var copy = client.DocCopy(order, BoObjectTypes.oInvoices, false);
            Assert.Equal(BoObjectTypes.oInvoices, copy.ObjType);
            Assert.Equal((int)BoObjectTypes.oOrders, copy.Lines.Single().BaseType);
            var invoice = client.DocAdd(copy);
            Assert.Equal("C", Value("SELECT DocStatus FROM ORDR WHERE DocEntry = @entry", order));
            // A duplicate is not yet added, so its DocEntry is 0.
            Assert.Equal(0, client.DocDuplicate(invoice, BoObjectTypes.oInvoices).DocEntry);
            var from = client.DocCopyFrom(BoObjectTypes.oInvoices, new[] { (int)invoice.ObjectKey }, NewDocument(BoObjectTypes.oCreditNotes));
            Assert.Equal((int)invoice.ObjectKey, from.Lines.Single().BaseEntry);

            // A draft with pending authorization is stored as oDrafts, and an approval request row
            // in OWDD points at it.
            var draft = client.DocAdd(NewDocument(BoObjectTypes.oInvoices, true, DocumentAuthorizationStatusEnum.dasPending, ("A2", 1m, 7m)));
            Assert.Equal(BoObjectTypes.oDrafts, draft.ObjectType);
            Assert.True(client.DocGet(draft).IsDraft);
            int code = Convert.ToInt32(Value("SELECT WddCode FROM OWDD WHERE DocEntry = @entry AND IsDraft = 'Y'", draft));
            Assert.Equal(BoApprovalRequestStatusEnum.arsPending, new ApprovalRequest(client, code).Status);
            // Approving changes both the request status and the draft's authorization status.
            client.WddSetDecision(code, new ApprovalRequestDecision(BoApprovalRequestDecisionEnum.ardApproved, "Bien"));
            Assert.Equal(BoApprovalRequestStatusEnum.arsApproved, new ApprovalRequest(client, code).Status);
            Assert.Equal(DocumentAuthorizationStatusEnum.dasApproved, client.DocGet(draft).AuthorizationStatus);

            // Saving the approved draft gives an invoice and removes the draft.
            var saved = client.DocSaveDraftTo((int)draft.ObjectKey);
            Assert.Equal(BoObjectTypes.oInvoices, saved.ObjectType);
            Assert.False(client.DocExists(draft));
            client.Documents.Remove(saved);
            Assert.False(client.DocExists(saved));
        }

        [Fact]
        public void AMissingDocumentRaisesNotFound()
        {
            // Entry 9999 is never added, so both the document read and the decision on approval
            // 9999 fail with error code -2028 once simplified.
            var missing = new BobData(BoObjectTypes.oInvoices, 9999);
            Assert.False(client.DocExists(missing));
            var ex = Assert.IsType<Sb1Exception>(Assert.ThrowsAny<Exception>(() => client.Documents[missing]).TrySimplify());
            Assert.Equal(-2028, ex.ErrorCode);
            Assert.Equal(-2028, Assert.IsType<Sb1Exception>(Assert.ThrowsAny<Exception>(() => client.WddSetDecision(9999, new ApprovalRequestDecision(BoApprovalRequestDecisionEnum.ardApproved, null))).TrySimplify()).ErrorCode);
        }

        [Fact]
        public void AStockTransferIsAddedUpdatedAndReversed()
        {
            var transfer = new StockTransfer { FromWarehouse = "01", ToWarehouse = "02", Comments = "Traspaso" };
            transfer.Lines.Add(new StockTransferLine { ItemCode = "A1", Quantity = 4m, FromWarehouseCode = "01", WarehouseCode = "02" });
            var id = client.StockTransfers.Add(transfer);
            var stored = client.StockTransfers[id];
            Assert.Equal("Traspaso", stored.Comments);
            Assert.Equal(4m, stored.Lines.Single().Quantity);
            stored.Comments = "Cambiado";
            client.WtrUpdate(stored);
            Assert.Equal("Cambiado", client.WtrGet(id).Comments);
            // Unlike DocDuplicate, which gives 0, the duplicated transfer's DocEntry is null.
            Assert.Null(client.WtrDuplicate(id).DocEntry);

            // The reverse swaps the two warehouses, bases its line on the original, and marks the
            // original cancelled.
            var reverse = client.WtrReverse((int)id.ObjectKey);
            Assert.Equal(("02", "01"), (reverse.FromWarehouse, reverse.ToWarehouse));
            Assert.Equal((int)id.ObjectKey, reverse.Lines.Single().BaseEntry);
            Assert.Equal("Y", Value("SELECT CANCELED FROM OWTR WHERE DocEntry = @entry", id));
        }

        [Fact]
        public void ALandedCostIsAddedReadAndUpdated()
        {
            var landedCost = new LandedCost { VendorCode = "P1", Reference = "Embarque 7" };
            landedCost.LandedCostItemLines.Add(new LandedCostItemLine { BaseEntry = 5, BaseLine = 0, Project = "P1" });
            landedCost.LandedCostCostLines.Add(new LandedCostCostLine { LandedCostCode = "FLETE", Amount = 150m });
            // IpfAdd returns a plain int entry rather than a BobData, and LandedCosts is indexed
            // by that int.
            int entry = client.IpfAdd(landedCost);
            var stored = client.LandedCosts[entry];
            Assert.Equal("Embarque 7", stored.Reference);
            Assert.Equal(5, stored.LandedCostItemLines.Single().BaseEntry);
            Assert.Equal(150m, stored.LandedCostCostLines.Single().Amount);
            stored.Remarks = "Revisado";
            client.IpfUpdate(stored);
            Assert.Equal("Revisado", client.IpfGet(entry).Remarks);
        }
    }
}
