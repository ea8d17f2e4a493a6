using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Models.ChangeLog;
using Selsatia.Sollemex.Models.Interfaces.ChangeLog;
using Selsatia.Sollemex.Universal.Model;
using Sollemex.LegacyModule.Contracts.ChangeLog;

namespace Selsatia.Sollemex.Models.Parser {
	/// <summary>
	/// Parses change-log entries for group address imports, adding the import URL and file name.
	/// </summary>
	public class ImportKnxGroupAddressChangeLogItemParser : ChangeLogItemParserBase, IChangeLogItemParser {

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportKnxGroupAddressChangeLogItemParser"/> class.
		/// </summary>
		/// <param name="xmlInterpreter">The XMl interpreter for this module.</param>
		public ImportKnxGroupAddressChangeLogItemParser(IXmlInterpreter xmlInterpreter)
		: base(xmlInterpreter) {
		}

        #region IChangeLogItemParser Members

        /// <summary>
        /// Determines if the change item parser is able to create change log item polymorphically.
        /// </summary>
        /// <param name="subtype">The subtype to distinguish the change item parser configuration.</param>
        /// <returns>True if possible false if not.</returns>
        public bool CanCreate(string subtype) {
            // A null subtype throws NullReferenceException here, not false.
            return subtype.Equals("ImportKnxGroupAddresses");
        }

        /// <summary>
        /// Creates an item in the change log from the xml element.
        /// </summary>
        /// <param name="id">The Id of the change log model being created.</param>
        /// <param name="xml">Should have a change.xml schema format.</param>
        /// <returns>The model of the created change log item.</returns>
        public IChangeLogItemModel Create(IdObject id, XElement xml) {
            var result = new ImportKnxGroupAddressesChangeLogItemModel(id);
            this.Parse(result, xml);
            return result;
        }

        #endregion

		#region Parser overrides

		/// <summary>
		/// Internal implementation of the parsing logic.
		/// </summary>
		/// <param name="serviceObject">The model to parse on.</param>
		protected override void InternalParse(ChangeLogItemModel serviceObject) {
			// The base parse runs first so the XML interpreter holds this entry's XML before the
			// node reads.
			base.InternalParse(serviceObject);
			var current = serviceObject as ImportKnxGroupAddressesChangeLogItemModel;

			// Values come from GetNodeValue as they are; missing nodes are not checked here.
			current.ImportUrl = XmlInterpreter.GetNodeValue("ImportUrl");
			current.FileName = XmlInterpreter.GetNodeValue("FileName");
		}

		#endregion
	}
}
