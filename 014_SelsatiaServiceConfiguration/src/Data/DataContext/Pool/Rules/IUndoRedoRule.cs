/*
 * Declares a test of whether a rule applies to a data-model collection, HTTP method and URL.
 */
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Handler.Request;

namespace Selsatia.Service.Configuration.Data.DataContext.Pool.Rules
{
    public interface IUndoRedoRule
    {
        bool Match(ICollection collection, HttpMethod method, RestUri url);
    }
}
