/*
 * Gathers the user fields of one record in a dictionary keyed by each field's Name and exposes
 * them as a read-only collection with lookup by name. The collection subscribes to every item's
 * PropertyChanged on each construction path and after deserialization. It passes on only events
 * whose name starts with "U_", so one listener on the collection hears per-field changes.
 */
using TelviTix;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace BRAVOVO.Client.Models
{
    [DataContract]
    public class UserFields : IReadOnlyCollection<UserField>, ICloneable<UserFields>, ICloneable, INotifyPropertyChanged
    {
        [DataMember]
        protected Dictionary<String, UserField> data = new Dictionary<string, UserField>();

        public UserFields() { }

        [OnDeserialized]
        protected void OnDeserializedMethod(StreamingContext context)
        {

            // Deserialization does not run the constructors, so the item subscriptions are
            // restored here.
            foreach (var o in data.Values)
                o.PropertyChanged += Item_PropertyChanged;
        }

        /// <summary>
        /// Builds one item per field from its DefaultValue and, only when the field has valid
        /// values, its DefaultStrValue; items are keyed by Field.Name, not by the dictionary keys.
        /// </summary>
        public UserFields(Dictionary<String, Field> fields) : this(
            fields.Values.Select(f => new UserField(f, f.DefaultValue, f.ValidValues.Count > 0 ? f.DefaultStrValue : null)))
        {
        }

        public UserFields(IEnumerable<UserField> data)
        {
            if (null != data)
            {
                // ToDictionary throws if two items share a field name; a null sequence leaves the
                // collection empty.
                this.data = data.ToDictionary(uf => uf.Field.Name);

                foreach (var o in this.data.Values)
                    o.PropertyChanged += Item_PropertyChanged;
            }
        }

        public UserFields(Dictionary<String, UserField> data)
        {
            if (null != data)
            {
                // Keeps the caller's dictionary itself, not a copy.
                this.data = data;

                foreach (var o in data.Values)
                    o.PropertyChanged += Item_PropertyChanged;
            }
        }

        protected void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.StartsWith("U_"))
                PropertyChanged?.Invoke(sender, e);
        }

        public int Count { get { return data.Count; } }
        /// <summary>
        /// Throws KeyNotFoundException for an unknown name; use TryGetValue to probe.
        /// </summary>
        public UserField this[String key] { get { return data[key]; } }

        public event PropertyChangedEventHandler PropertyChanged;
        protected internal virtual void OnPropertyChanged(PropertyChangedEventArgs args) { PropertyChanged?.Invoke(this, args); }
        protected virtual void NotifyPropertyChanged([CallerMemberName] String propertyName = "") { OnPropertyChanged(new PropertyChangedEventArgs(propertyName)); }

        public bool ContainsKey(string key) { return data.ContainsKey(key); }
        public bool TryGetValue(string key, out UserField value) { return data.TryGetValue(key, out value); }

        IEnumerator IEnumerable.GetEnumerator() { return data.Values.GetEnumerator(); }
        IEnumerator<UserField> IEnumerable<UserField>.GetEnumerator() { return data.Values.GetEnumerator(); }

        /// <summary>
        /// Clones each item, and the constructor subscribes the copies, so the clone's events are
        /// separate from the original's.
        /// </summary>
        public UserFields Clone() { return new UserFields(data.ToDictionary(entry => entry.Key, entry => entry.Value.Clone())); }
        Object ICloneable.Clone() { return Clone(); }
    }
}
