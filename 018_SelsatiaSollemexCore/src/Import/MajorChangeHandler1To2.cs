using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import
{
	public class MajorChangeHandler1To2 : IMajorChangeHandler
	{
		private readonly Func<XElement, IXmlInterpreter> xmlInterpreterCreator;
		private readonly ITemplateFetcher templateFetcher;

		private IdObject locationCollectionElementId;
		private IImportEntryFactory entryFactory;

		public MajorChangeHandler1To2(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher,
			IImportEntryFactory entryFactory)
		{
			this.xmlInterpreterCreator = xmlInterpreterCreator;
			this.templateFetcher = templateFetcher;
			this.entryFactory = entryFactory;
		}

		/// <summary>
		/// Executes the import data migration procedures 1 to 2 to the content of the archive file.
		/// </summary>
		/// <param name="entries">The entries to examine</param>
		/// <param name="newProjectId">The ID of the project that will be imported.</param>
		/// <returns>Returns a status object that contains information about the result of the operation.</returns>
		public IMajorChangeResult Execute(IList<IEntry> entries, string newProjectId)
		{
			// Must be set before any entry is handled, because every path rewrite and the new
			// collection element use this ID.
			locationCollectionElementId = IdObject.CreateNewId("projects/$" + newProjectId, QualifiedName.ProjectLocationCollection);

			// The casts throw if an entry in these collections is not the expected entry type.
			entries.Where(e => e.CollectionMatches("typedelements"))
				.Foreach(e => HandleBuildingTypes((XmlEntry)e));

			entries.Where(e => e.CollectionMatches("te2d"))
				.Foreach(e => HandleDeviceAssociation((AssocEntry)e));

			// The new element is added only after both passes, so the path rewriting never sees
			// it.
			entries.Add(CreateLocationCollectionElement());

			// Success is always reported. Failures surface only as exceptions.
			return new MajorChangeResult { Status = MajorChangeResultStatus.Success, Message = string.Empty };
		}

		private IXmlEntry CreateLocationCollectionElement()
		{
			IXmlInterpreter interpreter = xmlInterpreterCreator(templateFetcher.GetTemplate(EntityType.Room));
			// The template's root is not used directly. Only its Room child node becomes the
			// content of the new entry.
			interpreter = xmlInterpreterCreator(interpreter.GetNode(EntityType.Room.ToString()));
			interpreter.SetNode("EntityId", locationCollectionElementId.Id);
			interpreter.SetCustomTypeNode("Type", TypedElementTypeEnum.Location);
			interpreter.SetCustomTypeNode("Subtype", TypedElementSubTypeEnum.LocationRoot);
			return entryFactory.CreateXmlEntry(locationCollectionElementId.UriString + ".xml",
				interpreter.XmlFile,
				"typedelements");
		}

		private void HandleBuildingTypes(XmlEntry entry)
		{
			xmlInterpreterCreator(entry.Content).RenameNode("Roomtype", "UiType");

			entry.FileName = MoveTypedElementToCollectionElement(entry.FileName);
		}

		private void HandleDeviceAssociation(AssocEntry entry)
		{
			foreach (XElement node in entry.Content.DescendantsAndSelf())
			{
				foreach (XAttribute attribute in node.Attributes())
				{
					// Every attribute on every node is passed through the rewrite. Values that do
					// not match the path shape come back unchanged.
					attribute.Value = MoveTypedElementToCollectionElement(attribute.Value);
				}
			}

			entry.FileName = MoveTypedElementToCollectionElement(entry.FileName);
		}

		/// <summary>
		/// Checks whether the third path segment names the location collection and replaces the preceding prefix.
		/// </summary>
		/// <param name="patchedFileName">Already patched FileName</param>
		/// <returns>Patched FileName with the prefix replaced by the location collection element</returns>
		private string MoveTypedElementToCollectionElement(string patchedFileName)
		{
			string replacement = QualifiedName.ProjectLocationCollection.ToString().ToLowerInvariant();

			string[] split = patchedFileName.Split(new[] {'/'}, StringSplitOptions.None);

			// Fewer than three segments, or a different third segment, leaves the value unchanged.
			// The comparison is ordinal and case-sensitive against the lower-cased name.
			if (split.Length > 2 && split[2].Equals(replacement))
			{
				string strings = patchedFileName.Split(new[] { replacement }, StringSplitOptions.None)[0];
				// Replaces every occurrence of the prefix, not just the leading one. Example:
				// "a/b/projectlocationcollection/x.xml" splits on the collection name to prefix
				// "a/b/", which becomes the location collection element's URI plus "/".
				return patchedFileName.Replace(strings, locationCollectionElementId.UriString + "/");
			}

			return patchedFileName;
		}
	}
}
