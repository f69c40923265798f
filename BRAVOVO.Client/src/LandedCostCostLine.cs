/*
 * Represents one cost line of a landed-cost document as a serializable, change-notifying model.
 * Each editable setter raises PropertyChanged only when the value changes, marks the line dirty
 * and forwards the change to the owning document as CostLineChanged when a document is attached.
 * The owner reference is not a data member, so it is set through the Doc property or the full
 * constructor rather than restored from serialized data.
 */
using System.Runtime.Serialization;
using BRAVOVO.Client.Models;

namespace BRAVOVO.Client
{
    [DataContract]
    public class LandedCostCostLine : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Not a DataMember, and null on a line built with the parameterless constructor until Doc
        /// is set; until then, edits raise only the line's own event.
        /// </summary>
        protected LandedCost doc;
        [DataMember] protected LandedCostAllocationByEnum? allocationBy;
        [DataMember] protected decimal? amount;
        [DataMember] protected decimal? amountFC;
        [DataMember] protected LCCostTypeEnum? costType;
        /// <summary>
        /// Serialized with the line and set by every notifying setter, and nothing in this class
        /// clears it.
        /// </summary>
        [DataMember] protected bool dirty;
        [DataMember] protected int? docEntry;
        [DataMember] protected decimal? factor;
        [DataMember] protected BoYesNoEnum? includeForCustoms;
        [DataMember] protected string landedCostCode;
        [DataMember] protected decimal? openAmount;
        [DataMember] protected decimal? openAmountFC;

        /// <summary>
        /// Internal, so only code in this assembly can attach the line to a document, and assigning
        /// raises no notification.
        /// </summary>
        internal LandedCost Doc
        {
            get { return doc; }
            set
            {
                if (value != doc)
                {
                    doc = value;
                }
            }
        }

        public LandedCostAllocationByEnum? AllocationBy
        {
            get { return allocationBy; }
            set
            {
                if (value != allocationBy)
                {
                    allocationBy = value;
                    NotifyPropertyChanged("AllocationBy");
                }
            }
        }

        public decimal? Amount
        {
            get { return amount; }
            set
            {
                if (value != amount)
                {
                    amount = value;
                    NotifyPropertyChanged("Amount");
                }
            }
        }

        public decimal? AmountFC
        {
            get { return amountFC; }
            set
            {
                if (value != amountFC)
                {
                    amountFC = value;
                    NotifyPropertyChanged("AmountFC");
                }
            }
        }

        public LCCostTypeEnum? CostType
        {
            get { return costType; }
            set
            {
                if (value != costType)
                {
                    costType = value;
                    NotifyPropertyChanged("CostType");
                }
            }
        }

        /// <summary>
        /// DocEntry, Factor, OpenAmount and OpenAmountFC have no setter and get their values from
        /// the full constructor or deserialization.
        /// </summary>
        public int? DocEntry
        {
            get { return docEntry; }
        }

        public decimal? Factor
        {
            get { return factor; }
        }

        public BoYesNoEnum? IncludeForCustoms
        {
            get { return includeForCustoms; }
            set
            {
                if (value != includeForCustoms)
                {
                    includeForCustoms = value;
                    NotifyPropertyChanged("IncludeForCustoms");
                }
            }
        }

        public string LandedCostCode
        {
            get { return landedCostCode; }
            set
            {
                if (value != landedCostCode)
                {
                    landedCostCode = value;
                    NotifyPropertyChanged("LandedCostCode");
                }
            }
        }

        public decimal? OpenAmount
        {
            get { return openAmount; }
        }

        public decimal? OpenAmountFC
        {
            get { return openAmountFC; }
        }

        public LandedCostCostLine()
        {
        }

        protected void OnDeserializedMethod(StreamingContext context)
        {
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one attaches the owner at once. Because the
        /// fields are assigned directly and bypass the setters, no events fire and dirty stays
        /// false.
        /// </summary>
        public LandedCostCostLine(LandedCost doc, LandedCostAllocationByEnum? allocationBy, decimal? amount, decimal? amountFC, LCCostTypeEnum? costType, int? docEntry, decimal? factor, BoYesNoEnum? includeForCustoms, string landedCostCode, decimal? openAmount, decimal? openAmountFC)
        {
            this.doc = doc;
            this.allocationBy = allocationBy;
            this.amount = amount;
            this.amountFC = amountFC;
            this.costType = costType;
            this.docEntry = docEntry;
            this.factor = factor;
            this.includeForCustoms = includeForCustoms;
            this.landedCostCode = landedCostCode;
            this.openAmount = openAmount;
            this.openAmountFC = openAmountFC;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The order matters: dirty is set before any handler runs, so a PropertyChanged subscriber
        /// already sees the line as modified, and the document event follows with this line and the
        /// property name.
        /// </summary>
        protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string propertyName = "")
        {
            dirty = true;
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            // A detached line skips the document event here without failing.
            doc?.OnCostLineChanged(new LineChangedEventArgs<LandedCostCostLine>(this, propertyName));
        }
    }
}
