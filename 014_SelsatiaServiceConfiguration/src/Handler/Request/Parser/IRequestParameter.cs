/*
 * Holds parsed request parameters; at this level only the target RestUri is exposed.
 */
using Selsatia.BaseSystem.Url;

namespace Selsatia.Service.Configuration.Handler.Request.Parser
{
    public interface IRequestParameter
    {
        RestUri Url { get; }
    }
}
