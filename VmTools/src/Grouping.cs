/*
 * Holds a list of items under a key for grouped display, with an expand flag that views can
 * observe. TitleWithItemCount formats the key with the current count, so key A with 3 items reads
 * "A (3)".
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VmTools
{
    public class Grouping<K, T> : List<T>, IGrouping, INotifyPropertyChanged
    {
        public K Key { get; private set; }
        public string TitleWithItemCount => $"{Key} ({Count})";

        public Grouping(K key, IEnumerable<T> items, bool expanded = false)
        {
            Key = key;
            AddRange(items);
            // The constructor sets _expanded directly, so the initial state raises no event.
            _expanded = expanded;
        }
        protected bool _expanded;
        /// <summary>
        /// Setting the same value again raises no event; only a real toggle notifies bound views.
        /// </summary>
        public bool Expanded { get => _expanded; set { if (_expanded != value) { _expanded = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Expanded))); } } }
        public event PropertyChangedEventHandler PropertyChanged;

        protected internal virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            PropertyChanged?.Invoke(this, args);
        }
        protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
            => OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }
}
