/*
 * Validates the currently opened project by reporting one error when its entity name equals a
 * fixed literal, ignoring case. Validate clears Messages and checks the name. On a match it adds a
 * single error whose navigation requests come from CreateNavigationRequest, and returns false;
 * otherwise it returns true with Messages left empty.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using System.Windows.Threading;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Validation
{
    public class ErrorMessageTestValidator : IValidator
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly INavigationRequestCreator navigationRequestCreator;

        public ErrorMessageTestValidator(ICurrentProjectProvider currentProjectProvider, INavigationRequestCreator navigationRequestCreator)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.navigationRequestCreator = navigationRequestCreator;

            // The collection is created once and reused. Each Validate call clears it instead of
            // replacing it, so anything holding the reference keeps seeing current messages.
            Messages = new SelsatiaObservableCollection<ValidationMessage>();
        }

        public SelsatiaObservableCollection<ValidationMessage> Messages { get; private set; }

        public bool Validate()
        {
            bool result = true;
            // Both the clear and the add go through Dispatch.Action, so changes to the collection
            // are made the same way.
            Dispatch.Action(Messages.Clear);

            var openedProject = currentProjectProvider.GetCurrentOpenedProject();
            // Lower-casing the entity name makes the match case-insensitive: any capitalisation of
            // the literal's letters matches, while any other name passes.
            if ("busch-jaeger".Equals(openedProject.EntityName.ToLowerInvariant()))
            {
                // The navigation requests are built fresh at validation time, so they capture the
                // project id current at this moment.
                Dispatch.Action(() => Messages.Add(new ValidationMessage("Busch-Jaeger", ErrorLevel.Error, "Fatal error - unexpected and unvoidable for Busch-Jaeger", CreateNavigationRequest())));

                result = false;
            }

            return result;
        }

        private IEnumerable<INavigationRequest> CreateNavigationRequest()
        {
            var requests = new List<INavigationRequest>();

            var openedProjectIdObject = currentProjectProvider.GetCurrentProjectId();
            // The first request shows the opened project by id in the middle region. The second
            // shows the KNX container in the same region with a building-and-devices context and a
            // breadcrumb title, in that list order.
            requests.Add(navigationRequestCreator.CreateNavigationRequest("OpenedProject", "MiddleRegion", openedProjectIdObject));
            requests.Add(navigationRequestCreator.CreateNavigationRequest("KnxContainer", "MiddleRegion", null,
                new Dictionary<string, string>
                {
                    {"context", NavigationContextTags.GeneralBuildingsAndDevices},
                    {"breadcrumbname", Resources.Resources.KnxDevicesTileName}
                }));
            return requests;
        }

    }
}
