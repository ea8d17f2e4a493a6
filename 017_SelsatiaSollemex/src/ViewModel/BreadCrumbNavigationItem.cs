/*
 * A bindable breadcrumb entry that runs a caller-supplied navigation action when its command
 * executes.
 */
using System;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.Universal;
using Microsoft.Practices.Prism.Mvvm;

namespace Selsatia.Sollemex.ViewModel
{
    public class BreadCrumbNavigationItem : BindableBase
    {
        private readonly Action navigationMethod;

        public BreadCrumbNavigationItem(Action navigationMethod)
        {
            this.navigationMethod = navigationMethod;
        }
        
        /// <summary>
        /// A new RelayCommand is built on every get. The command parameter is ignored, and a null
        /// action throws only when the command executes.
        /// </summary>
        public ICommand MoveToViewCommand
        {
            get
            {
                return new RelayCommand(ignoreMe =>
                {
                    this.navigationMethod.Invoke();
                }, false);
            }
        }

        public INavigationHistoryEntry Text { get { return Get<INavigationHistoryEntry>(); } set { Set(value); } }
        /// <summary>
        /// IsEnabled is a plain auto-property, so changing it after binding raises no change
        /// notification, unlike Text.
        /// </summary>
        public bool IsEnabled { get; set; }
    }
}
