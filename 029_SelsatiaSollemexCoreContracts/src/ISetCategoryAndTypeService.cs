using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Fills category and type texts of an entity through setters.
    /// </summary>
    public interface ISetCategoryAndTypeService
    {
        /// <exception cref="ArgumentNullException"><paramref name="model"/> is <value>null</value></exception>
        /// <exception cref="ArgumentNullException"><paramref name="setCategory"/> is <value>null</value></exception>
        /// <exception cref="ArgumentNullException"><paramref name="setType"/> is <value>null</value></exception>
        void SetCategoryAndType(IEntityModel model, Action<string> setCategory, Action<string> setType, IWeakEventListenerHost host = null);
    }
}
