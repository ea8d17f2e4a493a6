namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Windows;

    using Prism.Mvvm;

    using Selsatia.Sollemex.Universal.Mvvm;

    /// <summary>The name of the changeable BreadCrumb. To get the name, a method to resolve the name.</summary>
    public class ChangeableBreadCrumbName
        : BindableBase, IBreadCrumbName, IWeakEventListener
    {
        /// <summary>The resolve name function.</summary>
        private readonly Func<object, string> resolveNameFunc;

        /// <summary>The changeable object.</summary>
        private readonly object changeableObject;

        /// <summary>The name.</summary>
        private string name;

        /// <summary>Initializes a new instance of the <see cref="ChangeableBreadCrumbName"/> class.</summary>
        /// <param name="changeableObject">The changeable object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="resolveNameFunc">The resolve name function.</param>
        public ChangeableBreadCrumbName(
            INotifyPropertyChanged changeableObject,
            string propertyName,
            Func<object, string> resolveNameFunc)
        {
            // Kept only for Is(); changes arrive through the weak event sender.
            this.changeableObject = changeableObject;
            this.resolveNameFunc = resolveNameFunc;

            // The name is resolved once now so it is valid before any change event arrives.
            this.Name = this.resolveNameFunc(changeableObject);

            // A weak listener, so this object does not keep the source alive; only the named
            // property triggers updates.
            PropertyChangedEventManager.AddListener(changeableObject, this, propertyName);
        }

        /// <summary>Gets the name of the BreadCrumb.</summary>
        /// <value>The name.</value>
        public string Name
        {
            get => this.name;
            private set
            {
                this.name = value;
                // Raised on every assignment, even when the resolved name is unchanged.
                this.RaisePropertyChanged(() => this.Name);
            }
        }

        /// <summary>Determines whether this is the specified item.</summary>
        /// <param name="item">The item.</param>
        /// <returns>A <see cref="bool"/> indicating whether this is the specified item.</returns>
        public bool Is(INotifyPropertyChanged item)
        {
            // Reference comparison, so an equal but different object does not match.
            return this.changeableObject == item;
        }

        /// <inheritdoc />
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Resolved from the sender, which is the object the listener was registered on.
            this.Name = this.resolveNameFunc(sender);
            // Returning true tells WPF the event was handled; returning false would raise an
            // exception.
            return true;
        }
    }
}
