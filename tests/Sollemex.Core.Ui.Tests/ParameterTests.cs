using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autofac;
using Moq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Ui.Parameter.Models;
using Xunit;

namespace Selsatia.Sollemex.Core.Ui.Tests
{
	/// <summary>
	/// Stored parameters read into their models and written back, and a parameter's change rules applied, through the
	/// parameter classes CoreUiModuleRegistry registers (their registrations replayed). The parameter set collections are
	/// mocks: they are SelsatiaObservableCollections, which name ListCollectionView (Mono lacks it) when an item is added.
	/// </summary>
	public class ParameterTests : ReplayedRegistrations
	{
		public ParameterTests()
		{
			builder.RegisterType<ParameterDependenciesFactory>().As<IParameterDependenciesFactory>();
			builder.RegisterType<ParameterDatapointviewFilterFactory>().As<IParameterDatapointviewFilterFactory>();
			builder.RegisterType<ParameterChangeAttributesParser>().As<IParameterChangeAttributesParser>();
			builder.RegisterType<ParameterModelParser>().As<IParameterModelParser>();
		}

		[Fact]
		public void StoredParametersAreReadAndWrittenBack()
		{
			builder.RegisterType<GenericParameterModelParser>().As<IGenericParameterModelParser>();
			var parsers = Build(new Mock<IPackageVariableResolver>());
			var parser = parsers.Resolve<IParameterModelParser>();
			var genericParser = parsers.Resolve<Func<string, IGenericParameterModelParser>>()("Channel");
			var parametersXml = XElement.Parse(
				@"<ParameterSet xmlns='http://service.schema.selsatia.de/configuration' Set='Main'>
					<Parameter Key='Mode' Value='a' type='enum' />
					<Parameter Key='Level' type='integer' min='-2147483648' max='100' />
					<Parameter Key='Delay' Value='3' type='integer' dependencyParameter='Mode;Level' dependencyCondition='a' />
				</ParameterSet>");
			var genericParametersXml = XElement.Parse(
				@"<Parameters>
					<Offset id='Offset' index='1' label='Offset' type='integer' min='-2147483648' max='100' />
					<Factor id='Factor' index='2' label='Factor' type='float'>1.5</Factor>
					<Scene id='Scene' index='3' label='Scene' type='enum'>x</Scene>
				</Parameters>");

			var parameters = parametersXml.Elements().Select(parser.Parse).ToArray();
			var genericParameters = genericParametersXml.Elements().Select(genericParser.ParseSingleParameter).ToArray();

			Assert.Equal(new[] { "Mode", "Level", "Delay" }, parameters.Select(parameter => (string) parser.Serialize(parameter).Attribute("Key")));
			Assert.Equal(new[] { "Mode" }, parameters[2].Dependencies.Select(dependency => dependency.Parameter));
			Assert.Equal(new[] { "Offset", "Factor", "Scene" },
				genericParser.Serialize(genericParameters.Select(parameter => Tuple.Create(parameter, false))).Select(parameter => parameter.Name.LocalName));
		}

		[Fact]
		public void ParameterWithoutValueOrDefaultTakesAValueWithinItsRange()
		{
			builder.RegisterType<GenericParameterModelParser>().As<IGenericParameterModelParser>();
			var parsers = Build(new Mock<IPackageVariableResolver>());
			var ramp = (IParameterFloatModel) parsers.Resolve<IParameterModelParser>().Parse(XElement.Parse(
				"<Parameter xmlns='http://service.schema.selsatia.de/configuration' Key='Ramp' type='float' min='20' max='30' />"));
			var scene = parsers.Resolve<Func<string, IGenericParameterModelParser>>()("Channel").ParseSingleParameter(XElement.Parse(
				"<Scene id='Scene' index='1' label='Scene' type='unsigned' min='20' max='30' />"));

			Assert.Equal(20, ramp.Value);
			Assert.Equal(20U, ((GenericParameterUIntModel) scene).Value);
		}

		[Fact]
		public void ChangedParameterSetsTheStoredLimitOfAFloatUnderAGermanUi()
		{
			builder.RegisterType(Internal("Parameter.Models.ParameterCompareOptionProvider")).As<IParameterCompareOptionProvider>().SingleInstance();
			builder.RegisterType<ParameterDependencyEvaluator>().As<IParameterDependencyEvaluator>().SingleInstance();
			builder.RegisterType<ParameterAttributeDependencyEvaluator>().As<IParameterAttributeDependencyEvaluator>().SingleInstance();
			var parsers = Build(new Mock<IPackageVariableResolver>());
			var parser = parsers.Resolve<IParameterModelParser>();
			var mode = parser.Parse(XElement.Parse("<Parameter xmlns='http://service.schema.selsatia.de/configuration' Key='Mode' Value='fast' type='enum' values='slow;fast' />"));
			var ramp = (IParameterFloatModel) parser.Parse(XElement.Parse(
				@"<Parameter xmlns='http://service.schema.selsatia.de/configuration' Key='Ramp' Value='1' type='float' max='10'>
					<changeAttributes dependencyParameter='Mode'><setAttribute dependencyCondition='^fast$' max='1.5' /></changeAttributes>
				</Parameter>"));
			var host = Mock.Of<IParameterSetsHostModel>(h => h.ParameterSetsModel == ParameterSets(mode, ramp));
			var culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");

			try
			{
				parsers.Resolve<IParameterAttributeDependencyEvaluator>().VerifyUpdateAttributes(host, mode);
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}

			Assert.Equal(1.5, ramp.Max);
		}

		[Fact]
		public void ParameterIsUsedWhenALaterDependencyMatchesAfterOneFoundInTheGenericSet()
		{
			builder.RegisterType<GenericParameterModelParser>().As<IGenericParameterModelParser>();
			builder.RegisterType<ParameterUsageEvaluator>().As<IParameterUsageEvaluator>().SingleInstance();
			var parsers = Build(new Mock<IPackageVariableResolver>());
			var parser = parsers.Resolve<IParameterModelParser>();
			var factor = parsers.Resolve<Func<string, IGenericParameterModelParser>>()("Channel").ParseSingleParameter(XElement.Parse("<Factor id='Factor' index='1' label='Factor' type='float'>1.5</Factor>"));
			var mode = parser.Parse(XElement.Parse("<Parameter xmlns='http://service.schema.selsatia.de/configuration' Key='Mode' Value='a' type='enum' values='a;b' />"));
			var speed = parser.Parse(XElement.Parse("<Parameter xmlns='http://service.schema.selsatia.de/configuration' Key='Speed' Value='1' type='integer' dependencyParameter='Channel:Factor;Mode' dependencyCondition='^2$;^a$' />"));
			var genericParameters = new Mock<IGenericParameterModelBaseList>();
			genericParameters.As<IEnumerable<IGenericParameterModel>>().Setup(p => p.GetEnumerator()).Returns(() => new[] { factor }.AsEnumerable().GetEnumerator());

			var usages = parsers.Resolve<IParameterUsageEvaluator>().EvaluateParameters(ParameterSets(mode, speed), genericParameters.Object, "Channel");

			Assert.False(usages.Single(usage => usage.Id == "Speed").IsUnused);
		}

		[Fact]
		public void SetAttributeWithoutConditionKeepsItsValueAndRangeWhenWrittenBack()
		{
			var changeAttributesParser = Build(new Mock<IPackageVariableResolver>()).Resolve<IParameterChangeAttributesParser>();
			var changeAttributes = changeAttributesParser.Parse(XElement.Parse(
				"<changeAttributes xmlns='http://service.schema.selsatia.de/configuration' dependencyParameter='Mode'><setAttribute value='2' max='10' /></changeAttributes>"));

			var setAttribute = changeAttributesParser.Serialize(changeAttributes.ToArray()).Single().Elements().Single();

			Assert.Equal("2", (string) setAttribute.Attribute("value"));
			Assert.Equal("10", (string) setAttribute.Attribute("max"));
		}

		/// <summary>One parameter set "Main" holding the parameters.</summary>
		private static IParameterSetsModel ParameterSets(params IParameterModel[] parameters)
		{
			var parameterSet = new Mock<IParameterSetModel>();
			parameterSet.Setup(s => s.Key).Returns("Main");
			parameterSet.As<IEnumerable<IParameterModel>>().Setup(s => s.GetEnumerator()).Returns(() => parameters.AsEnumerable().GetEnumerator());
			var parameterSets = new Mock<IParameterSetsModel>();
			parameterSets.As<IEnumerable<IParameterSetModel>>().Setup(s => s.GetEnumerator()).Returns(() => new[] { parameterSet.Object }.AsEnumerable().GetEnumerator());
			return parameterSets.Object;
		}
	}
}
