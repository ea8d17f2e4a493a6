/*
 * Creates the pass/fail results that restriction checks return. A valid result carries an empty
 * message, and an invalid one carries the given message with null turned into an empty string. As
 * a result, RestrictionErrorMessage is never null for results built by this factory.
 */
using API = Selsatia.Sollemex.Core.Contracts.Validation;

namespace Selsatia.Sollemex.Core.Validation
{
    public class RestrictionResultFactory : API.IRestrictionResultFactory
    {
        public API.IRestrictionResult CreateValidRestrictionResult() => new RestrictionResult(string.Empty, true);

        public API.IRestrictionResult CreateInvalidRestrictionResult(string errorMessage = null) => new RestrictionResult(errorMessage ?? string.Empty, false);

        private class RestrictionResult : API.IRestrictionResult
        {
            public RestrictionResult(string errorMessage, bool restrictionOk = true)
            {
                RestrictionErrorMessage = errorMessage;
                RestrictionOk = restrictionOk;
            }

            public bool RestrictionOk { get; private set; }
            public string RestrictionErrorMessage { get; private set; }
        }
    }
}
