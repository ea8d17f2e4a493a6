/*
 * Exposes the query as enumerable key and value pairs, with lookup by key and a ContentType value.
 */
using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Handler.Request
{
    public interface IQueryParameter : IEnumerable<KeyValuePair<string, string>>
    {
        string ContentType { get; }

        string GetValue(string key);
    }
}
