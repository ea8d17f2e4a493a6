/*
 * Parses change log XML of subtype Keyed into a KeyedChangeLogItemModel holding a key and an
 * optional parameter.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Models.ChangeLog;
using Selsatia.Sollemex.Models.ChangeLog.Keyed;
using Selsatia.Sollemex.Models.Interfaces.ChangeLog;
using Selsatia.Sollemex.Universal.Model;

namespace Selsatia.Sollemex.Models.Parser
{
	public class KeyedChangeLogItemParser : ChangeLogItemParserBase, IChangeLogItemParser
	{
		/// <summary>
		/// Inside this class the constant hides the inherited SubType property, so CanCreate
		/// compares against this literal rather than reading the XML.
		/// </summary>
		private const string SubType = "Keyed";
        public KeyedChangeLogItemParser(IXmlInterpreter xmlInterpreter) : base(xmlInterpreter)
        {
        }

        public bool CanCreate(string subType)
		{
			return subType.Equals(SubType);
		}

		public global::Sollemex.LegacyModule.Contracts.ChangeLog.IChangeLogItemModel Create(IdObject id, XElement change)
		{
			var model = new KeyedChangeLogItemModel(id);
			Parse(model, change);
			return model;
		}

		protected override void InternalParse(ChangeLogItemModel model)
		{
			base.InternalParse(model);
			// The direct cast throws InvalidCastException for any other model type.
			var keyedChangeLogItem = (KeyedChangeLogItemModel)model;
			keyedChangeLogItem.Key = XmlInterpreter.GetNodeValue("Key");
            var parameter = XmlInterpreter.GetNodeValue("Parameter");
		    // Example: a Parameter value that is null or empty leaves the property at its default
		    // of null instead of storing an empty string.
		    if (!String.IsNullOrEmpty(parameter))
		    {
		        keyedChangeLogItem.Parameter = parameter;
		    }
		}
	}
}
