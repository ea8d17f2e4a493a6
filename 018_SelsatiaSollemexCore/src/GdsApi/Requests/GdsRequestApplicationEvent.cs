using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests
{
    /// <summary>
    /// Base implementation of <see cref="IGdsRequest"/> for application events.
    /// </summary>
    internal abstract class GdsRequestApplicationEvent : GdsRequestBase
    {
        /// <summary>
        /// Command that relates to the application event
        /// </summary>
        public abstract string Command { get; }

        /// <summary>
        /// Only the nested request types derive from this. No id is passed, so the base always
        /// generates a new GUID until a caller sets RequestId.
        /// </summary>
        protected GdsRequestApplicationEvent() : base()
        {
        }

        /// <summary>
        /// Contains add usage statistics events
        /// </summary>
        internal class UsageStatisticsGdsRequest : GdsRequestApplicationEvent, IUsageStatisticsGdsRequest
        {
            /// <inheritdoc />
            public override string Command => "UsageStatisticsCommand";

            /// <inheritdoc />
            public bool Http { get; set; } = true;

            /// <inheritdoc />
            public string Host { get; set; } = Properties.Settings.Default.UsageStatisticsHost;

            /// <inheritdoc />
            public string Path { get; set; } = Properties.Settings.Default.UsageStatisticsPath;

            /// <inheritdoc />
            public bool IsValid => !string.IsNullOrEmpty(Host) && !string.IsNullOrEmpty(Path);

            /// <inheritdoc />
            public override string ToString()
            {
                return $"{nameof(UsageStatisticsGdsRequest)}: <Http: {Http}> <Host: {Host}> <Path: {Path}";
            }
        }

        internal interface IUsageStatisticsGdsRequest : IGdsRequest, IValidatable
        {
            /// <summary>
            /// Parsing treats a missing or empty http element as true, which matches the default of
            /// the implementation.
            /// </summary>
            bool Http { get; }
            string Host { get; }
            string Path { get; }
        }
    }
}
