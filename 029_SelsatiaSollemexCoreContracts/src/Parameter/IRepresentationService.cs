namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// Builds the text shown to the user for a parameter model; for date and time models the text
    /// depends on the current culture.
    /// </summary>
    public interface IRepresentationService
    {
        /// <summary>
        /// Gets the string representation to show to the user via ui. Depending on the parameter type
        /// it has to be culture sensitive (datetimemodel)
        /// </summary>
        /// <param name="model">parameter model to build the user interface representation</param>
        /// <returns>user interface representation</returns>
        string GetRepresentations(IParameterModel model);
    }
}
