using System.Collections.Generic;
using System;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Produces system and application tags from configuration, device packages and view types.
    /// </summary>
    public interface ITagFactory
    {
        // System Tag

        IEnumerable<string> GetSystemTagsFromProjectScopeConfiguration();

        // Application Tag
        #region Application Tag
        IEnumerable<string> GetApplicationTagsFromProjectScopeConfiguration();

        /// <exception cref="ArgumentException">IDevicePackageCollectionQuery packageId null or function not found</exception>
        IEnumerable<string> GetApplicationTagsFromDevicePackage(string packageId);
        #endregion

        /// <summary>
        /// Lists every system type the project scope configurations support.
        /// </summary>
        IEnumerable<SystemTypeEnum> GetAllSupportedSystemTypesFromProjectScopeConfigurations();
        IEnumerable<ApplicationType> GetAllSupportedApplicationTypesFromProjectScopeConfigurations();

        /// <exception cref="ArgumentException">IDevicePackageCollectionQuery packageId null or function not found</exception>
        IEnumerable<string> GetSystemTagsFromDevicePackage(string packageId);

        IEnumerable<string> GetApplicationTagsFromViewType(string viewType);

        /// <summary>
        /// Derives a system type from the device type when no other tag applies.
        /// </summary>
        SystemTypeEnum GetFallbackSystemFromDeviceType(string parameter);

        /// <exception cref="ArgumentOutOfRangeException">The value of 'systemType' is invalid for enum type 'SystemTypeEnum'.</exception>
        string GetSystemKey(SystemTypeEnum systemType);
    }
}
