namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes the extra rates of a calculation.
    /// </summary>
    public interface ICalculationExtraRates
    {
        /// <summary>
        /// Gets the article factor.
        /// </summary>
        double? Article { get; }

        /// <summary>
        /// Gets the article factor.
        /// </summary>
        double? ArticleRittal { get; }
    }
}
