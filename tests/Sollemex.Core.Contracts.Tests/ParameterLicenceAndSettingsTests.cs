using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;
using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;
using Xunit;

namespace Selsatia.Sollemex.Core.Contracts.Tests
{
    // Parameters found or created in a context, licence items, application settings, user defaults.
    public class ParameterLicenceAndSettingsTests
    {
        private static readonly XNamespace Ns = XmlNamespace.Configuration;

        [Fact]
        public void InvestigatorPrefersAUsedParameterAndFallsBackToAnUnusedOne()
        {
            var unused = Mock.Of<IParameterIntModel>(p => p.Key == "Mode");
            var used = Mock.Of<IParameterIntModel>(p => p.Key == "Mode");
            var usages = new List<IEvaluatedParameterUsage> { Usage(unused, true), Usage(used, false) };
            var host = Host(new Mock<IParameterSetsModel>());
            var investigator = new Investigator(usages, new Mock<IParameterModelCreator>(), ParameterContextFilter.CreateInstance<IParameterIntModel>("Set", "Mode"));

            Assert.Same(used, investigator.Find<IParameterIntModel>(host, "Set", "Mode"));

            usages.RemoveAt(1);
            Assert.Same(unused, investigator.Find<IParameterIntModel>(host, "Set", "Mode"));
            Assert.Null(investigator.Find<IParameterBoolModel>(host, "Set", "Mode"));
            Assert.Null(investigator.Find<IParameterIntModel>(host, "Set", "Other"));
        }

        [Fact]
        public void InvestigatorCreatesAMissingParameterOnlyForATypedFilter()
        {
            var set = new Mock<IParameterSetModel>();
            var sets = new Mock<IParameterSetsModel>();
            sets.Setup(s => s.ContainsKey("Set")).Returns(true);
            sets.Setup(s => s["Set"]).Returns(set.Object);
            var creator = new Mock<IParameterModelCreator> { DefaultValue = DefaultValue.Mock };
            var investigator = new Investigator(new List<IEvaluatedParameterUsage>(), creator,
                ParameterContextFilter.CreateInstance<IParameterIntModel>("Set", "Mode"),
                new ParameterContextFilter("Set", "Untyped"));

            var created = investigator.Find<IParameterIntModel>(Host(sets), "Set", "Mode");

            Assert.NotNull(created);
            set.Verify(s => s.Add(created), Times.Once);
            Assert.Null(investigator.Find<IParameterModel>(Host(sets), "Set", "Untyped"));
            set.Verify(s => s.Add(It.IsAny<IParameterModel>()), Times.Once);
        }

        [Fact]
        public void InvestigatorFindsNothingOnAHostWithoutParameterSets()
        {
            var unrelated = Mock.Of<IEvaluatedParameterUsage>(u => u.Model == Mock.Of<IParameterIntModel>(p => p.Key == "Mode") && u.Set == "Other");
            var investigator = new Investigator(new List<IEvaluatedParameterUsage> { unrelated }, new Mock<IParameterModelCreator> { DefaultValue = DefaultValue.Mock },
                ParameterContextFilter.CreateInstance<IParameterIntModel>("Set", "Mode"));

            Assert.Null(investigator.Find<IParameterIntModel>(Mock.Of<IGenericParameterHostModel>(), "Set", "Mode"));
        }

        [Fact]
        public void QuantityDialogIsShownOnlyWhenTheStatusGetsWorse()
        {
            Assert.True(DeviceFeatureQuantityStatusDialogHelper.IsShowDialogNeeded(DeviceFeatureQuantityStatus.Ok, DeviceFeatureQuantityStatus.AlmostReached));
            Assert.True(DeviceFeatureQuantityStatusDialogHelper.IsShowDialogNeeded(DeviceFeatureQuantityStatus.Ok, DeviceFeatureQuantityStatus.Exceeded));
            Assert.True(DeviceFeatureQuantityStatusDialogHelper.IsShowDialogNeeded(DeviceFeatureQuantityStatus.Reached, DeviceFeatureQuantityStatus.Exceeded));
            Assert.False(DeviceFeatureQuantityStatusDialogHelper.IsShowDialogNeeded(DeviceFeatureQuantityStatus.AlmostReached, DeviceFeatureQuantityStatus.Reached));
            Assert.False(DeviceFeatureQuantityStatusDialogHelper.IsShowDialogNeeded(DeviceFeatureQuantityStatus.Exceeded, DeviceFeatureQuantityStatus.Ok));
            Assert.False(DeviceFeatureQuantityStatusDialogHelper.IsShowDialogNeeded(DeviceFeatureQuantityStatus.Ok, DeviceFeatureQuantityStatus.Ok));
        }

        [Fact]
        public void LicencesAreRequestedOnlyFromAPairedDeviceWhosePackageSupportsThem()
        {
            var licenseService = new Mock<ILicenseService>();
            var paired = Mock.Of<IPhysicalDeviceModel>(d => d.DeviceId == "3014-F711-A000" && d.PackageId == "pkg");

            var command = LicenseCommand(licenseService, paired, true, out _);
            Assert.True(command.CanExecute(null));
            command.Execute(null);
            licenseService.Verify(s => s.AddLicensesFromDeviceAndShowNotifier(paired), Times.Once);

            var unpaired = Mock.Of<IPhysicalDeviceModel>(d => d.PackageId == "pkg");
            Assert.False(LicenseCommand(licenseService, unpaired, true, out var toolTip).CanExecute(null));
            Assert.Equal(Resources.Resources.LicensesManagerRequestFromUnpairedDeviceToolTip, toolTip);

            Assert.False(LicenseCommand(licenseService, paired, false, out toolTip).CanExecute(null));
            Assert.Equal(Resources.Resources.LicensesManagerRequestFromUnsupportedDeviceToolTip, toolTip);
        }

