/*
 * Base for parsers selected by the major version of a device channel.
 */
using log4net;
using System.Reflection;
using System;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling
{
    internal abstract class VersionedParser
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected abstract Version SupportedVersion { get; }

        public bool CanParse(Version requestedVersion)
        {
            // Example with a supported version of 1.2: 1.0 and 1.2 give true silently, 1.5 gives
            // true with a warning, and 2.0 or null give false.
            bool result = requestedVersion?.Major == SupportedVersion.Major;
            if (result && requestedVersion.Minor > SupportedVersion.Minor)
            {
                Log.Warn($"Parsing a json with minor changes {requestedVersion}. Some features may be not available");
            }

            return result;
        }
    }
}
