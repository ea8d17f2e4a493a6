/*
 * Tracks the newest LastModified timestamp among change-log items and exposes it as the bindable
 * LastChanged property. The constructor fetches the change-log collection, registers this object
 * as a listener for its collection changes, then seeds LastChanged from the items already present.
 * Each later change passes only its newly added items through the same newest-date calculation,
 * and LastChanged is set to the newest date in that batch.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

using Selsatia.Sollemex.Models.Interfaces.ChangeLog;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

using Microsoft.Practices.Prism.ViewModel;

using Sollemex.LegacyModule.Contracts.ChangeLog;

namespace Sollemex.LegacyModule.ChangeLog.Model
{
    public class LastChangedProjectModel : NotificationObject , ILastChangedProjectModel, IWeakEventListener
    {
        #region Fields

        private IServiceObjectReadOnlyCollection changeLogCollection;

        private DateTime lastChanged;

        #endregion

        #region Constructors

        public LastChangedProjectModel(IChangeLogModelCollectionProvider collectionProvider, 
            IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider)
        {
            changeLogCollection = collectionProvider.GetChangeLogCollection();
            // Registers this object so collection changes arrive through ReceiveWeakEvent; this
            // happens before the initial seeding.
            weakCollectionChangeEventManagerProvider.AddListener(changeLogCollection, this);

            // OfType skips any entries that are not change-log items.
            SetLastChangedProperty(this.changeLogCollection.OfType<IChangeLogItemModel>());
        }

        #endregion

        #region Public Properties

        public DateTime LastChanged
        {
            get
            {
                return this.lastChanged;
            }
            set
            {
                this.lastChanged = value;
                this.RaisePropertyChanged(() => LastChanged);
            }
        }

        #endregion

        #region Explicit Interface Methods

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Removals and resets carry null NewItems, so they leave LastChanged unchanged.
            if (e is NotifyCollectionChangedEventArgs 
                && ((NotifyCollectionChangedEventArgs)e).NewItems != null)
            {
                SetLastChangedProperty(((NotifyCollectionChangedEventArgs)e).NewItems.OfType<IChangeLogItemModel>());
            }

            // Returns true for every event, including the ones it ignores.
            return true;
        }

        #endregion

        #region Non-Public Methods

        private void SetLastChangedProperty(IEnumerable<IChangeLogItemModel> models)
        {
            var latestDate = GetRecentChangeDate(models);

            // An empty batch yields null, which keeps the previous value instead of resetting it.
            if (latestDate.HasValue)
            {
                LastChanged = latestDate.Value;
            }
        }

        private DateTime? GetRecentChangeDate(IEnumerable<IChangeLogItemModel> models)
        {
            DateTime? recentDate = null;

            // Sorts newest first: for items with timestamps t1 earlier than t2, First returns t2.
            var lastModels = models.OrderByDescending(m => m.LastModified);

            if (lastModels.Any())
            {
                recentDate = lastModels.First().LastModified;
            }

            return recentDate;
        }

        #endregion
    }
}
