/*
 * Represents one line of a stock transfer document: the item, the source and target warehouses,
 * quantities, pricing and cost-distribution fields, plus its batch, serial and bin allocation
 * collections and its user-defined fields. Each setter that changes a value goes through
 * NotifyPropertyChanged, which marks the line dirty, raises PropertyChanged and forwards a
 * LineChangedEventArgs to the owning StockTransfer when one is attached. Changes inside the
 * UserFields collection reach the same path through UserFields_PropertyChanged, so that
 * subscription is re-made whenever the collection is replaced or deserialized. Assigning Doc
 * passes the owner down to the child collections. It can also load the "WTR1" user field
 * definitions.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BRAVOVO.Client.Models;

namespace BRAVOVO.Client
{
  [DataContract]
  public class StockTransferLine: INotifyPropertyChanged, ISupportsUserFields
  {
    /// <summary>
    /// The owning document is not a data member, so after deserialization it stays null until Doc
    /// is assigned; until then, changes mark the line dirty and raise PropertyChanged but reach no
    /// document.
    /// </summary>
    protected StockTransfer doc;
    [DataMember]
    protected int? baseEntry;
    [DataMember]
    protected int? baseLine;
    [DataMember]
    protected InvBaseDocTypeEnum? baseType;
    [DataMember]
    protected string currency;
    [DataMember]
    protected decimal? discountPercent;
    [DataMember]
    protected string distributionRule;
    [DataMember]
    protected string distributionRule2;
    [DataMember]
    protected string distributionRule3;
    [DataMember]
    protected string distributionRule4;
    [DataMember]
    protected string distributionRule5;
    [DataMember]
    protected int? docEntry;
    /// <summary>
    /// Set by NotifyPropertyChanged on any real change and serialized with the line; nothing in
    /// this class clears it.
    /// </summary>
    [DataMember]
    protected bool dirty;
    /// <summary>
    /// The four factor fields are public, so writing them directly skips the Factor setters: no
    /// PropertyChanged, no dirty flag, no document notification.
    /// </summary>
    [DataMember]
    public decimal? factor;
    [DataMember]
    public decimal? factor2;
    [DataMember]
    public decimal? factor3;
    [DataMember]
    public decimal? factor4;
    [DataMember]
    protected string fromWarehouseCode;
    [DataMember]
    protected decimal? inventoryQuantity;
    [DataMember]
    protected string itemCode;
    [DataMember]
    protected string itemDescription;
    [DataMember]
    protected int? lineNum;
    [DataMember]
    protected string measureUnit;
    [DataMember]
    protected decimal? price;
    [DataMember]
    protected string projectCode;
    [DataMember]
    protected decimal? quantity;
    [DataMember]
    protected decimal? rate;
    [DataMember]
    protected decimal? remainingOpenInventoryQuantity;
    [DataMember]
    protected decimal? remainingOpenQuantity;
    [DataMember]
    protected string serialNumber;
    [DataMember]
    protected decimal? unitPrice;
    [DataMember]
    protected decimal? unitsOfMeasurment;
    [DataMember]
    protected string uoMCode;
    [DataMember]
    protected int? uoMEntry;
    [DataMember]
    protected BoYesNoEnum? useBaseUnits;
    [DataMember]
    protected string vendorNum;
    [DataMember]
    protected int visualOrder;
    [DataMember]
    protected string warehouseCode;
    /// <summary>
    /// Child collections start non-empty as objects so the getters below return a collection rather
    /// than null; the full constructor replaces them only when given a non-null instance.
    /// </summary>
    [DataMember]
    protected BatchNumbers batchNumbers = new BatchNumbers();
    [DataMember]
    protected StockTransferLineBinAllocations binAllocations = new StockTransferLineBinAllocations();
    [DataMember]
    protected SerialNumbers serialNumbers = new SerialNumbers();
    /// <summary>
    /// Not itself a data member; it is serialized through the UserFields property, whose setter
    /// subscribes this line to the collection's changes.
    /// </summary>
    protected UserFields userFields = new UserFields();

    /// <summary>
    /// Subscribes to the default empty collection so user field edits mark this line dirty and are
    /// relayed.
    /// </summary>
    public StockTransferLine()
    {
      userFields.PropertyChanged += UserFields_PropertyChanged;
    }
    /// <summary>
    /// Deserialization may already have subscribed through the UserFields setter; removing once and
    /// adding once leaves exactly one handler either way, because removing an unattached handler
    /// does nothing.
    /// </summary>
    [OnDeserialized]
    protected void OnDeserializedMethod(StreamingContext context)
    {
      userFields.PropertyChanged -= UserFields_PropertyChanged;
      userFields.PropertyChanged += UserFields_PropertyChanged;
    }
    /// <summary>
    /// Assigns fields directly, so it raises no notifications and does not go through the Doc
    /// setter; user field definitions are therefore not loaded here. The non-nullable
    /// discountPercent argument is stored in the nullable field.
    /// </summary>
    public StockTransferLine(StockTransfer doc, int? baseEntry, int? baseLine, InvBaseDocTypeEnum? baseType, BatchNumbers batchNumbers, StockTransferLineBinAllocations binAllocations, string currency, decimal discountPercent, string distributionRule, string distributionRule2, string distributionRule3, string distributionRule4, string distributionRule5, int? docEntry, bool dirty, decimal? factor, decimal? factor2, decimal? factor3, decimal? factor4, string fromWarehouseCode, decimal? inventoryQuantity, string itemCode, string itemDescription, int? lineNum, string measureUnit, decimal? price, string projectCode, decimal? quantity, decimal? rate, decimal? remainingOpenInventoryQuantity, decimal? remainingOpenQuantity, string serialNumber, SerialNumbers serialNumbers, decimal? unitPrice, decimal? unitsOfMeasurment, string uoMCode, int? uoMEntry, BoYesNoEnum? useBaseUnits, UserFields userFields, string vendorNum, int visualOrder, string warehouseCode)
    {
      this.doc = doc;      
      this.baseEntry = baseEntry;
      this.baseLine = baseLine;
      this.baseType = baseType;
      if (batchNumbers != null) this.batchNumbers = batchNumbers;
      if (binAllocations != null) this.binAllocations = binAllocations;
      this.currency = currency;
      this.discountPercent = discountPercent;
      this.distributionRule = distributionRule;
      this.distributionRule2 = distributionRule2;
      this.distributionRule3 = distributionRule3;
      this.distributionRule4 = distributionRule4;
      this.distributionRule5 = distributionRule5;
      this.docEntry = docEntry;
      this.dirty = dirty;
      this.factor = factor;
      this.factor2 = factor2;
      this.factor3 = factor3;
      this.factor4 = factor4;
      this.fromWarehouseCode = fromWarehouseCode;
      this.inventoryQuantity = inventoryQuantity;
      this.itemCode = itemCode;
      this.itemDescription = itemDescription;
      this.lineNum = lineNum;
      this.measureUnit = measureUnit;
      this.price = price;
      this.projectCode = projectCode;
      this.quantity = quantity;
      this.rate = rate;
      this.remainingOpenInventoryQuantity = remainingOpenInventoryQuantity;
      this.remainingOpenQuantity = remainingOpenQuantity;
      this.serialNumber = serialNumber;
      if (serialNumbers != null) this.serialNumbers = serialNumbers;
      this.unitPrice = unitPrice;
      this.unitsOfMeasurment = unitsOfMeasurment;
      this.uoMCode = uoMCode;
      this.uoMEntry = uoMEntry;
      this.useBaseUnits = useBaseUnits;
      if (userFields != null) this.userFields = userFields;
      this.vendorNum = vendorNum;
      this.visualOrder = visualOrder;
      this.warehouseCode = warehouseCode;

      // Needed because doc was set through the field, not the Doc property, which would otherwise
      // pass it to the children.
      this.batchNumbers.Doc = doc;
      this.serialNumbers.Doc = doc;
      this.binAllocations.Doc = doc;
      // Subscribes to whichever collection is kept, the caller's or the default.
      this.userFields.PropertyChanged += UserFields_PropertyChanged;
    }
    /// <summary>
    /// Relays a user field change under that field's property name, so it also sets dirty and
    /// reaches the document.
    /// </summary>
    protected void UserFields_PropertyChanged(Object source, PropertyChangedEventArgs args)
      => NotifyPropertyChanged(args.PropertyName);
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Order: dirty first, then local listeners, then the document; with no document attached the
    /// last step is skipped.
    /// </summary>
    protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
      dirty = true;
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      doc?.OnLineChanged(new LineChangedEventArgs<StockTransferLine>(this, propertyName));
    }
    /// <summary>
    /// Acts only when the reference changes. Assigning null also clears the children's document.
    /// User field definitions are loaded only when the line has no user fields yet, so existing
    /// values are never replaced.
    /// </summary>
    internal StockTransfer Doc { get => doc; set { if (value != doc) { doc = value;
            batchNumbers.Doc = doc;
            serialNumbers.Doc = doc;
            binAllocations.Doc = doc;
            if (doc?.BRAVOVO != null) 
      {
      // A null collection counts as empty. Replacing it through the UserFields setter raises no
      // notification and leaves dirty unchanged.
      if ((userFields?.Count ?? 0) == 0) UserFields = new UserFields(doc.BRAVOVO.UFDataGetDef("WTR1"));
      }
} } }
    public int? BaseEntry
    {
      get => baseEntry;
      // Each setter compares first, so assigning an equal value neither notifies nor dirties the
      // line; for nullable values null equals null, but null to 0 counts as a change and notifies.
      set { if (value != baseEntry) { baseEntry = value; NotifyPropertyChanged("BaseEntry"); } }
    }
    public int? BaseLine
    {
      get => baseLine;
      set { if (value != baseLine) { baseLine = value; NotifyPropertyChanged("BaseLine"); } }
    }
    public InvBaseDocTypeEnum? BaseType
    {
      get => baseType;
      set { if (value != baseType) { baseType = value; NotifyPropertyChanged("BaseType"); } }
    }
    /// <summary>
    /// The collections are exposed by reference without a setter; edits made inside them do not
    /// pass through this line's NotifyPropertyChanged.
    /// </summary>
    public BatchNumbers BatchNumbers => batchNumbers;
    public StockTransferLineBinAllocations BinAllocations => binAllocations;
    public string Currency
    {
      get => currency;
      set { if (value != currency) { currency = value; NotifyPropertyChanged("Currency"); } }
    }
    public decimal? DiscountPercent
    {
      get => discountPercent;
      set { if (value != discountPercent) { discountPercent = value; NotifyPropertyChanged("DiscountPercent"); } }
    }
    public string DistributionRule
    {
      get => distributionRule;
      set { if (value != distributionRule) { distributionRule = value; NotifyPropertyChanged("DistributionRule"); } }
    }
    public string DistributionRule2
    {
      get => distributionRule2;
      set { if (value != distributionRule2) { distributionRule2 = value; NotifyPropertyChanged("DistributionRule2"); } }
    }
    public string DistributionRule3
    {
      get => distributionRule3;
      set { if (value != distributionRule3) { distributionRule3 = value; NotifyPropertyChanged("DistributionRule3"); } }
    }
    public string DistributionRule4
    {
      get => distributionRule4;
      set { if (value != distributionRule4) { distributionRule4 = value; NotifyPropertyChanged("DistributionRule4"); } }
    }
    public string DistributionRule5
    {
      get => distributionRule5;
      set { if (value != distributionRule5) { distributionRule5 = value; NotifyPropertyChanged("DistributionRule5"); } }
    }
    /// <summary>
    /// Read-only here; the value comes only from the constructor or deserialization, like LineNum,
    /// the remaining open quantities and UoMCode.
    /// </summary>
    public int? DocEntry => docEntry;
    public decimal? Factor
    {
      get => factor;
      set { if (value != factor) { factor = value; NotifyPropertyChanged("Factor"); } }
    }
    public decimal? Factor2
    {
      get => factor2;
      set { if (value != factor2) { factor2 = value; NotifyPropertyChanged("Factor2"); } }
    }
    public decimal? Factor3
    {
      get => factor3;
      set { if (value != factor3) { factor3 = value; NotifyPropertyChanged("Factor3"); } }
    }
    public decimal? Factor4
    {
      get => factor4;
      set { if (value != factor4) { factor4 = value; NotifyPropertyChanged("Factor4"); } }
    }
    public string FromWarehouseCode
    {
      get => fromWarehouseCode;
      set { if (value != fromWarehouseCode) { fromWarehouseCode = value; NotifyPropertyChanged("FromWarehouseCode"); } }
    }
    public decimal? InventoryQuantity
    {
      get => inventoryQuantity;
      set { if (value != inventoryQuantity) { inventoryQuantity = value; NotifyPropertyChanged("InventoryQuantity"); } }
    }
    public string ItemCode
    {
      get => itemCode;
      set { if (value != itemCode) { itemCode = value; NotifyPropertyChanged("ItemCode"); } }
    }
    public string ItemDescription
    {
      get => itemDescription;
      set { if (value != itemDescription) { itemDescription = value; NotifyPropertyChanged("ItemDescription"); } }
    }
    public int? LineNum => lineNum;
    public string MeasureUnit
    {
      get => measureUnit;
      set { if (value != measureUnit) { measureUnit = value; NotifyPropertyChanged("MeasureUnit"); } }
    }
    public decimal? Price
    {
      get => price;
      set { if (value != price) 
      {
      this.price = value; NotifyPropertyChanged("Price");
} } }
    public string ProjectCode
    {
      get => projectCode;
      set { if (value != projectCode) { projectCode = value; NotifyPropertyChanged("ProjectCode"); } }
    }
    public decimal? Quantity
    {
      get => quantity;
      set { if (value != quantity) { quantity = value; NotifyPropertyChanged("Quantity"); } }
    }
    public decimal? Rate
    {
      get => rate;
      set { if (value != rate) 
      { 
      this.rate = value; NotifyPropertyChanged("Rate");
} } }
    public decimal? RemainingOpenInventoryQuantity => remainingOpenInventoryQuantity;
    public decimal? RemainingOpenQuantity => remainingOpenQuantity;
    public string SerialNumber
    {
      get => serialNumber;
      set { if (value != serialNumber) { serialNumber = value; NotifyPropertyChanged("SerialNumber"); } }
    }
    public SerialNumbers SerialNumbers => serialNumbers;
    public decimal? UnitPrice
    {
      get => unitPrice;
      set { if (value != unitPrice) { unitPrice = value; NotifyPropertyChanged("UnitPrice"); } }
    }
    public decimal? UnitsOfMeasurment
    {
      get => unitsOfMeasurment;
      set { if (value != unitsOfMeasurment) { unitsOfMeasurment = value; NotifyPropertyChanged("UnitsOfMeasurment"); } }
    }
    /// <summary>
    /// Stays as loaded even when UoMEntry is changed, since no setter here updates it.
    /// </summary>
    public string UoMCode => uoMCode;
    public int? UoMEntry
    {
      get => uoMEntry;
      set { if (value != uoMEntry) 
      {
      uoMEntry = value; NotifyPropertyChanged("UoMEntry");
} } }
    public BoYesNoEnum? UseBaseUnits
    {
      get => useBaseUnits;
      set { if (value != useBaseUnits) { useBaseUnits = value; NotifyPropertyChanged("UseBaseUnits"); } }
    }
    /// <summary>
    /// Serialized member with a protected setter; the serializer can assign it, and the setter then
    /// subscribes to the new collection.
    /// </summary>
    [DataMember]
    public BRAVOVO.Client.Models.UserFields UserFields
    {
      get => userFields;
      // Does not compare values or raise PropertyChanged, unlike the other setters.
      protected set { userFields = value;
      userFields.PropertyChanged += UserFields_PropertyChanged;
      }
    }
    public string VendorNum
    {
      get => vendorNum;
      set { if (value != vendorNum) { vendorNum = value; NotifyPropertyChanged("VendorNum"); } }
    }
    /// <summary>
    /// The setter raises no notification and leaves dirty unchanged; it is writable only from
    /// within the assembly or from subclasses.
    /// </summary>
    public int VisualOrder 
    { 
      get => visualOrder; 
      protected internal set => visualOrder = value; 
    }
    public string WarehouseCode
    {
      get => warehouseCode;
      set 
      { if (value != warehouseCode) 
        {
        warehouseCode = value; NotifyPropertyChanged("WarehouseCode");
        }
      }
    }
  }
}
