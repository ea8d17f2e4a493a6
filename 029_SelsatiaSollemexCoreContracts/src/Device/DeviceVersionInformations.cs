/*
 * Gathers version information for a fixed set of fourteen named components into one object. The
 * values come either one by one through the first constructor or from a flat list, which the
 * second constructor searches by name. SubDeviceModelParser builds that list from
 * VersionInformation XML elements and writes the properties back out in
 * SerializeVersionInformations. All properties are set only in the constructors.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using System.Collections.Generic;
    using System.Linq;

    public class DeviceVersionInformations : IDeviceVersionInformations
    {
        /// <summary>
        /// Stores each argument as given without checks, so properties may be null.
        /// AddVersionInformations in the parser skips null entries when serializing.
        /// </summary>
        public DeviceVersionInformations(IDeviceVersionInformation logicEngine, IDeviceVersionInformation logicnodeapi, IDeviceVersionInformation gds, IDeviceVersionInformation gdsapi, IDeviceVersionInformation configurationService, IDeviceVersionInformation firmwareupdateXmlrpc, IDeviceVersionInformation deviceplugindescription, IDeviceVersionInformation obvobexDevice, IDeviceVersionInformation obvobexDefinitions, IDeviceVersionInformation obvobexDevicedefinition, IDeviceVersionInformation obvobexApplications, IDeviceVersionInformation obvobexAlarmComponents, IDeviceVersionInformation obvobexFunctions, IDeviceVersionInformation obvobexComponents)
        {
            this.Configurationservice = configurationService;
            this.Deviceplugindescription = deviceplugindescription;
            this.Firmwareupdate_xmlrpc = firmwareupdateXmlrpc;
            this.Gds = gds;
            this.Gdsapi = gdsapi;
            this.Obvobex_applications = obvobexApplications;
            this.Obvobex_alarmcomponents = obvobexAlarmComponents;
            this.Obvobex_definitions = obvobexDefinitions;
            this.Obvobex_device = obvobexDevice;
            this.Obvobex_devicedefinition = obvobexDevicedefinition;
            this.Obvobex_functions = obvobexFunctions;
            this.Obvobex_components = obvobexComponents;
            this.LogicEngine = logicEngine;
            this.Logicnodeapi = logicnodeapi;
        }

        /// <summary>
        /// Looks up each property under a fixed lowercase key; for example, Firmwareupdate_xmlrpc
        /// uses "firmwareupdate.xmlrpc" and Obvobex_device uses "obvobex.device". When a name
        /// appears twice, the first entry wins, and entries with other names are ignored. Because
        /// GetEntry substitutes a placeholder for any absent name, no property is left null by this
        /// constructor. For example, a list holding only "gds" at 3.1 gives Gds = that entry,
        /// LogicEngine = ("logicengine", "", 1.0) and Obvobex_definitions = ("obvobex.definitions",
        /// "", 2.0). A null list or a null element throws.
        /// </summary>
        public DeviceVersionInformations(IList<IDeviceVersionInformation> versionLists)
        {
            this.LogicEngine = GetEntry(versionLists, "logicengine");
            this.Logicnodeapi = GetEntry(versionLists, "logicnodeapi");
            this.Gds = GetEntry(versionLists, "gds");
            this.Gdsapi = GetEntry(versionLists, "gdsapi");
            this.Configurationservice = GetEntry(versionLists, "configurationservice");
            this.Firmwareupdate_xmlrpc = GetEntry(versionLists, "firmwareupdate.xmlrpc");
            this.Deviceplugindescription = GetEntry(versionLists, "deviceplugindescription");
            this.Obvobex_device = GetEntry(versionLists, "obvobex.device");
            this.Obvobex_definitions = GetEntry(versionLists, "obvobex.definitions");
            this.Obvobex_devicedefinition = GetEntry(versionLists, "obvobex.devicedefinition");
            this.Obvobex_applications = GetEntry(versionLists, "obvobex.applications");
            this.Obvobex_alarmcomponents = GetEntry(versionLists, "obvobex.alarmcomponents");
            this.Obvobex_functions = GetEntry(versionLists, "obvobex.functions");
            this.Obvobex_components = GetEntry(versionLists, "obvobex.components");
        }

        /// <summary>
        /// Private setters, only assigned in the constructors.
        /// </summary>
        public IDeviceVersionInformation Configurationservice { get; private set; }

        public IDeviceVersionInformation Deviceplugindescription { get; private set; }

        public IDeviceVersionInformation Firmwareupdate_xmlrpc { get; private set; }

        public IDeviceVersionInformation Gds { get; private set; }

        public IDeviceVersionInformation Gdsapi { get; private set; }

        public IDeviceVersionInformation Obvobex_applications { get; private set; }

        public IDeviceVersionInformation Obvobex_alarmcomponents { get; private set; }

        public IDeviceVersionInformation Obvobex_definitions { get; private set; }

        public IDeviceVersionInformation Obvobex_device { get; private set; }

        public IDeviceVersionInformation Obvobex_devicedefinition { get; private set; }

        public IDeviceVersionInformation Obvobex_functions { get; private set; }

        public IDeviceVersionInformation Obvobex_components { get; private set; }

        public IDeviceVersionInformation LogicEngine { get; private set; }

        public IDeviceVersionInformation Logicnodeapi { get; private set; }

        private static IDeviceVersionInformation GetEntry(IList<IDeviceVersionInformation> versionLists, string name)
        {
            // Name match is exact and case sensitive. Placeholders get version 1.0, except
            // obvobex.definitions which gets 2.0. A list entry with a null name would throw here.
            return versionLists.FirstOrDefault(v => v.Name.Equals(name)) ?? new DeviceVersionInformation(name, string.Empty, new System.Version(name.Equals("obvobex.definitions") ? 2 : 1, 0));
        }
    }
}
