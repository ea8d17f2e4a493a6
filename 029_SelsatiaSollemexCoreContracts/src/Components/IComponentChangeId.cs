using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// General Purpose interface to implement a "global change id" for a module/model/service as mandatory fields after creating components.<br></br> 
    /// Defined here due to usage in Components (BindingService,...)
    /// </summary>
    public interface IComponentChangeId : IServiceObject
    {
        /// <summary>
        /// Global change id that must be set once components are created.
        /// </summary>
        string ObvobexChangeId { get; set; }
    }

}
