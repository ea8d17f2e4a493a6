/*
 * Keeps LastChanged equal to the newest LastModified among the change-log item models in the
 * provider's collection. The value is computed once in the constructor and again on each change of
 * that collection. The update runs through an observer registered with this object as its
 * weak-listener host, and each update raises PropertyChanged for LastChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Core.ChangeLog
{
        public class LastChangedProjectModel : BindableBase, ILastChangedProjectModel, IWeakEventListenerHost
        {
            private readonly IObservableCollection<IChangeLogItemModel> changeLogModelCollection;
            private DateTime lastChanged;

            public LastChangedProjectModel(IChangeLogModelCollectionProvider collectionProvider)
            {
                this.WeakEventListenerCollection = new WeakEventListenerCollection();
                this.changeLogModelCollection = collectionProvider.GetChangeLogCollection();
                this.SetRecentChangeDate(this.changeLogModelCollection);

                // Recomputes from the whole collection on every change, rather than from the
                // changed items alone.
                new CollectionObserverFactory()
                    .Observe(this.changeLogModelCollection)
                    .OnChangeDo(args => { this.SetRecentChangeDate(this.changeLogModelCollection); })
                    .Register(this);
            }

            public DateTime LastChanged => this.lastChanged;

            public WeakEventListenerCollection WeakEventListenerCollection { get; }

            private void SetRecentChangeDate(IEnumerable<IChangeLogItemModel> models)
            {
                var item = models.OrderByDescending(m => m.LastModified).FirstOrDefault();
                // An empty collection leaves lastChanged at its previous value, which is
                // default(DateTime) before any item arrives, and raises no notification.
                if (item != null)
                {
                    this.lastChanged = item.LastModified;
                    this.RaisePropertyChanged(() => this.LastChanged);
                }
            }
        }
}
