using System;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

using Selsatia.Sollemex.Universal.Types;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.Components
{
	/// <summary>
	/// Shared reading and writing of the alarm component fields; the derived parsers pick their component
	/// by its TypeUrn and create its model.
	/// </summary>
	public abstract class AlarmComponentModelParserBase : EntityParserBase
	{
		protected AlarmComponentModelParserBase(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
			: base(xmlInterpreterCreator, templateFetcher)
		{
		}

		public override EntityType Category => EntityType.AlarmComponent;

		public override XNode Serialize(IServiceObject model)
		{
			var component = model as IAlarmComponentModel;
			if (component == null) throw new ArgumentNullException(nameof(model));

			IXmlInterpreter interpreter = BeginSerialize(model);
			interpreter.SetNode("IconId", component.IconId);
			interpreter.SetNode("TypeUrn", component.TypeUrn);
			interpreter.SetNode("SmartIndex", component.SmartIndex);
			interpreter.SetCustomTypeNode("SystemType", component.SystemType);
			interpreter.SetNode("HardwareId", component.HardwareId);
			interpreter.SetNode("Enabled", XmlConvert.ToString(component.Enabled));
			interpreter.SetNode("Visible", XmlConvert.ToString(component.Visible));
			return interpreter.XmlFile;
		}

		protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
		{
			if (model is AlarmComponentModelBase component)
			{
				component.IconId = xmlInterpreter.GetNodeValue("IconId");
				component.TypeUrn = xmlInterpreter.GetNodeValue("TypeUrn");
				component.SmartIndex = xmlInterpreter.GetNodeValue("SmartIndex");
				component.SystemType = xmlInterpreter.GetCustomTypeValue<SystemTypeEnum>("SystemType");
				component.HardwareId = xmlInterpreter.GetNodeValue("HardwareId");
				component.Enabled = xmlInterpreter.GetCustomTypeValue<bool>("Enabled");
				component.Visible = xmlInterpreter.GetCustomTypeValue<bool>("Visible");
			}
		}
	}
}
