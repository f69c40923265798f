/*
 * Holds the value of one user-defined field, described by a Field, together with the key of the
 * matching entry in that field's ValidValues, and keeps the two in step. Writes through Value
 * convert the input according to the field's type and sub-type, then look up the matching
 * valid-value key. Writes through ValidValue go the other way, from key to value. Every change
 * raises PropertyChanged for "Value" and "ValidValue" and also for "U_" plus the field name, which
 * an owning collection listens for.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TelviTix;

namespace BRAVOVO.Client.Models
{
    [DataContract]
    public class UserField : ICloneable, ICloneable<UserField>, INotifyPropertyChanged
    {
        [DataMember]
        protected Field field;

        [DataMember]
        protected Object value;

        [DataMember]
        protected String validValue;

        /// <summary>
        /// Leaves field null, so any setter that reads field.Type or field.Name throws until a
        /// field is present, for example after deserialization.
        /// </summary>
        public UserField() { }

        public UserField(Field field) { this.field = field; }

        /// <summary>
        /// Stores the three arguments as given, without conversion, lookup or notification, which
        /// lets Clone copy an instance exactly.
        /// </summary>
        public UserField(Field field, Object value, String validValue)
        {
            this.field = field;
            this.value = value;
            this.validValue = validValue;
        }

        /// <summary>
        /// Routes the value through the Value setter, so it is converted and the valid-value key is
        /// derived.
        /// </summary>
        public UserField(Field field, Object value)
        {
            this.field = field;
            Value = value;
        }

        public Field Field { get { return field; } }

        public Object Value
        {
            get { return value; }
            set
            {
                // Strings, null and value types are converted here; a ValidValue or DBNull.Value
                // goes to the branches below, and any other reference type is rejected.
                if ((value is String || value == null) || value.GetType().IsValueType)
                {
                    if (value != null)
                    {
                        switch (field.Type)
                        {
                            case BoFieldTypes.db_Numeric:
                                // A numeric field of size 6 becomes Int16 and any other size
                                // becomes Int32, so the string "12" on a size-6 field is stored as
                                // a short 12.
                                value = 6 == Field.Size ? (Object)Convert.ToInt16(value) : Convert.ToInt32(value);
                                break;
                            case BoFieldTypes.db_Date:
                                // For a time sub-type a DateTime goes through FixSAPTime and any
                                // other value must unbox as Int16; other date fields keep only the
                                // date part and drop the time of day.
                                if (BoFldSubTypes.st_Time == field.SubType)
                                {
                                    value = ((value is DateTime) ? Sb1Tools.FixSAPTime((DateTime)value) : Sb1Tools.IntTime2DateTime((Int16)value));
                                }
                                else
                                {
                                    value = ((DateTime)value).Date;
                                }
                                break;
                            case BoFieldTypes.db_Float:
                                value = Convert.ToDecimal(value);
                                break;
                        }
                    }
                    if (this.value != value)
                    {
                        this.value = value;
                        // Takes the key of the first valid value whose Value equals the converted
                        // value, or null when none matches or there are no valid values.
                        validValue = value == null ? null : field.ValidValues.Where(v => v.Value.Equals(value)).FirstOrDefault()?.Key;
                        NotifyPropertyChanged("Value");
                        NotifyPropertyChanged("ValidValue");
                        NotifyPropertyChanged("U_" + field.Name);
                    }
                }
                else
                {
                    if (value is ValidValue)
                    {
                        // Setting a ValidValue item copies both its Value and its Key.
                        if (this.value != ((ValidValue)value).Value)
                        {
                            this.value = ((ValidValue)value).Value;
                            validValue = ((ValidValue)value).Key;
                            NotifyPropertyChanged("Value");
                            NotifyPropertyChanged("ValidValue");
                            NotifyPropertyChanged("U_" + field.Name);
                        }
                    }
                    else if (DBNull.Value == value)
                    {
                        if (this.value != null)
                        {
                            this.value = null;
                            validValue = null;
                            NotifyPropertyChanged("Value");
                            NotifyPropertyChanged("ValidValue");
                            NotifyPropertyChanged("U_" + field.Name);
                        }
                    }
                    else
                    {
                        throw new ArgumentException();
                    }
                }
            }
        }

        public String ValidValue
        {
            get { return validValue; }
            set
            {
                if (validValue != value)
                {
                    // A non-empty key must exist in the field's ValidValues, and the value is
                    // taken from that entry; a null or empty key clears only the key and keeps the
                    // current value.
                    if (!String.IsNullOrEmpty(value))
                    {
                        if (field.ValidValues.Count > 0)
                        {
                            this.value = field.ValidValues[value].Value;
                        }
                        else
                        {
                            throw new ArgumentException();
                        }
                        validValue = value;
                    }
                    else
                    {
                        validValue = null;
                    }
                    NotifyPropertyChanged("ValidValue");
                    NotifyPropertyChanged("Value");
                    NotifyPropertyChanged("U_" + field.Name);
                }
            }
        }

        public BoYesNoEnum IsNull
        {
            get { return ((null == value) ? BoYesNoEnum.tYES : BoYesNoEnum.tNO); }
            set
            {
                // Only tYES is accepted, and it clears the value; tNO throws because no value
                // could be chosen for it.
                if (BoYesNoEnum.tYES == value)
                    this.value = null;
                else
                    throw new InvalidOperationException();

                NotifyPropertyChanged("IsNull");
                NotifyPropertyChanged("Value");
                NotifyPropertyChanged("U_" + field.Name);
            }
        }

        public override String ToString() { return Value?.ToString(); }
        public override bool Equals(Object obj)
        {
            UserField op = obj as UserField;
            // Two instances are equal when they share the same field and value.
            return null != op && op.field == field && op.value == value;
        }
        public override int GetHashCode()
        {
            // Combines the field hash with the value hash, using 0 for a null value.
            return Tuple.Create(field.GetHashCode(), value?.GetHashCode() ?? 0).GetHashCode();
        }

        /// <summary>
        /// The copy shares the field and value objects and starts with no PropertyChanged
        /// subscribers.
        /// </summary>
        public UserField Clone() { return new UserField(field, value, validValue); }
        object ICloneable.Clone() { return new UserField(field, value, validValue); }

        public event PropertyChangedEventHandler PropertyChanged;
        protected internal virtual void OnPropertyChanged(PropertyChangedEventArgs args) { PropertyChanged?.Invoke(this, args); }
        protected virtual void NotifyPropertyChanged([CallerMemberName] String propertyName = "") { OnPropertyChanged(new PropertyChangedEventArgs(propertyName)); }
    }
}
