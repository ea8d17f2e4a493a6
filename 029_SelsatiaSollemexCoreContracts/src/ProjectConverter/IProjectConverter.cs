using Newtonsoft.Json.Linq;
using System.IO;

namespace Selsatia.Sollemex.Core.Contracts.ProjectConverter
{
    /// <summary>
    /// Interface that describes project converters.
    /// </summary>
    public interface IProjectConverter
    {
        /// <summary>
        /// Determines whether this instance can convert the specified content.
        /// </summary>
        /// <param name="content">The content that should be converted.</param>
        /// <returns>
        /// <c>true</c> if this instance can convert, otherwise <c>false</c>.
        /// </returns>
        bool CanConvert(Stream content);

        /// <summary>
        /// Converts the specified content to json.
        /// </summary>
        /// <param name="content">The content.</param>
        JToken Convert(Stream content);
    }
}
