/*
 * Holds one batch or serial number record (dates, serial numbers, location, notes, quantity, base
 * line number) as a serializable, bindable object. Each public setter raises PropertyChanged only
 * when the incoming value differs from the stored field, and every such change also sets the
 * serialized dirty flag through NotifyPropertyChanged. The three date setters keep only the
 * calendar date before comparing. The constructor and the Doc property write fields directly, so
 * neither marks the item dirty nor raises events.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.ComponentModel;
namespace BRAVOVO.Client {
    #region BatchNumberItem
    [DataContract]
    public class BatchNumberItem : INotifyPropertyChanged {
        /// <summary>
        /// Not marked DataMember, so this reference is left out of data contract serialization.
        /// </summary>
        protected object doc;
        [DataMember]
        protected DateTime? addmisionDate;
        [DataMember]
        protected int baseLineNumber;
        [DataMember]
        protected string batchNumber;
        [DataMember]
        protected bool dirty;
        [DataMember]
        protected DateTime? expiryDate;
        [DataMember]
        protected string internalSerialNumber;
        [DataMember]
        protected string location;
        [DataMember]
        protected string manufacturerSerialNumber;
        [DataMember]
        protected DateTime? manufacturingDate;
        [DataMember]
        protected string notes;
        [DataMember]
        protected decimal quantity;

        public BatchNumberItem() { }
        /// <summary>
        /// Assigns fields directly rather than through the setters, so dates keep any time part, no
        /// events fire and dirty stays false.
        /// </summary>
        public BatchNumberItem(object doc, DateTime? addmisionDate, int baseLineNumber, string batchNumber, DateTime? expiryDate, string internalSerialNumber, string location, string manufacturerSerialNumber, DateTime? manufacturingDate, string notes, decimal quantity)
        {
            this.doc = doc;
            this.addmisionDate = addmisionDate;
            this.baseLineNumber = baseLineNumber;
            this.batchNumber = batchNumber;
            this.expiryDate = expiryDate;
            this.internalSerialNumber = internalSerialNumber;
            this.location = location;
            this.manufacturerSerialNumber = manufacturerSerialNumber;
            this.manufacturingDate = manufacturingDate;
            this.notes = notes;
            this.quantity = quantity;
        }
        /// <summary>
        /// Changing the owner neither raises PropertyChanged nor sets dirty.
        /// </summary>
        internal object Doc
        {
            get
            {
                return doc;
            }
            set
            {
                if (value != doc)
                {
                    this.doc = value;
                }
            }
        }
        /// <summary>
        /// MemberwiseClone is shallow: the copy shares the doc reference, keeps the current dirty
        /// flag and keeps the same PropertyChanged delegate, so existing subscribers also hear
        /// changes made to the clone.
        /// </summary>
        public BatchNumberItem Clone()
        {
            return (BatchNumberItem)this.MemberwiseClone();
        }

        public DateTime? AddmisionDate
        {
            get
            {
                return addmisionDate;
            }
            set
            {
                // Drops the time of day before comparing, so a value at 14:30 is stored as
                // midnight of that day, and a later value on the same day at 09:00 compares equal
                // and raises nothing.
                value = value != null ? value.Value.Date : (DateTime?)null;
                if (value != addmisionDate)
                {
                    this.addmisionDate = value;
                    this.NotifyPropertyChanged("AddmisionDate");
                }
            }
        }

        public int BaseLineNumber
        {
            get
            {
                return baseLineNumber;
            }
            set
            {
                if (value != baseLineNumber)
                {
                    this.baseLineNumber = value;
                    this.NotifyPropertyChanged("BaseLineNumber");
                }
            }
        }

        public string BatchNumber
        {
            get
            {
                return batchNumber;
            }
            set
            {
                // String != compares contents ordinally, so assigning an equal but distinct string
                // instance is not treated as a change.
                if (value != batchNumber)
                {
                    this.batchNumber = value;
                    this.NotifyPropertyChanged("BatchNumber");
                }
            }
        }

        public DateTime? ExpiryDate
        {
            get
            {
                return expiryDate;
            }
            set
            {
                // Same date-only normalization as AddmisionDate, so an expiry is stored without
                // any time part.
                value = value != null ? value.Value.Date : (DateTime?)null;
                if (value != expiryDate)
                {
                    this.expiryDate = value;
                    this.NotifyPropertyChanged("ExpiryDate");
                }
            }
        }

        public string InternalSerialNumber
        {
            get
            {
                return internalSerialNumber;
            }
            set
            {
                if (value != internalSerialNumber)
                {
                    this.internalSerialNumber = value;
                    this.NotifyPropertyChanged("InternalSerialNumber");
                }
            }
        }

        public string Location
        {
            get
            {
                return location;
            }
            set
            {
                if (value != location)
                {
                    this.location = value;
                    this.NotifyPropertyChanged("Location");
                }
            }
        }

        public string ManufacturerSerialNumber
        {
            get
            {
                return manufacturerSerialNumber;
            }
            set
            {
                if (value != manufacturerSerialNumber)
                {
                    this.manufacturerSerialNumber = value;
                    this.NotifyPropertyChanged("ManufacturerSerialNumber");
                }
            }
        }

        public DateTime? ManufacturingDate
        {
            get
            {
                return manufacturingDate;
            }
            set
            {
                // Same date-only normalization as AddmisionDate.
                value = value != null ? value.Value.Date : (DateTime?)null;
                if (value != manufacturingDate)
                {
                    this.manufacturingDate = value;
                    this.NotifyPropertyChanged("ManufacturingDate");
                }
            }
        }

        public string Notes
        {
            get
            {
                return notes;
            }
            set
            {
                if (value != notes)
                {
                    this.notes = value;
                    this.NotifyPropertyChanged("Notes");
                }
            }
        }

        public decimal Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                // Decimal comparison ignores scale: 1.0m and 1.00m are equal, so no event fires
                // and the previously stored scale is kept.
                if (value != quantity)
                {
                    this.quantity = value;
                    this.NotifyPropertyChanged("Quantity");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every caller in this class passes the name explicitly, so the CallerMemberName default
        /// is not relied on here.
        /// </summary>
        protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string propertyName = "")
        {
            // Marks the item modified before notifying, so handlers already see dirty as true.
            this.dirty = true;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    #endregion
}
