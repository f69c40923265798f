// Part of the stand-in for the ERP back-end service (see README, "Stand-ins"): bin locations (OBIN),
// warehouse sublevel codes (OBSL), exchange rates (ORTT), item prices (ITM1 by price list, OPLN),
// business-object data rows (the tables of RowTables) and UDO data (the user tables [@X]).
// Each object is kept in the tables its collection's query and the library's SQL read back; the
// item price is the price list's stored price of the item, with no pricing rules. Attachments need
// no route of their own: the client uploads the files through fso and each object's route stores
// its ATC1 lines, which atc/{n} reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml.Linq;
using BRAVOVO.Client;
using BRAVOVO.Client.DataContracts;
using BRAVOVO.Client.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using TelviTix;

namespace ErpService
{
    public partial class BusinessObjects
    {
        const int NotFound = -2028;

        partial void MapStock(WebApplication app)
        {
            // Bin locations and warehouse sublevel codes.
            app.MapPost("/bin", async context => await Program.Reply(context, AddBin(await Program.Body<BinLocation>(context))));
            app.MapGet("/bin/{absEntry:int}", (HttpContext context, int absEntry, bool? duplicate) => Program.Reply(context, GetBin(absEntry, duplicate == true)));
            app.MapPut("/bin", async context => UpdateBin(await Program.Body<BinLocation>(context)));
            app.MapDelete("/bin/{absEntry:int}", (int absEntry) => Affected(runner.Execute("DELETE FROM OBIN WHERE AbsEntry = @entry", new[] { "@entry" }, new object[] { absEntry }, 30), "bin", absEntry));
            app.MapPost("/bsl", async context => await Program.Reply(context, AddSublevelCode(await Program.Body<WarehouseSublevelCode>(context))));
            app.MapGet("/bsl/{absEntry:int}", (HttpContext context, int absEntry) => Program.Reply(context, GetSublevelCode(absEntry)));
            app.MapPut("/bsl", async context => UpdateSublevelCode(await Program.Body<WarehouseSublevelCode>(context)));
            app.MapDelete("/bsl/{absEntry:int}", (int absEntry) => Affected(runner.Execute("DELETE FROM OBSL WHERE AbsEntry = @entry", new[] { "@entry" }, new object[] { absEntry }, 30), "bsl", absEntry));

            // Exchange rates and item prices.
            app.MapGet("/rtt/{rateDate:datetime}/{currency}", (HttpContext context, DateTime rateDate, string currency) => Program.Reply<object>(context, GetRate(currency, rateDate)));
            app.MapPut("/rtt/{rateDate:datetime}/{currency}", async (HttpContext context, DateTime rateDate, string currency) => SetRate(currency, rateDate, await Program.Body<decimal>(context)));
            app.MapPut("/rtt/{rateDate:datetime}", () => { }); // the bank's rates are not fetched: the stored ones stay
            app.MapGet("/rtt", (HttpContext context, DateTime rateDate, string currency) => Program.Reply(context,
                runner.ReadTable("SELECT RateDate, Currency, Rate FROM ORTT WHERE RateDate = @date AND Currency = @currency", new[] { "@date", "@currency" }, new object[] { rateDate.Date, currency })));
            app.MapGet("/pln/{itemCode}", async (HttpContext context, string itemCode) => await Program.Reply(context, GetItemPrice(itemCode, await Program.Body<GetItemPrice>(context))));

            // Business-object data rows (PUT /bob, one row's update, is in Program).
            app.MapPost("/bob/{type:int}", async (HttpContext context, int type) =>
            {
                var target = BobTable(((BoObjectTypes)type).ToString());
                foreach (var row in await Program.Body<List<BobChildDataRow>>(context))
                    InsertRow(target.Table, target.Key, null, row.Properties);
            });
            app.MapPut("/bob/{type:int}", async (HttpContext context, int type, bool? skipNotFound, bool? canAdd) =>
            {
                var target = BobTable(((BoObjectTypes)type).ToString());
                if (skipNotFound != null)
                    DeleteRows(target.Table, target.Key, Keys(await StockXml(context)), skipNotFound.Value, ((BoObjectTypes)type).ToString());
                else
                    foreach (var row in await Program.Body<List<BobDataRow>>(context))
                        SaveRow(target.Table, target.Key, row.ObjectKey, row.Properties, canAdd == true, ((BoObjectTypes)type).ToString());
            });
            app.MapPost("/bob", async context => await Program.Reply(context, AddRow(await Program.Body<BobDataRow>(context))));
            app.MapDelete("/bob", async context =>
            {
                var id = await Program.Body<BobData>(context);
                var target = BobTable(id.ObjectType.ToString());
                DeleteRows(target.Table, target.Key, new[] { id.ObjectKey?.ToString() }, false, id.ObjectType.ToString());
            });
            app.MapGet("/bob/{type:int}/{key}", (HttpContext context, int type, string key) =>
            {
                var target = BobTable(((BoObjectTypes)type).ToString());
                return Program.Reply(context, new BobDataRow { ObjectType = ((BoObjectTypes)type).ToString(), ObjectKey = key, Properties = ReadRowOf(target.Table, target.Key, key, ((BoObjectTypes)type).ToString()) });
            });

            // UDO data: the user table [@code], keyed by Code (or DocEntry where it has no Code).
            app.MapPost("/udo/{code}", async (HttpContext context, string code, bool? canAdd) =>
            {
                var (table, key) = UdoTable(code);
                var body = await StockXml(context);
                if (body.Name.LocalName.StartsWith("ArrayOf"))
                {
                    foreach (var row in FromXml<List<BobChildDataRow>>(body))
                        if (canAdd == null)
                            InsertRow(table, key, null, row.Properties);
                        else
                            SaveRow(table, key, KeyOf(row.Properties, key), row.Properties, canAdd.Value, code);
                    return;
                }
                // One row: UdoDataRowAdd and UdoDataRowUpdate send the same request, so the row is
                // updated when its key is stored and added otherwise.
                var single = FromXml<BobChildDataRow>(body);
                var stored = SaveRow(table, key, KeyOf(single.Properties, key), single.Properties, true, code);
                await Program.Reply(context, new BobDataRow { ObjectType = code, ObjectKey = stored, Properties = ReadRowOf(table, key, stored.ToString(), code) });
            });
            app.MapPut("/udo/{code}", async (HttpContext context, string code, bool skipNotFound) =>
            {
                var (table, key) = UdoTable(code);
                DeleteRows(table, key, Keys(await StockXml(context)), skipNotFound, code);
            });
            app.MapDelete("/udo/{code}/{key}", (string code, string key) =>
            {
                var (table, keyColumn) = UdoTable(code);
                DeleteRows(table, keyColumn, new[] { key }, false, code);
            });
            app.MapGet("/udo/{code}/{key}", (HttpContext context, string code, string key) =>
            {
                var (table, keyColumn) = UdoTable(code);
                return Program.Reply(context, new BobChildDataRow { Properties = ReadRowOf(table, keyColumn, key, code) });
            });
        }

