/*
 * Gives view models property change notification. Setters pass through SetProperty, which compares
 * the old and new values with the default equality comparer. On a real change it stores the value,
 * raises PropertyChanged and then runs an optional callback. TriggerUpdate raises the event for
 * every public instance property without SkipUpdate, so bound views can refresh all at once. Range
 * values are read through ParameterParsing for the calling property.
 */
using DataAccess;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace VmTools
{
    /// <summary>
    /// implements INotifyPropertyChanged and provides SetProperty() to be used in your view models 
    /// </summary>
    public abstract class BaseViewModel: INotifyPropertyChanged, IBaseViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;
        [NonQueryParameter]
        [SkipUpdate]
        public bool IsWorking { get => isWorking; set => SetProperty(ref isWorking, value); }
        [NonQueryParameter]
        public string PageTitle { get => pageTitle; set => SetProperty(ref pageTitle, value); }

		protected internal virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChanged?.Invoke(this, args);
        }

        protected bool isWorking = false;
        protected string pageTitle = string.Empty;

        protected bool SetProperty<TValue>(ref TValue backingStore, TValue value,
            [CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            // Returning false here means neither the event nor the callback fires when the value
            // is unchanged, for example when PageTitle is set to its current text.
            if (EqualityComparer<TValue>.Default.Equals(backingStore, value))
                return false;
            backingStore = value;
            // The event is raised before the callback, so the callback runs after the new value is
            // stored.
            NotifyPropertyChanged(propertyName);
            onChanged?.Invoke();
            return true;
        }

        /// <summary>
        /// The callback may also come right after the value, before the property name.
        /// </summary>
        protected bool SetProperty<TValue>(ref TValue backingStore, TValue value, Action changed, [CallerMemberName] string propertyName = "")
            => SetProperty(ref backingStore, value, propertyName, changed);

        protected virtual object[] GetRangePropertyValue([CallerMemberName] string propertyName = "") => ParameterParsing.GetRangePropertyValue(this, propertyName);

        public virtual void TriggerUpdate()
        {
            // IsWorking carries SkipUpdate and is left out; PageTitle and any public properties of
            // subclasses are announced.
            foreach (var prop in GetType().GetProperties(BindingFlags.Instance|BindingFlags.Public)
                        .Where(item => item.GetCustomAttribute<SkipUpdateAttribute>() == null))
                NotifyPropertyChanged(prop.Name);
        }

        protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
            => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }
}
