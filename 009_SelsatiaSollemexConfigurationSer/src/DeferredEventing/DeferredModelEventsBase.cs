namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Base of models whose properties are kept by name. Set stores a changed value and buffers
    /// its change event; RaiseBufferedDeferredChangeEvents raises the buffered events, each name
    /// once, while OnPropertyChanged raises at once.
    /// </summary>
    public class DeferredModelEventsBase : IDeferredPropertyEventing
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private readonly List<string> changedPropertyNames = new List<string>();

        public event PropertyChangedEventHandler PropertyChanged;

        public void SetNotifyPropertyChangeAction(string propertyName)
        {
            lock (this.changedPropertyNames)
            {
                if (!this.changedPropertyNames.Contains(propertyName))
                {
                    this.changedPropertyNames.Add(propertyName);
                }
            }
        }

        public void RaiseBufferedDeferredChangeEvents()
        {
            string[] names;
            lock (this.changedPropertyNames)
            {
                names = this.changedPropertyNames.ToArray();
                this.changedPropertyNames.Clear();
            }

            foreach (var name in names)
            {
                this.OnPropertyChanged(name);
            }
        }

        public void ClearBufferedDeferredChangeEvents()
        {
            lock (this.changedPropertyNames)
            {
                this.changedPropertyNames.Clear();
            }
        }

        public bool HasChanges()
        {
            lock (this.changedPropertyNames)
            {
                return this.changedPropertyNames.Count > 0;
            }
        }

        /// <summary>
        /// The stored value, or the default of T for a property never set.
        /// </summary>
        protected T Get<T>([CallerMemberName] string propertyName = null)
        {
            lock (this.values)
            {
                return this.values.TryGetValue(propertyName, out var value) ? (T)value : default(T);
            }
        }

        /// <summary>
        /// An unchanged value, compared with Equals, buffers no event.
        /// </summary>
        protected void Set<T>(T value, [CallerMemberName] string propertyName = null)
        {
            lock (this.values)
            {
                if (EqualityComparer<T>.Default.Equals(this.Get<T>(propertyName), value))
                {
                    return;
                }

                this.values[propertyName] = value;
            }

            this.SetNotifyPropertyChangeAction(propertyName);
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