        #region Bin locations and sublevel codes

        int AddBin(BinLocation bin)
        {
            int entry = NextEntry("OBIN", "AbsEntry");
            runner.Execute("INSERT INTO OBIN (AbsEntry, BinCode, WhsCode) VALUES (@entry, @code, @whs)",
                new[] { "@entry", "@code", "@whs" }, new object[] { entry, bin.BinCode, bin.Warehouse }, 30);
            return entry;
        }

        BinLocation GetBin(int absEntry, bool duplicate)
        {
            var row = runner.ReadRow("SELECT AbsEntry, BinCode, WhsCode FROM OBIN WHERE AbsEntry = @entry", new[] { "@entry" }, new object[] { absEntry })
                ?? throw new Sb1Exception("bin", absEntry, null, "No matching records found.", NotFound);
            return new BinLocation { AbsEntry = duplicate ? 0 : (int)row["AbsEntry"], BinCode = (string)row["BinCode"], Warehouse = (string)row["WhsCode"] };
        }

        void UpdateBin(BinLocation bin) =>
            Affected(runner.Execute("UPDATE OBIN SET BinCode = @code, WhsCode = @whs WHERE AbsEntry = @entry",
                new[] { "@code", "@whs", "@entry" }, new object[] { bin.BinCode, bin.Warehouse, bin.AbsEntry }, 30), "bin", bin.AbsEntry);

        int AddSublevelCode(WarehouseSublevelCode code)
        {
            int entry = NextEntry("OBSL", "AbsEntry");
            runner.Execute("INSERT INTO OBSL (AbsEntry, FldAbs, SLCode, Descr) VALUES (@entry, @field, @code, @descr)",
                new[] { "@entry", "@field", "@code", "@descr" }, new object[] { entry, code.FieldAbsEntry, code.Code, code.Description }, 30);
            return entry;
        }

