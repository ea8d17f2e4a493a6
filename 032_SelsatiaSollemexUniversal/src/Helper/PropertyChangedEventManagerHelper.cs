/*
 * Registers weak PropertyChanged listeners while remembering which property names already have
 * one, so each name is registered at most once.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Selsatia.Sollemex.Universal.Helper
{
    public class PropertyChangedEventManagerHelper
    {
        private readonly IList<string> propertyNames;

        public PropertyChangedEventManagerHelper()
        {
            propertyNames = new List<string>();
        }

        public int Count => propertyNames.Count;

        public void AddListenerOnce(INotifyPropertyChanged source, IWeakEventListener listener, string propertyName)
        {
            // Duplicates are checked by property name only. A second source or listener for an
            // already-recorded name is ignored. A null source is skipped without recording its
            // name.
            if (!propertyNames.Contains(propertyName) && source != null)
            {
                PropertyChangedEventManager.AddListener(source, listener, propertyName);
                propertyNames.Add(propertyName);
            }
        }
    }
}
