/*
 * Asks every registered restriction service whether a set of copied objects may be pasted onto a
 * target, and gives the first refusal back to the caller. Each service is called in turn with the
 * same materialized list of sources.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.CopyPaste;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Ui.Interfaces.CopyPaste;
using IRestrictionService = Selsatia.Sollemex.Core.Contracts.CopyPaste.IRestrictionService;

namespace Selsatia.Sollemex.Core.Ui.Buildings.CopyPaste
{
    public class ConstraintsService : IConstraintsService
    {
        #region Internal Types
        #endregion

        #region Fields
        private readonly IRestrictionResultFactory resultFactory;
        /// <summary>
        /// Holds every injected restriction service, and they are asked in the order the sequence
        /// yields them. With an empty sequence every paste is allowed.
        /// </summary>
        private readonly IEnumerable<IRestrictionService> restrictionServices;
        private readonly ICurrentProjectProvider projectProvider;
        #endregion

        #region Constructor
        public ConstraintsService(IRestrictionResultFactory restrictionResultFactory, IEnumerable<IRestrictionService> allRestrictionServices, ICurrentProjectProvider projectProvider)
        {
            restrictionServices = allRestrictionServices;
            this.projectProvider = projectProvider;
            resultFactory = restrictionResultFactory;
        }
        #endregion

        #region Properties
        #endregion

        #region eMethods
        /// <summary>
        /// Every restriction service checks the sources against the target; the first refusal is
        /// the result, else the sources may be placed there.
        /// </summary>
        public IRestrictionResult Evaluate(IEnumerable<ISerializedServiceObject> sources, IServiceObject target)
        {
            // The list is built once so each service sees the same items and a lazy source is not
            // enumerated again for every service.
            var sourceList = sources.ToList();
            foreach (var restrictionService in restrictionServices)
            {
                var result = restrictionService.Validate(sourceList, target);
                // A null result counts as no objection, so only an explicit refusal stops the loop
                // and skips the services after it.
                if (result != null && !result.RestrictionOk)
                {
                    return result;
                }
            }

            return resultFactory.CreateValidRestrictionResult();
        }
        #endregion

        #region iMethods
        #endregion

        #region oMethods
        #endregion

        #region Help - Methods
        #endregion
    }
}
