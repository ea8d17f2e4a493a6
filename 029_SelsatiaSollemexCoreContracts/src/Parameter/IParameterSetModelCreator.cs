namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// creator for parameter set models
    /// </summary>
    public interface IParameterSetModelCreator
    {
        /// <summary>
        /// creates a new parameter set
        /// </summary>
        /// <param name="key">set identifier</param>
        /// <param name="parameters">parameters that belong to the set</param>
        IParameterSetModel CreateParameterSet(string key, params IParameterModel[] parameters);
    }
}
