using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// Represents the core sollemex representation of the package parameter sets.
    /// holds the parameter sets.
    /// </summary>
    public interface IParameterSetsModel : IDeferredEventingObservableCollection<IParameterSetModel>
    {
        /// <summary>
        /// returns a parameter set by its key
        /// </summary>
        IParameterSetModel this[string key] { get; }

        /// <summary>
        /// returns true if a specific key exists
        /// </summary>
        bool ContainsKey(string key);

        /// <summary>
        /// update/add parameter sets
        /// </summary>
        void Update(params IParameterSetModel[] parameterSets);
    }
}
