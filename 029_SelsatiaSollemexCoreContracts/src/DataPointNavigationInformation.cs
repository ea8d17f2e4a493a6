using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Navigation info for a data point, holding a state flag and a description.
    /// </summary>
    public class DataPointNavigationInformation : INavigationInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataPointNavigationInformation"/> class.
        /// </summary>
        /// <param name="state">if set to <c>true</c> [state].</param>
        /// <param name="description">The description.</param>
        public DataPointNavigationInformation(bool state = false, string description = "")
        {
            this.State = state;
            this.Description = description;
        }

        #region GetState

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the go to.
        /// </summary>
        /// <value>
        /// The go to.
        /// </value>
        public ICommand GoTo => new RelayCommand(this.Navigate);

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        public bool State { get; private set; }

        /// <summary>
        /// Gets the state.
        /// </summary>
        public bool GetState()
        {
            return this.State;
        }

        #endregion

        /// <summary>
        /// Does nothing, so executing GoTo has no effect.
        /// </summary>
        private void Navigate(object o)
        {
        }
    }
}
