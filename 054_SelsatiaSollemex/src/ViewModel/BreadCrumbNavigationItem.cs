/*
 * Wraps a single breadcrumb so a view can bind its text, its enabled state, and a command that
 * runs the navigation action supplied at construction.
 */
using System;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.ViewModel
{
    public class BreadCrumbNavigationItem : NotifyBindableBase
    {
        private readonly Action navigationMethod;

        public BreadCrumbNavigationItem(Action navigationMethod)
        {
            this.navigationMethod = navigationMethod;
        }

        /// <summary>
        /// Each read builds a new RelayCommand; executing it calls navigationMethod, which throws
        /// NullReferenceException if a null Action was passed in.
        /// </summary>
        public ICommand MoveToViewCommand => new RelayCommand(obj => { navigationMethod.Invoke(); }, false);

        public INavigationHistoryEntry Text
        {
            get => Get<INavigationHistoryEntry>();
            set => Set(value);
        }

        public bool IsEnabled { get; set; }
    }
}
