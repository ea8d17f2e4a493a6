/*
 * Turns one component mismatch from a bus scan into a display row that also serves as a bus scan
 * report entry. An entry without a type name is marked offline and keeps no type or version.
 * Otherwise it is marked unsupported, and its type name is replaced by a matching package
 * component name when one exists.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Core.Project.Serializer;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.Project.ViewModels
{
    public class UnknownEntryViewModel : IUnknownEntryViewModel, IBusScanReportEntry
    {
        public UnknownEntryViewModel(IComponentMismatch faultyEntry, string packageId, IPackageService packageService)
        {   
            BusAddress = faultyEntry.BusAddress;
            Line = faultyEntry.Line;

            if (string.IsNullOrEmpty(faultyEntry.TypeName))
            {
                Remark = Resources.Resources.BusScanReportRemarkOffline;
                // Leaving TypeName and Version null here means the report serializer also
                // classifies this row as offline.
                return;
            }

            Remark = Resources.Resources.BusScanReportRemarkUnsupported;
            TypeName = GetTypeName(packageService, packageId, faultyEntry.TypeName);
            Version = faultyEntry.Version;
        }

        public string BusAddress { get; }

        public string Line { get; }

        public string Remark { get; }

        public string TypeName { get; }

        public string Version { get; }

        private string GetTypeName(IPackageService packageService, string packageId, string typeName)
        {

            var device = packageService.GetDevice(packageId);
            // A missing device gives an empty component list, so the lookup falls through to the
            // raw type name.
            var components = device?.SubDevices.SelectMany(subDevice => subDevice.Components).ToArray() ??
                             new IPackageComponentModel[0];

            var subComponents = components.SelectMany(component => component.SubComponents)
                                          .ToArray();

            // Top-level components are searched before sub-components, matching typeName against
            // the string default of each one's component.StationType parameter. For example, when
            // nothing matches, "X1" is returned unchanged.
            return components.FirstOrDefault(component => (component.Parameter.FirstOrDefault(parameter => parameter.Id == "component.StationType") as IPackageParameterStringModel)?.DefaultValue.Equals(typeName) ?? false)?.Name ?? 
                   subComponents.FirstOrDefault(subComponent => (subComponent.Parameter.FirstOrDefault(parameter => parameter.Id == "component.StationType") as IPackageParameterStringModel)?.DefaultValue.Equals(typeName) ?? false)?.Name ?? 
                   typeName;
        }
    }
}
