/*
 * Breadcrumb label with a fixed name given at construction; the class raises no name change itself
 * and its Is method always returns false, so it is never matched to any object.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Microsoft.Practices.Prism.ViewModel;

namespace Selsatia.Sollemex.Core.Navigation
{
    public class StaticBreadCrumbName : NotificationObject, IBreadCrumbName
    {
        private readonly string staticName;

        public StaticBreadCrumbName(string staticName)
        {
            this.staticName = staticName;
        }

        public string Name
        {
            get
            {
                return this.staticName;
            }
        }

        public bool Is(INotifyPropertyChanged item)
        {
            return false;
        }
    }
}
