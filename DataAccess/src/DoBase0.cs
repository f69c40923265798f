/*
 * Base for data objects that keep their property values in a string-keyed dictionary, serialized
 * as a data contract member, and raise PropertyChanged for them. Getters and setters take the
 * property name from the calling member. A successful set notifies first and then runs an optional
 * callback. FillData copies a whole dictionary in and calls matching Changed methods by
 * reflection. TriggerUpdate re-announces all public properties.
 */
using TelviTix;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Windows.Input;

namespace DataAccess
{
    [DataContract]
    public abstract class DoBase0<T> : INotifyPropertyChanged where T : class
    {
        /// <summary>
        /// Datte a partir do qual foi montado este objeto
        /// </summary>
        [DataMember]
        protected Dictionary<string, object> data;

        public DoBase0(Dictionary<string, object> data)
        {
            Load(data);
        }

        protected virtual void Load(Dictionary<string, object> data)
        {
            // The reference is kept, not copied, so the caller's dictionary and this object share
            // the same entries.
            this.data = data;
        }

        /// <summary>
        /// DataContract deserialization does not run constructors, so Load is skipped; subclasses
        /// override OnDeserializedMethod_Internal to rebuild derived state once data is restored.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserializedMethod(StreamingContext context)
        {
            OnDeserializedMethod_Internal(context);
        }

        protected virtual void OnDeserializedMethod_Internal(StreamingContext context)
        {
        }

        protected virtual TValue GetProperty<TValue>(TValue defaultValue, [CallerMemberName] string propertyName = "")
        {
            // The default passes through TryGetEnumUnderlyingType before GetOrAdd, and the stored
            // result is converted back to TValue by ForceCast.
            return DataTools.ForceCast<TValue>(data.GetOrAdd(propertyName, defaultValue.TryGetEnumUnderlyingType()));
        }

        protected virtual TValue GetProperty<TValue>([CallerMemberName] string propertyName = "")
        {
            return GetProperty<TValue>(default, propertyName);
        }

        protected virtual bool SetProperty<TValue>(TValue value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            // A false result from SetOrAdd ends the call with no event and no callback.
            if (!data.SetOrAdd(propertyName, value.TryGetEnumUnderlyingType())) return false;
            NotifyPropertyChanged(propertyName);
            onChanged?.Invoke();
            return true;
        }

        protected virtual bool SetProperty<TValue>(ref TValue backingStore, TValue value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            // Assigning an equal value, such as 5 over 5, returns false and raises nothing.
            if (EqualityComparer<TValue>.Default.Equals(backingStore, value)) return false;
            backingStore = value;
            NotifyPropertyChanged(propertyName);
            onChanged?.Invoke();
            return true;
        }

        /// <summary>
        /// The callback may also come right after the value, before the property name.
        /// </summary>
        protected bool SetProperty<TValue>(TValue value, Action changed, [CallerMemberName] string propertyName = "") => SetProperty(value, propertyName, changed);
        protected bool SetProperty<TValue>(ref TValue backingStore, TValue value, Action changed, [CallerMemberName] string propertyName = "") => SetProperty(ref backingStore, value, propertyName, changed);


        protected virtual void FillData(Dictionary<string, object> source)
        {
            foreach (var item in source)
                SetProperty(item.Value, item.Key, onChanged: () =>
                {
                    // For a key such as Total, an instance method named TotalChanged, public or
                    // not, is invoked with no arguments; if there is no such method, nothing runs.
                    GetType().GetMethod($"{item.Key}Changed", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
                });
        }

        protected virtual void TriggerUpdate()
        {
            var t = GetType();
            // Properties marked SkipUpdate and command properties are left out, so only
            // data-bearing properties are re-announced.
            foreach (var prp in t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(item => item.GetCustomAttribute<SkipUpdateAttribute>() == null && item.PropertyType != typeof(ICommand)))
                NotifyPropertyChanged(prp.Name);
        }

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Lets code in this assembly raise the event with any sender, such as when forwarding
        /// another object's change.
        /// </summary>
        protected internal void RaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(sender, e);
        }

        protected internal virtual void OnPropertyChanged(string propertyName)
        {
            RaisePropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            OnPropertyChanged(propertyName);
        }

        #endregion INotifyPropertyChanged members
    }
}
