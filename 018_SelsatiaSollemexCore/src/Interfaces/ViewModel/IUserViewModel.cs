using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    /// ViewModel interface to serve a UserViewModel instance
    /// </summary>
    public interface IUserViewModel : IDynamicViewModel, IViewModel, INotifyPropertyChanged, IDataErrorInfo, IDragSource
    {
        /// <summary>
        /// Raised when the user has to be renamed.
        /// </summary>
        event EventHandler RenameEvent;
        /// <summary>
        /// Set by EvaluateContainment against a parent group.
        /// </summary>
        bool Visible { get; }  
          
        #region Public Properties

        /// <summary>
        ///     Gets or sets the username of the given user.
        /// </summary>
        string UserName { get; set; }


        /// <summary>
        ///     Gets all groups which are associated with a specific user.
        /// </summary>
        IAssociationModelCollectionSubSet AssociatedGroups { get; }

        /// <summary>
        ///     Gets or sets the rename user command.
        /// </summary>
        ICommand RenameUserCommand { get; }

        /// <summary>
        /// Gets the delegate for the view model provider.
        /// </summary>
        Func<IDynamicViewModel> ViewModelProvider { get; }

        /// <summary>
        /// Separate from RenameUserCommand.
        /// </summary>
        ICommand RenameCommand { get; }

        /// <summary>
        /// True when the user belongs to a group.
        /// </summary>
        bool ContainsGroup { get; }

        /// <summary>
        /// True when the user may be removed.
        /// </summary>
        bool Removable { get; }

        /// <summary>
        /// True when the user may be edited.
        /// </summary>
        bool Editable { get; }
        #endregion

        #region Public Methods

        /// <summary>
        ///     Adjust the user Visibility parameter  adjust.
        /// </summary>
        /// <param name="parentGroupViewModel">Visibility test agaisnt the group</param>
        void EvaluateContainment(IDynamicViewModel parentGroupViewModel);

        /// <summary>
        /// Resets the properties.
        /// </summary>
        void ResetProperties();
        #endregion
    }
}
