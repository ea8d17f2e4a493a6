/*
 * Holds a device from a template, the package device model chosen as its firmware, and the package
 * models each firmware-related model depends on.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules.Firmware
{
    public class ProjectTemplateFirmware : IProjectTemplateFirmware
    {
        public IDevice Template { get; internal set; }

        public IPackageDeviceModel Firmware { get; internal set; }

        /// <summary>
        /// Get-only and created empty, so callers fill the dictionary in place rather than
        /// replacing it.
        /// </summary>
        public IDictionary<IFirmwareRelatedModel, IEnumerable<IPackageModelBase>> Dependencies { get; } = new Dictionary<IFirmwareRelatedModel, IEnumerable<IPackageModelBase>>();
    }
}
