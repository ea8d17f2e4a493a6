/*
 * Breadcrumb label that follows one property of a watched object: a caller-supplied function
 * computes the name at construction and again each time that property changes. It subscribes
 * through PropertyChangedEventManager, so the subscription does not hold the label by a strong
 * reference, and it raises its own Name change so bound views refresh.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Microsoft.Practices.Prism.ViewModel;

namespace Selsatia.Sollemex.Core.Navigation
{
    public class ChangeableBreadCrumbName : NotificationObject, IBreadCrumbName, IWeakEventListener
    {
        private readonly Func<object, string> resolveNameFunc;
        private readonly object changeableObject;
        private string name;

        public ChangeableBreadCrumbName(INotifyPropertyChanged changeableObject, string propertyName, Func<object, string> resolveNameFunc)
        {
            this.changeableObject = changeableObject;
            this.resolveNameFunc = resolveNameFunc;
            // Resolved once here so Name is valid before any change event arrives.
            this.Name = this.resolveNameFunc.Invoke(changeableObject);
            // Only changes to the named property trigger a rename; an empty property name would
            // make every property change trigger one.
            PropertyChangedEventManager.AddListener(changeableObject, this, propertyName);
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            private set
            {
                this.name = value;
                this.RaisePropertyChanged(() => this.Name);
            }
        }

        public bool Is(INotifyPropertyChanged item)
        {
            // Compares by reference, so only the exact object given at construction matches.
            return this.changeableObject == item;
        }

        /// <summary>
        /// Returning true tells the weak event manager the event was handled; every event received
        /// is treated as a name change.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // The sender is the watched object, so the function sees the same object it got at
            // construction.
            this.Name = this.resolveNameFunc.Invoke(sender);
            return true;
        }
    }
}
