/*
 * Holds one bin allocation for a stock transfer line: the bin, the quantity, the action type and
 * links back to a line number and a serial or batch line. Setters that change a value mark the
 * allocation dirty and raise PropertyChanged. Unlike the line, it does not forward changes to the
 * owning document; Doc only stores a reference to the owner. Clone gives a shallow copy.
 */
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BRAVOVO.Client.Models;

namespace BRAVOVO.Client
{
  [DataContract]
  public class StockTransferLineBinAllocation : INotifyPropertyChanged
  {
    /// <summary>
    /// Not a data member, so a deserialized allocation has no document until Doc is set.
    /// </summary>
    protected StockTransfer doc;
    [DataMember]
    protected bool dirty;
    [DataMember]
    protected BoYesNoEnum allowNegativeQuantity;
    [DataMember]
    protected int baseLineNumber;
    [DataMember]
    protected int binAbsEntry;
    [DataMember]
    protected BinActionTypeEnum? binActionType;
    [DataMember]
    protected decimal quantity;
    [DataMember]
    protected int? serialAndBatchNumbersBaseLine;

    /// <summary>
    /// Constructors assign fields directly and raise no notifications.
    /// </summary>
    public StockTransferLineBinAllocation() {}
    public StockTransferLineBinAllocation(StockTransfer doc, BoYesNoEnum allowNegativeQuantity, int baseLineNumber, int binAbsEntry, BinActionTypeEnum? binActionType, decimal quantity, int? serialAndBatchNumbersBaseLine)
    {
    this.doc = doc;
      this.allowNegativeQuantity = allowNegativeQuantity;
      this.baseLineNumber = baseLineNumber;
      this.binAbsEntry = binAbsEntry;
      this.binActionType = binActionType;
      this.quantity = quantity;
      this.serialAndBatchNumbersBaseLine = serialAndBatchNumbersBaseLine;
    }
    /// <summary>
    /// MemberwiseClone copies every field, including doc, dirty and the PropertyChanged delegate,
    /// so the copy starts with the original's subscribers.
    /// </summary>
    public StockTransferLineBinAllocation Clone()
     {
      return (StockTransferLineBinAllocation)MemberwiseClone();
     }
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Only marks dirty and raises the local event; the owning line or document hears of the change
    /// only if it subscribes here.
    /// </summary>
    protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
      dirty = true;
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    /// <summary>
    /// Assignment just stores the reference; it triggers no notification.
    /// </summary>
    internal StockTransfer Doc { get => doc; set { if (value != doc) { doc = value;
    } } }
    public BoYesNoEnum AllowNegativeQuantity
    {
      get => allowNegativeQuantity;
      set { if (value != allowNegativeQuantity) { allowNegativeQuantity = value; NotifyPropertyChanged("AllowNegativeQuantity"); } }
    }
    public int BaseLineNumber
    {
      get => baseLineNumber;
      set { if (value != baseLineNumber) { baseLineNumber = value; NotifyPropertyChanged("BaseLineNumber"); } }
    }
    public int BinAbsEntry
    {
      get => binAbsEntry;
      set { if (value != binAbsEntry) { binAbsEntry = value; NotifyPropertyChanged("BinAbsEntry"); } }
    }
    public BinActionTypeEnum? BinActionType
    {
      get => binActionType;
      set { if (value != binActionType) { binActionType = value; NotifyPropertyChanged("BinActionType"); } }
    }
    public decimal Quantity
    {
      get => quantity;
      // Assigning the current value again does nothing; only a changed quantity marks the
      // allocation dirty and notifies listeners.
      set { if (value != quantity) { quantity = value; NotifyPropertyChanged("Quantity"); } }
    }
    public int? SerialAndBatchNumbersBaseLine
    {
      get => serialAndBatchNumbersBaseLine;
      set { if (value != serialAndBatchNumbersBaseLine) { serialAndBatchNumbersBaseLine = value; NotifyPropertyChanged("SerialAndBatchNumbersBaseLine"); } }
    }
  }
}
