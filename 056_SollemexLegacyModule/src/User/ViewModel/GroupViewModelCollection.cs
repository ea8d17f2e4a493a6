/*
 * Group list view model that exposes commands to add a group through IGroupOperations and to
 * remove a group's model from the underlying Models collection.
 */
using System;
using System.Windows;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Sollemex.LegacyModule.Contracts.Properties;
using Selsatia.Sollemex.Models.Operations;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Sollemex.LegacyModule.User.ViewModel
{
    public class GroupViewModelCollection : DynamicViewModelCollection<IGroupViewModel>, IGroupViewModelCollection
    {
        private readonly IGroupOperations groupOperations;

        public RelayCommand CreateGroupCommand
        {
            get
            {
                // Each read builds a new command; executing it always creates a visible, removable
                // group with the default name.
                return new RelayCommand(x => CreateGroup());
            }
        }
        public RelayCommand DeleteGroupCommand
        {
            get
            {
                // Execution casts the parameter to GroupViewModel, while the enabled check only
                // needs an IGroupViewModel and its Removable flag.
                return new RelayCommand(param => DeleteGroup(param as GroupViewModel),
                                        param => CanDeleteGroup(param as IGroupViewModel));
            }
        }

        private void CreateGroup(string groupName, bool visible, bool removAble)
        {
            // A null or empty name falls back to the localized default name for a new group.
            var name = (!String.IsNullOrEmpty(groupName)) ? groupName : Resources.DefaultTextNewGroupName;
            
            groupOperations.Create(name, visible, removAble, Models);
        }

        private void CreateGroup()
        {
            CreateGroup(string.Empty, true, true);
        }

        private void DeleteGroup(object viewModel)
        {
            var groupViewModel = viewModel as GroupViewModel;
            var serviceObject = groupViewModel.Model;
            // Removing the model from Models is what deletes the group; the view model object
            // itself is not changed here.
            Models.Delete(serviceObject);
        }

        private bool CanDeleteGroup(IGroupViewModel viewModel)
        {
            // A null parameter reports the command as disabled.
            return viewModel != null && viewModel.Removable;
        }
    }
}
