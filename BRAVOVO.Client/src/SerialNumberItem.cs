/*
 * Holds one serial-numbered stock item's identifiers, batch, location, notes, quantity and five
 * calendar dates as a data contract, and raises PropertyChanged when a public setter receives a
 * different value. Every public setter compares before it writes, so assigning the current value
 * neither notifies nor sets the dirty flag. The date setters drop the time of day first, so dates
 * are stored and compared as whole days. NotifyPropertyChanged sets dirty before raising the
 * event, and dirty is a serialized member, so the flag travels with the serialized object.
 */
namespace BRAVOVO.Client
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;

    [DataContract]
    public class SerialNumberItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Has no DataMember attribute, so data-contract serialization leaves it out and a
        /// deserialized item has a null doc until Doc is set.
        /// </summary>
        protected object doc;
        [DataMember]
        protected string batchID;
        /// <summary>
        /// Set to true by NotifyPropertyChanged and never cleared in this class; both constructors
        /// leave it false.
        /// </summary>
        [DataMember]
        protected bool dirty;
        [DataMember]
        protected DateTime? expiryDate;
        [DataMember]
        protected string internalSerialNumber;
        [DataMember]
        protected string location;
        [DataMember]
        protected DateTime? manufactureDate;
        [DataMember]
        protected string manufacturerSerialNumber;
        [DataMember]
        protected string notes;
        [DataMember]
        protected decimal quantity;
        [DataMember]
        protected DateTime? receptionDate;
        [DataMember]
        protected int systemSerialNumber;
        [DataMember]
        protected DateTime? warrantyEnd;
        [DataMember]
        protected DateTime? warrantyStart;

        /// <summary>
        /// All fields keep their defaults: null strings and dates, zero quantity and zero system
        /// serial number.
        /// </summary>
        public SerialNumberItem()
        {
        }

        /// <summary>
        /// Writes the fields directly rather than through the setters, so dates keep their time of
        /// day, no event is raised and dirty stays false.
        /// </summary>
        public SerialNumberItem(object doc, string batchID, DateTime? expiryDate, string internalSerialNumber, string location, DateTime? manufactureDate, string manufacturerSerialNumber, string notes, decimal quantity, DateTime? receptionDate, int systemSerialNumber, DateTime? warrantyEnd, DateTime? warrantyStart)
        {
            this.doc = doc;
            this.batchID = batchID;
            this.expiryDate = expiryDate;
            this.internalSerialNumber = internalSerialNumber;
            this.location = location;
            this.manufactureDate = manufactureDate;
            this.manufacturerSerialNumber = manufacturerSerialNumber;
            this.notes = notes;
            this.quantity = quantity;
            this.receptionDate = receptionDate;
            this.systemSerialNumber = systemSerialNumber;
            this.warrantyEnd = warrantyEnd;
            this.warrantyStart = warrantyStart;
        }

        internal object Doc
        {
            get => this.doc;
            set
            {
                // Compares by reference, and unlike the public setters it neither raises
                // PropertyChanged nor sets dirty.
                if (value != this.doc)
                {
                    this.doc = value;
                }
            }
        }

        /// <summary>
        /// The copy is shallow: it shares the same doc reference, copies the dirty flag, and copies
        /// the event's delegate, so handlers attached to the original also receive the clone's
        /// notifications.
        /// </summary>
        public SerialNumberItem Clone() => (SerialNumberItem) base.MemberwiseClone();

        public string BatchID
        {
            get => this.batchID;
            set
            {
                // String inequality compares content, so an equal string in a different instance
                // does not notify, while null and an empty string count as different.
                if (value != this.batchID)
                {
                    this.batchID = value;
                    this.NotifyPropertyChanged("BatchID");
                }
            }
        }

        public DateTime? ExpiryDate
        {
            get => this.expiryDate;
            set
            {
                // Drops the time of day, so a value at 14:30 on some day becomes midnight of that
                // day; null stays null.
                DateTime? nullable = (value == null) ? null : new DateTime?(value.GetValueOrDefault().Date);
                // After these two assignments, value and nullable both hold the truncated value,
                // which is what gets compared and stored.
                value = nullable;
                nullable = value;
                DateTime? expiryDate = this.expiryDate;
                // True when exactly one side is null or both have values that differ; when both
                // are null it is false. Example: stored midnight and a new value at 09:00 on the
                // same day truncates to the same midnight, so nothing changes and no event is
                // raised.
                if ((nullable.HasValue == expiryDate.HasValue) ? ((nullable.HasValue ? (nullable.GetValueOrDefault() != expiryDate.GetValueOrDefault()) : false) ? true : false) : true)
                {
                    this.expiryDate = value;
                    this.NotifyPropertyChanged("ExpiryDate");
                }
            }
        }

        public string InternalSerialNumber
        {
            get => this.internalSerialNumber;
            set
            {
                if (value != this.internalSerialNumber)
                {
                    this.internalSerialNumber = value;
                    this.NotifyPropertyChanged("InternalSerialNumber");
                }
            }
        }

        public string Location
        {
            get => this.location;
            set
            {
                if (value != this.location)
                {
                    this.location = value;
                    this.NotifyPropertyChanged("Location");
                }
            }
        }

        public DateTime? ManufactureDate
        {
            get => this.manufactureDate;
            set
            {
                // Same whole-day truncation and null-aware comparison as ExpiryDate.
                DateTime? nullable = (value == null) ? null : new DateTime?(value.GetValueOrDefault().Date);
                value = nullable;
                nullable = value;
                DateTime? manufactureDate = this.manufactureDate;
                if ((nullable.HasValue == manufactureDate.HasValue) ? ((nullable.HasValue ? (nullable.GetValueOrDefault() != manufactureDate.GetValueOrDefault()) : false) ? true : false) : true)
                {
                    this.manufactureDate = value;
                    this.NotifyPropertyChanged("ManufactureDate");
                }
            }
        }

        public string ManufacturerSerialNumber
        {
            get => this.manufacturerSerialNumber;
            set
            {
                if (value != this.manufacturerSerialNumber)
                {
                    this.manufacturerSerialNumber = value;
                    this.NotifyPropertyChanged("ManufacturerSerialNumber");
                }
            }
        }

        public string Notes
        {
            get => this.notes;
            set
            {
                if (value != this.notes)
                {
                    this.notes = value;
                    this.NotifyPropertyChanged("Notes");
                }
            }
        }

        public decimal Quantity
        {
            get => this.quantity;
            set
            {
                // Decimal comparison is numeric, so 1.0 and 1.00 are equal; assigning a value that
                // differs only in scale keeps the old stored value and raises nothing.
                if (value != this.quantity)
                {
                    this.quantity = value;
                    this.NotifyPropertyChanged("Quantity");
                }
            }
        }

        public DateTime? ReceptionDate
        {
            get => this.receptionDate;
            set
            {
                // Same whole-day truncation and null-aware comparison as ExpiryDate.
                DateTime? nullable = (value == null) ? null : new DateTime?(value.GetValueOrDefault().Date);
                value = nullable;
                nullable = value;
                DateTime? receptionDate = this.receptionDate;
                if ((nullable.HasValue == receptionDate.HasValue) ? ((nullable.HasValue ? (nullable.GetValueOrDefault() != receptionDate.GetValueOrDefault()) : false) ? true : false) : true)
                {
                    this.receptionDate = value;
                    this.NotifyPropertyChanged("ReceptionDate");
                }
            }
        }

        public int SystemSerialNumber
        {
            get => this.systemSerialNumber;
            set
            {
                // A plain integer comparison; zero is the default for an item built without the
                // full constructor.
                if (value != this.systemSerialNumber)
                {
                    this.systemSerialNumber = value;
                    this.NotifyPropertyChanged("SystemSerialNumber");
                }
            }
        }

        public DateTime? WarrantyEnd
        {
            get => this.warrantyEnd;
            set
            {
                // Same whole-day truncation and null-aware comparison as ExpiryDate. Nothing here
                // checks that WarrantyEnd falls after WarrantyStart.
                DateTime? nullable = (value == null) ? null : new DateTime?(value.GetValueOrDefault().Date);
                value = nullable;
                nullable = value;
                DateTime? warrantyEnd = this.warrantyEnd;
                if ((nullable.HasValue == warrantyEnd.HasValue) ? ((nullable.HasValue ? (nullable.GetValueOrDefault() != warrantyEnd.GetValueOrDefault()) : false) ? true : false) : true)
                {
                    this.warrantyEnd = value;
                    this.NotifyPropertyChanged("WarrantyEnd");
                }
            }
        }

        public DateTime? WarrantyStart
        {
            get => this.warrantyStart;
            set
            {
                // Same whole-day truncation and null-aware comparison as ExpiryDate.
                DateTime? nullable = (value == null) ? null : new DateTime?(value.GetValueOrDefault().Date);
                value = nullable;
                nullable = value;
                DateTime? warrantyStart = this.warrantyStart;
                if ((nullable.HasValue == warrantyStart.HasValue) ? ((nullable.HasValue ? (nullable.GetValueOrDefault() != warrantyStart.GetValueOrDefault()) : false) ? true : false) : true)
                {
                    this.warrantyStart = value;
                    this.NotifyPropertyChanged("WarrantyStart");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every setter in this class passes its property name explicitly, so the CallerMemberName
        /// default is used only if a derived type calls this with no argument.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Marked dirty even when no handler is attached, so the flag records changes made
            // through the setters whether or not anything listens.
            this.dirty = true;
            // Without this check, raising the event with no subscribers would throw a
            // NullReferenceException.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
