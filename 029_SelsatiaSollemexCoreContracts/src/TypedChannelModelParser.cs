/*
 * Channel parser base that claims only XML whose ChannelTypeUrn node equals the subclass's
 * TypeUrn. All other dependencies pass unchanged to ChannelModelParser.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Contracts
{
	public abstract class TypedChannelModelParser : ChannelModelParser
	{
		protected abstract string TypeUrn { get; }

		protected TypedChannelModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
			ITemplateFetcher xmlGenerator, Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel,
			IParameterModelsParser parameterModelsParser, Func<IParameterSetsModel> parameterSetsCreator,
			IParameterDependenciesFactory parameterDependenciesFactory)
			: base(xmlInterpreterCreator, xmlGenerator, createChannelModel, parameterModelsParser, parameterSetsCreator,
				parameterDependenciesFactory)
		{
		}

		/// <summary>
		/// Builds a new interpreter over content on each call and compares with ==, which is
		/// ordinal and case-sensitive, so the URN text must match TypeUrn exactly.
		/// </summary>
		public override bool CanExecute(XElement content)
		{
			return TypeUrn == CreateXmlInterpreter(content).GetNodeValue("ChannelTypeUrn");
		}
	}
}
