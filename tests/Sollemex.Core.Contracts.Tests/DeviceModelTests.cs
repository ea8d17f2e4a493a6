using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Xunit;

namespace Selsatia.Sollemex.Core.Contracts.Tests
{
    // The sub-device parser, device package ids, device version lists, device constraints
    // and health states.
    public class DeviceModelTests
    {
        [Fact]
        public void SubDeviceIsSerializedAndParsedBack()
        {
            var parser = new SubDeviceModelParser(x => new XmlInterpreter(x), null, _ => new NoParameters(), () => null, null);
            var subDevice = new SubDeviceModel(new IdObject("http://localhost/devices/1/subdevices/sd1", "sd1"), () => null)
            {
                SystemType = SystemTypeEnum.Knx,
                IsVisuMaster = true,
                ApplicationTypes = new[] { ApplicationType.Logic, ApplicationType.Visu },
                DeviceConstraints = new DeviceConstraints(100, 64.5, 12.25, 8, 24, 16, 32, 4, 50),
                DeviceVersionInformation = new DeviceVersionInformations(new List<IDeviceVersionInformation>
                {
                    new DeviceVersionInformation("gds", "firmware", new Version(3, 1))
                })
            };

            var content = (XElement)parser.Serialize(subDevice);
            var parsed = (ISubDeviceModel)parser.Create(new SimpleSyndicationItem { Id = subDevice.Id, Content = content });

            Assert.True(parser.CanExecute(content));
            Assert.Equal(SystemTypeEnum.Knx, parsed.SystemType);
            Assert.True(parsed.IsVisuMaster);
            Assert.False(parsed.IsFeatureMaster);
            Assert.Equal(new[] { ApplicationType.Logic, ApplicationType.Visu }, parsed.ApplicationTypes.ToArray());
            Assert.Equal(64.5, parsed.DeviceConstraints.Logic.Flash);
            Assert.Equal(12.25, parsed.DeviceConstraints.Logic.Ram);
            Assert.Equal(32, parsed.DeviceConstraints.Scenes.SceneSetDatapointsPerSceneSet);
            Assert.Equal(new Version(3, 1), parsed.DeviceVersionInformation.Gds.Version);
            Assert.Equal(new Version(2, 0), parsed.DeviceVersionInformation.Obvobex_definitions.Version);

            // An alarm system carries application types too, but is no sub-device for this parser.
            subDevice.SystemType = SystemTypeEnum.Alarm;
            Assert.False(parser.CanExecute((XElement)parser.Serialize(subDevice)));
        }

        [Fact]
        public void PackageIdIsBuiltFromItsPartsAndSplitBack()
        {
            string id = DevicePackageIdBuilder.Create("SD-1", "1.2.3.4", " ");

            // A blank hardware version becomes "10"; a type holding the separator cannot be split back.
            Assert.Equal("SD-1-1.2.3.4-10", id);
            Assert.Null(DevicePackageIdBuilder.GetType(id));

            id = DevicePackageIdBuilder.Create("SD1", "1.2.3.4", "11");
            Assert.Equal("SD1", DevicePackageIdBuilder.GetType(id));
            Assert.Equal("1.2.3.4", DevicePackageIdBuilder.GetFirmwareVersion(id));
            Assert.Equal("11", DevicePackageIdBuilder.GetHardwareVersion(id));

            Assert.True(DevicePackageIdBuilder.CanCreate("SD1", "1.2.3.4", "11"));
            Assert.False(DevicePackageIdBuilder.CanCreate("SD1", "1.2.3", "11"));
            Assert.False(DevicePackageIdBuilder.CanCreate("SD1", "1.2.3.4", ""));
        }

        [Fact]
        public void VersionListGivesEveryComponentAnEntryAndPlaceholdersForMissingOnes()
        {
            var gds = new DeviceVersionInformation("gds", "firmware", new Version(3, 1));

            var versions = new DeviceVersionInformations(new List<IDeviceVersionInformation> { gds });

            Assert.Same(gds, versions.Gds);
            Assert.Equal(new Version(1, 0), versions.Gdsapi.Version);
            Assert.Equal(string.Empty, versions.Gdsapi.Type);
            Assert.Equal("obvobex.definitions", versions.Obvobex_definitions.Name);
            Assert.Equal(new Version(2, 0), versions.Obvobex_definitions.Version);
        }

        [Fact]
        public void ConstraintsFromValuesKeepEachLimitInItsPlace()
        {
            var constraints = new DeviceConstraints(100, 64.5, 12.25, 8, 24, 16, 32, 4, 50);

            Assert.Equal(100, constraints.DeviceStack.DataPointsPerDevice);
            Assert.Equal(64.5, constraints.Logic.Flash);
            Assert.Equal(12.25, constraints.Logic.Ram);
            Assert.Equal(8, constraints.Timer.OutputDataPointsPerTimer);
            Assert.Equal(24, constraints.Timer.SwitchTimesPerTimer);
            Assert.Equal(16, constraints.Scenes.ScenesPerSceneSet);
            Assert.Equal(32, constraints.Scenes.SceneSetDatapointsPerSceneSet);
            Assert.Equal(4, constraints.Scenes.TriggerDataPointsPerSceneSet);
            Assert.Equal(50, constraints.Visualization.FunctionsPerProject);
            Assert.NotNull(constraints.Alarm);
            Assert.NotNull(constraints.Sequences);
        }

        [Fact]
        public void DeviceIsHealthyUnlessMaintenanceOrStateTenFails()
        {
            var states = new HealthStates { { "Maintenance", true }, { "Other", false } };
            Assert.True(states.IsDeviceHealthy());

            states["10"] = false;
            Assert.False(states.IsDeviceHealthy());

            // Equality looks at this instance's keys only.
            var fewer = new HealthStates { { "Maintenance", true } };
            Assert.True(fewer.Equals(states));
            Assert.False(states.Equals(fewer));
            Assert.False(states.Equals((IHealthStates)null));
        }

        [Fact]
        public void DiscoveredDeviceShowsItsOwnStateNotTheOneLocalizedBefore()
        {
            Assert.Equal(Resources.Resources.ConnectionStateOffline, GdsApi.ConnectionStateLocalizer.Localize(GdsApi.ConnectionState.Offline));
            Assert.Equal(Resources.Resources.ConnectionStateDiscovered, GdsApi.ConnectionStateLocalizer.Localize(GdsApi.ConnectionState.Discovered));
        }
    
        // The sub-device parser hands parameters to the parameter parser; this one has none to give.
        private class NoParameters : IParameterModelsParser
        {
            public void Parse(XElement parameterSetsXml, XElement genericParametersXml, out IParameterSetsModel parameterSetsModel, out IEnumerable<IGenericParameterModel> genericParameters)
            {
                parameterSetsModel = null;
                genericParameters = Enumerable.Empty<IGenericParameterModel>();
            }

            public void Serialize(IParameterSetsModel parameterSetsModel, IGenericParameterModelBaseList genericParameters, out XElement parameterSetsXml, out IEnumerable<XElement> genericParameterXmls)
            {
                parameterSetsXml = new XElement("ParameterSets");
                genericParameterXmls = Enumerable.Empty<XElement>();
            }

            public void Update(IParameterSetsModel parameterSetsModel, IGenericParameterModelBaseList genericParameters, XElement parameterSetsXml, XElement genericParametersXml)
            {
            }
        }
    }
}
