using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using CxHDAudioAPILib;

namespace SmartAudio.Core.Client
{
    /// <summary>
    /// A list of items for the user to choose from, each key (what is shown) mapped to a value.
    /// </summary>
    public class ItemSelector<TKey, TValue> : INotifyPropertyChanged
    {
        private readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();
        private TKey _selectedItem;

        public ItemSelector(string name, IEnumerable<KeyValuePair<TKey, TValue>> items)
        {
            if (items != null)
            {
                foreach (KeyValuePair<TKey, TValue> item in items)
                {
                    AddItem(item.Key, item.Value);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<TKey> ItemsCollection { get; } = new ObservableCollection<TKey>();

        public virtual TKey SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                FirePropertyChanged("SelectedItem");
            }
        }

        public void AddItem(TKey key, TValue value)
        {
            _items[key] = value;
            if (!ItemsCollection.Contains(key))
            {
                ItemsCollection.Add(key);
            }
        }

        public int IndexOfItem(TKey key)
        {
            return ItemsCollection.IndexOf(key);
        }

        /// <summary>
        /// The key of the first item holding the value, or an empty string.
        /// </summary>
        public string LookupKeyFromValue(TValue value)
        {
            foreach (KeyValuePair<TKey, TValue> item in _items)
            {
                if (Equals(item.Value, value))
                {
                    return Convert.ToString(item.Key);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The value of the key, or an empty string for an unknown key.
        /// </summary>
        public string LookupValueFromKey(TKey key)
        {
            TValue value;
            return key != null && _items.TryGetValue(key, out value) ? Convert.ToString(value) : string.Empty;
        }

        protected void FirePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Base of the feature enumerators of a driver factory.
    /// </summary>
    public class AudioFeatureEnumerator
    {
        public AudioFeatureEnumerator(CxHDAudioFactory audioFactory)
        {
            AudioFactory = audioFactory;
        }

        public CxHDAudioFactory AudioFactory { get; private set; }

        public ClientManager ClientManager
        {
            get { return ClientManager.Instance; }
        }
    }
}
