using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// Represents the core sollemex representation of the package parameter set
    /// Holds the actual parameters
    /// </summary>
    public interface IParameterSetModel : ICollection<IParameterModel>
    {
        /// <summary>
        /// Id of the set. Must be unique within a parameter host (generic or parameter host).
        /// </summary>
        string Key { get; }

        /// <summary>
        /// returns a parameter by its id
        /// </summary>
        /// <param name="id">parameter id</param>
        IParameterModel this[string id] { get; }

        /// <summary>
        /// returns true if a parameter id exists in this host
        /// </summary>
        /// <param name="id">id of the parameter</param>
        bool ContainsKey(string id);
    }
}
