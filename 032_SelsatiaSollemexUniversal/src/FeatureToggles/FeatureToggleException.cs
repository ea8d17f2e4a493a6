using System;

namespace Selsatia.Sollemex.Universal.FeatureToggles
{
    /// <summary>
    ///     The exception that is thrown on FeatureToggle error.
    /// </summary>
    public class FeatureToggleException : Exception
    {
        public FeatureToggleException()
        {
        }

        /// <summary>
        /// Raised by the FeatureToggle indexer when strict mode meets a feature name that is not
        /// configured.
        /// </summary>
        public FeatureToggleException(string message)
            : base(message)
        {
        }

        public FeatureToggleException(string message, Exception ex)
            : base(message, ex)
        {
        }
    }
}
