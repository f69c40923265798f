/*
 * Holds one bin allocation for a document line: an allow-negative flag, a base line number, a bin
 * entry, a quantity and an optional serial/batch base line. Every field except the owning document
 * is a data member, so a deserialized allocation has no document until Doc is assigned. Each
 * public setter writes and notifies only when the value differs. NotifyPropertyChanged both raises
 * PropertyChanged and sets the serialized dirty flag, which nothing in this class resets.
 */
using BRAVOVO.Client.Models;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BRAVOVO.Client
{
    [DataContract()]
    public class DocumentLineBinAllocation : INotifyPropertyChanged
    {
        [DataMember()] protected BoYesNoEnum allowNegativeQuantity;
        [DataMember()] protected int baseLineNumber;
        [DataMember()] protected int binAbsEntry;
        [DataMember()] protected bool dirty = false;
        /// <summary>
        /// No DataMember here, so the back-reference is lost in serialization and stays null until
        /// the Doc setter is used.
        /// </summary>
        protected Document doc;
        [DataMember()] protected decimal quantity;
        [DataMember()] protected Int32? serialAndBatchNumbersBaseLine;

        public DocumentLineBinAllocation() { }

        public DocumentLineBinAllocation
        (
            Document doc,
            BoYesNoEnum allowNegativeQuantity,
            int baseLineNumber,
            int binAbsEntry,
            decimal quantity,
            Int32? serialAndBatchNumbersBaseLine
        )
        {
            this.doc = doc;

            this.allowNegativeQuantity = allowNegativeQuantity;
            this.baseLineNumber = baseLineNumber;
            this.binAbsEntry = binAbsEntry;
            this.quantity = quantity;
            this.serialAndBatchNumbersBaseLine = serialAndBatchNumbersBaseLine;
        }

        /// <summary>
        /// The setter raises no notification and leaves dirty alone, so attaching an allocation to
        /// a document does not mark it as changed.
        /// </summary>
        internal Document Doc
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

        /// <summary>
        /// The copy is shallow: it shares the same document, keeps the current dirty value and
        /// copies the event's delegate, so the original's subscribers also hear the clone's
        /// changes.
        /// </summary>
        public DocumentLineBinAllocation Clone()
        {
            return (DocumentLineBinAllocation)this.MemberwiseClone();
        }

        public BoYesNoEnum AllowNegativeQuantity
        {
            get { return this.allowNegativeQuantity; }
            set
            {
                // Assigning the current value is a no-op: no event is raised and dirty stays as it
                // was.
                if (value != this.allowNegativeQuantity)
                {
                    this.allowNegativeQuantity = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public int BaseLineNumber
        {
            get { return this.baseLineNumber; }
            set
            {
                if (value != this.baseLineNumber)
                {
                    this.baseLineNumber = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public int BinAbsEntry
        {
            get { return this.binAbsEntry; }
            set
            {
                if (value != this.binAbsEntry)
                {
                    this.binAbsEntry = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public decimal Quantity
        {
            get { return this.quantity; }
            set
            {
                if (value != this.quantity)
                {
                    this.quantity = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public Int32? SerialAndBatchNumbersBaseLine
        {
            get { return this.serialAndBatchNumbersBaseLine; }
            set
            {
                if (value != this.serialAndBatchNumbersBaseLine)
                {
                    this.serialAndBatchNumbersBaseLine = value;
                    NotifyPropertyChanged();
                }
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling setter's name, so the Quantity setter raises
        /// "Quantity" without passing it.
        /// </summary>
        protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            dirty = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
