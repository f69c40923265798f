/*
 * Models one line of a business document and keeps its fields, amounts and codes in step with the
 * database as they change. When the line has a Document with a BRAVOVO connection, most setters
 * check the new code against its master table and fill in dependent defaults. Detached lines store
 * values as given. Amounts flow forward through UpdateTotal (quantity, unit price and discount
 * into LineTotal) and then UpdateTotalDC (LineTotal into LineTotalDC through the rates), and flow
 * back when LineTotalDC is set directly. Every change goes through NotifyPropertyChanged, which
 * marks the line dirty, raises PropertyChanged and informs the owning document. Lines built or
 * deserialized without a connection only pick up database checks and defaults once the Doc setter
 * attaches them.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using BRAVOVO.Client.Models;

namespace BRAVOVO.Client
{
    /// <summary>
    /// Serialized with DataContractSerializer, so only fields and properties marked DataMember
    /// survive a round trip; the owning document reference is not serialized and must be restored
    /// through Doc.
    /// </summary>
    [DataContract]
    public class DocumentLine : INotifyPropertyChanged, ISupportsUserFields
    {
        /// <summary>
        /// Owning document, null while the line is detached. Setters test doc?.BRAVOVO to choose
        /// between validating against the database and storing the raw value.
        /// </summary>
        protected Document doc;

        /// <summary>
        /// Like the other base references below, -1 is the default and stays so for lines not
        /// copied from another document.
        /// </summary>
        [DataMember] protected int actualBaseEntry = -1; // Referencia al documento base efectivo desde el que fue cerrada la línea de origen.
        [DataMember] protected int actualBaseLine = -1;  // Referencia a la línea del documento base afectivo desde el que fue cerrada la línea de origen.
        [DataMember] protected int baseEntry = -1;  // Referencia al documento de orígen.
        [DataMember] protected int baseLine = -1;  // Referencia a la línea de documento de orígen.
        [DataMember] protected int baseType = -1;  // Referencia al tipo de documento de orígen.
        [DataMember] protected BatchNumbers batchNumbers = new BatchNumbers();  // Colección de lotes utilizados en esta línea.
        [DataMember] protected DocumentLineBinAllocations binAllocations = new DocumentLineBinAllocations();  // Colleción de ubicaciones de almacenamiento para la línea.
        [DataMember] protected string accountCode;  // Cuenta de Contabilidad.  Para facturas a clientes o documentos relacionados.
        [DataMember] protected string costingCode;  // Código de Dimensión de Costos 1.
        [DataMember] protected string costingCode2;  // Código de Dimensión de Costos 2.
        [DataMember] protected string costingCode3;  // Código de Dimensión de Costos 3.
        [DataMember] protected string costingCode4;  // Código de Dimensión de Costos 4.
        [DataMember] protected string costingCode5;  // Código de Dimensión de Costos 5.
        [DataMember] protected string cogsCostingCode;  // Código de Dimensión de Costos 1 para Costo de Bienes.
        [DataMember] protected string cogsCostingCode2;  // Código de Dimensión de Costos 2 para Costo de Bienes.
        [DataMember] protected string cogsCostingCode3;  // Código de Dimensión de Costos 3 para Costo de Bienes.
        [DataMember] protected string cogsCostingCode4;  // Código de Dimensión de Costos 4 para Costo de Bienes.
        [DataMember] protected string cogsCostingCode5;  // Código de Dimensión de Costos 5 para Costo de Bienes.
        [DataMember] protected string currency;  // Moneda de la línea.
        /// <summary>
        /// Set to true by every NotifyPropertyChanged call and never cleared in this class.
        /// </summary>
        [DataMember] protected bool dirty;
        [DataMember] protected decimal discountPercent;  // Discount percentage per row.
        /// <summary>
        /// Backing value used only while detached; once a document is attached, the getter reads
        /// the document's discount instead.
        /// </summary>
        protected decimal docDiscountPercent;  // Hereda el DiscountPercent del documento.

        /// <summary>
        /// Serialized through this property, so deserialization calls the setter. The setter always
        /// writes the backing field, but an attached line ignores that field until it is detached
        /// again.
        /// </summary>
        [DataMember]
        protected decimal DocDiscountPercent
        {
            get => doc == null ? docDiscountPercent : doc.DiscountPercent;
            set
            {
                docDiscountPercent = value;
            }
        }

        [DataMember] protected int lineNum = -1;  // Row number.
        [DataMember] protected int salesPersonCode = -1;  // Referencia a Vendedor.
        [DataMember] protected SerialNumbers serialNumbers = new SerialNumbers();  // Colección de Números de Serie utilizados en esta línea.
        /// <summary>
        /// Not marked DataMember itself; user fields are serialized through the UserFields property
        /// so that its setter can hook the change handler.
        /// </summary>
        protected UserFields userFields = new UserFields();  // Campos de Usuario.
        [DataMember] protected string itemCode;  // Código de Artículo.
        [DataMember] protected string itemDescription;  // Descripción del artículo.
        [DataMember] protected string itemDetails;  // Detalles de artículo.
        [DataMember] protected BoStatus lineStatus;  // Estado de línea, para documentos cerrados a partir de documentos base.
        [DataMember] protected decimal lineTotal;  // Total de línea.
        [DataMember] protected decimal? lineTotalDC;  // Total de línea en moneda local.
        [DataMember] protected BoYesNoEnum manBtchNum;  // Tipo de seguimiento por lote.
        [DataMember] protected BoYesNoEnum manSerNum;  // Tipo de seguimiento por número de serie.
        [DataMember] protected string projectCode;  // Código de Proyecto.
        [DataMember] protected decimal quantity;  // Cantidad de la línea.
        [DataMember] protected decimal? rate;  // Local exchange rate.
        [DataMember] protected string taxCode;  // Código de codificación fiscal.
        [DataMember] protected decimal? taxPercentagePerRow;  // Row tax rate.
        [DataMember] protected decimal unitPrice;  // Precio unitario.
        [DataMember] protected int uomEntry = -1;  // Entry a la unidad de medida del artículo.
        [DataMember] protected BoYesNoEnum useBaseUnits;  // Indes de uso de unidades base.
        [DataMember] protected int visualOrder;  // Entero de orden de visualización.
        [DataMember] protected string warehouseCode;  // Código de almacén.
        /// <summary>
        /// Lines start as tax liable. The ItemCode setter overwrites this from the item's VATLiable
        /// flag when a connection is available.
        /// </summary>
        [DataMember] protected BoYesNoEnum taxLiable = BoYesNoEnum.tYES;  // Config indicadora de si la línea está sujeta a impuestos.



        /// <summary>
        /// Forwards user field changes as line changes, so editing a user field also marks the line
        /// dirty and notifies the document.
        /// </summary>
        public DocumentLine()
        {
            userFields.PropertyChanged += UserFields_PropertyChanged;
        }

        /// <summary>
        /// DataContractSerializer builds objects without running constructors, so the handler
        /// hooked in the parameterless constructor has to be attached here after deserialization.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserializedMethod(StreamingContext context)
        {
            userFields.PropertyChanged += UserFields_PropertyChanged;
        }

        /// <summary>
        /// Assigns fields directly instead of going through the setters, so no codes are validated
        /// against the database and no prices are looked up here. Only the total recalculation
        /// below runs logic, and that does raise change notifications.
        /// </summary>
        public DocumentLine(Document doc, int baseType, int baseEntry, int baseLine, int actualBaseEntry, int actualBaseLine,
            BoStatus lineStatus, int lineNum, int visualOrder, string itemCode, string warehouseCode, string itemDescription, string itemDetails,
            BoYesNoEnum manSerNum, BoYesNoEnum manBtchNum, decimal quantity, BoYesNoEnum useBaseUnits, int uomEntry,
            string currency, decimal rate, string taxCode, decimal vatRate, decimal unitPrice, decimal discountPercent,
            decimal docDiscountPercent, decimal? lineTotal, decimal? lineTotalDC, BoYesNoEnum taxLiable, string accountCode,
            int salesPersonCode, string costingCode, string costingCode2, string costingCode3, string costingCode4, string costingCode5,
            string cogsCostingCode, string cogsCostingCode2, string cogsCostingCode3, string cogsCostingCode4, string cogsCostingCode5,
            string projectCode, BatchNumbers batchNumbers, SerialNumbers serialNumbers, DocumentLineBinAllocations binAllocations, UserFields userFields)
        {
            this.doc = doc;
            this.baseType = baseType;
            this.baseEntry = baseEntry;
            this.baseLine = baseLine;
            this.actualBaseEntry = actualBaseEntry;
            this.actualBaseLine = actualBaseLine;
            this.lineStatus = lineStatus;
            this.lineNum = lineNum;
            this.visualOrder = visualOrder;
            this.itemCode = itemCode;
            this.warehouseCode = warehouseCode;
            this.itemDescription = itemDescription;
            this.itemDetails = itemDetails;
            this.manSerNum = manSerNum;
            this.manBtchNum = manBtchNum;
            this.quantity = quantity;
            this.useBaseUnits = useBaseUnits;
            this.uomEntry = uomEntry;
            this.currency = currency;
            this.rate = rate;
            this.taxCode = taxCode;
            taxPercentagePerRow = vatRate;
            this.unitPrice = unitPrice;
            this.discountPercent = discountPercent;
            this.docDiscountPercent = docDiscountPercent;
            // Resolves the two totals from whichever is supplied. With neither, both are computed
            // from quantity, price and discount. With only lineTotal, the DC total is derived from
            // it. With only lineTotalDC, the LineTotalDC setter back-computes lineTotal and the
            // discount. With both, they are taken as given without a consistency check.
            if (!lineTotal.HasValue && !lineTotalDC.HasValue) UpdateTotal();
            else if (!lineTotalDC.HasValue) { this.lineTotal = lineTotal.Value; UpdateTotalDC(); }
            else if (!lineTotal.HasValue) LineTotalDC = lineTotalDC.Value;
            else
            {
                this.lineTotal = lineTotal.Value;
                this.lineTotalDC = lineTotalDC;
            }
            this.taxLiable = taxLiable;
            this.accountCode = accountCode;
            this.salesPersonCode = salesPersonCode;
            this.costingCode = costingCode;
            this.costingCode2 = costingCode2;
            this.costingCode3 = costingCode3;
            this.costingCode4 = costingCode4;
            this.costingCode5 = costingCode5;
            this.cogsCostingCode = cogsCostingCode;
            this.cogsCostingCode2 = cogsCostingCode2;
            this.cogsCostingCode3 = cogsCostingCode3;
            this.cogsCostingCode4 = cogsCostingCode4;
            this.cogsCostingCode5 = cogsCostingCode5;
            this.projectCode = projectCode;
            // A null argument keeps the empty collection created by the field initializer, so
            // these collections are never null after construction.
            if (batchNumbers != null) this.batchNumbers = batchNumbers;
            if (serialNumbers != null) this.serialNumbers = serialNumbers;
            if (binAllocations != null) this.binAllocations = binAllocations;
            if (userFields != null) this.userFields = userFields;
            // The collections receive the document reference directly. The Doc setter keeps them
            // in step later.
            this.batchNumbers.Doc = doc;
            this.serialNumbers.Doc = doc;
            this.binAllocations.Doc = doc;
            // This constructor does not chain to the parameterless one, so the user field handler
            // must be attached here as well.
            this.userFields.PropertyChanged += UserFields_PropertyChanged;
        }

        /// <summary>
        /// Attaching a line revalidates every stored code and loads item defaults, units, tax rate
        /// and exchange rate from the database. Detaching or attaching without a connection only
        /// passes the reference on to the collections.
        /// </summary>
        internal Document Doc
        {
            get => doc;
            set
            {
                // Reassigning the same document is a no-op, which avoids repeating all the queries
                // below.
                if (value == doc) return;
                doc = value;
                batchNumbers.Doc = doc;
                serialNumbers.Doc = doc;
                binAllocations.Doc = doc;
                if (doc?.BRAVOVO == null) return;
                // A line with no user fields receives the field definitions for "INV1" from the
                // connection. The UserFields setter hooks the change handler on the new instance.
                if ((userFields?.Count ?? 0) == 0)
                    UserFields = new UserFields(doc.BRAVOVO.UFDataGetDef("INV1"));
                // Checks seven codes in one round trip. Each subquery yields an empty string when
                // the code does not exist, and null codes are sent as empty strings, so unknown or
                // missing codes come back as "".
                var rd = doc.BRAVOVO.ReadRow(
                    "SELECT ISNULL((SELECT ItemCode FROM OITM WHERE ItemCode = @itemCode), '') AS ItemCode, " +
                    "ISNULL((SELECT AcctCode FROM OACT WHERE AcctCode = @acctCode), '') AS AcctCode, " +
                    "ISNULL((SELECT PrjCode FROM OPRJ WHERE PrjCode = @prjCode), '') AS PrjCode, " +
                    "ISNULL((SELECT OcrCode FROM OOCR WHERE OcrCode = @ocrCode), '') AS OcrCode, " +
                    "ISNULL((SELECT OcrCode FROM OOCR WHERE OcrCode = @cogsOcrCode), '') AS cogsOcrCode, " +
                    "ISNULL((SELECT Code FROM OSTA WHERE Code = @taxCode), '') AS TaxCode, " +
                    "ISNULL((SELECT CurrCode FROM OCRN WHERE CurrCode = @currCode), '') AS Currency",
                    new[] { "@itemCode", "@acctCode", "@prjCode", "@ocrCode", "@cogsOcrCode", "@taxCode", "@currCode" },
                    new object[] { itemCode ?? "", accountCode ?? "", projectCode ?? "", costingCode ?? "", cogsCostingCode ?? "", taxCode ?? "", currency ?? "" });
                // Written to the fields directly rather than through the setters, so these
                // corrections raise no notifications and trigger no further lookups.
                itemCode = (string)rd["ItemCode"];
                accountCode = (string)rd["AcctCode"];
                projectCode = (string)rd["PrjCode"];
                costingCode = (string)rd["OcrCode"];
                cogsCostingCode = (string)rd["cogsOcrCode"];
                // Service documents carry no item, warehouse or quantity. Clearing them through
                // the setters raises notifications, and the empty item code skips the item block
                // below.
                if (!string.IsNullOrEmpty(itemCode) && BoDocumentTypes.dDocument_Service == doc.DocType)
                {
                    ItemCode = "";
                    WarehouseCode = "";
                    Quantity = decimal.Zero;
                }
                if (!string.IsNullOrEmpty(itemCode))
                {
                    // The unit column depends on the document's movement type: sales documents
                    // read SUoMEntry and all others read PUoMEntry, each falling back to IUoMEntry
                    // when null. A missing item warehouse falls back to the company default from
                    // OADM.
                    var rd2 = doc.BRAVOVO.ReadRow(
                        "SELECT ItemName, ISNULL(DfltWH, (SELECT DfltWhs FROM OADM)) AS DfltWH, FrgnName, " +
                        "ISNULL(CASE WHEN ManSerNum = 'Y' THEN 1 ELSE 0 END, 0) AS ManSerNum, " +
                        "ISNULL(CASE WHEN ManBtchNum = 'Y' THEN 1 ELSE 0 END, 0) AS ManBtchNum, " +
                        "CAST(CASE WHEN VATLiable = 'Y' THEN 1 ELSE 0 END AS bit) AS VATLiable, " +
                        "ISNULL(UgpEntry, -1) AS UgpEntry, IUoMEntry, ISNULL(" + (MovementType.Sales == OTypeData.MovementTypes[OTypeData.ObjTypesIdx[doc.ObjType]] ? "SUoMEntry" : "PUoMEntry") + ", IUoMEntry) AS UoMEntry " +
                        "FROM OITM WHERE ItemCode = @itemCode",
                        new[] { "@itemCode" },
                        new object[] { itemCode });
                    // Only fills gaps; a description or warehouse already supplied by the
                    // constructor or by deserialization is kept.
                    if (ItemDescription == null) ItemDescription = (string)rd2["ItemName"];
                    if (WarehouseCode == null) WarehouseCode = (string)rd2["DfltWH"];
                    // UgpEntry is read as -1 when the item has no unit group; such items use no
                    // unit entry at all.
                    int ugpEntry = (int)rd2["UgpEntry"];
                    if (-1 != ugpEntry)
                    {
                        // No unit chosen yet, so a default is picked from useBaseUnits: tNO takes
                        // the sales or purchase unit and tYES takes the inventory unit.
                        // Notification fires only when the entry actually changes.
                        if (uomEntry <= 0)
                        {
                            int iUoMEntry = (int)rd2["IUoMEntry"];
                            if (useBaseUnits == BoYesNoEnum.tNO)
                            {
                                int uoMEntry = (int)rd2["UoMEntry"];
                                if (uoMEntry != uomEntry) { uomEntry = uoMEntry; NotifyPropertyChanged("UoMEntry"); }
                            }
                            else
                            {
                                if (iUoMEntry != uomEntry) { uomEntry = iUoMEntry; NotifyPropertyChanged("UoMEntry"); }
                            }
                        }
                        else
                        {
                            // A unit is already set, so useBaseUnits is derived from it: tYES when
                            // it equals the item's inventory unit, tNO otherwise. The else pairs
                            // with the inner if, so nothing changes when IUoMEntry is NULL.
                            var iUoMEntry = rd2["IUoMEntry"];
                            if (DBNull.Value != iUoMEntry)
                            if ((int)iUoMEntry == uomEntry) { useBaseUnits = BoYesNoEnum.tYES; NotifyPropertyChanged("UseBaseUnits"); }
                            else { useBaseUnits = BoYesNoEnum.tNO; NotifyPropertyChanged("UseBaseUnits"); }
                        }
                    }
                    else if (-1 != uomEntry) UoMEntry = -1;
                    // Serial and batch tracking flags always come from the item master on attach,
                    // replacing whatever was stored.
                    ManSerNum = (BoYesNoEnum)rd2["ManSerNum"];
                    ManBtchNum = (BoYesNoEnum)rd2["ManBtchNum"];
                }
                // The tax rate is loaded only when no row rate is known yet, so a rate given to
                // the constructor survives attachment.
                taxCode = (string)rd["TaxCode"];
                if (!taxPercentagePerRow.HasValue && !string.IsNullOrEmpty(taxCode))
                    TaxPercentagePerRow = (decimal)doc.BRAVOVO.ReadScalar("SELECT Rate FROM OSTC WHERE Code = @taxCode", new[] { "@taxCode" }, new object[] { taxCode ?? "" });
                // Rate selection follows the currency. Empty currency gives rate 0, the document
                // currency takes the document rate, and the local currency takes 1. Any other
                // currency keeps an existing rate or fetches one through RttGet for the document
                // date, or now when the document has none.
                currency = (string)rd["Currency"];
                if (string.IsNullOrEmpty(currency)) rate = decimal.Zero;
                else
                {
                    if (currency == doc.DocCurrency) rate = doc.DocRate;
                    else if (currency == doc.BRAVOVO.LocalCurrency) rate = 1;
                    else if (!rate.HasValue) rate = doc.BRAVOVO.RttGet(currency, doc.DocDate ?? DateTime.Now);
                }
                // A known DC total is reapplied through its setter, with the field cleared first
                // so the setter treats it as new. This recomputes lineTotal and the discount with
                // the corrected rate. Otherwise the totals are rebuilt from quantity and price.
                if (lineTotalDC.HasValue) { var _lineTotalDC = lineTotalDC.Value; lineTotalDC = null; LineTotalDC = _lineTotalDC; }
                else UpdateTotal();
            }
        }
        /// <summary>
        /// Shallow copy: the clone shares the same document, batch, serial and bin collections and
        /// user fields with the original.
        /// </summary>
        public DocumentLine Clone() => (DocumentLine)MemberwiseClone();

        /// <summary>
        /// Set only from item master data, by the Doc and ItemCode setters, and raises no
        /// notification.
        /// </summary>
        public BoYesNoEnum ManSerNum // Tipo de seguimiento por número de serie.
        {
            get => manSerNum;
            protected set
            {
                manSerNum = value;
            }
        }

        /// <summary>
        /// Estado de manejo de lotes.
        /// </summary>
        public BoYesNoEnum ManBtchNum // Tipo de seguimiento por lote.
        {
            get => manBtchNum;
            protected set
            {
                manBtchNum = value;
            }
        }

        /// <summary>
        /// The base reference setters from here on store and notify only when the value differs,
        /// and none of them checks the reference against the database.
        /// </summary>
        public int ActualBaseEntry
        {
            get => actualBaseEntry;
            set
            {
                if (value == actualBaseEntry) return;
                actualBaseEntry = value;
                NotifyPropertyChanged();
            }
        }

        public int ActualBaseLine
        {
            get => actualBaseLine;
            set
            {
                if (value == actualBaseLine) return;
                actualBaseLine = value;
                NotifyPropertyChanged();
            }
        }

        public int BaseType
        {
            get => baseType;
            set
            {
                if (value == baseType) return;
                baseType = value;
                NotifyPropertyChanged();
            }
        }

        public int BaseEntry
        {
            get => baseEntry;
            set
            {
                if (value == baseEntry) return;
                baseEntry = value;
                NotifyPropertyChanged();
            }
        }

        public int BaseLine
        {
            get => baseLine;
            set
            {
                if (value == baseLine) return;
                baseLine = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Indica el estado del objeto.
        /// </summary>
        public BoStatus LineStatus
        {
            get => lineStatus;
            set
            {
                if (value == lineStatus) return;
                lineStatus = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Read-only; the row number comes only from the full constructor or from deserialization.
        /// </summary>
        public int LineNum => lineNum;

        /// <summary>
        /// Entero de orden de visualización.
        /// </summary>
        public int VisualOrder
        {
            get => visualOrder;
            // Settable from within the assembly and by subclasses, and raises no change
            // notification.
            protected internal set
            {
                visualOrder = value;
            }
        }

        public string ItemCode // Código de Artículo.
        {
            get => itemCode;
            set
            {
                // Captures whether null was passed before null is turned into "". A null argument
                // later keeps the current description when the item lookup returns no row.
                bool callerInItemDescriptionSetter = null == value;
                if (value == null) value = "";
                // Service documents never hold an item, so any non-empty code becomes "".
                if (doc != null && !string.IsNullOrEmpty(value) && BoDocumentTypes.dDocument_Service == doc.DocType) value = "";
                // With a connection, codes not found in OITM become "", so an invalid code behaves
                // like clearing the item.
                if (doc?.BRAVOVO != null) value = doc.BRAVOVO.ReadScalar("SELECT ItemCode FROM OITM WHERE ItemCode = @itemCode", new[] { "@itemCode" }, new object[] { value }) as string ?? "";
                // Reassigning the current code returns early, so it does not reset quantity, units
                // or price.
                if (itemCode == value) return;
                itemCode = value;
                NotifyPropertyChanged();
                if (doc?.BRAVOVO != null)
                {
                    // A new item reloads its defaults. For example, setting a valid code takes the
                    // description from ItemName and the warehouse from the item or company
                    // default, switches to non-base units, sets quantity to 1, copies the tax and
                    // tracking flags, and then looks up a price. VATLiable defaults to 1 here when
                    // NULL.
                    var rd = doc.BRAVOVO.ReadRow(
                        "SELECT ItemName, ISNULL(DfltWH, (SELECT DfltWhs FROM OADM)) AS DfltWH, FrgnName, " +
                        "ISNULL(CASE WHEN ManSerNum = 'Y' THEN 1 ELSE 0 END, 0) AS ManSerNum, " +
                        "ISNULL(CASE WHEN ManBtchNum = 'Y' THEN 1 ELSE 0 END, 0) AS ManBtchNum, ISNULL(CASE WHEN VATLiable = 'Y' THEN 1 ELSE 0 END, 1) AS VATLiable " +
                        "FROM OITM WHERE ItemCode = @itemCode", new[] { "@itemCode" }, new object[] { itemCode });
                    // rd may be null when the lookup finds no row. In that case the description is
                    // cleared, unless null was passed in, in which case it is kept.
                    ItemDescription = rd?["ItemName"]?.ToString() ?? (callerInItemDescriptionSetter ? ItemDescription : null);
                    WarehouseCode = rd?["DfltWH"]?.ToString();
                    // Setting tNO selects the item's sales or purchase unit, and quantity 1
                    // recomputes the line total before the price lookup.
                    UseBaseUnits = BoYesNoEnum.tNO;
                    Quantity = decimal.One;
                    if (rd != null)
                    {
                        TaxLiable = (BoYesNoEnum)rd["VATLiable"];
                        ManSerNum = (BoYesNoEnum)rd["ManSerNum"];
                        ManBtchNum = (BoYesNoEnum)rd["ManBtchNum"];
                    }
                    UpdatePrice();
                }
            }
        }

        /// <summary>
        /// Fetches a price for the current item, unit, quantity and currency. It runs only with a
        /// connection, a non-empty item, positive quantity, and either an item without a unit group
        /// or a unit already chosen. A zero price leaves currency, price and discount untouched.
        /// </summary>
        protected void UpdatePrice()
        {
            if (doc?.BRAVOVO == null) return;
            if (!string.IsNullOrEmpty(itemCode) && quantity > 0 && ((int)doc.BRAVOVO.ReadScalar("SELECT UgpEntry FROM OITM WHERE ItemCode = @itemCode", new[] { "@itemCode" }, new object[] { itemCode ?? "" }) <= 0 || uomEntry > 0))
            {
                // The final argument is -1 for inventory entry and exit documents and 0 for every
                // other document type.
                var itemPrice = doc.BRAVOVO.GetItemPrice(doc.CardCode, itemCode, uomEntry, quantity, currency, doc.DocDate ?? DateTime.Now, new[] { BoObjectTypes.oInventoryGenEntry, BoObjectTypes.oInventoryGenExit }.Contains(doc.ObjType) ? -1 : 0);
                if (decimal.Zero != itemPrice.Price)
                {
                    // Currency is assigned before UnitPrice so the UnitPrice setter does not
                    // substitute the document currency. The Currency setter re-enters this method
                    // once, and that inner pass finds the currency unchanged and stops there.
                    Currency = itemPrice.Currency;
                    UnitPrice = itemPrice.Price;
                    DiscountPercent = itemPrice.Discount;
                }
            }
        }

        public string WarehouseCode // Código de Almacén.
        {
            get => warehouseCode;
            set
            {
                // Service documents never carry a warehouse. Unlike the item code, the warehouse
                // is not checked against the database.
                if (doc != null && !string.IsNullOrEmpty(value) && BoDocumentTypes.dDocument_Service == doc.DocType) value = "";
                if (value == null) value = "";
                if (value == warehouseCode) return;
                warehouseCode = value; NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Descripción del artículo.
        /// </summary>
        public string ItemDescription  // Descripción del artículo.
        {
            get => itemDescription;
            // Null becomes "". This setter notifies even when the value is unchanged.
            set { itemDescription = value ?? ""; NotifyPropertyChanged(); }
        }

        public string ItemDetails // Detalles de artículo.
        {
            get => itemDetails;
            set { itemDetails = value ?? ""; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Cantidad de inventario en unidad base.
        /// </summary>
        public decimal InventoryQuantity => (decimal)(doc?.BRAVOVO?.ReadScalar("SELECT @quantity * BaseQty / AltQty FROM UGP1 WHERE UgpEntry = (SELECT UgpEntry FROM OITM WHERE ItemCode = @itemCode) AND UomEntry = @uomEntry",
             new[] { "@quantity", "@itemCode", "@uomEntry" }, new object[] { quantity, itemCode, uomEntry }) ?? quantity);

        /// <summary>
        /// Indica si se usan las unidades base.
        /// </summary>
        public BoYesNoEnum UseBaseUnits // Indica si se usan las unidades base.
        {
            get => useBaseUnits;
            // With a connection, the resulting unit entry depends on the item. An item without a
            // unit group gets entry -1 and tNO whatever was asked. Otherwise tYES selects the
            // inventory unit, and tNO selects the sales or purchase unit, falling back to the
            // inventory unit. The UseBaseUnits notification always fires, while UoMEntry and price
            // refresh only when the unit changed.
            set
            {
                bool notify = false;
                if (doc?.BRAVOVO != null)
                {
                    int ugpEntry = (int)(doc.BRAVOVO.ReadScalar("SELECT UgpEntry FROM OITM WHERE ItemCode = @itemCode", new[] { "@itemCode" }, new object[] { itemCode }) ?? -1);
                    if (-1 == ugpEntry)
                    {
                        // Here the requested value is ignored; useBaseUnits is touched only when a
                        // unit entry had to be cleared.
                        if (-1 != uomEntry) { uomEntry = -1; useBaseUnits = BoYesNoEnum.tNO; notify = true; }
                    }
                    else
                    {
                        int iUomEntry = (int)doc.BRAVOVO.ReadScalar("SELECT IUoMEntry FROM OITM WHERE ItemCode = @itemCode", new[] { "@itemCode" }, new object[] { itemCode });
                        if (BoYesNoEnum.tYES == value)
                        {
                            if (iUomEntry != uomEntry) { uomEntry = iUomEntry; notify = true; }
                        }
                        else
                        {
                            var cUomEntry = doc.BRAVOVO.ReadScalar("SELECT " + (MovementType.Sales == OTypeData.MovementTypes[OTypeData.ObjTypesIdx[doc.ObjType]] ? "SUoMEntry" : "PUoMEntry") + " FROM OITM WHERE ItemCode = @itemCode", new[] { "@itemCode" }, new object[] { itemCode });
                            // A missing sales or purchase unit (null or DBNull) falls back to the
                            // inventory unit.
                            int newUomEntry = (null != cUomEntry && DBNull.Value != cUomEntry ? (int)cUomEntry : iUomEntry);
                            if (newUomEntry != uomEntry) { uomEntry = newUomEntry; notify = true; }
                        }
                        useBaseUnits = value;
                    }
                }
                else if (value != useBaseUnits) { useBaseUnits = value; notify = true; }
                NotifyPropertyChanged();
                if (notify)
                {
                    NotifyPropertyChanged("UoMEntry");
                    UpdatePrice();
                }
            }
        }

        public int UoMEntry  // Entry a la unidad de medida del artículo.
        {
            get => uomEntry;
            // With a connection, items with a unit group keep the new entry and derive
            // useBaseUnits from whether it equals the inventory unit. Items without a group are
            // forced back to -1. The price is then refreshed. Detached lines store the entry as
            // given.
            set
            {
                if (value == uomEntry) return;
                if (doc?.BRAVOVO != null)
                {
                    int ugpEntry = (int)(doc.BRAVOVO.ReadScalar("SELECT UgpEntry FROM OITM WHERE ItemCode = @itemCode", new[] { "@itemCode" }, new object[] { itemCode }) ?? -1);
                    if (-1 != ugpEntry)
                    {
                        uomEntry = value;
                        var iUoMEntry = doc.BRAVOVO.ReadScalar("SELECT IUoMEntry FROM OITM WHERE ItemCode = @itemCode", new[] { "@itemCode" }, new object[] { itemCode });
                        if (iUoMEntry != null && DBNull.Value != iUoMEntry)
                        if ((int)iUoMEntry == uomEntry) { useBaseUnits = BoYesNoEnum.tYES; NotifyPropertyChanged("UseBaseUnits"); }
                        else { useBaseUnits = BoYesNoEnum.tNO; NotifyPropertyChanged("UseBaseUnits"); }
                    }
                    else
                    {
                        uomEntry = -1;
                        useBaseUnits = BoYesNoEnum.tNO;
                        NotifyPropertyChanged("UseBaseUnits");
                    }
                    NotifyPropertyChanged();
                    UpdatePrice();
                }
                else
                {
                    uomEntry = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public string Currency  // Moneda de la línea.
        {
            get => currency;
            // Null becomes "" and, with a connection, unknown codes become empty. An empty
            // currency on a line with a non-zero total falls back to the local currency. A changed
            // currency resets the rate and requests a new price.
            set
            {
                if (value == null) value = "";
                if (doc?.BRAVOVO != null) value = doc.BRAVOVO.ReadScalar("SELECT CurrCode FROM OCRN WHERE CurrCode = @currCode", new[] { "@currCode" }, new object[] { value })?.ToString();
                if (doc?.BRAVOVO != null && string.IsNullOrEmpty(value) && decimal.Zero != lineTotal)
                    value = doc.BRAVOVO.LocalCurrency;
                if (value == currency) return;
                currency = value; NotifyPropertyChanged();
                // Without a currency the rate is 0. Detached lines clear the rate field to null,
                // so it must be set before Rate or the DC total can be read.
                if (string.IsNullOrEmpty(currency)) Rate = decimal.Zero;
                else
                {
                    if (doc?.BRAVOVO != null)
                    {
                        if (currency == doc.DocCurrency) Rate = doc.DocRate;
                        else Rate = doc.BRAVOVO.RttGet(currency, doc.DocDate ?? DateTime.Now);
                    }
                    else rate = null;
                    UpdatePrice();
                }
            }
        }

        /// <summary>
        /// Tasa de cambio de la línea.
        /// </summary>
        public decimal Rate // Row exchange rate.
        {
            // Detached lines return the stored rate. With a connection the rate is recomputed and
            // cached on every read. The document currency uses the document rate and the local
            // currency uses 1. The system currency on a document with DocEntry 0 is fetched
            // through RttGet, and every other case keeps the stored rate.
            get => doc?.BRAVOVO == null ? rate.Value : (rate = doc.DocCurrency == currency ? doc.DocRate : currency == doc.BRAVOVO.LocalCurrency ? 1 : currency == doc.DocCurrency || currency != doc.BRAVOVO.SystemCurrency || 0 != doc.DocEntry ? rate.Value : doc.BRAVOVO.RttGet(currency, doc.DocDate ?? DateTime.Now)).Value;
            set
            {
                // A changed rate immediately recomputes the DC total.
                if ((decimal)value != rate) { rate = value; NotifyPropertyChanged(); UpdateTotalDC(); }
            }
        }

        public decimal Quantity  // Cantidad de la línea.
        {
            get => quantity;
            // Service documents force quantity to 0. Values are rounded to two decimals away from
            // zero, so 2.345 becomes 2.35, and the line total is then recomputed.
            set
            {
                if (doc != null && decimal.Zero != value && BoDocumentTypes.dDocument_Service == doc.DocType) value = default;
                if (value == quantity) return;
                quantity = Math.Round(value, 2, MidpointRounding.AwayFromZero); NotifyPropertyChanged();
                UpdateTotal();
            }
        }

        protected void UpdateTotal()
        {
            // The multiplier is 1 on service documents, and also on detached lines with zero
            // quantity and no item; otherwise it is the quantity. For example, quantity 3, price
            // 10.00 and discount 15 give 3 × 10 × 85 / 100 = 25.50, rounded to two decimals away
            // from zero.
            lineTotal = Math.Round(((doc != null ? BoDocumentTypes.dDocument_Service == doc.DocType : quantity == decimal.Zero && string.IsNullOrEmpty(itemCode)) ? 1 : quantity) * unitPrice * (100 - discountPercent) / 100, 2, MidpointRounding.AwayFromZero);
            NotifyPropertyChanged("LineTotal");
            UpdateTotalDC();
        }

        public decimal DiscountPercent  // Porcentaje de descuento por línea.
        {
            get => discountPercent;
            // The discount is neither rounded nor range-checked, and a change recomputes the line
            // total.
            set
            {
                if (value == discountPercent) return;
                discountPercent = value; NotifyPropertyChanged();
                UpdateTotal();
            }
        }

        public decimal UnitPrice  // Precio por unidad.
        {
            get => unitPrice;
            // Rounded to two decimals away from zero. A non-zero price on a line without a
            // currency takes the document currency when connected and throws ApplicationException
            // when not.
            set
            {
                if (value == unitPrice) return;
                unitPrice = Math.Round(value, 2, MidpointRounding.AwayFromZero);
                if (decimal.Zero != unitPrice && string.IsNullOrEmpty(currency))
                    if (doc?.BRAVOVO != null) Currency = doc.DocCurrency;
                    else throw new ApplicationException("Debe especificar la moneda a utilizar en la línea.");
                NotifyPropertyChanged();
                UpdateTotal();
            }
        }

        /// <summary>
        /// Derived only; it changes through UpdateTotal or through the LineTotalDC setter.
        /// </summary>
        public decimal LineTotal => lineTotal;    // Total de línea.

        /// <summary>
        /// Back-solves the discount from the current line total. For example, price 10, quantity 4
        /// and total 30 give 100 − 30 / 40 × 100 = 25. Zero quantity with a price gives 100, and
        /// zero price gives 0. It reads doc.DocType, so it needs an attached document.
        /// </summary>
        protected void UpdateDiscountPercent()
        {
            var newDiscountPercent = decimal.Zero == (doc.DocType == BoDocumentTypes.dDocument_Service ? decimal.One : quantity) && decimal.Zero != unitPrice ? 100 : decimal.Zero == unitPrice ? decimal.Zero : 100 - lineTotal / (unitPrice * (doc.DocType == BoDocumentTypes.dDocument_Service ? 1 : quantity)) * 100;

            if (newDiscountPercent != DiscountPercent)
            {
                // Writes the field directly, since going through DiscountPercent would rerun
                // UpdateTotal and recompute the total just set.
                discountPercent = newDiscountPercent;
                NotifyPropertyChanged("DiscountPercent");
            }
        }

        protected internal void UpdateTotalDC()
        {
            // Detached lines, and lines without a connection whose rate is not yet known, leave
            // lineTotalDC untouched, so it can stay null until a document is attached or the DC
            // total is set.
            if (doc != null && (doc.BRAVOVO != null || rate.HasValue))
            {
                // A non-zero total cannot be converted without a rate, so a zero rate throws here
                // instead of producing a zero amount.
                if (decimal.Zero != lineTotal && decimal.Zero == Rate)
                    throw new InvalidOperationException("Row rate not set.");
                // Converts with the line rate and then divides by the document rate, rounding to
                // two decimals after each step. For example, total 100.00 with Rate 18.5 and
                // DocRate 1 gives 1850.00. A document rate of 0 gives 0.
                var newLineTotalDC = lineTotal;
                if (decimal.Zero != doc.DocRate)
                {
                    newLineTotalDC = Math.Round(newLineTotalDC * Rate, 2, MidpointRounding.AwayFromZero);
                    newLineTotalDC = Math.Round(newLineTotalDC / doc.DocRate, 2, MidpointRounding.AwayFromZero);
                }
                else newLineTotalDC = decimal.Zero;
                // Also notifies when the DC total is set for the first time from null. VatSum
                // depends on it, so both notifications are raised.
                if (!lineTotalDC.HasValue || newLineTotalDC != lineTotalDC)
                {
                    lineTotalDC = newLineTotalDC;
                    NotifyPropertyChanged("LineTotalDC");
                    NotifyPropertyChanged("VatSum");
                }
            }
        }

        public decimal LineTotalDC  // Total de línea en moneda local.
        {
            // Reading this before the DC total is known throws, because the nullable has no value.
            get => lineTotalDC.Value;
            set
            {
                // Rounded to two decimals, then pushed back into lineTotal so both totals and the
                // discount stay consistent.
                value = Math.Round(value, 2, MidpointRounding.AwayFromZero);
                if (!lineTotalDC.HasValue || value != lineTotalDC)
                {
                    lineTotalDC = value;
                    NotifyPropertyChanged();
                    NotifyPropertyChanged("VatSum");
                }
                if (doc != null)
                {
                    // The local rate hides the field and holds the value from the Rate getter,
                    // which may refresh it.
                    decimal newLineTotal = lineTotalDC.Value, rate = Rate;
                    // When the line currency differs from the document's, the conversion is
                    // reversed. For example, DC total 1850.00 with DocRate 1 and rate 18.5 gives
                    // 100.00. In the same currency the line total equals the DC total.
                    if (currency != doc.DocCurrency)
                    {
                        if (decimal.Zero != rate)
                        {
                            newLineTotal = Math.Round(newLineTotal * doc.DocRate, 2, MidpointRounding.AwayFromZero);
                            newLineTotal = Math.Round(newLineTotal / rate, 2, MidpointRounding.AwayFromZero);
                        }
                        else if (decimal.Zero == rate)
                            if (decimal.Zero != newLineTotal) throw new InvalidOperationException("Row rate not set.", new DivideByZeroException());
                    }
                    if (newLineTotal != lineTotal)
                    {
                        lineTotal = newLineTotal;
                        // A changed line total re-derives the discount so quantity × price ×
                        // discount still matches it.
                        UpdateDiscountPercent();
                        NotifyPropertyChanged("LineTotal");
                    }
                }
            }
        }

        /// <summary>
        /// Applies the document discount to the DC total. The factor is rounded to eight decimals
        /// and the result to two. For example, 1000.00 with a 10% document discount gives 900.00.
        /// </summary>
        protected internal decimal PriceBefVAT => Math.Round(lineTotalDC.Value * Math.Round((100 - DocDiscountPercent) / 100, 8, MidpointRounding.AwayFromZero), 2, MidpointRounding.AwayFromZero);

        /// <summary>
        /// Tax on the DC total before the document discount, rounded to six decimals. It is zero
        /// without a tax code, when the line is not tax liable, or at a zero rate.
        /// </summary>
        protected internal decimal TotalVAT => !string.IsNullOrEmpty(taxCode) && BoYesNoEnum.tYES == taxLiable && taxPercentagePerRow != decimal.Zero ? Math.Round(lineTotalDC.Value * taxPercentagePerRow.Value / 100, 6, MidpointRounding.AwayFromZero) : decimal.Zero;

        /// <summary>
        /// Tax after the document discount, dividing by 10000 for the two percentages. For example,
        /// 1000.00 with a 10% document discount and a 16% rate gives 1000 × 90 × 16 / 10000 =
        /// 144.000000.
        /// </summary>
        public decimal VatSum => !string.IsNullOrEmpty(taxCode) && BoYesNoEnum.tYES == taxLiable && taxPercentagePerRow != decimal.Zero ? Math.Round(lineTotalDC.Value * (100 - DocDiscountPercent) * taxPercentagePerRow.Value / 10000, 6, MidpointRounding.AwayFromZero) : decimal.Zero;

        public string TaxCode  // Código de codificación fiscal.
        {
            get => taxCode;
            set
            {
                // With a connection, an unknown code is not stored as given but becomes whatever
                // the OSTA lookup yields. A found code loads its rate from OSTC, an empty code
                // sets the rate to 0, and detached lines clear the rate to null.
                if (value != taxCode)
                {
                    if (doc?.BRAVOVO != null)
                        taxCode = doc.BRAVOVO.ReadScalar("SELECT Code FROM OSTA WHERE Code = @taxCode", new[] { "@taxCode" }, new object[] { value ?? "" })?.ToString();
                    else taxCode = value;
                    NotifyPropertyChanged("TaxCode");
                    if (!string.IsNullOrEmpty(taxCode))
                    {
                        if (doc?.BRAVOVO != null)
                            TaxPercentagePerRow = (decimal)doc.BRAVOVO.ReadScalar("SELECT Rate FROM OSTC WHERE Code = @taxCode", new[] { "@taxCode" }, new object[] { taxCode });
                        else taxPercentagePerRow = null;
                    }
                    else TaxPercentagePerRow = decimal.Zero;
                }
            }
        }

        public BoYesNoEnum TaxLiable // Config indicadora de si la línea está sujeta a impuestos.
        {
            get => taxLiable;
            set
            {
                if (value != taxLiable) { taxLiable = value; NotifyPropertyChanged(); }
            }
        }

        public decimal TaxPercentagePerRow  // Porcentaje de tasa de impuesto por línea.
        {
            // Throws when no rate has been loaded or set yet, because the nullable has no value.
            get => taxPercentagePerRow.Value;
            set
            {
                // Notifies VatSum too, since the tax amount depends on this rate.
                if ((decimal)value != taxPercentagePerRow)
                {
                    taxPercentagePerRow = value;
                    NotifyPropertyChanged();
                    NotifyPropertyChanged("VatSum");
                }
            }
        }

        public string AccountCode  // Cuenta de Contabilidad.
        {
            get => accountCode;
            // Null becomes "". The early return compares the raw value before validation, and with
            // a connection an unknown account stores the result of ?.ToString(), which can be
            // null. The dimension and project setters fall back to "" instead.
            set
            {
                if (value == null) value = "";
                if (value == accountCode) return;
                accountCode = doc?.BRAVOVO == null ? value : doc.BRAVOVO.ReadScalar("SELECT AcctCode FROM OACT WHERE AcctCode = @acctCode", new[] { "@acctCode" }, new object[] { value })?.ToString();
                NotifyPropertyChanged();
            }
        }

        public int SalesPersonCode  // Referencia a Vendedor.
        {
            get => salesPersonCode;
            // The salesperson reference is stored without any database check.
            set
            {
                if (value == salesPersonCode) return;
                salesPersonCode = value; NotifyPropertyChanged();
            }
        }

        public string CostingCode  // Código de Dimensión de Costos 1.
        {
            get => costingCode;
            // Every dimension setter from here on follows the same rule: null becomes "", and with
            // a connection the code must exist in OOCR, otherwise "" is stored. Detached lines
            // keep the value as given.
            set
            {
                if (value == null) value = "";
                if (value == costingCode) return;
                costingCode = doc?.BRAVOVO != null ? doc.BRAVOVO.ReadScalar("SELECT OcrCode FROM OOCR WHERE OcrCode = @ocrCode", new[] { "@ocrCode" }, new object[] { value })?.ToString() ?? "" : value;
                NotifyPropertyChanged();
            }
        }

        public string CostingCode2  // Código de Dimensión de Costos 2.
        {
            get => costingCode2;
            set
            {
                if (value == null) value = "";
                if (value == costingCode2) return;
                costingCode2 = doc?.BRAVOVO != null ? doc.BRAVOVO.ReadScalar("SELECT OcrCode FROM OOCR WHERE OcrCode = @ocrCode", new[] { "@ocrCode" }, new object[] { value })?.ToString() ?? "" : value;
                NotifyPropertyChanged();
            }
        }

        public string CostingCode3  // Código de Dimensión de Costos 3.
        {
            get => costingCode3;
            set
            {
                if (value == null) value = "";
                if (value == costingCode3) return;
                costingCode3 = doc?.BRAVOVO != null ? doc.BRAVOVO.ReadScalar("SELECT OcrCode FROM OOCR WHERE OcrCode = @ocrCode", new[] { "@ocrCode" }, new object[] { value })?.ToString() ?? "" : value;
                NotifyPropertyChanged();
            }
        }

        public string CostingCode4  // Código de Dimensión de Costos 4.
        {
            get => costingCode4;
            set
            {
                if (value == null) value = "";
                if (value == costingCode4) return;
                costingCode4 = doc?.BRAVOVO != null ? doc.BRAVOVO.ReadScalar("SELECT OcrCode FROM OOCR WHERE OcrCode = @ocrCode", new[] { "@ocrCode" }, new object[] { value })?.ToString() ?? "" : value;
                NotifyPropertyChanged();
            }
        }

        public string CostingCode5  // Código de Dimensión de Costos 5.
        {
            get => costingCode5;
            set
            {
                if (value == null) value = "";
                if (value == costingCode5) return;
                costingCode5 = doc?.BRAVOVO != null ? doc.BRAVOVO.ReadScalar("SELECT OcrCode FROM OOCR WHERE OcrCode = @ocrCode", new[] { "@ocrCode" }, new object[] { value })?.ToString() ?? "" : value;
                NotifyPropertyChanged();
            }
        }

        public string COGSCostingCode  // Código de Dimensión de Costos 1 para Costo de Bienes.
        {
            get => cogsCostingCode;
            // The cost-of-goods dimensions are checked against the same OOCR table as the regular
            // dimensions.
            set
            {
                if (value == null) value = "";
                if (value == cogsCostingCode) return;
                cogsCostingCode = doc?.BRAVOVO != null ? doc.BRAVOVO.ReadScalar("SELECT OcrCode FROM OOCR WHERE OcrCode = @ocrCode", new[] { "@ocrCode" }, new object[] { value })?.ToString() ?? "" : value;
                NotifyPropertyChanged();
            }
        }

        public string COGSCostingCode2  // Código de Dimensión de Costos 2 para Costo de Bienes.
        {
            get => cogsCostingCode2;
            set
            {
                if (value == null) value = "";
                if (value == cogsCostingCode2) return;
                cogsCostingCode2 = doc?.BRAVOVO != null ? doc.BRAVOVO.ReadScalar("SELECT OcrCode FROM OOCR WHERE OcrCode = @ocrCode", new[] { "@ocrCode" }, new object[] { value })?.ToString() ?? "" : value;
                NotifyPropertyChanged();
            }
        }

        public string COGSCostingCode3  // Código de Dimensión de Costos 3 para Costo de Bienes.
        {
            get => cogsCostingCode3;
            set
            {
                if (value == null) value = "";
                if (value == cogsCostingCode3) return;
                cogsCostingCode3 = doc?.BRAVOVO != null ? doc.BRAVOVO.ReadScalar("SELECT OcrCode FROM OOCR WHERE OcrCode = @ocrCode", new[] { "@ocrCode" }, new object[] { value })?.ToString() ?? "" : value;
                NotifyPropertyChanged();
            }
        }

        public string COGSCostingCode4  // Código de Dimensión de Costos 4 para Costo de Bienes.
        {
            get => cogsCostingCode4;
            set
            {
                if (value == null) value = "";
                if (value == cogsCostingCode4) return;
                cogsCostingCode4 = doc?.BRAVOVO != null ? doc.BRAVOVO.ReadScalar("SELECT OcrCode FROM OOCR WHERE OcrCode = @ocrCode", new[] { "@ocrCode" }, new object[] { value })?.ToString() ?? "" : value;
                NotifyPropertyChanged();
            }
        }

        public string COGSCostingCode5  // Código de Dimensión de Costos 5 para Costo de Bienes.
        {
            get => cogsCostingCode5;
            set
            {
                if (value == null) value = "";
                if (value == cogsCostingCode5) return;
                cogsCostingCode5 = doc?.BRAVOVO != null ? doc.BRAVOVO.ReadScalar("SELECT OcrCode FROM OOCR WHERE OcrCode = @ocrCode", new[] { "@ocrCode" }, new object[] { value })?.ToString() ?? "" : value;
                NotifyPropertyChanged();
            }
        }

        public string ProjectCode  // Código de Proyecto.
        {
            get => projectCode;
            // Project codes are checked against OPRJ; unknown codes become "".
            set
            {
                if (value == null) value = "";
                if (value == projectCode) return;
                projectCode = doc?.BRAVOVO != null ? doc.BRAVOVO.ReadScalar("SELECT PrjCode FROM OPRJ WHERE PrjCode = @prjCode", new[] { "@prjCode" }, new object[] { value })?.ToString() ?? "" : value;
                NotifyPropertyChanged();
            }
        }

        public BatchNumbers BatchNumbers // Colección de lotes utilizados en esta línea.
        {
            // Read-only; the instance is replaced only by the full constructor, and the Doc setter
            // keeps its document reference current.
            get => batchNumbers;
        }

        public SerialNumbers SerialNumbers // Colección de Números de Serie utilizados en esta línea.
        {
            get => serialNumbers;
        }

        public DocumentLineBinAllocations BinAllocations // Colección de ubicaciones de almacenamiento para la línea.
        {
            get => binAllocations;
        }

        /// <summary>
        /// Serialized here so deserialization passes through the setter, which hooks the change
        /// handler on the incoming instance.
        /// </summary>
        [DataMember]
        public UserFields UserFields // Campos de Usuario.
        {
            get => userFields;
            protected set
            {
                userFields = value;
                userFields.PropertyChanged += UserFields_PropertyChanged;
            }
        }

        /// <summary>
        /// User field changes are reported under the user field's own name, so listeners see them
        /// as line property changes.
        /// </summary>
        protected void UserFields_PropertyChanged(object source, PropertyChangedEventArgs args)
        { NotifyPropertyChanged(args.PropertyName); }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name. Each call marks the line dirty,
        /// raises PropertyChanged, and informs the owning document through OnLineChanged when one
        /// is attached.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "") { dirty = true; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); doc?.OnLineChanged(new LineChangedEventArgs<DocumentLine>(this, propertyName)); }
    }
}
