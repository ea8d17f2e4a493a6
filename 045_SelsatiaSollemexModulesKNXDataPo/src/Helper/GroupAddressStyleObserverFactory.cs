/*
 * Creates group address style observers by passing the getter expression, setter callback and
 * publisher, in that order, to a creation delegate supplied at construction. The factory holds no
 * other state, so whoever supplies the delegate decides what is built and with which service and
 * repository.
 */
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Helper
{
    public class GroupAddressStyleObserverFactory : IGroupAddressStyleObserverFactory
    {
        private readonly Func<Expression<Func<object>>, Action<ushort>, INotifyPropertyChanged, IGroupAddressStyleObserver> createObserver;

        public GroupAddressStyleObserverFactory(Func<Expression<Func<object>>, Action<ushort>, INotifyPropertyChanged, IGroupAddressStyleObserver> createObserver)
        {
            this.createObserver = createObserver;
        }

        public IGroupAddressStyleObserver Create(Expression<Func<object>> getValue, Action<ushort> setValue, INotifyPropertyChanged publsher)
        {
            return this.createObserver(getValue, setValue, publsher);
        }
    }
}