        WarehouseSublevelCode GetSublevelCode(int absEntry)
        {
            var row = runner.ReadRow("SELECT AbsEntry, FldAbs, SLCode, Descr FROM OBSL WHERE AbsEntry = @entry", new[] { "@entry" }, new object[] { absEntry })
                ?? throw new Sb1Exception("bsl", absEntry, null, "No matching records found.", NotFound);
            return new WarehouseSublevelCode { AbsEntry = (int)row["AbsEntry"], FieldAbsEntry = row["FldAbs"] as int? ?? 0, Code = (string)row["SLCode"], Description = (string)row["Descr"] };
        }

        void UpdateSublevelCode(WarehouseSublevelCode code) =>
            Affected(runner.Execute("UPDATE OBSL SET FldAbs = @field, SLCode = @code, Descr = @descr WHERE AbsEntry = @entry",
                new[] { "@field", "@code", "@descr", "@entry" }, new object[] { code.FieldAbsEntry, code.Code, code.Description, code.AbsEntry }, 30), "bsl", code.AbsEntry);

        /// <summary>
        /// A change or removal that found no row is an error.
        /// </summary>
        static void Affected(int count, string objectType, object key)
        {
            if (count == 0)
                throw new Sb1Exception(objectType, key, null, "No matching records found.", NotFound);
        }

        #endregion

        #region Exchange rates and item prices

        decimal GetRate(string currency, DateTime rateDate) =>
            runner.ReadScalar("SELECT Rate FROM ORTT WHERE RateDate = @date AND Currency = @currency", new[] { "@date", "@currency" }, new object[] { rateDate.Date, currency }) as decimal?
            ?? throw new Sb1Exception("rtt", currency, null, $"No hay tipo de cambio de {currency} para el {rateDate:yyyy-MM-dd}.", NotFound);

        void SetRate(string currency, DateTime rateDate, decimal rate)
        {
            var names = new[] { "@date", "@currency", "@rate" };
            var values = new object[] { rateDate.Date, currency, rate };
            if (runner.Execute("UPDATE ORTT SET Rate = @rate WHERE RateDate = @date AND Currency = @currency", names, values, 30) == 0)
                runner.Execute("INSERT INTO ORTT (RateDate, Currency, Rate) VALUES (@date, @currency, @rate)", names, values, 30);
        }

        /// <summary>
        /// The stored price of the item in the list asked for; list 0 (or less) is the business
        /// partner's list, else list 1. Quantity, unit and date do not change it here.
        /// </summary>
        ItemPrice GetItemPrice(string itemCode, GetItemPrice request)
        {
            int list = request.ListNum > 0 ? request.ListNum
                : Convert.ToInt32(runner.ReadScalar("SELECT ListNum FROM OCRD WHERE CardCode = @card", new[] { "@card" }, new object[] { request.CardCode ?? "" }) ?? 1);
            var row = runner.ReadRow("SELECT Price, Currency FROM ITM1 WHERE ItemCode = @item AND PriceList = @list", new[] { "@item", "@list" }, new object[] { itemCode, list })
                ?? throw new Sb1Exception(BoObjectTypes.oItems, itemCode, null, $"El artículo {itemCode} no tiene precio en la lista {list}.", NotFound);
            return new ItemPrice { Price = row["Price"] as decimal? ?? 0, Currency = row["Currency"] as string ?? request.Currency, Discount = 0 };
        }

        #endregion

        #region Data rows of business objects and UDOs

        static (string Table, string Key) BobTable(string objectType)
        {
            var name = int.TryParse(objectType, out _) || Enum.IsDefined(typeof(BoObjectTypes), objectType ?? "") ? Sb1Tools.ParseObjectType(objectType).ToString() : objectType;
            return RowTables.TryGetValue(name ?? "", out var target) ? target
                : throw new Sb1Exception(objectType, null, null, $"Tipo de objeto no admitido: {objectType}", -1);
        }

        /// <summary>
        /// The user table of a UDO and its key column: Code for master data, DocEntry otherwise.
        /// </summary>
        (string Table, string Key) UdoTable(string code)
        {
            var table = "@" + UserFieldStore.Checked(code);
            var columns = runner.ReadTable("SELECT column_name FROM information_schema.columns WHERE table_name = @table", new[] { "@table" }, new object[] { table.ToLowerInvariant() })
                .Select(row => (string)row.Values.First()).ToList();
            if (columns.Count == 0)
                throw new Sb1Exception(code, null, null, $"No existe el objeto definido por el usuario {code}.", -1);
            return (table, columns.Contains("code") ? "Code" : "DocEntry");
        }

        static object KeyOf(Dictionary<string, object> properties, string keyColumn) =>
            properties?.FirstOrDefault(p => string.Equals(p.Key, keyColumn, StringComparison.OrdinalIgnoreCase)).Value;

