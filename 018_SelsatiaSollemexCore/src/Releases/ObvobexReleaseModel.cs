namespace Selsatia.Sollemex.Core.Releases
{
    using System;
    using Contracts.Releases;

    /// <summary>A model class for accessing the OBVOBEX release entry of the release file response body.</summary>
    public class ObvobexReleaseModel : IObvobexReleaseModel
    {
        /// <inheritdoc />
        public Version Version { get; internal set; }

        /// <inheritdoc />
        public string Url { get; internal set; }
    }
}
