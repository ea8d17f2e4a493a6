/*
 * Wraps a visualization user access list view model and exposes its items and its accessible and
 * total function counts to the view. It re-raises changes to those counts through its own
 * PropertyChanged event. Init must run first: it initializes the inner model and registers two
 * property observers with this host. Without Init, the counts are still readable, but no change
 * notifications reach the view. Detach disposes those observers and then the inner model.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Selsatia.Sollemex.Core.Contracts.User.ViewModel;
using Selsatia.Sollemex.Core.Contracts.VisuAccess;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels.VisuAccess;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.Ui.User
{
    internal class UserFunctionsListViewModel : IWeakEventListenerHost, IUserFunctionsListViewModel
    {
        /// <summary>
        /// Holds the observers registered in Init; Detach disposes them and clears the collection.
        /// </summary>
        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

        private readonly IVisuUserAccessListViewModel visualizationUserAccessListViewModel;

        public UserFunctionsListViewModel(IVisuUserAccessListViewModel visualizationUserAccessListViewModel, IUserViewConfiguration userViewConfiguration)
        {
            this.visualizationUserAccessListViewModel = visualizationUserAccessListViewModel;
            ViewConfiguration = userViewConfiguration;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IUserViewConfiguration ViewConfiguration { get; }

        /// <summary>
        /// Maps the inner FunctionsAccessible count to the name FunctionsVisible, which is why Init
        /// raises the notification under this name.
        /// </summary>
        public int FunctionsVisible => visualizationUserAccessListViewModel.FunctionsAccessible;

        public int FunctionsTotal => visualizationUserAccessListViewModel.FunctionsTotal;

        public IObservableCollection<IVisuUserAccessItemViewModel> VisuAccessItemsView
            => visualizationUserAccessListViewModel.Items;

        public void Detach()
        {
            // Observers are released before the inner model is disposed. The cast throws
            // InvalidCastException if the injected implementation does not implement IDisposable.
            WeakEventListenerCollection.DisposeItemsAndClear();
            ((IDisposable)visualizationUserAccessListViewModel).Dispose();
        }

        public void Init()
        {
            visualizationUserAccessListViewModel.Initialize();

            PropertyObserverFactory.CreateStatic(visualizationUserAccessListViewModel as INotifyPropertyChanged,
                    nameof(IVisuUserAccessListViewModel.FunctionsAccessible),
                    _ => OnPropertyChanged(nameof(FunctionsVisible)))
                .Register(this);

            PropertyObserverFactory.CreateStatic(visualizationUserAccessListViewModel as INotifyPropertyChanged,
                    nameof(IVisuUserAccessListViewModel.FunctionsTotal),
                    _ => OnPropertyChanged(nameof(FunctionsTotal)))
                .Register(this);
        }

        /// <summary>
        /// Callers in this class pass explicit names. With no argument, CallerMemberName would
        /// supply the calling member's name.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
