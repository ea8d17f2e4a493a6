/*
 * Switches the application into and out of the assistant. Activating and deactivating both save
 * the activation flag first, then publish an empty device library filter and clear the project
 * check messages. Activation then navigates to the assistant, while deactivation runs the
 * close-assistant service. CloseAssistant is separate: it marks the open project's assistant as
 * finished in the repository, then navigates to the project view.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    using System;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Assistant;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Core.Contracts.Validation;

    using Prism.Events;

    /// <summary>
    /// Triggers switch of the assistant state.
    /// </summary>
    internal class AssistantSwitchService : IAssistantSwitchService
    {
        private readonly IProjectNavigation navigation;
        private readonly IObvobexMode obvobexMode;
        private readonly ICloseAssistantService closeAssistantService;
        private readonly IEventAggregator eventAggregator;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IProjectCheckStatus projectCheckStatus;

        public AssistantSwitchService(IProjectNavigation navigation, IObvobexMode obvobexMode, ICloseAssistantService closeAssistantService, IEventAggregator eventAggregator, ICurrentProjectProvider currentProjectProvider, IRepositoryFactory repositoryFactory, IProjectCheckStatus projectCheckStatus)
        {
            this.navigation = navigation;
            this.obvobexMode = obvobexMode;
            this.closeAssistantService = closeAssistantService;
            this.eventAggregator = eventAggregator;
            this.currentProjectProvider = currentProjectProvider;
            this.repositoryFactory = repositoryFactory;
            this.projectCheckStatus = projectCheckStatus;
        }

        public void DeactivateAssistant()
        {
            this.obvobexMode?.SaveAssistantActivationState(false);
            this.ResetDeviceFilters();
            this.ResetProjectValidation();
            this.closeAssistantService.Execute();
        }

        public void ActivateAssistant()
        {
            this.obvobexMode.SaveAssistantActivationState(true);
            this.ResetDeviceFilters();
            this.ResetProjectValidation();
            this.navigation.ToAssistant();
        }

        public void CloseAssistant()
        {
            // The finished flag is written and saved before navigation to the project view starts.
            this.SetAssistantFinished();
            this.navigation.ToProject();
        }

        /// <summary>
        /// Writes only when the flag is not yet set, so repeated closes cause no extra update or
        /// save. The repository is disposed when the using block ends.
        /// </summary>
        private void SetAssistantFinished()
        {
            using (var repo = this.repositoryFactory.CreateRepository())
            {
                var project = this.currentProjectProvider.GetCurrentOpenedProject();
                if (!project.SyriTroAssistantFinished)
                {
                    project.SyriTroAssistantFinished = true;
                    // Update stages the change; it reaches storage only once SaveChanges runs.
                    repo.Update(project);
                    repo.SaveChanges();
                }
            }
        }

        private void ResetDeviceFilters()
        {
            // Publishes filter arguments with an empty string, so every listener of the device
            // library filter event receives a blank filter.
            this.eventAggregator.GetEvent<DeviceLibraryFilterChangedEvent>().Publish(new DeviceLibraryFilterChangedEventArgs(string.Empty, true));
        }

        private void ResetProjectValidation()
        {
            // Passing an empty array replaces the current validation messages with none.
            this.projectCheckStatus.SetMessages(Array.Empty<ValidationMessage>());
        }
    }
}
