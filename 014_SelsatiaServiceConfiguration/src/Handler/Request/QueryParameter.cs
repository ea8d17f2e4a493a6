using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Service.Configuration.Handler.Request {
    /// <summary>
    /// Query parameters.
    /// </summary>
    public class QueryParameter : Dictionary<string, string>, IQueryParameter {
        /// <summary>
        /// Initializes a new instance of the <see cref="QueryParameter"/> class.
        /// </summary>
        public QueryParameter() {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryParameter"/> class.
        /// </summary>
        /// <param name="collection">The collection</param>
        public QueryParameter(IEnumerable<KeyValuePair<string, string>> collection) {
            // Duplicate keys throw from Add, so a collection repeating a key fails construction.
            foreach (var kvp in collection) { Add(kvp.Key, kvp.Value); }
        }

        /// <summary>
        /// Gets the content type.
        /// </summary>
        public string ContentType { get { return GetValue("content-type"); } }

        /// <summary>
        /// Gets the value for the given key. Stored keys are compared in lower case.
        /// </summary>
        /// <param name="key">The key</param>
        /// <returns>The value</returns>
        public string GetValue(string key) {
            // Only the stored key is lower-cased, so a caller must pass the key already in lower
            // case. SingleOrDefault throws if two stored keys differ only by case.
            var result = Enumerable.SingleOrDefault(this, kvp => kvp.Key.ToLowerInvariant().Equals(key));

            // A missing key and an empty value both come back as null.
            return string.IsNullOrEmpty(result.Value) ? null : result.Value;
        }
    }
}