        BobResult AddRow(BobDataRow row)
        {
            try
            {
                var target = BobTable(row.ObjectType);
                return new BobResult { ErrorCode = 0, ObjectType = row.ObjectType, ObjectKey = InsertRow(target.Table, target.Key, row.ObjectKey, row.Properties) };
            }
            catch (Exception ex)
            {
                return ex.GetBobResult(row.ObjectType, row.ObjectKey);
            }
        }

        /// <summary>
        /// Adds a row of the given columns (the key from its own column, else from key; a
        /// DocEntry key left out is the next number) and returns its key.
        /// </summary>
        object InsertRow(string table, string keyColumn, object key, Dictionary<string, object> properties)
        {
            var columns = (properties ?? new()).Where(p => !string.Equals(p.Key, keyColumn, StringComparison.OrdinalIgnoreCase))
                .ToDictionary(p => UserFieldStore.Checked(p.Key), p => p.Value);
            key ??= KeyOf(properties, keyColumn);
            if (key == null && keyColumn == "DocEntry")
                key = NextEntry(UserFieldStore.Table(table));
            if (key != null)
                columns[keyColumn] = key;
            if (columns.Count == 0)
                throw new ArgumentException("La fila no tiene valores.");
            var names = columns.Keys.Select((c, i) => "@p" + i).ToArray();
            // The alias keeps [@X] a table name: the translator takes a name before "(" for a function.
            return runner.ReadScalar($"INSERT INTO {UserFieldStore.Table(table)} AS T0 ({string.Join(", ", columns.Keys)}) VALUES ({string.Join(", ", names)}) RETURNING {keyColumn}",
                names, columns.Values.ToArray());
        }

        /// <summary>
        /// Changes the stored row of the key; a row not stored is added when canAdd, else an
        /// error. Returns the row's key.
        /// </summary>
        object SaveRow(string table, string keyColumn, object key, Dictionary<string, object> properties, bool canAdd, string objectType)
        {
            var columns = (properties ?? new()).Where(p => !string.Equals(p.Key, keyColumn, StringComparison.OrdinalIgnoreCase)).ToList();
            bool stored = key != null && (columns.Count == 0
                ? runner.ReadRow($"SELECT {keyColumn} FROM {UserFieldStore.Table(table)} WHERE CAST({keyColumn} AS varchar(254)) = @key", new[] { "@key" }, new object[] { key.ToString() }) != null
                : runner.Execute($"UPDATE {UserFieldStore.Table(table)} SET {string.Join(", ", columns.Select((c, i) => $"{UserFieldStore.Checked(c.Key)} = @p{i}"))} WHERE CAST({keyColumn} AS varchar(254)) = @key",
                    columns.Select((c, i) => "@p" + i).Append("@key").ToArray(), columns.Select(c => c.Value).Append(key.ToString()).ToArray(), 30) > 0);
            if (stored)
                return key;
            if (!canAdd)
                throw new Sb1Exception(objectType, key, null, "No matching records found.", NotFound);
            return InsertRow(table, keyColumn, key, properties);
        }

        void DeleteRows(string table, string keyColumn, IEnumerable<string> keys, bool skipNotFound, string objectType)
        {
            foreach (var key in keys)
                if (runner.Execute($"DELETE FROM {UserFieldStore.Table(table)} WHERE CAST({keyColumn} AS varchar(254)) = @key", new[] { "@key" }, new object[] { key }, 30) == 0 && !skipNotFound)
                    throw new Sb1Exception(objectType, key, null, "No matching records found.", NotFound);
        }

        Dictionary<string, object> ReadRowOf(string table, string keyColumn, string key, string objectType) =>
            runner.ReadRow($"SELECT * FROM {UserFieldStore.Table(table)} WHERE CAST({keyColumn} AS varchar(254)) = @key", new[] { "@key" }, new object[] { key })
            ?? throw new Sb1Exception(objectType, key, null, "No matching records found.", NotFound);

        /// <summary>
        /// The keys of a serialized list of any element type, as text.
        /// </summary>
        static IEnumerable<string> Keys(XElement list) => list.Elements().Select(e => e.Value).ToList();

        #endregion

        #region Bodies and replies

        static async Task<XElement> StockXml(HttpContext context)
        {
            var body = new MemoryStream();
            await context.Request.Body.CopyToAsync(body);
            body.Position = 0;
            return XElement.Load(body);
        }

        static T FromXml<T>(XElement element)
        {
            using var reader = element.CreateReader();
            return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
        }

        #endregion
    }
}
