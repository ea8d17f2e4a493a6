using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Helper;

namespace Sollemex.GdsChannels.Common
{
    /// <summary>
    ///     Base class for GdsChannel module validators
    /// </summary>
    public abstract class GdsChannelValidatorBase : ValidatorBase, IValidator
    {
        private readonly IGdsChannelRepositoryService gdsChannelRepositoryService;

        private readonly INavigationRequestCreator navigationRequestCreator;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly string viewName;
        private readonly string sourceIdentifier;

        protected GdsChannelValidatorBase(
            IGdsChannelRepositoryService gdsChannelRepositoryService,
            INavigationRequestCreator navigationRequestCreator,
            ICurrentProjectProvider currentProjectProvider,
            string viewName,
            string sourceIdentifier)
        {
            // Starts valid so a validator that reports nothing passes.
            IsValid = true;

            this.gdsChannelRepositoryService = gdsChannelRepositoryService;
            this.navigationRequestCreator = navigationRequestCreator;
            this.currentProjectProvider = currentProjectProvider;

            this.viewName = viewName;
            this.sourceIdentifier = sourceIdentifier;
        }

        /// <summary>
        ///     Gets the gds channel repository service.
        /// </summary>
        /// <value>The gds channel repository service.</value>
        protected IGdsChannelRepositoryService GdsChannelRepositoryService
        {
            get { return gdsChannelRepositoryService; }
        }

        private bool IsValid { get; set; }

        /// <summary>
        ///     Validates this instance.
        /// </summary>
        protected override void ValidateInternal()
        {
            // Reset before each run so errors from an earlier run do not fail this one.
            IsValid = true;

            // ValidatorBase.Validate has cleared Messages before this call.
            InternalValidate();
        }

        /// <summary>
        ///     Performs the validation of the derived validator.
        /// </summary>
        protected abstract void InternalValidate();

        /// <summary>
        ///     Sets the error.
        /// </summary>
        /// <param name="name">The name of view's Label or tab name.</param>
        /// <param name="id">The identifier or empty string.</param>
        /// <param name="text">The error text.</param>
        protected void SetError(string name, string id, string text)
        {
            IsValid = false;

            // The message id joins the source identifier and the view item, for example
            // "SceneSet.Name".
            var validationId = string.Format(CultureInfo.CurrentCulture, "{0}.{1}", sourceIdentifier, name);

            // With an id the navigation opens the view filtered to that entity via the
            // sourceIdentifier query key; without one it opens the view unfiltered and the name is
            // the message target.
            var msg = !string.IsNullOrEmpty(id)
                ? new ValidationMessage(validationId, id, ErrorLevel.Error, text, CreateNavigationRequest(new Dictionary<string, string> {{ sourceIdentifier, id }}))
                : new ValidationMessage(validationId, name, ErrorLevel.Error, text, CreateNavigationRequest());

            // Messages is bound to the UI, so adding goes through Dispatch to run on the dispatcher thread.
            Dispatch.Action(() => Add(msg));
        }

        /// <summary>
        /// Validates if the type exists only once.
        /// </summary>
        /// <param name="channels">The collection of DataPoints.</param>
        /// <param name="name">The name of the view item.</param>
        /// <param name="text">The error message.</param>
        protected void ValidateUniqueChannels(IEnumerable<string> channels, string name, string text)
        {
            // Any value occurring more than once gives a single error for the whole list, not one
            // per duplicate.
            if (channels.GroupBy(c => c).Any(group => group.Count() > 1))
            {
                SetError(name, string.Empty, text);
            }
        }

        /// <summary>
        /// Navigation first opens the current project and then the named view, both in
        /// MiddleRegion; this order lets the link reach the view inside the opened project.
        /// </summary>
        private IEnumerable<INavigationRequest> CreateNavigationRequest(
            IDictionary<string, string> queryParameter = null)
        {
            var navRequests = new List<INavigationRequest>();

            var projectId = currentProjectProvider.GetCurrentProjectId();

            navRequests.Add(navigationRequestCreator.CreateNavigationRequest(
                "OpenedProject",
                "MiddleRegion",
                projectId));
            navRequests.Add(
                queryParameter == null
                    ? navigationRequestCreator.CreateNavigationRequest(viewName, "MiddleRegion")
                    : navigationRequestCreator.CreateNavigationRequest(
                        viewName,
                        "MiddleRegion",
                        null,
                        queryParameter));
            return navRequests;
        }
    }
}
