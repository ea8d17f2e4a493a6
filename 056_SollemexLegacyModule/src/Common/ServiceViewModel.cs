/*
 * Wraps one discovered configuration service for the UI. It holds the discovered model, the
 * service entry point and the project operations, and exposes commands that create or delete
 * projects on that service. Deletion runs from DeleteProjectCommand through DeleteProject, which
 * asks the project view model to raise a confirmation dialog unless the caller opted out. It then
 * hands the project model and the entry point's current project collection to the operations
 * object. Serialization stores only the discovered model under the key "ServiceModel", and Dispose
 * resets state before releasing the entry point.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Core.Interfaces.Operations;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Types;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Sollemex.LegacyModule.Contracts;
using Sollemex.LegacyModule.Contracts.Project;
using Sollemex.LegacyModule.Project;

namespace Sollemex.LegacyModule.Common
{
    [Serializable]
    public class ServiceViewModel : IServiceViewModel, ISerializable, IDisposable
    {
        private readonly IDiscoveredServiceModel discoveredServiceModel;
        private readonly IProjectOperations projectOperations;

        private readonly IProjectViewModelCreator projectViewModelCreator;
        // Liste aller bereits geöffneten Projekte auf dem angegebenen Server(im Hintergrund)
        private IDynamicViewModelCollection<IProjectViewModel> availableProjects;

        private IDynamicModelCollection models;
        private IServiceEntryPoint serviceEntryPoint;

        private RelayCommand deleteCommand;
        private RelayCommand createProjectCommand;

        public ServiceViewModel(IDiscoveredServiceModel discoveredServiceModel,
                                IServiceEntryPoint serviceEntryPoint,
                                IProjectOperations projectOperations, 
                                IProjectViewModelCreator projectViewModelCreator)
        {
            this.projectViewModelCreator = projectViewModelCreator;
            this.projectOperations = projectOperations;
            this.serviceEntryPoint = serviceEntryPoint;
            this.discoveredServiceModel = discoveredServiceModel;
        }

        /// <summary>
        /// Deserialization constructor: restores only the discovered model from the "ServiceModel"
        /// entry that GetObjectData writes, so the entry point, project operations and view model
        /// creator are null on an instance built this way.
        /// </summary>
        protected ServiceViewModel(SerializationInfo info, StreamingContext context)
        {
            this.discoveredServiceModel = (DiscoveredServiceModel)info.GetValue("ServiceModel", typeof(DiscoveredServiceModel));
        }

        public Uri Uri
        {
            // Uri and ToString both read through to the discovered model, so the collection's Uri
            // lookups depend on that model being set.
            get { return this.DiscoveredServiceModel.Uri; }
        }

        public RelayCommand CreateProjectCommand
        {
            get
            {
                // Created lazily on first access and cached, so every binding shares one command
                // instance; the parameter is cast directly to a string project name.
                return this.createProjectCommand ?? (this.createProjectCommand = new RelayCommand(
                                                                                 delegate(object param) { this.CreateNewProject((string)param); }));
            }
        }

        public RelayCommand DeleteProjectCommand
        {
            get
            {
                return this.deleteCommand ?? (this.deleteCommand = new RelayCommand(
                    delegate(object param)
                        {
                            // Accepts either a bare project view model, which always goes through
                            // confirmation, or a tuple whose second item set to true skips the
                            // dialog; any other parameter type throws at the tuple cast.
                            var projectParam = param as IProjectViewModel;

                            var noUserConfirmationDialog = false;

                            if (projectParam == null)
                            {
                                // If projectParam == null, a tuple is transferred containing the information of 
                                // the projectviewmodel and if the confirmation popup is shown
                                var tupleParam = (Tuple<IProjectViewModel, bool>)param;
                                projectParam = tupleParam.Item1;
                                noUserConfirmationDialog = tupleParam.Item2;
                            }
                            this.DeleteProject(projectParam, noUserConfirmationDialog);
                        }));
            }
        }

        public IServiceEntryPoint ServiceEntryPoint
        {
            get { return this.serviceEntryPoint; }
        }

        public IDiscoveredServiceModel DiscoveredServiceModel
        {
            get { return this.discoveredServiceModel; }
        }

        public void Dispose()
        {
            // Reset runs first because it calls into the entry point, which is released and nulled
            // right after.
            this.Reset();
            if (this.serviceEntryPoint != null)
            {
                this.serviceEntryPoint.Dispose();
                this.serviceEntryPoint = null;
            }
            GC.SuppressFinalize(this);
        }

        public void Reset()
        {
            // Drops the cached project list and resets the entry point, but unlike Dispose keeps
            // the entry point instance.
            this.availableProjects = null;
            this.serviceEntryPoint.Reset();
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes only the discovered model; the serialization constructor reads it back under
            // the same key.
            info.AddValue("ServiceModel", this.DiscoveredServiceModel);
        }

        public override string ToString()
        {
            return this.Uri.ToString();
        }

        private void RefreshProjectModels()
        {
            // Looks up the child collection registered under the qualified name of IProjectModel;
            // the as cast leaves models null if the result is not an IDynamicModelCollection.
            this.models =
                this.ServiceEntryPoint.Model.GetChildCollection((QualifiedName)typeof(IProjectModel)) as
                IDynamicModelCollection;
        }

        private void CreateNewProject(string name)
        {
            this.projectOperations.Create(name);
        }

        private void DeleteProject(IProjectViewModel projectViewModel, bool noUserConfirmationDialog)
        {
            // The || short-circuits, so the dialog is raised only when noUserConfirmationDialog is
            // false.
            if (noUserConfirmationDialog || this.AskForUserConfirmation(projectViewModel))
            {
                // The project collection is fetched fresh from the entry point's model at delete
                // time rather than taken from a cached field.
                this.projectOperations.Delete(
                    projectViewModel.Model,
                    ServiceEntryPoint.Model.GetChildCollection((QualifiedName)typeof(IProjectModel)) as
                    IDynamicModelCollection);
            }
        }

        private bool AskForUserConfirmation(IProjectViewModel projectViewModel)
        {
            // Stays false unless the callback runs before Raise returns and reports Confirmed, so
            // a declined, closed or not-yet-answered dialog deletes nothing.
            var confirmationResult = false;

            var confirmation = new DialogConfirmation
            {
                Title = Properties.Resources.DeleteProjectDialogHeader,
                Content = string.Format(CultureInfo.CurrentUICulture, Properties.Resources.DeleteProjectConfimMessage, projectViewModel.ProjectName),
                ConfirmButtonText = Properties.Resources.DeleteProjectConfirmationText,
                DeclineButtonText = Properties.Resources.DeleteProjectDeclineText
            };

            projectViewModel.ProjectConfirmationRequest.Raise(confirmation, cb => { confirmationResult = cb.Confirmed; });

            return confirmationResult;
        }

        private IProjectViewModel ToProjectViewModel(IDynamicModel pm)
        {
            return this.projectViewModelCreator.Create(pm);
        }
    }
}
