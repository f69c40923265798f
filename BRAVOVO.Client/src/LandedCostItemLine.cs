/*
 * Holds one item line of a landed cost document as a data-contract object whose fields are
 * serialized directly, with change tracking layered on top. Each writable property stores a new
 * value only when it differs from the current one, then calls NotifyPropertyChanged, which marks
 * the line dirty, raises PropertyChanged and passes a LineChangedEventArgs to the owning
 * LandedCost through doc. Read-only properties expose values that only the full constructor or
 * deserialization fill in. The owning document reference is not serialized, so a deserialized line
 * reports changes to a document only after Doc is assigned.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using DataAccess;
using BRAVOVO.Client.Models;

namespace BRAVOVO.Client
{
    /// <summary>
    /// Only members marked DataMember take part in data-contract serialization, so every backing
    /// field below except doc is written and read, including the dirty flag; properties themselves
    /// are not serialized, which is why the fields carry the attribute.
    /// </summary>
    [DataContract]
    public class LandedCostItemLine : INotifyPropertyChanged
    {
        /// <summary>
        /// Back-reference to the owning document; it has no DataMember attribute, so it is left out
        /// of the serialized form and is null on a freshly deserialized line until Doc is set.
        /// NotifyPropertyChanged forwards line changes to it only while it is non-null.
        /// </summary>
        protected LandedCost doc;
        /// <summary>
        /// This field and its neighbours are nullable, so null means the value was never supplied,
        /// and setters count a move from null to any value, even zero, as a change. Some of these
        /// fields, this one included, have only a getter below, so they change only through the
        /// full constructor or deserialization.
        /// </summary>
        [DataMember] protected decimal? allocatedCostsLineTotal;
        [DataMember] protected decimal? allocatedUnitCostsLineTotal;
        [DataMember] protected decimal? allocatedUnitCostsLineTotalFC;
        /// <summary>
        /// Nullable enum: null is distinct from both enum values, and the lifted != in the setter
        /// treats null versus a value as different.
        /// </summary>
        [DataMember] protected BoYesNoEnum? automaticExpenditure;
        [DataMember] protected decimal? baseDocumentPrice;
        [DataMember] protected LandedCostBaseDocumentTypeEnum? baseDocumentType;
        [DataMember] protected decimal? baseDocumentValueLineTotal;
        [DataMember] protected decimal? baseDocumentValueLineTotalFC;
        [DataMember] protected int? baseEntry;
        [DataMember] protected int? baseLine;
        [DataMember] protected String blockNumber;
        [DataMember] protected string cCDNumber;
        [DataMember] protected string currency;
        [DataMember] protected decimal? customs;
        [DataMember] protected BoYesNoEnum? customsAffectStock;
        [DataMember] protected decimal? customsCost;
        [DataMember] protected decimal? customsCostFC;
        [DataMember] protected decimal? customsFC;
        [DataMember] protected decimal? customsGroupRate;
        [DataMember] protected decimal? customsValue;
        [DataMember] protected decimal? customsValueFC;
        [DataMember] protected decimal? customsVat;
        [DataMember] protected BoYesNoEnum? customsVatAffectStock;
        [DataMember] protected decimal? customsVatFC;
        /// <summary>
        /// Set to true by NotifyPropertyChanged on every accepted property change; nothing in this
        /// class sets it back to false. Because it is a DataMember, its value survives a
        /// serialization round trip along with the data.
        /// </summary>
        [DataMember] protected bool dirty;
        [DataMember] protected string distributionRule;
        [DataMember] protected string distributionRule2;
        [DataMember] protected string distributionRule3;
        [DataMember] protected string distributionRule4;
        [DataMember] protected string distributionRule5;
        /// <summary>
        /// Has only a getter below, so outside deserialization the value comes solely from the full
        /// constructor.
        /// </summary>
        [DataMember] protected int? docEntry;
        [DataMember] protected BoYesNoEnum? exciseAffectStock;
        [DataMember] protected decimal? exciseSum;
        [DataMember] protected decimal? exciseSumFC;
        [DataMember] protected decimal? expenditure;
        [DataMember] protected decimal? expenditureFC;
        [DataMember] protected decimal? factorWithCustoms;
        [DataMember] protected decimal? factorWithoutCustoms;
        [DataMember] protected decimal? fixCosts;
        [DataMember] protected decimal? fixCostsFC;
        [DataMember] protected decimal? fOBandIncludedCosts;
        [DataMember] protected decimal? fOBandIncludedCostsFC;
        [DataMember] protected string importLog;
        [DataMember] protected string inventoryUOM;
        [DataMember] protected BoYesNoEnum? inventoryValuation;
        [DataMember] protected string itemDescription;
        [DataMember] protected int? lineNumber;
        [DataMember] protected decimal? lineTotal;
        [DataMember] protected decimal? lineTotalFC;
        [DataMember] protected string number;
        [DataMember] protected string originalWarehouse;
        [DataMember] protected int? originLine;
        /// <summary>
        /// PriceList, VolumeUoM and the two weight unit codes use short?, and their setters compare
        /// with lifted != just like the decimal ones.
        /// </summary>
        [DataMember] protected short? priceList;
        [DataMember] protected string project;
        [DataMember] protected decimal? projectedCustoms;
        [DataMember] protected decimal? projectedCustomsFC;
        [DataMember] protected decimal? quantity;
        [DataMember] protected decimal? rate;
        [DataMember] protected string reference;
        [DataMember] protected int? releaseNumber;
        [DataMember] protected decimal? totalCosts;
        [DataMember] protected decimal? totalCostsFC;
        [DataMember] protected decimal? totalLineProjectedCustoms;
        [DataMember] protected decimal? totalVolume;
        [DataMember] protected decimal? variantCosts;
        [DataMember] protected decimal? variantCostsFC;
        [DataMember] protected string vatGroup;
        [DataMember] protected decimal? vatPercent;
        [DataMember] protected string vendorCode;
        [DataMember] protected decimal? volume;
        [DataMember] protected short? volumeUoM;
        [DataMember] protected string warehouse;
        [DataMember] protected decimal? warehousePrice;
        [DataMember] protected decimal? warehousePriceFC;
        [DataMember] protected decimal? weight1;
        [DataMember] protected short? weight1UnitCode;
        [DataMember] protected decimal? weight2;
        [DataMember] protected short? weight2UnitCode;

        /// <summary>
        /// Compares by reference through the object casts, so any == operator LandedCost may define
        /// is bypassed. Assigning the document neither marks the line dirty nor raises any
        /// notification, so re-attaching a deserialized line does not count as a change.
        /// </summary>
        internal LandedCost Doc { get => doc; set { if ((object)value != (object)doc) doc = value; } }
        /// <summary>
        /// Getter-only properties like this one expose values that callers cannot edit; only the
        /// full constructor or the serializer writes their fields, and reading them never triggers
        /// NotifyPropertyChanged.
        /// </summary>
        public decimal? AllocatedCostsLineTotal => allocatedCostsLineTotal;
        /// <summary>
        /// Setter pattern shared by most writable properties: the lifted != compares the nullable
        /// values, so setting 5m over null stores it and notifies, setting 5m again does nothing,
        /// and setting 5.00m over 5m also does nothing because decimal equality ignores scale,
        /// leaving the stored 5m unchanged.
        /// </summary>
        public decimal? AllocatedUnitCostsLineTotal { get => allocatedUnitCostsLineTotal; set { if (value != allocatedUnitCostsLineTotal) { allocatedUnitCostsLineTotal = value; NotifyPropertyChanged(); } } }
        public decimal? AllocatedUnitCostsLineTotalFC { get => allocatedUnitCostsLineTotalFC; set { if (value != allocatedUnitCostsLineTotalFC) { allocatedUnitCostsLineTotalFC = value; NotifyPropertyChanged(); } } }
        public BoYesNoEnum? AutomaticExpenditure { get => automaticExpenditure; set { if (value != automaticExpenditure) { automaticExpenditure = value; NotifyPropertyChanged(); } } }
        public decimal? BaseDocumentPrice { get => baseDocumentPrice; set { if (value != baseDocumentPrice) { baseDocumentPrice = value; NotifyPropertyChanged(); } } }
        /// <summary>
        /// Unlike the other setters this one has no equality check, so assigning the value the line
        /// already holds still marks it dirty and raises both notifications.
        /// </summary>
        public LandedCostBaseDocumentTypeEnum? BaseDocumentType { get => baseDocumentType; set { baseDocumentType = value; NotifyPropertyChanged(); } }
        public decimal? BaseDocumentValueLineTotal => baseDocumentValueLineTotal;
        public decimal? BaseDocumentValueLineTotalFC => baseDocumentValueLineTotalFC;
        public int? BaseEntry { get => baseEntry; set { if (value != baseEntry) { baseEntry = value; NotifyPropertyChanged(); } } }
        public int? BaseLine { get => baseLine; set { if (value != baseLine) { baseLine = value; NotifyPropertyChanged(); } } }
        /// <summary>
        /// For strings != compares contents, not references, so assigning an equal string held in a
        /// different instance is not a change; null versus an empty string is a change.
        /// </summary>
        public string BlockNumber { get => blockNumber; set { if (value != blockNumber) { blockNumber = value; NotifyPropertyChanged(); } } }
        public string CCDNumber { get => cCDNumber; set { if (value != cCDNumber) { cCDNumber = value; NotifyPropertyChanged(); } } }
        public string Currency { get => currency; set { if (value != currency) { currency = value; NotifyPropertyChanged(); } } }
        public decimal? Customs => customs;
        public BoYesNoEnum? CustomsAffectStock { get => customsAffectStock; set { if (value != customsAffectStock) { customsAffectStock = value; NotifyPropertyChanged(); } } }
        public decimal? CustomsCost { get => customsCost; set { if (value != customsCost) { customsCost = value; NotifyPropertyChanged(); } } }
        public decimal? CustomsCostFC { get => customsCostFC; set { if (value != customsCostFC) { customsCostFC = value; NotifyPropertyChanged(); } } }
        public decimal? CustomsFC => customsFC;
        public decimal? CustomsGroupRate => customsGroupRate;
        public decimal? CustomsValue { get => customsValue; set { if (value != customsValue) { customsValue = value; NotifyPropertyChanged(); } } }
        public decimal? CustomsValueFC { get => customsValueFC; set { if (value != customsValueFC) { customsValueFC = value; NotifyPropertyChanged(); } } }
        public decimal? CustomsVat { get => customsVat; set { if (value != customsVat) { customsVat = value; NotifyPropertyChanged(); } } }
        public BoYesNoEnum? CustomsVatAffectStock { get => customsVatAffectStock; set { if (value != customsVatAffectStock) { customsVatAffectStock = value; NotifyPropertyChanged(); } } }
        public decimal? CustomsVatFC { get => customsVatFC; set { if (value != customsVatFC) { customsVatFC = value; NotifyPropertyChanged(); } } }
        public string DistributionRule { get => distributionRule; set { if (value != distributionRule) { distributionRule = value; NotifyPropertyChanged(); } } }
        public string DistributionRule2 { get => distributionRule2; set { if (value != distributionRule2) { distributionRule2 = value; NotifyPropertyChanged(); } } }
        public string DistributionRule3 { get => distributionRule3; set { if (value != distributionRule3) { distributionRule3 = value; NotifyPropertyChanged(); } } }
        public string DistributionRule4 { get => distributionRule4; set { if (value != distributionRule4) { distributionRule4 = value; NotifyPropertyChanged(); } } }
        public string DistributionRule5 { get => distributionRule5; set { if (value != distributionRule5) { distributionRule5 = value; NotifyPropertyChanged(); } } }
        /// <summary>
        /// The document entry is exposed read-only; it is filled in only by the full constructor or
        /// by deserialization.
        /// </summary>
        public int? DocEntry => docEntry;
        public BoYesNoEnum? ExciseAffectStock { get => exciseAffectStock; set { if (value != exciseAffectStock) { exciseAffectStock = value; NotifyPropertyChanged(); } } }
        public decimal? ExciseSum { get => exciseSum; set { if (value != exciseSum) { exciseSum = value; NotifyPropertyChanged(); } } }
        public decimal? ExciseSumFC { get => exciseSumFC; set { if (value != exciseSumFC) { exciseSumFC = value; NotifyPropertyChanged(); } } }
        public decimal? Expenditure { get => expenditure; set { if (value != expenditure) { expenditure = value; NotifyPropertyChanged(); } } }
        public decimal? ExpenditureFC { get => expenditureFC; set { if (value != expenditureFC) { expenditureFC = value; NotifyPropertyChanged(); } } }
        /// <summary>
        /// The factor, fixed, FOB and variant cost values in this block are read-only and are never
        /// recalculated here; they stay as they were when constructed or deserialized.
        /// </summary>
        public decimal? FactorWithCustoms => factorWithCustoms;
        public decimal? FactorWithoutCustoms => factorWithoutCustoms;
        public decimal? FixCosts => fixCosts;
        public decimal? FixCostsFC => fixCostsFC;
        public decimal? FOBandIncludedCosts => fOBandIncludedCosts;
        public decimal? FOBandIncludedCostsFC => fOBandIncludedCostsFC;
        public string ImportLog { get => importLog; set { if (value != importLog) { importLog = value; NotifyPropertyChanged(); } } }
        public string InventoryUOM => inventoryUOM;
        public BoYesNoEnum? InventoryValuation { get => inventoryValuation; set { if (value != inventoryValuation) { inventoryValuation = value; NotifyPropertyChanged(); } } }
        public string ItemDescription => itemDescription;
        public int? LineNumber => lineNumber;
        public decimal? LineTotal => lineTotal;
        public decimal? LineTotalFC => lineTotalFC;
        public string Number => number;
        public string OriginalWarehouse => originalWarehouse;
        public int? OriginLine { get => originLine; set { if (value != originLine) { originLine = value; NotifyPropertyChanged(); } } }
        public short? PriceList { get => priceList; set { if (value != priceList) { priceList = value; NotifyPropertyChanged(); } } }
        public string Project { get => project; set { if (value != project) { project = value; NotifyPropertyChanged(); } } }
        public decimal? ProjectedCustoms { get => projectedCustoms; set { if (value != projectedCustoms) { projectedCustoms = value; NotifyPropertyChanged(); } } }
        public decimal? ProjectedCustomsFC { get => projectedCustomsFC; set { if (value != projectedCustomsFC) { projectedCustomsFC = value; NotifyPropertyChanged(); } } }
        /// <summary>
        /// Quantity follows the guarded pattern, so for example changing 10 to 12 marks the line
        /// dirty and notifies the document with the name Quantity, while writing 12 a second time
        /// has no effect.
        /// </summary>
        public decimal? Quantity { get => quantity; set { if (value != quantity) { quantity = value; NotifyPropertyChanged(); } } }
        public decimal? Rate => rate;
        public string Reference => reference;
        public int? ReleaseNumber => releaseNumber;
        public decimal? TotalCosts => totalCosts;
        public decimal? TotalCostsFC => totalCostsFC;
        public decimal? TotalLineProjectedCustoms => totalLineProjectedCustoms;
        public decimal? TotalVolume { get => totalVolume; set { if (value != totalVolume) { totalVolume = value; NotifyPropertyChanged(); } } }
        public decimal? VariantCosts => variantCosts;
        public decimal? VariantCostsFC => variantCostsFC;
        public string VatGroup { get => vatGroup; set { if (value != vatGroup) { vatGroup = value; NotifyPropertyChanged(); } } }
        public decimal? VatPercent => vatPercent;
        public string VendorCode => vendorCode;
        public decimal? Volume { get => volume; set { if (value != volume) { volume = value; NotifyPropertyChanged(); } } }
        public short? VolumeUoM { get => volumeUoM; set { if (value != volumeUoM) { volumeUoM = value; NotifyPropertyChanged(); } } }
        public string Warehouse { get => warehouse; set { if (value != warehouse) { warehouse = value; NotifyPropertyChanged(); } } }
        public decimal? WarehousePrice => warehousePrice;
        public decimal? WarehousePriceFC => warehousePriceFC;
        public decimal? Weight1 { get => weight1; set { if (value != weight1) { weight1 = value; NotifyPropertyChanged(); } } }
        public short? Weight1UnitCode { get => weight1UnitCode; set { if (value != weight1UnitCode) { weight1UnitCode = value; NotifyPropertyChanged(); } } }
        public decimal? Weight2 { get => weight2; set { if (value != weight2) { weight2 = value; NotifyPropertyChanged(); } } }
        public short? Weight2UnitCode { get => weight2UnitCode; set { if (value != weight2UnitCode) { weight2UnitCode = value; NotifyPropertyChanged(); } } }

        /// <summary>
        /// Leaves every field at its default: all nullable values null, dirty false and no owning
        /// document.
        /// </summary>
        public LandedCostItemLine() { }

        protected void OnDeserializedMethod(StreamingContext context)
        {
        }

        /// <summary>
        /// Takes one argument per backing field in declaration order plus the owning document, and
        /// assigns the fields directly instead of going through the property setters.
        /// </summary>
        public LandedCostItemLine(LandedCost doc, decimal? allocatedCostsLineTotal, decimal? allocatedUnitCostsLineTotal, decimal? allocatedUnitCostsLineTotalFC, BoYesNoEnum? automaticExpenditure, decimal? baseDocumentPrice, LandedCostBaseDocumentTypeEnum? baseDocumentType, decimal? baseDocumentValueLineTotal, decimal? baseDocumentValueLineTotalFC, int? baseEntry, int? baseLine, String blockNumber, string cCDNumber, string currency, decimal? customs, BoYesNoEnum? customsAffectStock, decimal? customsCost, decimal? customsCostFC, decimal? customsFC, decimal? customsGroupRate, decimal? customsValue, decimal? customsValueFC, decimal? customsVat, BoYesNoEnum? customsVatAffectStock, decimal? customsVatFC, string distributionRule, string distributionRule2, string distributionRule3, string distributionRule4, string distributionRule5, int? docEntry, BoYesNoEnum? exciseAffectStock, decimal? exciseSum, decimal? exciseSumFC, decimal? expenditure, decimal? expenditureFC, decimal? factorWithCustoms, decimal? factorWithoutCustoms, decimal? fixCosts, decimal? fixCostsFC, decimal? fOBandIncludedCosts, decimal? fOBandIncludedCostsFC, string importLog, string inventoryUOM, BoYesNoEnum? inventoryValuation, string itemDescription, int? lineNumber, decimal? lineTotal, decimal? lineTotalFC, string number, string originalWarehouse, int? originLine, short? priceList, string project, decimal? projectedCustoms, decimal? projectedCustomsFC, decimal? quantity, decimal? rate, string reference, int? releaseNumber, decimal? totalCosts, decimal? totalCostsFC, decimal? totalLineProjectedCustoms, decimal? totalVolume, decimal? variantCosts, decimal? variantCostsFC, string vatGroup, decimal? vatPercent, string vendorCode, decimal? volume, short? volumeUoM, string warehouse, decimal? warehousePrice, decimal? warehousePriceFC, decimal? weight1, short? weight1UnitCode, decimal? weight2, short? weight2UnitCode)
        {
            // Direct field assignment skips NotifyPropertyChanged, so a line built here starts
            // with dirty false and raises no events, even though doc is already set and would
            // otherwise receive change messages.
            this.doc = doc;
            this.allocatedCostsLineTotal = allocatedCostsLineTotal;
            this.allocatedUnitCostsLineTotal = allocatedUnitCostsLineTotal;
            this.allocatedUnitCostsLineTotalFC = allocatedUnitCostsLineTotalFC;
            this.automaticExpenditure = automaticExpenditure;
            this.baseDocumentPrice = baseDocumentPrice;
            this.baseDocumentType = baseDocumentType;
            this.baseDocumentValueLineTotal = baseDocumentValueLineTotal;
            this.baseDocumentValueLineTotalFC = baseDocumentValueLineTotalFC;
            this.baseEntry = baseEntry;
            this.baseLine = baseLine;
            this.blockNumber = blockNumber;
            this.cCDNumber = cCDNumber;
            this.currency = currency;
            this.customs = customs;
            this.customsAffectStock = customsAffectStock;
            this.customsCost = customsCost;
            this.customsCostFC = customsCostFC;
            this.customsFC = customsFC;
            this.customsGroupRate = customsGroupRate;
            this.customsValue = customsValue;
            this.customsValueFC = customsValueFC;
            this.customsVat = customsVat;
            this.customsVatAffectStock = customsVatAffectStock;
            this.customsVatFC = customsVatFC;
            this.distributionRule = distributionRule;
            this.distributionRule2 = distributionRule2;
            this.distributionRule3 = distributionRule3;
            this.distributionRule4 = distributionRule4;
            this.distributionRule5 = distributionRule5;
            this.docEntry = docEntry;
            this.exciseAffectStock = exciseAffectStock;
            this.exciseSum = exciseSum;
            this.exciseSumFC = exciseSumFC;
            this.expenditure = expenditure;
            this.expenditureFC = expenditureFC;
            this.factorWithCustoms = factorWithCustoms;
            this.factorWithoutCustoms = factorWithoutCustoms;
            this.fixCosts = fixCosts;
            this.fixCostsFC = fixCostsFC;
            this.fOBandIncludedCosts = fOBandIncludedCosts;
            this.fOBandIncludedCostsFC = fOBandIncludedCostsFC;
            this.importLog = importLog;
            this.inventoryUOM = inventoryUOM;
            this.inventoryValuation = inventoryValuation;
            this.itemDescription = itemDescription;
            this.lineNumber = lineNumber;
            this.lineTotal = lineTotal;
            this.lineTotalFC = lineTotalFC;
            this.number = number;
            this.originalWarehouse = originalWarehouse;
            this.originLine = originLine;
            this.priceList = priceList;
            this.project = project;
            this.projectedCustoms = projectedCustoms;
            this.projectedCustomsFC = projectedCustomsFC;
            this.quantity = quantity;
            this.rate = rate;
            this.reference = reference;
            this.releaseNumber = releaseNumber;
            this.totalCosts = totalCosts;
            this.totalCostsFC = totalCostsFC;
            this.totalLineProjectedCustoms = totalLineProjectedCustoms;
            this.totalVolume = totalVolume;
            this.variantCosts = variantCosts;
            this.variantCostsFC = variantCostsFC;
            this.vatGroup = vatGroup;
            this.vatPercent = vatPercent;
            this.vendorCode = vendorCode;
            this.volume = volume;
            this.volumeUoM = volumeUoM;
            this.warehouse = warehouse;
            this.warehousePrice = warehousePrice;
            this.warehousePriceFC = warehousePriceFC;
            this.weight1 = weight1;
            this.weight1UnitCode = weight1UnitCode;
            this.weight2 = weight2;
            this.weight2UnitCode = weight2UnitCode;
        }

        #region PropertyChanged
        /// <summary>
        /// Raised once for each accepted property change, before the owning document is told;
        /// handlers attached here fire whether or not the line belongs to a document.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Central change hook called by every property setter. CallerMemberName fills in the
        /// calling property's name, so a call from the Quantity setter reports Quantity without
        /// passing it explicitly. Steps run in a fixed order: the dirty flag first, then listeners
        /// on this line, then the owning document.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            // Set before any handler runs, so listeners on the line or the document already see
            // the line as dirty when they are called.
            dirty = true;
            // The null-conditional call skips the event when nobody has subscribed, instead of
            // invoking a null delegate.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            // Lets the owning document react to line edits; it is skipped while doc is null, which
            // happens after the parameterless constructor or after deserialization until Doc is
            // assigned. The same property name passed to PropertyChanged is carried here together
            // with the line itself.
            doc?.OnItemLineChanged(new LineChangedEventArgs<LandedCostItemLine>(this, propertyName));
        }
        #endregion PropertyChanged
    }
}
