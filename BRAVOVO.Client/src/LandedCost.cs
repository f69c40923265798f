/*
 * Holds one landed-cost document as a serializable, change-notifying model and sends it through an
 * injected client when saved. Editable header values raise PropertyChanged only when the new value
 * differs from the stored one. Totals, identifiers and computed amounts have no setter, so they
 * arrive only through the full constructor or deserialization. Both line collections carry a
 * back-reference to this document, set by the constructors and again after deserialization, so
 * that line edits can surface as CostLineChanged or ItemLineChanged. Save picks add or update from
 * docEntry and needs the client to be set first, because the client is not serialized.
 */
using System;
using System.Runtime.Serialization;
using BRAVOVO.Client.Models;

namespace BRAVOVO.Client
{
    /// <summary>
    /// Only fields marked DataMember take part in serialization, so the client reference and the
    /// event subscribers are left out of the serialized data.
    /// </summary>
    [DataContract]
    public class LandedCost : TelviTix.DataContractSerializable<LandedCost>, System.ComponentModel.INotifyPropertyChanged, ISupportsAttachments
    {
        /// <summary>
        /// This is not a data member, so it is not serialized and is null after deserialization
        /// until BRAVOVO is set. Save dereferences it on both paths.
        /// </summary>
        protected INonTransactableSb1Client bravovo;
        /// <summary>
        /// Header values are nullable, so null means not set rather than zero, and assigning null
        /// to a field that is already null changes nothing and raises no event.
        /// </summary>
        [DataMember] protected decimal? actualCustoms;
        [DataMember] protected decimal? actualCustomsFC;
        [DataMember] protected decimal? amountToBalance;
        [DataMember] protected decimal? amountToBalanceFC;
        [DataMember] protected decimal? beforeTax;
        [DataMember] protected decimal? beforeTaxFC;
        [DataMember] protected string billofLadingNumber;
        [DataMember] protected string broker;
        [DataMember] protected string brokerName;
        [DataMember] protected LandedCostDocStatusEnum? closedDocument;
        [DataMember] protected BoYesNoEnum? customsAffectsInventory;
        /// <summary>
        /// Save routes on this value: a positive number selects update, while null, zero or a
        /// negative number selects add.
        /// </summary>
        [DataMember] protected int? docEntry;
        [DataMember] protected string documentCurrency;
        [DataMember] protected decimal? documentRate;
        [DataMember] protected DateTime? dueDate;
        [DataMember] protected string fileNumber;
        [DataMember] protected string journalRemarks;
        /// <summary>
        /// Save returns this on the update path, so it must hold a value by then.
        /// </summary>
        [DataMember] protected int? landedCostNumber;
        [DataMember] protected DateTime? postingDate;
        [DataMember] protected decimal? projectedCustoms;
        [DataMember] protected decimal? projectedCustomsFC;
        [DataMember] protected string reference;
        [DataMember] protected string remarks;
        [DataMember] protected short? series;
        [DataMember] protected decimal? tax1;
        [DataMember] protected decimal? tax1FC;
        [DataMember] protected decimal? tax2;
        [DataMember] protected decimal? tax2FC;
        [DataMember] protected decimal? total;
        [DataMember] protected decimal? totalFC;
        [DataMember] protected decimal? totalFreightCharges;
        [DataMember] protected decimal? totalFreightChargesFC;
        [DataMember] protected int? transactionNumber;
        [DataMember] protected short? transportType;
        [DataMember] protected string vendorCode;
        [DataMember] protected string vendorName;
        /// <summary>
        /// These initializers give a parameterless instance empty collections. The full constructor
        /// later replaces attachments even with null, but replaces the two line collections only
        /// when the argument is non-null.
        /// </summary>
        [DataMember] protected Attachments attachments = new Attachments();
        [DataMember] protected LandedCostCostLines landedCostCostLines = new LandedCostCostLines();
        [DataMember] protected LandedCostItemLines landedCostItemLines = new LandedCostItemLines();

        /// <summary>
        /// Links both default line collections to this document so that changes made on the lines
        /// can reach this document's events.
        /// </summary>
        public LandedCost()
        {
            landedCostCostLines.Doc = this;
            landedCostItemLines.Doc = this;
        }

