// Part of the stand-in for the ERP back-end service (see README, "Stand-ins"): documents, drafts,
// stock transfers, landed costs and approval decisions. Each object is kept in the ERP's tables
// (OINV/INV1 and the other header and lines tables per object type, ODRF/DRF1 for drafts,
// OWTR/WTR1, OIPF/IPF1/IPF2, OWDD; db/schema-documents.sql) and read back from them. Posting,
// pricing and approval procedures are not run: the routes store what they get, and closing,
// cancelling, reversing and deciding change the stored status flags.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BRAVOVO.Client;
using BRAVOVO.Client.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using TelviTix;

namespace ErpService
{
    public partial class BusinessObjects
    {
        partial void MapDocuments(WebApplication app)
        {
            app.MapPost("/doc", async context => await Program.Reply(context, AddDocument(await Program.Body<Document>(context))));
            app.MapPut("/doc", async context => UpdateDocument(await Program.Body<Document>(context)));
            app.MapGet("/doc/{type:int}/{entry:int}", (HttpContext context, int type, int entry) => Program.Reply(context, ReadDocument((BoObjectTypes)type, entry)));
            app.MapMethods("/doc/{type:int}/{entry:int}", new[] { "HEAD" }, (int type, int entry) =>
                Results.StatusCode(DocumentRow((BoObjectTypes)type, entry) != null ? StatusCodes.Status200OK : StatusCodes.Status404NotFound));
            app.MapDelete("/doc/{type:int}/{entry:int}", (int type, int entry) => DeleteDocument((BoObjectTypes)type, entry));
            app.MapPut("/doc/close/{type:int}/{entry:int}", (int type, int entry) => CloseDocument((BoObjectTypes)type, entry));
            app.MapGet("/doc/cancel/{type:int}/{entry:int}", (HttpContext context, int type, int entry) => Program.Reply(context, CancellationOf((BoObjectTypes)type, entry)));
            app.MapGet("/doc/copy/{type:int}/{entry:int}/{dest:int}", (HttpContext context, int type, int entry, int dest, bool? draft) =>
                Program.Reply(context, NewFrom(ReadDocument((BoObjectTypes)type, entry), (BoObjectTypes)dest, true)));
            app.MapPost("/doc/copy/{type:int}/{entries}", async (HttpContext context, int type, string entries) =>
                await Program.Reply(context, CopyFrom((BoObjectTypes)type, entries.Split(new[] { ' ', '+', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse), await Program.Body<Document>(context))));
            app.MapGet("/doc/{type:int}/{entry:int}/{dest:int}", (HttpContext context, int type, int entry, int dest) =>
                Program.Reply(context, NewFrom(ReadDocument((BoObjectTypes)type, entry), (BoObjectTypes)dest, false)));
            app.MapPost("/doc/saveDraftTo", async context => await Program.Reply(context, SaveDraftTo(await Program.Body<int>(context))));

            app.MapPost("/wtr", async context => await Program.Reply(context, new BobData(BoObjectTypes.oStockTransfer, AddTransfer(await Program.Body<StockTransfer>(context)))));
            app.MapPut("/wtr", async context => UpdateTransfer(await Program.Body<StockTransfer>(context)));
            app.MapGet("/wtr/{type:int}/{entry:int}", (HttpContext context, int type, int entry, bool? duplicate) =>
            {
                var transfer = ReadTransfer(entry);
                if (duplicate == true)
                    DocSet(transfer, "docEntry", null, "docNum", null, "creationDate", null, "updateDate", null, "transNum", null);
                return Program.Reply(context, transfer);
            });
            app.MapGet("/wtr/reverse/{entry:int}", (HttpContext context, int entry) => Program.Reply(context, ReverseTransfer(entry)));

            app.MapPost("/ipf", async context => await Program.Reply(context, AddLandedCost(await Program.Body<LandedCost>(context))));
            app.MapPut("/ipf", async context => UpdateLandedCost(await Program.Body<LandedCost>(context)));
            app.MapGet("/ipf/{entry:int}", (HttpContext context, int entry) => Program.Reply(context, ReadLandedCost(entry)));

            app.MapPut("/wdd/{code:int}", async (HttpContext context, int code) => SetDecision(code, await Program.Body<ApprovalRequestDecision>(context)));
        }

        #region Field and column maps

        /// <summary>
        /// Columns by the library's fields ("field:Column"), for headers and lines.
        /// </summary>
        static readonly string[] DocumentColumns =
        {
            "docEntry:DocEntry", "docNum:DocNum", "series:Series", "documentSubType:DocSubType", "handWritten:Handwrtten", "documentStatus:DocStatus",
            "cancelStatus:CANCELED", "printed:Printed", "docType:DocType", "authorizationStatus:WddStatus", "reserveInvoice:isIns", "docDate:DocDate",
            "taxDate:TaxDate", "docDueDate:DocDueDate", "currencyType:CurSource", "docCurrency:DocCur", "docRate:DocRate", "cardCode:CardCode",
            "cardName:CardName", "federalTaxID:LicTradNum", "contactPersonCode:CntctCode", "numAtCard:NumAtCard", "salesPersonCode:SlpCode",
            "documentsOwner:OwnerCode", "payToCode:PayToCode", "shipToCode:ShipToCode", "address:Address", "address2:Address2",
            "paymentGroupCode:GroupNum", "comments:Comments", "roundingDiffAmount:RoundDif", "discountPercent:DiscPrcnt", "totalDiscount:DiscSum",
            "controlAccount:CtlAccount", "journalMemo:JrnlMemo", "paymentMethod:PeyMethod",
        };

        static readonly string[] DocumentLineColumns =
        {
            "lineNum:LineNum", "visualOrder:VisOrder", "baseType:BaseType", "baseEntry:BaseEntry", "baseLine:BaseLine", "lineStatus:LineStatus",
            "itemCode:ItemCode", "itemDescription:Dscription", "itemDetails:Text", "quantity:Quantity", "useBaseUnits:UseBaseUn", "uomEntry:UomEntry",
            "unitPrice:Price", "currency:Currency", "rate:Rate", "discountPercent:DiscPrcnt", "lineTotal:LineTotal", "taxCode:TaxCode",
            "taxPercentagePerRow:VatPrcnt", "taxLiable:TaxStatus", "warehouseCode:WhsCode", "accountCode:AcctCode", "salesPersonCode:SlpCode",
            "costingCode:OcrCode", "costingCode2:OcrCode2", "costingCode3:OcrCode3", "costingCode4:OcrCode4", "costingCode5:OcrCode5",
            "cogsCostingCode:CogsOcrCod", "cogsCostingCode2:CogsOcrCo2", "cogsCostingCode3:CogsOcrCo3", "cogsCostingCode4:CogsOcrCo4",
            "cogsCostingCode5:CogsOcrCo5", "projectCode:Project",
        };

        static readonly string[] TransferColumns =
        {
            "docEntry:DocEntry", "docNum:DocNum", "series:Series", "authorizationStatus:WddStatus", "printed:Printed", "address:Address",
            "cardCode:CardCode", "cardName:CardName", "comments:Comments", "contactPerson:CntctCode", "creationDate:CreateDate", "docDate:DocDate",
            "dueDate:DocDueDate", "taxDate:TaxDate", "updateDate:UpdateDate", "financialPeriod:FinncPriod", "fromWarehouse:Filler",
            "toWarehouse:ToWhsCode", "journalMemo:JrnlMemo", "priceList:GroupNum", "reference1:Ref1", "reference2:Ref2",
            "salesPersonCode:SlpCode", "transNum:TransId",
        };

        static readonly string[] TransferLineColumns =
        {
            "lineNum:LineNum", "visualOrder:VisOrder", "baseType:BaseType", "baseEntry:BaseEntry", "baseLine:BaseLine", "itemCode:ItemCode",
            "itemDescription:Dscription", "quantity:Quantity", "remainingOpenQuantity:OpenQty", "inventoryQuantity:InvQty",
            "remainingOpenInventoryQuantity:OpenInvQty", "price:Price", "unitPrice:PriceBefDi", "currency:Currency", "rate:Rate",
            "discountPercent:DiscPrcnt", "fromWarehouseCode:FromWhsCod", "warehouseCode:WhsCode", "distributionRule:OcrCode",
            "distributionRule2:OcrCode2", "distributionRule3:OcrCode3", "distributionRule4:OcrCode4", "distributionRule5:OcrCode5",
            "projectCode:Project", "measureUnit:unitMsr", "unitsOfMeasurment:NumPerMsr", "uoMCode:UomCode", "uoMEntry:UomEntry",
            "useBaseUnits:UseBaseUn", "serialNumber:SerialNum", "vendorNum:VendorNum",
        };

        static readonly string[] LandedCostColumns =
        {
            "docEntry:DocEntry", "landedCostNumber:DocNum", "series:Series", "closedDocument:DocStatus", "postingDate:DocDate", "dueDate:DueDate",
            "vendorCode:CardCode", "vendorName:CardName", "broker:AgentCode", "brokerName:AgentName", "documentCurrency:DocCur",
            "documentRate:DocRate", "remarks:Comments", "journalRemarks:JrnlMemo", "reference:Ref1", "billofLadingNumber:BLNum",
            "fileNumber:FileNum", "transactionNumber:TransId", "transportType:TrnsType", "customsAffectsInventory:ImportLoc",
            "actualCustoms:ActCustoms", "actualCustomsFC:ActCustFC", "projectedCustoms:ProjCust", "projectedCustomsFC:ProjCustFC",
            "beforeTax:BefTaxSum", "beforeTaxFC:BefTaxSmFC", "tax1:Tax1", "tax1FC:Tax1FC", "tax2:Tax2", "tax2FC:Tax2FC", "total:DocTotal",
            "totalFC:DocTotalFC", "totalFreightCharges:ExpSum", "totalFreightChargesFC:ExpSumFC", "amountToBalance:AmtToBal",
            "amountToBalanceFC:AmtToBalFC",
        };

        static readonly string[] LandedCostItemColumns =
        {
            "lineNumber:LineNum", "baseDocumentType:BaseType", "baseEntry:BaseEntry", "originLine:OrigLine", "number:ItemCode",
            "itemDescription:Dscription", "quantity:Quantity", "baseDocumentPrice:PriceFOB", "lineTotal:LineTotal", "expenditure:TtlExpndLC",
            "totalCosts:TtlCostLC", "currency:Currency", "rate:Rate", "warehouse:WhsCode", "originalWarehouse:OrigWhs", "vendorCode:CardCode",
            "project:Project", "distributionRule:OcrCode", "vatGroup:VatGroup", "vatPercent:VatPrcnt",
        };

        static readonly string[] LandedCostCostColumns =
        {
            "landedCostCode:AlcCode", "costType:CostType", "allocationBy:AllocBy", "amount:CostSum", "amountFC:CostSumFC", "openAmount:OpenAmount",
            "openAmountFC:OpenAmtFC", "factor:Factor", "includeForCustoms:InclCustom",
        };

        /// <summary>
        /// The ERP's one-letter codes of the enumerations kept as codes, by the enumeration's value.
        /// </summary>
        static readonly Dictionary<Type, string[]> DocCodes = new()
        {
            { typeof(BoStatus), new[] { "O", "C", "P", "D" } },
            { typeof(CancelStatusEnum), new[] { "Y", "N", "C" } },
            { typeof(BoYesNoEnum), new[] { "N", "Y" } },
            { typeof(DocumentAuthorizationStatusEnum), new[] { "-", "W", "Y", "N", "P", "A", "C" } },
            { typeof(StockTransferAuthorizationStatusEnum), new[] { "-", "W", "Y", "N", "P", "A", "C" } },
            { typeof(BoDocumentTypes), new[] { "I", "S" } },
            { typeof(PrintStatusEnum), new[] { "N", "Y", "A" } },
            { typeof(LandedCostDocStatusEnum), new[] { "O", "C" } },
            { typeof(BoDocumentSubType), new[] { "--", "IE", "DN", "IB", "EB", "DM", "IX" } },
        };

        static FieldInfo DocFieldOf(Type type, string name) => Field(type, name) ?? throw new MissingFieldException(type.Name, name);

        static T DocField<T>(object target, string field) => (T)DocFieldOf(target.GetType(), field).GetValue(target);

        /// <summary>
        /// Sets fields given as name, value, name, value...
        /// </summary>
        static void DocSet(object target, params object[] fieldsAndValues)
        {
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
                DocFieldOf(target.GetType(), (string)fieldsAndValues[i]).SetValue(target, fieldsAndValues[i + 1]);
        }

        static object DocToColumn(object value) => value switch
        {
            null => null,
            BoObjectTypes type => ((int)type).ToString(),
            Enum e when DocCodes.TryGetValue(e.GetType(), out var codes) => codes[Convert.ToInt32(e)],
            Enum e => Convert.ToInt32(e),
            _ => value,
        };

        static object DocFromColumn(object value, Type fieldType)
        {
            var type = Nullable.GetUnderlyingType(fieldType) ?? fieldType;
            if (type == typeof(BoObjectTypes))
                return Enum.ToObject(type, Convert.ToInt32(value));
            if (type.IsEnum)
                return Enum.ToObject(type, DocCodes.TryGetValue(type, out var codes) ? Math.Max(0, Array.IndexOf(codes, ((string)value).Trim())) : Convert.ToInt32(value));
            return Convert.ChangeType(value, type);
        }

        static Dictionary<string, object> DocColumnsOf(object source, string[] map) =>
            map.Select(m => m.Split(':')).ToDictionary(m => m[1], m => DocToColumn(DocFieldOf(source.GetType(), m[0]).GetValue(source)));

        static T DocLoad<T>(T target, string[] map, Dictionary<string, object> row)
        {
            var values = new Dictionary<string, object>(row, StringComparer.OrdinalIgnoreCase);
            foreach (var m in map.Select(m => m.Split(':')))
                if (values.TryGetValue(m[1], out var value) && value != null)
                {
                    var field = DocFieldOf(target.GetType(), m[0]);
                    field.SetValue(target, DocFromColumn(value, field.FieldType));
                }
            return target;
        }

        Dictionary<string, object> DocRow(string table, int entry) =>
            runner.ReadRow($"SELECT * FROM {table} WHERE DocEntry = @entry", new[] { "@entry" }, new object[] { entry });

        IEnumerable<Dictionary<string, object>> DocLines(string table, int entry) =>
            runner.ReadTable($"SELECT * FROM {table} WHERE DocEntry = @entry ORDER BY LineNum", new[] { "@entry" }, new object[] { entry });

        /// <summary>
        /// Stores the lines of a header as rows numbered in their order where they have no number yet.
        /// </summary>
        void DocInsertLines(string table, int entry, IEnumerable lines, string[] map, string lineField, Action<object, Dictionary<string, object>> more = null)
        {
            int index = 0;
            foreach (var line in lines)
            {
                var columns = DocColumnsOf(line, map);
                if (columns.TryGetValue(map.Single(m => m.StartsWith(lineField + ":")).Split(':')[1], out var number) && (number == null || Convert.ToInt32(number) < 0))
                    columns["LineNum"] = index;
                columns["LineNum"] ??= index;
                columns["DocEntry"] = entry;
                more?.Invoke(line, columns);
                InsertColumns(table, columns);
                index++;
            }
        }

        const BoObjectTypes DocLandedCostType = (BoObjectTypes)69;

        static Sb1Exception DocNotFound(BoObjectTypes type, object key) => new Sb1Exception(new BobData(type, key), "GET", $"No matching records found. [{key}]", -2028);

        #endregion

        #region Documents

        /// <summary>
        /// The header and lines tables of an object type: drafts in ODRF, stock transfers in OWTR,
        /// the other documents in the tables the library lists for them.
        /// </summary>
        static (string Header, string Lines) DocTablesOf(BoObjectTypes type) => type switch
        {
            BoObjectTypes.oDrafts => ("ODRF", "DRF1"),
            BoObjectTypes.oStockTransfer => ("OWTR", "WTR1"),
            _ => OTypeData.OTypeGet(type) is { } oType ? (oType.Table, oType.Lines) : throw new Sb1Exception($"Tipo de documento no admitido: {type}", -1),
        };

        Dictionary<string, object> DocumentRow(BoObjectTypes type, int entry) => DocRow(DocTablesOf(type).Header, entry);

        public Document ReadDocument(BoObjectTypes type, int entry)
        {
            var (header, lines) = DocTablesOf(type);
            var row = DocRow(header, entry) ?? throw DocNotFound(type, entry);
            var document = DocLoad(new Document(), DocumentColumns, row);
            DocSet(document, "objType", DocFromColumn(row.First(c => c.Key.Equals("ObjType", StringComparison.OrdinalIgnoreCase)).Value, typeof(BoObjectTypes)),
                "isDraft", type == BoObjectTypes.oDrafts);
            foreach (var line in DocLines(lines, entry))
                document.Lines.Add(DocLoad(new DocumentLine(), DocumentLineColumns, line));
            return document;
        }

        public BobData AddDocument(Document document)
        {
            var type = document.IsDraft ? BoObjectTypes.oDrafts : document.ObjType;
            var (header, lines) = DocTablesOf(type);
            int entry = NextEntry(header);
            var columns = DocColumnsOf(document, DocumentColumns);
            columns["DocEntry"] = entry;
            // The number is the next one in this header table, whatever the series is, unlike the
            // ERP, which takes document numbers from the numbering range of the document's series.
            if (Convert.ToInt32(columns["DocNum"]) <= 0)
                columns["DocNum"] = NextEntry(header, "DocNum");
            columns["ObjType"] = ((int)document.ObjType).ToString();
            InsertColumns(header, columns);
            DocInsertLines(lines, entry, document.Lines, DocumentLineColumns, "lineNum", (line, c) => c["ObjType"] = columns["ObjType"]);
            DocTotals(header, lines, entry);
            if (document.IsDraft && (string)columns["WddStatus"] == "W")
                runner.Execute("INSERT INTO OWDD (WddCode, OwnerID, DocEntry, ObjType, DocDate, CurrStep, Status, IsDraft) VALUES (@code, @owner, @entry, @type, @date, 1, 'W', 'Y')",
                    new[] { "@code", "@owner", "@entry", "@type", "@date" },
                    new object[] { NextEntry("OWDD", "WddCode"), columns["OwnerCode"], entry, columns["ObjType"], columns["DocDate"] }, 30);
            if (!document.IsDraft)
                CloseBaseLines(document, header, entry);
            return new BobData(type, entry);
        }

        /// <summary>
        /// A cancellation closes and cancels the documents its lines come from; a copy closes the
        /// base lines it takes, and the base documents whose lines are all closed.
        /// </summary>
        void CloseBaseLines(Document document, string header, int entry)
        {
            bool cancellation = DocField<CancelStatusEnum>(document, "cancelStatus") == CancelStatusEnum.csCancellation;
            foreach (var line in document.Lines.Where(l => DocField<int>(l, "baseType") >= 0 && DocField<int>(l, "baseEntry") > 0))
            {
                var (baseHeader, baseLines) = DocTablesOf((BoObjectTypes)DocField<int>(line, "baseType"));
                var names = new[] { "@entry", "@line" };
                var values = new object[] { DocField<int>(line, "baseEntry"), DocField<int>(line, "baseLine") };
                runner.Execute($"UPDATE {baseLines} SET LineStatus = 'C' WHERE DocEntry = @entry" + (cancellation ? "" : " AND LineNum = @line"), names, values, 30);
                runner.Execute(cancellation
                    ? $"UPDATE {baseHeader} SET CANCELED = 'Y', DocStatus = 'C' WHERE DocEntry = @entry"
                    : $"UPDATE {baseHeader} SET DocStatus = 'C' WHERE DocEntry = @entry AND NOT EXISTS (SELECT 1 FROM {baseLines} WHERE DocEntry = @entry AND LineStatus = 'O')", names, values, 30);
            }
            if (cancellation)
                runner.Execute($"UPDATE {header} SET DocStatus = 'C' WHERE DocEntry = @entry", new[] { "@entry" }, new object[] { entry }, 30);
        }

        /// <summary>
        /// DocTotal is only the sum of the stored line totals, leaving out the header discount, tax
        /// and rounding, unlike the ERP, whose document total includes them.
        /// </summary>
        void DocTotals(string header, string lines, int entry) =>
            runner.Execute($"UPDATE {header} SET DocTotal = ISNULL((SELECT SUM(LineTotal) FROM {lines} WHERE DocEntry = @entry), 0), UpdateDate = GETDATE() WHERE DocEntry = @entry",
                new[] { "@entry" }, new object[] { entry }, 30);

        public void UpdateDocument(Document document)
        {
            var type = document.IsDraft ? BoObjectTypes.oDrafts : document.ObjType;
            var (header, lines) = DocTablesOf(type);
            int entry = DocField<int>(document, "docEntry");
            var columns = DocColumnsOf(document, DocumentColumns);
            columns.Remove("DocEntry");
            if (UpdateColumns(header, columns, entry) == 0)
                throw DocNotFound(type, entry);
            runner.Execute($"DELETE FROM {lines} WHERE DocEntry = @entry", new[] { "@entry" }, new object[] { entry }, 30);
            DocInsertLines(lines, entry, document.Lines, DocumentLineColumns, "lineNum", (line, c) => c["ObjType"] = ((int)document.ObjType).ToString());
            DocTotals(header, lines, entry);
        }

        public void DeleteDocument(BoObjectTypes type, int entry)
        {
            var (header, lines) = DocTablesOf(type);
            if (runner.Execute($"DELETE FROM {header} WHERE DocEntry = @entry", new[] { "@entry" }, new object[] { entry }, 30) == 0)
                throw DocNotFound(type, entry);
            runner.Execute($"DELETE FROM {lines} WHERE DocEntry = @entry", new[] { "@entry" }, new object[] { entry }, 30);
        }

        public void CloseDocument(BoObjectTypes type, int entry)
        {
            var (header, lines) = DocTablesOf(type);
            if (runner.Execute($"UPDATE {header} SET DocStatus = 'C', UpdateDate = GETDATE() WHERE DocEntry = @entry", new[] { "@entry" }, new object[] { entry }, 30) == 0)
                throw DocNotFound(type, entry);
            runner.Execute($"UPDATE {lines} SET LineStatus = 'C' WHERE DocEntry = @entry", new[] { "@entry" }, new object[] { entry }, 30);
        }

        /// <summary>
        /// A new, unsaved document of the given type with the source's header and lines: as a copy
        /// its lines refer to the source's lines, as a duplicate they don't.
        /// </summary>
        static Document NewFrom(Document source, BoObjectTypes destination, bool copy)
        {
            var sourceType = source.ObjType;
            int sourceEntry = DocField<int>(source, "docEntry");
            bool fromDraft = source.IsDraft;
            DocSet(source, "objType", destination, "isDraft", false, "docEntry", 0, "docNum", 0, "documentStatus", BoStatus.bost_Open,
                "cancelStatus", CancelStatusEnum.csNo, "authorizationStatus", DocumentAuthorizationStatusEnum.dasWithout, "printed", PrintStatusEnum.psNo);
            foreach (var line in source.Lines)
            {
                DocSet(line, "lineStatus", BoStatus.bost_Open);
                if (copy && !fromDraft)
                    DocSet(line, "baseType", (int)sourceType, "baseEntry", sourceEntry, "baseLine", DocField<int>(line, "lineNum"));
            }
            return source;
        }

        public Document CancellationOf(BoObjectTypes type, int entry)
        {
            var document = ReadDocument(type, entry);
            if (DocField<CancelStatusEnum>(document, "cancelStatus") != CancelStatusEnum.csNo)
                throw new Sb1Exception(new BobData(type, entry), "GET", "El documento ya está cancelado.", -5002);
            document = NewFrom(document, type, true);
            DocSet(document, "cancelStatus", CancelStatusEnum.csCancellation);
            return document;
        }

        public Document CopyFrom(BoObjectTypes type, IEnumerable<int> entries, Document destination)
        {
            foreach (var entry in entries)
            {
                var source = NewFrom(ReadDocument(type, entry), destination.ObjType, true);
                if (string.IsNullOrEmpty(destination.CardCode))
                    DocSet(destination, "cardCode", source.CardCode, "cardName", DocField<string>(source, "cardName"), "docCurrency", DocField<string>(source, "docCurrency"),
                        "docRate", DocField<decimal>(source, "docRate"));
                foreach (var line in source.Lines.ToList())
                {
                    source.Lines.Remove(line);
                    DocSet(line, "lineNum", -1);
                    destination.Lines.Add(line);
                }
            }
            return destination;
        }

        /// <summary>
        /// Adds the draft as the document it stands for and removes the draft.
        /// </summary>
        public BobData SaveDraftTo(int draftEntry)
        {
            var draft = ReadDocument(BoObjectTypes.oDrafts, draftEntry);
            DocSet(draft, "isDraft", false, "docEntry", 0, "docNum", 0);
            var id = AddDocument(draft);
            DeleteDocument(BoObjectTypes.oDrafts, draftEntry);
            runner.Execute("UPDATE OWDD SET ProcesStat = 'Y' WHERE DocEntry = @entry AND IsDraft = 'Y'", new[] { "@entry" }, new object[] { draftEntry }, 30);
            return id;
        }

        #endregion

        #region Stock transfers

        public StockTransfer ReadTransfer(int entry)
        {
            var transfer = DocLoad(new StockTransfer(), TransferColumns, DocRow("OWTR", entry) ?? throw DocNotFound(BoObjectTypes.oStockTransfer, entry));
            var lines = DocField<IList>(transfer, "lines");
            foreach (var line in DocLines("WTR1", entry))
                lines.Add(DocSetAnd(DocLoad(new StockTransferLine(), TransferLineColumns, line), "docEntry", entry));
            return transfer;
        }

        static T DocSetAnd<T>(T target, params object[] fieldsAndValues)
        {
            DocSet(target, fieldsAndValues);
            return target;
        }

        public int AddTransfer(StockTransfer transfer)
        {
            int entry = NextEntry("OWTR");
            var columns = DocColumnsOf(transfer, TransferColumns);
            columns["DocEntry"] = entry;
            columns["DocNum"] = columns["DocNum"] as int? > 0 ? columns["DocNum"] : NextEntry("OWTR", "DocNum");
            columns["CreateDate"] ??= DateTime.Now.Date;
            // No warehouse quantities change here, unlike the ERP, which moves the items' stock
            // from the source warehouse to the target warehouse when a transfer is added.
            InsertColumns("OWTR", columns);
            DocInsertLines("WTR1", entry, DocField<IList>(transfer, "lines"), TransferLineColumns, "lineNum");
            return entry;
        }

        public void UpdateTransfer(StockTransfer transfer)
        {
            int entry = DocField<int?>(transfer, "docEntry") ?? throw new ArgumentException("La transferencia no tiene número.");
            var columns = DocColumnsOf(transfer, TransferColumns);
            columns.Remove("DocEntry");
            columns["UpdateDate"] = DateTime.Now.Date;
            if (UpdateColumns("OWTR", columns, entry) == 0)
                throw DocNotFound(BoObjectTypes.oStockTransfer, entry);
            runner.Execute("DELETE FROM WTR1 WHERE DocEntry = @entry", new[] { "@entry" }, new object[] { entry }, 30);
            DocInsertLines("WTR1", entry, DocField<IList>(transfer, "lines"), TransferLineColumns, "lineNum");
        }

        /// <summary>
        /// Stores the transfer back from the warehouses it went to, its lines referring to the
        /// original's, and marks the original cancelled; returns the new transfer as stored.
        /// </summary>
        public StockTransfer ReverseTransfer(int entry)
        {
            var original = ReadTransfer(entry);
            if ((string)runner.ReadScalar("SELECT CANCELED FROM OWTR WHERE DocEntry = @entry", new[] { "@entry" }, new object[] { entry }) != "N")
                throw new Sb1Exception(new BobData(BoObjectTypes.oStockTransfer, entry), "GET", "La transferencia ya fue revertida.", -5002);
            DocSet(original, "docEntry", null, "docNum", null, "fromWarehouse", original.ToWarehouse, "toWarehouse", original.FromWarehouse,
                "creationDate", null, "updateDate", null, "transNum", null);
            foreach (var line in DocField<IList>(original, "lines").Cast<StockTransferLine>())
                DocSet(line, "fromWarehouseCode", line.WarehouseCode, "warehouseCode", line.FromWarehouseCode, "baseType", (InvBaseDocTypeEnum?)InvBaseDocTypeEnum.WarehouseTransfers,
                    "baseEntry", (int?)entry, "baseLine", DocField<int?>(line, "lineNum"), "docEntry", null);
            int reverse = AddTransfer(original);
            runner.Execute("UPDATE OWTR SET CANCELED = 'Y' WHERE DocEntry = @entry; UPDATE OWTR SET CANCELED = 'C' WHERE DocEntry = @reverse",
                new[] { "@entry", "@reverse" }, new object[] { entry, reverse }, 30);
            return ReadTransfer(reverse);
        }

        #endregion

        #region Landed costs

        public LandedCost ReadLandedCost(int entry)
        {
            var landedCost = DocLoad(new LandedCost(), LandedCostColumns, DocRow("OIPF", entry) ?? throw DocNotFound(DocLandedCostType, entry));
            var items = DocField<IList>(landedCost, "landedCostItemLines");
            foreach (var line in DocLines("IPF1", entry))
                items.Add(DocSetAnd(DocLoad(new LandedCostItemLine(), LandedCostItemColumns, line), "docEntry", (int?)entry));
            var costs = DocField<IList>(landedCost, "landedCostCostLines");
            foreach (var line in DocLines("IPF2", entry))
                costs.Add(DocSetAnd(DocLoad(new LandedCostCostLine(), LandedCostCostColumns, line), "docEntry", (int?)entry));
            return landedCost;
        }

        public int AddLandedCost(LandedCost landedCost)
        {
            int entry = NextEntry("OIPF");
            var columns = DocColumnsOf(landedCost, LandedCostColumns);
            columns["DocEntry"] = entry;
            columns["DocNum"] = columns["DocNum"] as int? > 0 ? columns["DocNum"] : NextEntry("OIPF", "DocNum");
            columns["DocStatus"] ??= "O";
            InsertColumns("OIPF", columns);
            // The costs and the item lines are stored as given, with nothing spread over the
            // items, unlike the ERP, which allocates each cost to the item lines by its allocation
            // method and works out their expenditure and total costs.
            SaveLandedCostLines(landedCost, entry);
            return entry;
        }

        public void UpdateLandedCost(LandedCost landedCost)
        {
            int entry = DocField<int?>(landedCost, "docEntry") ?? throw new ArgumentException("El costo de importación no tiene número.");
            var columns = DocColumnsOf(landedCost, LandedCostColumns);
            columns.Remove("DocEntry");
            if (UpdateColumns("OIPF", columns, entry) == 0)
                throw DocNotFound(DocLandedCostType, entry);
            runner.Execute("DELETE FROM IPF1 WHERE DocEntry = @entry; DELETE FROM IPF2 WHERE DocEntry = @entry", new[] { "@entry" }, new object[] { entry }, 30);
            SaveLandedCostLines(landedCost, entry);
        }

        void SaveLandedCostLines(LandedCost landedCost, int entry)
        {
            DocInsertLines("IPF1", entry, DocField<IList>(landedCost, "landedCostItemLines"), LandedCostItemColumns, "lineNumber");
            int index = 0;
            foreach (var line in DocField<IList>(landedCost, "landedCostCostLines"))
            {
                var columns = DocColumnsOf(line, LandedCostCostColumns);
                columns["DocEntry"] = entry;
                columns["LineNum"] = index++;
                InsertColumns("IPF2", columns);
            }
        }

        #endregion

        #region Approval decisions

        /// <summary>
        /// Records the decision on the request and passes it on to the authorization status of the
        /// draft the request is about.
        /// </summary>
        public void SetDecision(int code, ApprovalRequestDecision decision)
        {
            var status = decision.Decision switch
            {
                BoApprovalRequestDecisionEnum.ardApproved => "Y",
                BoApprovalRequestDecisionEnum.ardNotApproved => "N",
                _ => "W",
            };
            if (runner.Execute("UPDATE OWDD SET Status = @status, Remarks = ISNULL(@remarks, Remarks) WHERE WddCode = @code",
                    new[] { "@status", "@remarks", "@code" }, new object[] { status, decision.Remarks, code }, 30) == 0)
                throw new Sb1Exception($"No matching records found. [OWDD-{code}]", -2028);
            runner.Execute("UPDATE ODRF SET WddStatus = @status WHERE DocEntry = (SELECT DocEntry FROM OWDD WHERE WddCode = @code AND IsDraft = 'Y')",
                new[] { "@status", "@code" }, new object[] { status, code }, 30);
        }

        #endregion
    }
}
