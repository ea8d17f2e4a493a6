/*
 * Checks the currently opened project and collects warnings in an observable message list that
 * every validation run rebuilds. Validate first clears the list, then runs two checks in order.
 * The first finds visualization pages under the "default profile" that lack associations. The
 * second finds mandatory datapoints that are not associated. It stops at the first check that
 * fails, so at most one kind of problem is reported per run. Each message carries a navigation
 * request that leads to the place where the problem can be fixed. All changes to the list go
 * through Dispatch.Action at Normal priority.
 */
using System.Collections.ObjectModel;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Helper;
using Sollemex.VisuModule.Editor.Operations;
using static Sollemex.VisuModule.Editor.Operations.DatapointService;
using Sollemex.VisuModule.Editor.Properties;
using Sollemex.VisuModule.Editor.Utility;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using System.Linq;
using System.Windows.Threading;

namespace Sollemex.VisuModule.Editor.ViewModels
{
    public class VisualizationEditorValidator : IValidator
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IDatapointService datapointService;
        private readonly IVisuNavigator visuNavigator;
        private readonly IVisualizationEditorService visualizationEditorService;

        public VisualizationEditorValidator(ICurrentProjectProvider currentProjectProvider, IDatapointService datapointService, IVisuNavigator visuNavigator, IVisualizationEditorService visualizationEditorService)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.datapointService = datapointService;
            this.visuNavigator = visuNavigator;
            Messages = new SelsatiaObservableCollection<ValidationMessage>();
            this.visualizationEditorService = visualizationEditorService;
        }

        /// <summary>
        /// This is the same instance that IValidator.Messages exposes. The private setter is used
        /// only by the constructor.
        /// </summary>
        public SelsatiaObservableCollection<ValidationMessage> Messages { get; private set; }

        IObservableCollection<ValidationMessage> IValidator.Messages
        {
            get { return Messages; }
        }

        /// <summary>
        /// This explicit interface member runs the same checks but drops the pass/fail result.
        /// </summary>
        void IValidator.Validate()
        {
            Validate();
        }

        /// <summary>
        /// The visualization checks do not depend on the hardware.
        /// </summary>
        public bool CanValidate(bool isSyriTro)
        {
            return true;
        }

        /// <summary>
        /// Only Error-level messages count here. Every message this class adds is a Warning, so
        /// messages from its own checks never make this return true.
        /// </summary>
        public bool HasError()
        {
            return Messages.Any(m => ErrorLevel.Error.Equals(m.Level));
        }

        public bool Validate()
        {
            Selsatia.Sollemex.Universal.Helper.Dispatch.Action(() => Messages.Clear(), DispatcherPriority.Normal, true);
            // With no project open, both checks are skipped and the result is true, leaving an
            // empty message list.
            IProjectModel currentProject = currentProjectProvider.GetCurrentOpenedProject();
            if (currentProject != null)
            {
                // Order matters: if unassociated visualization content is found, the
                // mandatory-datapoint check is not run and its messages are not produced in this
                // pass.
                if (!VisuContentMatchToProjectContent())
                {
                    return false;
                }
                if (!AllMandatoryDataPointsSelected(currentProject))
                {
                    return false;
                }
            }
            return true;
        }

        private bool AllMandatoryDataPointsSelected(IProjectModel project)
        {
            // The list is materialized once, so Any and the later Select inside the dispatched
            // lambda work on the same snapshot instead of querying the service twice.
            var allMandatoryDatapointsThatAreNotAssociated = datapointService.GetAllMandatoryDatapointsThatAreNotAssociated(project).ToList();
            if (!allMandatoryDatapointsThatAreNotAssociated.Any())
            {
                return true;
            }
            // Adds one warning per unassociated datapoint. With three missing datapoints, three
            // messages are added in a single AddRange.
            Selsatia.Sollemex.Universal.Helper.Dispatch.Action(() => Messages.AddRange(allMandatoryDatapointsThatAreNotAssociated.Select(CreateValidationMessage).ToList()), DispatcherPriority.Normal, true);
            return false;
        }

        private bool VisuContentMatchToProjectContent()
        {
            // The profile is matched by the exact name "default profile". If no profile has that
            // name, this check passes without adding anything.
            var defaultProfile = visualizationEditorService.GetProfiles().FirstOrDefault(profile => profile.Name == "default profile");
            if (defaultProfile == null)
            {
                return true;
            }
            var rootPage = visualizationEditorService.GetMenuItem(defaultProfile);
            // However many unassociated children are found, they produce a single message, not one
            // per element.
            var contentWithoutAssociations = rootPage.GetAllUnassociatedChildren().ToList();
            if (!contentWithoutAssociations.Any())
            {
                return true;
            }
            Selsatia.Sollemex.Universal.Helper.Dispatch.Action(() => Messages.Add(CreateValidationMessageForMissingElements()), DispatcherPriority.Normal, true);
            return false;
        }

        private ValidationMessage CreateValidationMessageForMissingElements()
        {
            // Its navigation target is the device preview for the current project ID, not any
            // specific element.
            return new ValidationMessage(Resources.ValidationMessageSource, ErrorLevel.Warning, Resources.ValidationErrorMissingElementsInProject, visuNavigator.CreateRequestToNavigateToDevicePreview(currentProjectProvider.GetCurrentProjectId()));
        }

        private ValidationMessage CreateValidationMessage(DatapointViewLocation datapointViewLocation)
        {
            // The resource string is formatted with the datapoint name as argument 0 and the
            // channel name as argument 1.
            string errorMessage = string.Format(Resources.ValidationErrorMandatoryDatapointViewsAssociation, datapointViewLocation.DatapointView.DataPointName,
                                                datapointViewLocation.ChannelView.ChannelName);
            // The navigation request points at the channel view and is built from the project ID,
            // the channel view's ID and the room ID.
            return new ValidationMessage(
                Resources.ValidationMessageSource,
                ErrorLevel.Warning,
                errorMessage,
                visuNavigator.CreateRequestToNavigateToChannelView(currentProjectProvider.GetCurrentProjectId(), datapointViewLocation.ChannelView.Id, datapointViewLocation.RoomId));
        }
    }
}
