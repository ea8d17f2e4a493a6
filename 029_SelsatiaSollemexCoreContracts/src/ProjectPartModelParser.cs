/*
 * Converts project part models to and from XML through an interpreter. Serialize writes the system
 * type and active flag as custom-type nodes, and InternalParse reads the same two nodes back into
 * a ProjectPartModel. Concrete subclasses supply Create, and the category is fixed to Project.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts
{
	public abstract class ProjectPartModelParser : EntityParserBase
	{
		public abstract override IServiceObject Create(SimpleSyndicationItem syndicationItem);

		protected ProjectPartModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
			ITemplateFetcher xgenFetcher) : base(xmlInterpreterCreator, xgenFetcher)
		{
		}

		public override EntityType Category => EntityType.Project;

		public override XNode Serialize(IServiceObject model)
		{
			var xmlInterpreter = BeginSerialize(model);

			var projectPartModel = model as ISystemSettingsModel;

			// The interpreter from BeginSerialize is already created when this check runs; a model
			// that does not implement ISystemSettingsModel throws ArgumentNullException.
			if (projectPartModel == null)
			{
				throw new ArgumentNullException(nameof(model));
			}

			xmlInterpreter.SetCustomTypeNode("SystemType", projectPartModel.SystemType);
			// IsActive is stored under the node name Enabled, and InternalParse reads the same
			// name, so both names must change together or the value is lost on a round trip.
			xmlInterpreter.SetCustomTypeNode("Enabled", projectPartModel.IsActive);

			return xmlInterpreter.XmlFile;
		}

		protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
		{
			var projectPartModel = model as ProjectPartModel;

			if (!(model is ProjectPartModel))
			{
				throw new InvalidOperationException("The project part model is null. Can't run the internal parse");
			}

			projectPartModel.SystemType = xmlInterpreter.GetCustomTypeValue<SystemTypeEnum>("SystemType");
			projectPartModel.IsActive = xmlInterpreter.GetCustomTypeValue<bool>("Enabled");
		}
	}
}
