using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.CopyPaste;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Ui.Interfaces.CopyPaste;

namespace Selsatia.Sollemex.Core.Ui.Buildings.CopyPaste
{
    /// <summary>
    /// Holds every registered restriction service together with the result factory and the current
    /// project provider. The Evaluate call made by the paste service must combine the verdicts of
    /// these restriction services.
    /// </summary>
    public class ConstraintsService : IConstraintsService
    {
        #region Internal Types
        #endregion

        #region Fields
        private readonly IRestrictionResultFactory resultFactory;
        private readonly IEnumerable<IRestrictionService> restrictionServices;
        private readonly ICurrentProjectProvider projectProvider;
        #endregion

        #region Constructor
        public ConstraintsService(IRestrictionResultFactory restrictionResultFactory, IEnumerable<IRestrictionService> allRestrictionServices, ICurrentProjectProvider projectProvider)
        {
            // The whole sequence of restriction services is kept as passed in. Which ones run, and
            // in what order, depends on what the container supplies.
            restrictionServices = allRestrictionServices;
            this.projectProvider = projectProvider;
            resultFactory = restrictionResultFactory;
        }
        #endregion

        #region Properties
        #endregion

        #region eMethods
        #endregion

        #region iMethods
        #endregion

        #region oMethods
        #endregion

        #region Help - Methods
        #endregion
    }
}
