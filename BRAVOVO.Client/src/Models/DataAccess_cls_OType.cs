/*
 * Describes document types by their object type: header and line tables, sales, purchase or draft
 * side, Spanish singular and plural names, and the types listed as sources and destinations.
 * OTypeData holds this as parallel arrays indexed by position, plus a reverse index built in its
 * static constructor. OTypeGet looks up a type's position, assembles an OType from that slot of
 * every array and caches it, returning null for types not in the tables. OType compares and hashes
 * by object type alone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;

using TelviTix;
using DataAccess;

namespace BRAVOVO.Client.Models
{
    /// <summary>
    /// One document type's description. Its values are set only through the constructor, and the
    /// properties expose them read-only.
    /// </summary>
    [DataContract]
    public class OType
    {
        [DataMember]
        protected BoObjectTypes objectType;
        [DataMember]
        protected MovementType movementType;
        [DataMember]
        protected Dictionary<string, string> singularName;
        [DataMember]
        protected Dictionary<string, string> pluralName;
        [DataMember]
        protected string table;
        [DataMember]
        protected string lines;
        [DataMember]
        protected BoObjectTypes[] sources;
        [DataMember]
        protected BoObjectTypes[] destinations;

        /// <summary>
        /// Leaves every field at its default value.
        /// </summary>
        public OType() { }
        public OType(BoObjectTypes objectType, Dictionary<string, string> singularName, Dictionary<string, string> pluralName,
                    string table, string lines, MovementType movementType, BoObjectTypes[] sources, BoObjectTypes[] destinations)
        {
            this.objectType = objectType;
            this.singularName = singularName;
            this.pluralName = pluralName;
            this.table = table;
            this.lines = lines;
            this.movementType = movementType;
            this.sources = sources;
            // Arrays and dictionaries are stored as given, so an OType from OTypeGet shares them
            // with OTypeData, and a change made through either is seen by both.
            this.destinations = destinations;
        }

        public BoObjectTypes ObjectType { get { return this.objectType; } }
        public MovementType MovementType { get { return movementType; } }
        public Dictionary<string, string> SingularName { get { return this.singularName; } }
        public Dictionary<string, string> PluralName { get { return this.pluralName; } }
        public string Table { get { return this.table; } }
        public string Lines { get { return this.lines; } }
        public BoObjectTypes[] Sources { get { return this.sources; } }
        public BoObjectTypes[] Destinations { get { return this.destinations; } }

        /// <summary>
        /// Two OTypes are equal when their object types match, whatever their names or tables; this
        /// matches GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            OType oType = obj as OType;
            return oType != null && oType.objectType == this.objectType;
        }
        public override int GetHashCode() { return (int)this.objectType; }
        /// <summary>
        /// Returns the default "--" name. ToString(docSubType) throws KeyNotFoundException for a
        /// subtype the dictionary lacks, such as "DN" on a credit note.
        /// </summary>
        public override string ToString() { return this.singularName["--"]; }
        public string ToString(string docSubType) { return this.singularName[docSubType]; }
    }

    /// <summary>
    /// Parallel tables: index i of every array describes ObjectTypes[i], and all of them hold 22
    /// entries. Adding a type therefore means appending to each array at the same position.
    /// </summary>
    public static class OTypeData
    {
        /// <summary>
        /// Every dictionary has a "--" default. Only index 0 (invoices) and index 5 (purchase
        /// invoices) add a second subtype key, "DN" and "DM".
        /// </summary>
        public static readonly Dictionary<string, string>[] SingularNames = new Dictionary<string, string>[]
        {
            new Dictionary<string, string>() { { "--", "Factura de clientes"}, { "DN", "Nota de débito de clientes" } },
            new Dictionary<string, string>() { { "--", "Nota de crédito de clientes" } },
            new Dictionary<string, string>() { { "--", "Nota de entrega" } },
            new Dictionary<string, string>() { { "--", "Devolución" } },
            new Dictionary<string, string>() { { "--", "Orden de venta" } },
            new Dictionary<string, string>() { { "--", "Factura de proveedores" }, { "DM", "Nota de débito de proveedores" } },
            new Dictionary<string, string>() { { "--", "Nota de crédito de proveedores" } },
            new Dictionary<string, string>() { { "--", "Entrada de mercadería" } },
            new Dictionary<string, string>() { { "--", "Devolución de mercadería" } },
            new Dictionary<string, string>() { { "--", "Orden de compra" } },
            new Dictionary<string, string>() { { "--", "Cotización" } },
            new Dictionary<string, string>() { { "--", "Entrada de inventario" } },
            new Dictionary<string, string>() { { "--", "Salida de inventario" } },
            new Dictionary<string, string>() { { "--", "Borrador" } },
            new Dictionary<string, string>() { { "--", "Corrección de factura de compra" } },
            new Dictionary<string, string>() { { "--", "Corrección de factura de compra inversa" } },
            new Dictionary<string, string>() { { "--", "Corrección de factura" } },
            new Dictionary<string, string>() { { "--", "Corrección de factura inversa" } },
            new Dictionary<string, string>() { { "--", "Adelanto de cliente" } },
            new Dictionary<string, string>() { { "--", "Adelanto a proveedor" } },
            new Dictionary<string, string>() { { "--", "Cotización de compra" } },
            new Dictionary<string, string>() { { "--", "Solicitud de compra" } }
        };
        
        public static readonly Dictionary<string, string>[] PluralNames = new Dictionary<string, string>[]
        {
            new Dictionary<string, string>() { { "--", "Facturas de clientes"}, { "DN", "Notas de débito de clientes" } },
            new Dictionary<string, string>() { { "--", "Notas de crédito de clientes" } },
            new Dictionary<string, string>() { { "--", "Notas de entrega" } },
            new Dictionary<string, string>() { { "--", "Devoluciones" } },
            new Dictionary<string, string>() { { "--", "Órdenes de venta" } },
            new Dictionary<string, string>() { { "--", "Facturas de proveedores" }, { "DM", "Notas de débito de proveedores" } },
            new Dictionary<string, string>() { { "--", "Notas de crédito de proveedores" } },
            new Dictionary<string, string>() { { "--", "Entradas de mercadería" } },
            new Dictionary<string, string>() { { "--", "Devoluciones de mercadería" } },
            new Dictionary<string, string>() { { "--", "Órdenes de compra" } },
            new Dictionary<string, string>() { { "--", "Cotizaciones" } },
            new Dictionary<string, string>() { { "--", "Entradas de inventario" } },
            new Dictionary<string, string>() { { "--", "Salidas de inventario" } },
            new Dictionary<string, string>() { { "--", "Borradores" } },
            new Dictionary<string, string>() { { "--", "Correcciones de factura de compra" } },
            new Dictionary<string, string>() { { "--", "Correcciones de factura de compra inversa" } },
            new Dictionary<string, string>() { { "--", "Correcciones de factura" } },
            new Dictionary<string, string>() { { "--", "Correcciones de factura inversa" } },
            new Dictionary<string, string>() { { "--", "Adelantos de cliente" } },
            new Dictionary<string, string>() { { "--", "Adelantos a proveedor" } },
            new Dictionary<string, string>() { { "--", "Cotizaciones de compra" } },
            new Dictionary<string, string>() { { "--", "Solicitudes de compra" } }
        };

        /// <summary>
        /// This order defines the index used by every other table. The values must be distinct, or
        /// the Add in the static constructor throws and OTypeData can't be used at all.
        /// </summary>
        public static readonly BoObjectTypes[] ObjectTypes = new BoObjectTypes[]
        {
            BoObjectTypes.oInvoices,
            BoObjectTypes.oCreditNotes,
            BoObjectTypes.oDeliveryNotes,
            BoObjectTypes.oReturns,
            BoObjectTypes.oOrders,
            BoObjectTypes.oPurchaseInvoices,
            BoObjectTypes.oPurchaseCreditNotes,
            BoObjectTypes.oPurchaseDeliveryNotes,
            BoObjectTypes.oPurchaseReturns,
            BoObjectTypes.oPurchaseOrders,
            BoObjectTypes.oQuotations,
            BoObjectTypes.oInventoryGenEntry,
            BoObjectTypes.oInventoryGenExit,
            BoObjectTypes.oDrafts,
            BoObjectTypes.oCorrectionPurchaseInvoice,
            BoObjectTypes.oCorrectionPurchaseInvoiceReversal,
            BoObjectTypes.oCorrectionInvoice,
            BoObjectTypes.oCorrectionInvoiceReversal,
            BoObjectTypes.oDownPayments,
            BoObjectTypes.oPurchaseDownPayments,
            BoObjectTypes.oPurchaseQuotations,
            BoObjectTypes.oPurchaseRequest
        };

        /// <summary>
        /// Static field initializers run in textual order, so ObjectTypes and SingularNames must
        /// stay declared above this field, or they would still be null here. For example,
        /// ObjectTypes[7], oPurchaseDeliveryNotes, maps to "Entrada de mercadería".
        /// </summary>
        public static readonly Dictionary<BoObjectTypes, string> DocNames = new Dictionary<BoObjectTypes, string>()
        {
            { ObjectTypes[0], SingularNames[0]["--"] },
            { ObjectTypes[1], SingularNames[1]["--"] },
            { ObjectTypes[2], SingularNames[2]["--"] },
            { ObjectTypes[3], SingularNames[3]["--"] },
            { ObjectTypes[4], SingularNames[4]["--"] },
            { ObjectTypes[5], SingularNames[5]["--"] },
            { ObjectTypes[6], SingularNames[6]["--"] },
            { ObjectTypes[7], SingularNames[7]["--"] },
            { ObjectTypes[8], SingularNames[8]["--"] },
            { ObjectTypes[9], SingularNames[9]["--"] },
            { ObjectTypes[10], SingularNames[10]["--"] },
            { ObjectTypes[11], SingularNames[11]["--"] },
            { ObjectTypes[12], SingularNames[12]["--"] },
            { ObjectTypes[13], SingularNames[13]["--"] },
            { ObjectTypes[14], SingularNames[14]["--"] },
            { ObjectTypes[15], SingularNames[15]["--"] },
            { ObjectTypes[16], SingularNames[16]["--"] },
            { ObjectTypes[17], SingularNames[17]["--"] },
            { ObjectTypes[18], SingularNames[18]["--"] },
            { ObjectTypes[19], SingularNames[19]["--"] },
            { ObjectTypes[20], SingularNames[20]["--"] },
            { ObjectTypes[21], SingularNames[21]["--"] }
        };

        /// <summary>
        /// Index 11 (oInventoryGenEntry) is Purchases and index 12 (oInventoryGenExit) is Sales.
        /// Only index 13, oDrafts, is Draft.
        /// </summary>
        public static readonly MovementType[] MovementTypes = new MovementType[]
        {
            MovementType.Sales,
            MovementType.Sales,
            MovementType.Sales,
            MovementType.Sales,
            MovementType.Sales,
            MovementType.Purchases,
            MovementType.Purchases,
            MovementType.Purchases,
            MovementType.Purchases,
            MovementType.Purchases,
            MovementType.Sales,
            MovementType.Purchases,
            MovementType.Sales,
            MovementType.Draft,
            MovementType.Purchases,
            MovementType.Purchases,
            MovementType.Sales,
            MovementType.Sales,
            MovementType.Sales,
            MovementType.Purchases,
            MovementType.Purchases,
            MovementType.Purchases
        };

        /// <summary>
        /// Header tables. LinesLst gives the matching line table at the same index, such as OINV
        /// with INV1 at 0 and OPCH with PCH1 at 5.
        /// </summary>
        public static readonly string[] TableLst = new string[]
        {
            "OINV",
            "ORIN",
            "ODLN",
            "ORDN",
            "ORDR",
            "OPCH",
            "ORPC",
            "OPDN",
            "ORPD",
            "OPOR",
            "OQUT",
            "OIGN",
            "OIGE",
            "ODRF",
            "OCPI",
            "OCPV",
            "OCSI",
            "OCSV",
            "ODPI",
            "ODPO",
            "OPQT",
            "OPRQ"
        };

        public static readonly string[] LinesLst = new string[]
        {
            "INV1",
            "RIN1",
            "DLN1",
            "RDN1",
            "RDR1",
            "PCH1",
            "RPC1",
            "PDN1",
            "RPD1",
            "POR1",
            "QUT1",
            "IGN1",
            "IGE1",
            "DRF1",
            "CPI1",
            "CPV1",
            "CSI1",
            "CSV1",
            "DPI1",
            "DPO1",
            "PQT1",
            "PRQ1"
        };

        /// <summary>
        /// A null entry means no source types are listed. Indices 10 through 17 and index 21 are
        /// null, so readers of OType.Sources must check for null. Example: oOrders at 4 lists only
        /// oQuotations.
        /// </summary>
        public static readonly BoObjectTypes[][] SourceDocs = new BoObjectTypes[][]
        {
            new BoObjectTypes[] { BoObjectTypes.oQuotations, BoObjectTypes.oOrders, BoObjectTypes.oDeliveryNotes },
            new BoObjectTypes[] { BoObjectTypes.oReturns, BoObjectTypes.oInvoices, BoObjectTypes.oDownPayments },
            new BoObjectTypes[] { BoObjectTypes.oQuotations, BoObjectTypes.oOrders, BoObjectTypes.oReturns, BoObjectTypes.oInvoices },
            new BoObjectTypes[] { BoObjectTypes.oDeliveryNotes },
            new BoObjectTypes[] { BoObjectTypes.oQuotations },
            new BoObjectTypes[] { BoObjectTypes.oPurchaseQuotations, BoObjectTypes.oPurchaseOrders, BoObjectTypes.oPurchaseDeliveryNotes },
            new BoObjectTypes[] { BoObjectTypes.oPurchaseReturns, BoObjectTypes.oPurchaseInvoices, BoObjectTypes.oPurchaseDownPayments },
            new BoObjectTypes[] { BoObjectTypes.oPurchaseQuotations, BoObjectTypes.oPurchaseOrders, BoObjectTypes.oPurchaseReturns, BoObjectTypes.oPurchaseInvoices },
            new BoObjectTypes[] { BoObjectTypes.oPurchaseDeliveryNotes },
            new BoObjectTypes[] { BoObjectTypes.oPurchaseRequest, BoObjectTypes.oPurchaseQuotations, BoObjectTypes.oOrders, BoObjectTypes.oQuotations },
            null,
            null,
            null,
            null,
            null,
            null,
            null,
            null,
            new BoObjectTypes[] { BoObjectTypes.oQuotations, BoObjectTypes.oOrders, BoObjectTypes.oDeliveryNotes },
            new BoObjectTypes[] { BoObjectTypes.oPurchaseQuotations, BoObjectTypes.oPurchaseOrders, BoObjectTypes.oPurchaseDeliveryNotes },
            new BoObjectTypes[] { BoObjectTypes.oPurchaseRequest },
            null
        };

        /// <summary>
        /// Null entries mean no destinations are listed: indices 1, 3, 6, 8, 11 through 17, and 21.
        /// Example: oQuotations at 10 lists oOrders, oDeliveryNotes and oInvoices.
        /// </summary>
        public static readonly BoObjectTypes[][] DestinationDocs = new BoObjectTypes[][]
        {
            new BoObjectTypes[] { BoObjectTypes.oDeliveryNotes, BoObjectTypes.oCreditNotes },
            null,
            new BoObjectTypes[] { BoObjectTypes.oReturns, BoObjectTypes.oInvoices },
            null,
            new BoObjectTypes[] { BoObjectTypes.oDeliveryNotes, BoObjectTypes.oInvoices },
            new BoObjectTypes[] { BoObjectTypes.oPurchaseDeliveryNotes, BoObjectTypes.oPurchaseCreditNotes },
            null,
            new BoObjectTypes[] { BoObjectTypes.oPurchaseReturns, BoObjectTypes.oPurchaseInvoices },
            null,
            new BoObjectTypes[] { BoObjectTypes.oPurchaseDeliveryNotes, BoObjectTypes.oPurchaseInvoices },
            new BoObjectTypes[] { BoObjectTypes.oOrders, BoObjectTypes.oDeliveryNotes, BoObjectTypes.oInvoices },
            null,
            null,
            null,
            null,
            null,
            null,
            null,
            new BoObjectTypes[] { BoObjectTypes.oCreditNotes },
            new BoObjectTypes[] { BoObjectTypes.oPurchaseCreditNotes },
            new BoObjectTypes[] {BoObjectTypes.oPurchaseOrders, BoObjectTypes.oPurchaseDeliveryNotes, BoObjectTypes.oPurchaseInvoices },
            null
        };

        /// <summary>
        /// The empty dictionary given here is replaced by the static constructor, which runs after
        /// all field initializers. A readonly static field can still be assigned there.
        /// </summary>
        public static readonly IReadOnlyDictionary<BoObjectTypes, int> ObjTypesIdx = new Dictionary<BoObjectTypes, int>();

        static OTypeData()
        {
            // Builds the reverse of ObjectTypes, so that, for example, oDrafts maps to 13 and
            // OTypeGet can find its slot in every table.
            Dictionary<BoObjectTypes, int> objTypesIdx = new Dictionary<BoObjectTypes, int>();
            for (int i = 0; i < ObjectTypes.Length; i++)
                objTypesIdx.Add(ObjectTypes[i], i);

            ObjTypesIdx = new ReadOnlyDictionary<BoObjectTypes, int>(objTypesIdx);
        }
        
        /// <summary>
        /// Holds one OType per requested type, including cached null results for types missing from
        /// ObjectTypes.
        /// </summary>
        private static readonly ConcurrentDictionary<BoObjectTypes, OType> OTypes = new ConcurrentDictionary<BoObjectTypes, OType>();
        public static OType OTypeGet(BoObjectTypes objType)
        {
            // Under concurrent first calls, ConcurrentDictionary may run the factory more than
            // once, but it stores a single result and returns that result to every caller.
            return OTypes.GetOrAdd(objType, type =>
            {
                // The lambda reads the captured objType, which equals its type argument.
                if (ObjTypesIdx.ContainsKey(objType))
                {
                    var i = ObjTypesIdx[objType];
                    return new OType(objType, SingularNames[i], PluralNames[i], TableLst[i], LinesLst[i],
                        MovementTypes[i], SourceDocs[i], DestinationDocs[i]);
                }
                else
                {
                    // Unknown types give null, and that null is cached too, so callers must check
                    // the result.
                    return null;
                }
            });
        }
    }
}
