/*
 * Represents one payment installment of a Document, defined by either a percentage or a total,
 * with the other value derived from the document's DocTotal, SubTotal and VatSum. When the
 * document applies tax on the first installment, installment 1 carries the whole VatSum and the
 * shares are measured against SubTotal. Setting one value clears the other. When the installments
 * then add up to 100% or to DocTotal, this installment takes the remainder so rounding leftovers
 * land on it. Without a document, the derived values are null.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using BRAVOVO.Client.Models;

namespace BRAVOVO.Client
{
    [DataContract()]
    public class Installment : INotifyPropertyChanged
    {
        protected Document doc;

        [DataMember()] protected bool dirty = false;
        [DataMember()] protected DateTime? dueDate;
        [DataMember()] protected Int32? dunningLevel;
        [DataMember()] protected int installmentId;
        [DataMember()] protected DateTime? lastDunningDate;
        [DataMember()] protected BoYesNoEnum paymentOrdered;
        [DataMember()] protected decimal? percentage;
        [DataMember()] protected decimal? total;

        public Installment() { }

        public Installment
        (
            Document doc,
            DateTime? dueDate,
            Int32? dunningLevel,
            int installmentId,
            DateTime? lastDunningDate,
            BoYesNoEnum paymentOrdered,
            decimal? percentage,
            decimal? total
        )
        {
            this.doc = doc;

            this.dueDate = dueDate;
            this.dunningLevel = dunningLevel;
            this.installmentId = installmentId;
            this.lastDunningDate = lastDunningDate;
            this.paymentOrdered = paymentOrdered;
            this.percentage = percentage;
            this.total = total;
        }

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

        public Installment Clone()
        {
            return (Installment)this.MemberwiseClone();
        }

        public DateTime? DueDate
        {
            get
            {
                // The getter writes into the field without notifying, lazily copying the
                // document's due date for a single 100% installment. A null percentage never
                // equals 100.
                if (!dueDate.HasValue && percentage == 100 && doc != null) dueDate = doc.DocDueDate;
                return this.dueDate;
            }
            set
            {
                // Time of day is dropped, so assigning 10:30 on the already stored date compares
                // equal and raises nothing.
                value = value?.Date;
                if (value != this.dueDate)
                {
                    this.dueDate = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public Int32? DunningLevel
        {
            get { return this.dunningLevel; }
            set
            {
                if (value != this.dunningLevel)
                {
                    this.dunningLevel = value;
                    NotifyPropertyChanged();
                }
            }
        }

        public int InstallmentId
        {
            get { return this.installmentId; }
            // Assignments here neither notify nor set dirty.
            protected internal set { this.installmentId = value; }
        }

        public DateTime? LastDunningDate
        {
            get { return this.lastDunningDate; }
        }

        public BoYesNoEnum PaymentOrdered
        {
            get { return this.paymentOrdered; }
        }

        public decimal? Percentage
        {
            get
            {
                // A stored percentage wins and is rounded half away from zero, e.g. 33.335 becomes
                // 33.34.
                if (this.percentage.HasValue) return Math.Round(percentage.Value, 2, MidpointRounding.AwayFromZero);
                else if (doc != null && total.HasValue)
                {
                    // Without first-installment tax the share is total over DocTotal, e.g. 250 of
                    // 1000 gives 25.00.
                    if (doc.ApplyTaxOnFirstInstallment == BoYesNoEnum.tNO) return Math.Round(total.Value / doc.DocTotal * 100, 2, MidpointRounding.AwayFromZero);
                    else
                        if (1 == installmentId) return Math.Round((total.Value - doc.VatSum) / doc.SubTotal * 100, 2, MidpointRounding.AwayFromZero);
                    else return Math.Round(total.Value / doc.SubTotal * 100, 2, MidpointRounding.AwayFromZero);
                }
                else return null;
            }
            set
            {
                // The guard compares against the derived, rounded getter, so assigning the
                // percentage already implied by a stored total changes nothing.
                if (value != this.Percentage)
                {
                    if (value.HasValue)
                    {
                        this.percentage = value;
                        total = null;
                        // Sum skips nulls. If all percentages reach exactly 100, the total becomes
                        // DocTotal minus the other totals. For example, 33.33, 33.33 and 33.34 of
                        // 100 leaves this one 33.34.
                        if (doc != null && 100 == doc.Installments.Sum(item => item.Percentage)) this.total = doc.DocTotal - doc.Installments.Sum(item => item != this ? item.Total : 0);
                    }
                    else this.percentage = null;
                    NotifyPropertyChanged();
                    // Both are raised because either change alters the other derived value.
                    NotifyPropertyChanged(nameof(Total));
                }
            }
        }

        protected internal void SetPercentage(decimal p)
        {
            // Clearing total first makes the setter's comparison use only the stored percentage,
            // not one derived from the old total.
            total = null;
            Percentage = p;
        }

        public decimal? Total
        {
            get
            {
                // A stored total wins over any percentage-based value.
                if (total.HasValue) return Math.Round(this.total.Value, 2, MidpointRounding.AwayFromZero);
                else if (doc != null && percentage.HasValue)
                {
                    if (doc.ApplyTaxOnFirstInstallment == BoYesNoEnum.tNO) return Math.Round(percentage.Value * doc.DocTotal / 100, 2, MidpointRounding.AwayFromZero);
                    else
                        if (1 == installmentId) return Math.Round(percentage.Value * doc.SubTotal / 100, 2, MidpointRounding.AwayFromZero) + doc.VatSum;
                    else return Math.Round(percentage.Value * doc.SubTotal / 100, 2, MidpointRounding.AwayFromZero);
                }
                else return null;
            }
            set
            {
                if (value != this.Total)
                {
                    if (value.HasValue)
                    {
                        this.total = value;
                        percentage = null;
                        // If the totals match DocTotal, this installment takes 100 minus the other
                        // percentages. Otherwise the percentage derived from the new total is
                        // stored, which is null without a document.
                        if (doc != null && doc.DocTotal == doc.Installments.Sum(item => item.Total)) this.percentage = 100 - doc.Installments.Sum(item => item != this ? item.Percentage : 0);
                        else percentage = Percentage;
                    }
                    else this.total = null;
                    NotifyPropertyChanged();
                    NotifyPropertyChanged(nameof(Percentage));
                }
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        protected internal void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // Any notified change sets the serialized dirty flag, which nothing in this class
            // clears.
            dirty = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
