using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.ProjectConverter
{
    /// <summary>
    /// Describes the converters results that can occur during conversion.
    /// </summary>
    public interface IConversionResult
    {
        /// <summary>
        /// Gets the result state of the conversion.
        /// </summary>
        ConversionResultEnum Result { get; }

        /// <summary>
        /// Gets the header.
        /// </summary>
        string Header { get; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Gets the details.
        /// </summary>
        IResultDetails Details { get; }

        /// <summary>
        /// Gets the content.
        /// May return null if the result state is not success.
        /// </summary>
        IEnumerable<IProject> Content { get; }
    }
}