        [Fact]
        public void ApplicationSettingsParserReadsAndWritesTheEnabledFlagOfItsOwnSettings()
        {
            var templates = new Mock<ITemplateFetcher>();
            templates.Setup(t => t.GetTemplate(It.IsAny<EntityType>())).Returns(() => Settings(null, null));
            var factory = new Mock<IApplicationSettingsModelFactory<IApplicationSettingsModel>>();
            factory.Setup(f => f.Create(It.IsAny<IIdObject>(), "TimerSettings")).Returns<IIdObject, string>((id, _) => new ProjectSettingModel(id));
            var parser = new ApplicationSettingsEntityParser<IApplicationSettingsModel>(x => new XmlInterpreter(x), templates.Object, "TimerSettings", factory.Object);

            Assert.True(parser.CanExecute(Settings("TimerSettings", "true")));
            Assert.False(parser.CanExecute(Settings("ScenesSettings", "true")));

            var settings = (IApplicationSettingsModel)parser.Create(new SimpleSyndicationItem { Id = new IdObject("http://localhost/settings", "s1"), Content = Settings("TimerSettings", "true") });
            Assert.True(settings.IsActive);
            Assert.Equal("TimerSettings", settings.EntityName);

            settings.IsActive = false;
            var written = (XElement)parser.Serialize(settings);
            Assert.Equal("false", written.Descendants(Ns + "Enabled").Single().Value);
            Assert.Equal("TimerSettings", new XmlInterpreter(written).GetNodeValue("EntityName"));
        }

        [Fact]
        public void DefaultLogicalNamesAreLookedUpByEntityTypeAndIdentifier()
        {
            Assert.Equal("Administrator", LogicalNameDefaultMapping.GetLogicalName(EntityType.UserGroup, BuiltInUserTypes.Admin.ToString()));
            Assert.Null(LogicalNameDefaultMapping.GetLogicalName(EntityType.UserGroup, "Guest"));
            Assert.Null(LogicalNameDefaultMapping.GetLogicalName(EntityType.Project, BuiltInUserTypes.Admin.ToString()));
        }

        private static IEvaluatedParameterUsage Usage(IParameterModel model, bool isUnused)
        {
            return Mock.Of<IEvaluatedParameterUsage>(u => u.Model == model && u.Set == "Set" && u.IsUnused == isUnused);
        }

        private static IParameterSetsHostModel Host(Mock<IParameterSetsModel> sets)
        {
            return Mock.Of<IParameterSetsHostModel>(h => h.ParameterSetsModel == sets.Object);
        }

        private static ICommand LicenseCommand(Mock<ILicenseService> licenseService, IPhysicalDeviceModel device, bool supported, out string toolTip)
        {
            var feature = Mock.Of<IPackageFeatureModel>(f => f.Available == supported);
            var package = Mock.Of<IPackageDeviceModel>(p => p.Features == new Dictionary<FeatureEnum, IPackageFeatureModel> { { FeatureEnum.LicenseSupport, feature } });
            var packages = Mock.Of<IProjectDevicePackageCollection>(c => c["pkg"] == package);
            ICommand command = null;
            string tip = null;
            var helper = new Mock<ILicenseItemHelper>();
            helper.Setup(h => h.GetGroupingInfo(device, null, It.IsAny<ICommand>(), It.IsAny<string>()))
                .Callback<IPhysicalDeviceModel, MacAddress, ICommand, string>((d, m, c, t) => { command = c; tip = t; });

            new LicenseItem(new Lazy<ILicenseService>(() => licenseService.Object), packages, helper.Object, device);
            toolTip = tip;
            return command;
        }

        private static XElement Settings(string name, string enabled)
        {
            return new XElement(Ns + "ProjectSetting",
                new XElement(Ns + "EntityId", "s1"),
                new XElement(Ns + "EntityName", name),
                new XElement(Ns + "Value", enabled == null ? null : new XElement(Ns + "Enabled", enabled)));
        }

        private class Investigator : ParameterContextInvestigator
        {
            public Investigator(List<IEvaluatedParameterUsage> usages, Mock<IParameterModelCreator> creator, params IParameterContextFilter[] filters)
                : base(Evaluator(usages), Mock.Of<IParameterSetModelCreator>(), creator.Object, filters)
            {
            }

            public T Find<T>(IParameterHostBaseModel host, string set, string key) where T : class, IParameterModel
            {
                return EvaluateParameter<T>(host, set, key);
            }

            private static IParameterUsageEvaluator Evaluator(List<IEvaluatedParameterUsage> usages)
            {
                var evaluator = new Mock<IParameterUsageEvaluator>();
                evaluator.Setup(e => e.EvaluateParameters(It.IsAny<IParameterSetsModel>(), It.IsAny<IGenericParameterModelBaseList>(), It.IsAny<string>(), true))
                    .Returns(() => usages.ToArray());
                return evaluator.Object;
            }
        }

        private class LicenseItem : LicenseItemViewModelBase
        {
            public LicenseItem(Lazy<ILicenseService> licenseService, IProjectDevicePackageCollection packages, ILicenseItemHelper helper, IPhysicalDeviceModel device)
                : base(licenseService, packages, helper, device, new ILicenseModel[0])
            {
            }
        }
    }
}