        /// <summary>
        /// Repeats the constructor's linking once the data members are restored, so a deserialized
        /// document has its collections pointing back at itself just like a newly built one.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserializedMethod(StreamingContext context)
        {
            landedCostCostLines.Doc = this;
            landedCostItemLines.Doc = this;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the collections are linked before the
        /// client is stored.
        /// </summary>
        public LandedCost(INonTransactableSb1Client bravovo) : this()
        {
            this.bravovo = bravovo;
        }

        /// <summary>
        /// Chains through the client constructor, so the default collections are already linked
        /// here and may then be replaced by the arguments.
        /// </summary>
        public LandedCost(INonTransactableSb1Client bravovo, decimal? actualCustoms, decimal? actualCustomsFC, decimal? amountToBalance, decimal? amountToBalanceFC, Attachments attachments, decimal? beforeTax, decimal? beforeTaxFC, string billofLadingNumber, string broker, string brokerName, LandedCostDocStatusEnum? closedDocument, BoYesNoEnum? customsAffectsInventory, int? docEntry, string documentCurrency, decimal? documentRate, DateTime? dueDate, string fileNumber, string journalRemarks, LandedCostCostLines landedCostCostLines, LandedCostItemLines landedCostItemLines, int? landedCostNumber, DateTime? postingDate, decimal? projectedCustoms, decimal? projectedCustomsFC, string reference, string remarks, short? series, decimal? tax1, decimal? tax1FC, decimal? tax2, decimal? tax2FC, decimal? total, decimal? totalFC, decimal? totalFreightCharges, decimal? totalFreightChargesFC, int? transactionNumber, short? transportType, string vendorCode, string vendorName) : this(bravovo)
        {
            this.bravovo = bravovo;
            this.actualCustoms = actualCustoms;
            this.actualCustomsFC = actualCustomsFC;
            this.amountToBalance = amountToBalance;
            this.amountToBalanceFC = amountToBalanceFC;
            // Assigned as passed, so a null argument leaves Attachments returning null.
            this.attachments = attachments;
            this.beforeTax = beforeTax;
            this.beforeTaxFC = beforeTaxFC;
            this.billofLadingNumber = billofLadingNumber;
            this.broker = broker;
            this.brokerName = brokerName;
            this.closedDocument = closedDocument;
            this.customsAffectsInventory = customsAffectsInventory;
            this.docEntry = docEntry;
            this.documentCurrency = documentCurrency;
            this.documentRate = documentRate;
            this.dueDate = dueDate;
            this.fileNumber = fileNumber;
            this.journalRemarks = journalRemarks;
            // A null argument keeps the empty default collection from this(), while a supplied one
            // is adopted and re-pointed at this document. For example, passing null cost lines and
            // a filled item-line collection leaves an empty cost-line collection and links the
            // given item lines.
            if (landedCostCostLines != null) { this.landedCostCostLines = landedCostCostLines; landedCostCostLines.Doc = this; }
            if (landedCostItemLines != null) { this.landedCostItemLines = landedCostItemLines; landedCostItemLines.Doc = this; }
            this.landedCostNumber = landedCostNumber;
            this.postingDate = postingDate;
            this.projectedCustoms = projectedCustoms;
            this.projectedCustomsFC = projectedCustomsFC;
            this.reference = reference;
            this.remarks = remarks;
            this.series = series;
            this.tax1 = tax1;
            this.tax1FC = tax1FC;
            this.tax2 = tax2;
            this.tax2FC = tax2FC;
            this.total = total;
            this.totalFC = totalFC;
            this.totalFreightCharges = totalFreightCharges;
            this.totalFreightChargesFC = totalFreightChargesFC;
            this.transactionNumber = transactionNumber;
            this.transportType = transportType;
            this.vendorCode = vendorCode;
            this.vendorName = vendorName;
        }

        /// <summary>
        /// Not serialized and raises no PropertyChanged. It is protected internal, so only this
        /// assembly and subclasses can attach the client that Save uses.
        /// </summary>
        protected internal INonTransactableSb1Client BRAVOVO
        {
            get { return bravovo; }
            set
            {
                if (value != bravovo)
                {
                    bravovo = value;
                }
            }
        }

        /// <summary>
        /// Each setter compares before assigning, so writing the current value is a no-op without
        /// an event. For example, setting 10 twice in a row raises PropertyChanged once.
        /// </summary>
        public decimal? ActualCustoms
        {
            get { return actualCustoms; }
            set
            {
                if (value != actualCustoms)
                {
                    actualCustoms = value;
                    NotifyPropertyChanged("ActualCustoms");
                }
            }
        }

        /// <summary>
        /// The foreign-currency variants are stored independently of their local counterparts, and
        /// nothing in this class converts between them using DocumentRate.
        /// </summary>
        public decimal? ActualCustomsFC
        {
            get { return actualCustomsFC; }
            set
            {
                if (value != actualCustomsFC)
                {
                    actualCustomsFC = value;
                    NotifyPropertyChanged("ActualCustomsFC");
                }
            }
        }

        /// <summary>
        /// There is no setter, so within this class the value comes only from the full constructor
        /// or from deserialization.
        /// </summary>
        public decimal? AmountToBalance
        {
            get { return amountToBalance; }
        }

        public decimal? AmountToBalanceFC
        {
            get { return amountToBalanceFC; }
        }

        public Attachments Attachments
        {
            get { return attachments; }
        }

        public decimal? BeforeTax
        {
            get { return beforeTax; }
        }

        public decimal? BeforeTaxFC
        {
            get { return beforeTaxFC; }
        }

        public string BillofLadingNumber
        {
            get { return billofLadingNumber; }
            set
            {
                if (value != billofLadingNumber)
                {
                    billofLadingNumber = value;
                    NotifyPropertyChanged("BillofLadingNumber");
                }
            }
        }

        public string Broker
        {
            get { return broker; }
            set
            {
                if (value != broker)
                {
                    broker = value;
                    NotifyPropertyChanged("Broker");
                }
            }
        }

        public string BrokerName
        {
            get { return brokerName; }
            set
            {
                if (value != brokerName)
                {
                    brokerName = value;
                    NotifyPropertyChanged("BrokerName");
                }
            }
        }

        public LandedCostDocStatusEnum? ClosedDocument
        {
            get { return closedDocument; }
            set
            {
                if (value != closedDocument)
                {
                    closedDocument = value;
                    NotifyPropertyChanged("ClosedDocument");
                }
            }
        }

        public BoYesNoEnum? CustomsAffectsInventory
        {
            get { return customsAffectsInventory; }
            set
            {
                if (value != customsAffectsInventory)
                {
                    customsAffectsInventory = value;
                    NotifyPropertyChanged("CustomsAffectsInventory");
                }
            }
        }

        /// <summary>
        /// Read-only here, while Save reads the underlying field to choose update (positive) over
        /// add.
        /// </summary>
        public int? DocEntry
        {
            get { return docEntry; }
        }

        public string DocumentCurrency
        {
            get { return documentCurrency; }
            set
            {
                if (value != documentCurrency)
                {
                    documentCurrency = value;
                    NotifyPropertyChanged("DocumentCurrency");
                }
            }
        }

        public decimal? DocumentRate
        {
            get { return documentRate; }
            set
            {
                if (value != documentRate)
                {
                    documentRate = value;
                    NotifyPropertyChanged("DocumentRate");
                }
            }
        }

        public DateTime? DueDate
        {
            get { return dueDate; }
            set
            {
                if (value != dueDate)
                {
                    dueDate = value;
                    NotifyPropertyChanged("DueDate");
                }
            }
        }

        public string FileNumber
        {
            get { return fileNumber; }
            set
            {
                if (value != fileNumber)
                {
                    fileNumber = value;
                    NotifyPropertyChanged("FileNumber");
                }
            }
        }

        public string JournalRemarks
        {
            get { return journalRemarks; }
            set
            {
                if (value != journalRemarks)
                {
                    journalRemarks = value;
                    NotifyPropertyChanged("JournalRemarks");
                }
            }
        }

        /// <summary>
        /// Returns the collection linked to this document, and only the constructors can replace
        /// it.
        /// </summary>
        public LandedCostCostLines LandedCostCostLines
        {
            get { return landedCostCostLines; }
        }

        public LandedCostItemLines LandedCostItemLines
        {
            get { return landedCostItemLines; }
        }

        public int? LandedCostNumber
        {
            get { return landedCostNumber; }
        }

        public DateTime? PostingDate
        {
            get { return postingDate; }
            set
            {
                if (value != postingDate)
                {
                    postingDate = value;
                    NotifyPropertyChanged("PostingDate");
                }
            }
        }

        public decimal? ProjectedCustoms
        {
            get { return projectedCustoms; }
        }

        public decimal? ProjectedCustomsFC
        {
            get { return projectedCustomsFC; }
        }

        public string Reference
        {
            get { return reference; }
            set
            {
                if (value != reference)
                {
                    reference = value;
                    NotifyPropertyChanged("Reference");
                }
            }
        }

        public string Remarks
        {
            get { return remarks; }
            set
            {
                if (value != remarks)
                {
                    remarks = value;
                    NotifyPropertyChanged("Remarks");
                }
            }
        }

        public short? Series
        {
            get { return series; }
            set
            {
                if (value != series)
                {
                    series = value;
                    NotifyPropertyChanged("Series");
                }
            }
        }

        public decimal? Tax1
        {
            get { return tax1; }
            set
            {
                if (value != tax1)
                {
                    tax1 = value;
                    NotifyPropertyChanged("Tax1");
                }
            }
        }

        public decimal? Tax1FC
        {
            get { return tax1FC; }
            set
            {
                if (value != tax1FC)
                {
                    tax1FC = value;
                    NotifyPropertyChanged("Tax1FC");
                }
            }
        }

        public decimal? Tax2
        {
            get { return tax2; }
            set
            {
                if (value != tax2)
                {
                    tax2 = value;
                    NotifyPropertyChanged("Tax2");
                }
            }
        }

        public decimal? Tax2FC
        {
            get { return tax2FC; }
            set
            {
                if (value != tax2FC)
                {
                    tax2FC = value;
                    NotifyPropertyChanged("Tax2FC");
                }
            }
        }

        public decimal? Total
        {
            get { return total; }
        }

        public decimal? TotalFC
        {
            get { return totalFC; }
        }

        public decimal? TotalFreightCharges
        {
            get { return totalFreightCharges; }
        }

        public decimal? TotalFreightChargesFC
        {
            get { return totalFreightChargesFC; }
        }

        public int? TransactionNumber
        {
            get { return transactionNumber; }
        }

        public short? TransportType
        {
            get { return transportType; }
            set
            {
                if (value != transportType)
                {
                    transportType = value;
                    NotifyPropertyChanged("TransportType");
                }
            }
        }

        public string VendorCode
        {
            get { return vendorCode; }
            set
            {
                if (value != vendorCode)
                {
                    vendorCode = value;
                    NotifyPropertyChanged("VendorCode");
                }
            }
        }

        public string VendorName
        {
            get { return vendorName; }
            set
            {
                if (value != vendorName)
                {
                    vendorName = value;
                    NotifyPropertyChanged("VendorName");
                }
            }
        }

        /// <summary>
        /// Returns the document number: the stored LandedCostNumber on update, or the result of
        /// IpfAdd on add. BRAVOVO must be set before calling.
        /// </summary>
        public virtual int Save()
        {
            // Both conditions matter because a null docEntry or a value of 0 or less counts as not
            // yet stored. For example, docEntry 42 takes the update path, while 0 or null takes
            // the add path.
            if (docEntry != null && docEntry > 0)
            {
                // The client is detached from this document while IpfUpdate runs, so BRAVOVO reads
                // null during the call. The client is restored afterwards, even if IpfUpdate
                // throws.
                var noUpdate = bravovo;
                bravovo = null;
                try { noUpdate.IpfUpdate(this); }
                finally { bravovo = noUpdate; }

                // The update result is the stored LandedCostNumber rather than anything from
                // IpfUpdate, and .Value throws InvalidOperationException when that number is null.
                return landedCostNumber.Value;
            }
            else
            {
                // On this path BRAVOVO stays attached during the call, and the returned number is
                // whatever IpfAdd returns.
                return bravovo.IpfAdd(this);
            }
        }

        #region INotifyPropertyChanged Members
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised when a cost line reports a change, because
        /// LandedCostCostLine.NotifyPropertyChanged calls OnCostLineChanged through its doc
        /// reference.
        /// </summary>
        public event LineChangedEventHandler<LandedCostCostLine> CostLineChanged;
        /// <summary>
        /// Raised through OnItemLineChanged with this document as the sender.
        /// </summary>
        public event LineChangedEventHandler<LandedCostItemLine> ItemLineChanged;

        /// <summary>
        /// Virtual so that subclasses can intercept every header notification. The null-conditional
        /// invoke makes it a no-op when nobody has subscribed.
        /// </summary>
        protected internal virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
            { PropertyChanged?.Invoke(this, args); }
        /// <summary>
        /// Entry point for cost lines: internal access lets lines in this assembly raise this
        /// document's event, with the document as the sender.
        /// </summary>
        protected internal void OnCostLineChanged(LineChangedEventArgs<LandedCostCostLine> args)
            { CostLineChanged?.Invoke(this, args); }
        protected internal void OnItemLineChanged(LineChangedEventArgs<LandedCostItemLine> args)
            { ItemLineChanged?.Invoke(this, args); }

        /// <summary>
        /// The setters pass the name explicitly, so the CallerMemberName default only applies when
        /// a member calls this without an argument.
        /// </summary>
        protected virtual void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string propertyName = "") => OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        #endregion
    }
}
