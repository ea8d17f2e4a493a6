using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels.VisuAccess;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.VisuAccess 
{
    /// <summary>
    /// Observes the currently selected visu user (<see cref="IUserModel"/>) element.
    /// </summary>
    /// <seealso cref="Mvvm.NotifyBindableBase" />
    /// <seealso cref="IVisuUserSelectionObserver" />
    /// <seealso cref="INotifyPropertyChanged" />
    internal class VisuUserSelectionObserver : NotifyBindableBase, IVisuUserSelectionObserver
    {

        #region        // constructors and destructor      //

        /// <summary>
        /// Initializes a new instance of the <see cref="VisuUserSelectionObserver"/> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        public VisuUserSelectionObserver(IEventAggregator eventAggregator)
        {
            // Closing a project clears the selection, so no user from the closed project stays
            // selected.
            eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(e =>
                    this.SelectedUser = null);
        }

        #endregion

        #region        // properties                     //

        /// <summary>
        /// Gets or sets the <see cref="IUserModel"/>, which is selected in the
        /// visualization user access view (Visualisierung->Berechtigungen)
        /// </summary>
        /// <value>
        /// The selected user.
        /// </value>
        public IUserModel SelectedUser
        {
            // The value lives in the base class property store; Set raises PropertyChanged only
            // through that base.
            get { return this.Get<IUserModel>(); }
            set { this.Set(value); }
        }

        #endregion
    }

}
