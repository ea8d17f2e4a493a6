namespace Selsatia.Sollemex.Models
{
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <summary>
    /// Defines a children depth analyser
    /// </summary>
    public interface IChildrenDepthAnalyser
    {
        /// <summary>
        /// Gets the computed depth of the children of given model
        /// </summary>
        /// <param name="serviceObject">givenTarget model for computing</param>
        /// <returns>computed children depth</returns>
        int GetDepth(IServiceObject serviceObject);
    }
}
