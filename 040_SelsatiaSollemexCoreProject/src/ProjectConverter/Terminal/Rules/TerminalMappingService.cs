/*
 * Parses a version-keyed set of mapping tables once, from an embedded XML resource, and answers
 * room, device and function lookups. Each public method first passes the version through
 * ValidateVersion, which logs and substitutes 0 when no table exists for that version. For device
 * lookups, the package id is split into a package type and a firmware version. The entry chosen is
 * the one with the highest MinVersion that is not above the firmware. GetMatchingFunction steps
 * down to older entries until one of them maps the function type. Lookup failures are logged and
 * reported as null or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using log4net;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Parser;
using Selsatia.Sollemex.NotTranslatedResources;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Rules
{
    public class TerminalMappingService : ITerminalMappingService
    {
        /// <summary>
        /// Keyed by terminal version. It is filled once in the constructor and only read
        /// afterwards.
        /// </summary>
        private readonly IDictionary<int, ITerminalMapping> terminalMappings;

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(TerminalMappingService));

        public TerminalMappingService(ITerminalMappingParser terminalMappingParser)
        {
            // XDocument.Parse throws on malformed XML, so a broken resource makes construction
            // fail.
            var xDoc = XDocument.Parse(NotTranslatedResources.Resources.TerminalMapping);
            terminalMappings = terminalMappingParser.Parse(xDoc);
        }

        /// <summary>
        /// An unknown version falls back to 0, so the result is null unless a version 0 table
        /// exists.
        /// </summary>
        public IRoomMatch GetMatchingRoom(int terminalVersion, int roomTypeId)
        {
            var terminalVer = ValidateVersion(terminalVersion);
            return terminalMappings.TryGetValue(terminalVer, out var terminalMapping) ? ValidateRoom(terminalMapping, roomTypeId) : null;
        }

        public bool ValidateMapping(int terminalVersion)
        {
            // Because unknown versions become 0, this returns true for any version whenever a
            // version 0 table exists.
            var terminalVer = ValidateVersion(terminalVersion);
            return terminalMappings.ContainsKey(terminalVer);
        }

        public bool ValidateDeviceMapping(int terminalVersion, string packageId)
        {
            var terminalVer = ValidateVersion(terminalVersion);
            // True only when some entry for the package type has a MinVersion at or below the
            // firmware version in the package id.
            var deviceId = EvaluatePackageIdentifier(terminalVer, packageId);
            return deviceId != null;
        }

        public IFunctionMatch GetMatchingFunction(int terminalVersion, string packageId, int functionTypeId)
        {
            var terminalVer = ValidateVersion(terminalVersion);
            var deviceId = EvaluatePackageIdentifier(terminalVer, packageId);
            IFunctionMatch functionMatch;
            // Example: firmware 2.1 with entries 1.0, 2.0 and 3.0 starts at 2.0. If 2.0 lacks the
            // function type, the next pass asks for a key below 2.0 and gets 1.0. If that also
            // fails, deviceId becomes null and the loop ends.
            do
            {
                // A non-null deviceId only comes from EvaluatePackageIdentifier after its
                // ContainsKey check, so terminalVer has a table here.
                functionMatch = deviceId != null ? ValidateFunction(terminalMappings[terminalVer].DeviceMapping[deviceId], functionTypeId) : null;
                if (functionMatch == null)
                    deviceId = deviceId != null ? EvaluatePackageIdentifier(terminalVer, packageId, deviceId.MinVersion) : null;
            } while (deviceId != null && functionMatch == null);

            // deviceId is null only when every candidate failed, and in that case functionMatch is
            // null as well.
            if (deviceId == null)
                return null;
            return functionMatch;
        }

        private int ValidateVersion(int terminalVersion)
        {
            // Logged on every call that passes the missing version, not just once.
            if (!terminalMappings.ContainsKey(terminalVersion))
            {
                Log.Error($"No matching terminal mapping for {terminalVersion}.");
                return default(int);
            }
            return terminalVersion;
        }

        private IRoomMatch ValidateRoom(ITerminalMapping terminalMap, int roomId)
        {
            // The null-conditional access compared with true treats a null RoomMapping the same as
            // a missing key, so both cases log and return null.
            if (terminalMap.RoomMapping?.ContainsKey(roomId) != true)
            {
                Log.Error($"Mapping for {terminalMap.Version} does not contain a mapping for room {roomId}.");
                return null;
            }
            return terminalMap.RoomMapping[roomId];
        }

        private IDeviceIdentifier EvaluatePackageIdentifier(int terminalVersion, string packageId, Version lessThanVersion = null)
        {
            // If the firmware part does not parse as a Version, the else branch logs and the
            // method returns null.
            var packageType = DevicePackageIdBuilder.GetType(packageId);
            var firmwareVersion = DevicePackageIdBuilder.GetFirmwareVersion(packageId);
            if (terminalMappings.ContainsKey(terminalVersion) && Version.TryParse(firmwareVersion ?? string.Empty, out Version version))
            {
                // On the first call every entry of the package type is a candidate. On later calls
                // only entries strictly below the previous maximum are candidates, which steps the
                // search downward.
                var relevantKeys = lessThanVersion == null ?
                    terminalMappings[terminalVersion].DeviceMapping.Keys
                        .Where(key => key.PackageType == packageType).ToArray() :
                    terminalMappings[terminalVersion].DeviceMapping.Keys
                        .Where(key => key.PackageType == packageType && key.MinVersion < lessThanVersion).ToArray();
                // Max over an empty set of Version references yields null, and Equals(null)
                // matches no entry, so fw is null and null is returned.
                var maxVersion = relevantKeys.Max(id => id.MinVersion);
                // Keys are equal when PackageType and MinVersion match, so at most one key of this
                // package type has the maximum version.
                var fw = relevantKeys.SingleOrDefault(entry => entry.MinVersion.Equals(maxVersion));

                if (fw?.MinVersion != null)
                {
                    // Example: firmware 1.5 with entries 1.0 and 2.0 picks 2.0 first. Since 2.0 is
                    // above 1.5, the method recurses below 2.0 and returns 1.0.
                    if (fw.MinVersion <= version)
                    {
                        return fw;
                    }
                    // Each recursion strictly lowers the bound, so the recursion stops once no
                    // lower entry remains.
                    return EvaluatePackageIdentifier(terminalVersion, packageId, maxVersion);
                }
            }
            else
            {
                // Reached when the version has no table or the firmware version in the package id
                // cannot be parsed.
                Log.Error($"No mapping for version {terminalVersion} and device {packageId} available.");
            }

            return null;
        }

        private IFunctionMatch ValidateFunction(IDeviceMatch deviceMap, int functionId)
        {
            // A null FuntionMapping is treated like a missing key: the method logs and returns
            // null instead of throwing.
            if (deviceMap.FuntionMapping?.ContainsKey(functionId) != true)
            {
                Log.Error($"Mapping for {deviceMap.Identifier.PackageType} && {deviceMap.Identifier.MinVersion} does not contain a mapping for function {functionId}.");
                return null;
            }
            return deviceMap.FuntionMapping[functionId];
        }
    }
}
