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
	public class ParameterJobTests : ReplayedRegistrations
	{
		[Fact]
		public void StoredParametersAreReadAndWrittenBack()
		{
			builder.RegisterType<ParameterDependenciesFactory>().As<IParameterDependenciesFactory>();
			builder.RegisterType<ParameterDatapointviewFilterFactory>().As<IParameterDatapointviewFilterFactory>();
			builder.RegisterType<ParameterChangeAttributesParser>().As<IParameterChangeAttributesParser>();
			builder.RegisterType<ParameterModelParser>().As<IParameterModelParser>();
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
		public void ChangedParameterSetsTheStoredLimitOfAFloatUnderAGermanUi()
		{
			builder.RegisterType<ParameterDependenciesFactory>().As<IParameterDependenciesFactory>();
			builder.RegisterType<ParameterDatapointviewFilterFactory>().As<IParameterDatapointviewFilterFactory>();
			builder.RegisterType<ParameterChangeAttributesParser>().As<IParameterChangeAttributesParser>();
			builder.RegisterType<ParameterModelParser>().As<IParameterModelParser>();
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
			var parameterSet = new Mock<IParameterSetModel>();
			parameterSet.Setup(s => s.Key).Returns("Main");
			parameterSet.As<IEnumerable<IParameterModel>>().Setup(s => s.GetEnumerator()).Returns(() => new[] { mode, ramp }.AsEnumerable().GetEnumerator());
			var parameterSets = new Mock<IParameterSetsModel>();
			parameterSets.As<IEnumerable<IParameterSetModel>>().Setup(s => s.GetEnumerator()).Returns(() => new[] { parameterSet.Object }.AsEnumerable().GetEnumerator());
			var host = Mock.Of<IParameterSetsHostModel>(h => h.ParameterSetsModel == parameterSets.Object);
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
	}
}
