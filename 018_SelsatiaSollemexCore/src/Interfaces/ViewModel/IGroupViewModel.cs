using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    /// ViewModel interface to serve a GroupViewModel instance
    /// </summary>
    public interface IGroupViewModel : IDynamicViewModel, IViewModel, INotifyPropertyChanged, IDataErrorInfo, IDragSource
    {
        /// <summary>
        /// Is called when the group has to be renamed.
        /// </summary>
        event System.EventHandler RenameEvent;

        /// <summary>
        /// Gets a value indicating whether ... the group is removable.
        /// </summary>
        /// <value><c>true</c> if this instance is removable; otherwise, <c>false</c>.</value>
        bool Removable { get; }

        /// <summary>
        /// Gets a value showing how many users the group contains.
        /// </summary>
        int UserCounter { get; }
        /// <summary>
        /// Set by EvaluateContainment; hides the group without removing it.
        /// </summary>
        bool Visible { get; }

        /// <summary>
        /// Returns a RelayCommand to open the rename panel.
        /// </summary>
        ICommand OpenRenamePanel { get; }

        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        string GroupName { get; set; }

        /// <summary>
        /// Gets or sets the rename command.
        /// </summary>
        ICommand RenameCommand { get; }

        /// <summary>
        /// Gets all users which are associated with a specific group.
        /// </summary>
        IAssociationModelCollectionSubSet AssociatedUsers { get; }

        /// <summary>
        /// Gets the rename group command.
        /// </summary>
        ICommand RenameGroupCommand { get; }

        /// <summary>
        /// Reset Properties GroupName and Enabled to the values set in the model
        /// </summary>
        void ResetProperties();

        /// <summary>
        /// Adjust the group Visibility parameter.
        /// </summary>
        void EvaluateContainment();
    }
}
