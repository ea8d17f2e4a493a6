namespace Selsatia.Sollemex.Models.Parser {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;
	using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
	using Selsatia.Sollemex.Models.ChangeLog;
	using Selsatia.Sollemex.Models.Interfaces.ChangeLog;
	using Selsatia.Sollemex.Universal.Infrastructure;
	using Selsatia.Sollemex.Universal.Model;
	using Selsatia.Sollemex.Universal.Extensions;
	using Selsatia.Sollemex.Universal.Types;
	using Sollemex.LegacyModule.Contracts.ChangeLog;

	/// <summary>
	/// Create the ChangeLogItemModel for UndoRedo entries.
	/// </summary>
	public class UndoRedoChangeLogItemParser : ChangeLogItemParserBase, IChangeLogItemParser {
		private const string UndoSubType = "Undo";
		private const string RedoSubType = "Redo";
		/// <summary>
		/// Holds all registered parsers, lazily, so the entry wrapped inside an undo or redo can be
		/// sent to whichever parser accepts it.
		/// </summary>
		private readonly IEnumerable<Lazy<IChangeLogItemParser>> changeLogParsers;

		/// <summary>
		/// Initializes a new instance of the <see cref="UndoRedoChangeLogItemParser"/> class.
		/// </summary>
		/// <param name="xmlInterpreter">The XML interpreter for this module.</param>
		/// <param name="changeLogParsers">All change log parsers.</param>
		public UndoRedoChangeLogItemParser(IXmlInterpreter xmlInterpreter, IEnumerable<Lazy<IChangeLogItemParser>> changeLogParsers) 
		: base(xmlInterpreter) {
			this.changeLogParsers = changeLogParsers;
		}

		#region Properties

		/// <summary>
		/// Gets the EntityType of the module
		/// </summary>
		public EntityType Category {
			get {
				return EntityType.ChangelogItem;
			}
		}
		#endregion

		#region IChangeLogItemParser Members

		/// <summary>
		/// Determines if the change item parser is able to create change log item polymorphically.
		/// </summary>
		/// <param name="subtype">The subtype to distinguish the change item parser configuration.</param>
		/// <returns>True if possible false if not.</returns>
		public bool CanCreate(string subtype) {
			// Case-sensitive; a null subtype throws NullReferenceException.
			return subtype.Equals(UndoRedoChangeLogItemParser.UndoSubType) || subtype.Equals(UndoRedoChangeLogItemParser.RedoSubType);
		}

		/// <summary>
		/// Creates an item in the change log from the xml element.
		/// </summary>
		/// <param name="id">The Id of the change log model beign created.</param>
		/// <param name="xml">Should have a change.xml schema format.</param>
		/// <returns>The model of the created change log item.</returns>
		public IChangeLogItemModel Create(IdObject id, XElement xml) {
			var result = new UndoRedoChangeLogItemModel(id);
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
			base.InternalParse(serviceObject);
			var current = serviceObject as UndoRedoChangeLogItemModel;

			// True only for "Undo"; every other subtype, including "Redo", gives false.
			current.IsUndo = this.SubType.Equals(UndoRedoChangeLogItemParser.UndoSubType);

			// A Redo entry also stores its wrapped item under the "Undo" node, so the lookup uses
			// "Undo" for both.
			var subtype = this.SubType == UndoRedoChangeLogItemParser.RedoSubType ? UndoRedoChangeLogItemParser.UndoSubType : this.SubType; 
			if (!string.IsNullOrEmpty(subtype)) {
				var changeLogItem = this.XmlInterpreter.GetAggregatedNode(subtype);
				if (changeLogItem != null) {
					// First() throws if the wrapped item has no SubType descendant.
					var itemSubtype = changeLogItem.Descendants(XmlNamespace.Configuration + "SubType").First().Value;
					// The first parser that accepts the subtype wins, so the order of registration
					// decides ties. This parser could match itself for nested Undo or Redo
					// entries.
					var parser = this.changeLogParsers.FirstOrDefault(ep => ep.Value.CanCreate(itemSubtype));
					if (parser != null) {
						// The inner item reuses the outer Id. If no parser matches, ChangeLog
						// stays unset.
						current.ChangeLog = parser.Value.Create(current.Id as IdObject, changeLogItem);
					}
				}
			}
		}

		#endregion
	}
}
