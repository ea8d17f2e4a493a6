using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// Contract for parameter sets host model. This is data structure
    /// container that holds ParameterSetModels and make them accessible.
    /// </summary>
    public interface IParameterSetHostModel : IServiceObject,
        IDeferredEventingObservableCollection<IParameterSetModel>
    {
        /// <summary>
        /// Gets ParameterSetModel instance by its key.
        /// </summary>
        IParameterSetModel this[string key] { get; }

        /// <summary>
        /// Returns true/false, whether the specified key
        /// exists within this instance of ParameterSetHostModel.
        /// </summary>
        /// <remarks>
        /// Use this method to check if key exists and then execute
        /// more expensive search by key than by using try catch.
        /// </remarks>
        bool ContainsKey(string key);

        /// <summary>
        /// Adds or updates the given parameter sets in this host. Each set is matched by its Key,
        /// which must be unique within a host, so a set whose key is already present is updated
        /// rather than added twice.
        /// </summary>
        void Update(params IParameterSetModel[] parameterSets);
    }
}
