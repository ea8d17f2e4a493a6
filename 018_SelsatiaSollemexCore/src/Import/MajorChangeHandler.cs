/*
 * Upgrades the entries of an imported project whose data model major version is below 2.
 * PatchEntry has to see the project entry first: PatchProject records the old version, resets the
 * per-import state and, for old projects, raises the version and queues a new typed element
 * collection of type Location and subtype Room. Later entries go through HandleCollectionElement,
 * which renames Roomtype to UiType, fills UiType from Subtype when it is empty, and moves
 * typed-element paths under the queued collection. AddMissingEntities writes the queued documents
 * into the destination zip, and the one xmlInterpreter is repointed at each document as it is
 * worked on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Version;

namespace Selsatia.Sollemex.Core.Import
{
    public class MajorChangeHandler : IMajorChangeHandler
    {
        private readonly ITemplateFetcher templateFetcher;
        private readonly IXmlInterpreter xmlInterpreter;
        private readonly IComponentVersions componentVersions;
        /// <summary>
        /// Set from the project entry and read for every later entry, so later entries are only
        /// patched correctly after their project has been handled.
        /// </summary>
        private SemVersion oldProjectVersion;
        private IdObject locationCollectionElementId;

        private readonly IDictionary<string, string> changedEntityUrls = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by zip entry name, which is the collection's Uri plus ".xml".
        /// </summary>
        private readonly IDictionary<string, XElement> missingElements = new Dictionary<string, XElement>();

        public MajorChangeHandler(ITemplateFetcher templateFetcher, IXmlInterpreter xmlInterpreter, IComponentVersions componentVersions)
        {
            this.templateFetcher = templateFetcher;
            this.xmlInterpreter = xmlInterpreter;
            this.componentVersions = componentVersions;
        }

        /// <summary>
        /// The entry name is passed by ref because HandleCollectionElement may return a moved path,
        /// and the caller has to use that new name for the entry. The element itself is edited in
        /// place.
        /// </summary>
        public void PatchEntry(ref string patchedFileName, XElement element)
        {
            if (ProjectImportService.EntityIsOfType(patchedFileName, QualifiedName.DataModelProject))
            {
                PatchProject(patchedFileName, element);
            }
            else
            {
                if (oldProjectVersion.Major < 2)
                {
                    patchedFileName = HandleCollectionElement(patchedFileName, element);
                }
            }
            
        }

        public void AddMissingEntities(IZipFile destZip)
        {
            foreach (var items in missingElements)
            {
                var entry = destZip.CreateEntry(items.Key);

                using (var stream = entry.Open())
                {
                    items.Value.Save(stream);
                    stream.Close();
                }
            }

            // Clearing stops a second call from writing the same entries again.
            missingElements.Clear();
        }

        private void PatchProject(string patchedFileName, XElement element)
        {
            xmlInterpreter.XmlFile = element;
            oldProjectVersion = SemVersion.Parse(xmlInterpreter.GetNodeValue("DataModelVersion"), false);
            changedEntityUrls.Clear();
            missingElements.Clear();
            if (oldProjectVersion.Major < 2)
            {
                // This must happen before QueueLocationCollectionElement, because that method
                // repoints xmlInterpreter at a template document.
                xmlInterpreter.SetNode("DataModelVersion", componentVersions.DataModel.ToString());
                QueueLocationCollectionElement(patchedFileName);
            }
        }

        private void QueueLocationCollectionElement(string patchedFileName)
        {
            // Takes the text before the first '.', so "a/b.xml" gives "a/b", and that is used as
            // the relative Uri for the new id.
            var locationId = patchedFileName.Split('.')[0];
            locationCollectionElementId = Repository.CreateNewId(new Uri(locationId, UriKind.Relative), QualifiedName.TypedElement);
            xmlInterpreter.XmlFile = templateFetcher.GetTemplate(EntityType.TypedElementCollection, TemplateRepresentation.Xml);
            // Narrows the template down to its TypedElementCollection node, so that node alone is
            // stored as the new entry.
            xmlInterpreter.XmlFile = xmlInterpreter.GetNode(EntityType.TypedElementCollection.ToString());
            xmlInterpreter.SetNode("EntityId", locationCollectionElementId.Id);
            xmlInterpreter.SetCustomTypeNode("Type", TypedElementTypeEnum.Location);
            xmlInterpreter.SetCustomTypeNode("Subtype", TypedElementSubTypeEnum.Room);
            missingElements.Add(locationCollectionElementId.Uri + ".xml", xmlInterpreter.XmlFile);
        }

        private string HandleCollectionElement(string patchedFileName, XElement element)
        {
            xmlInterpreter.XmlFile = element;

            if (ProjectImportService.EntityIsOfType(patchedFileName, QualifiedName.TypedElement))
            {
                xmlInterpreter.RenameNode("Roomtype", "UiType");
                if (string.IsNullOrEmpty(xmlInterpreter.GetNodeValue("UiType")))
                {
                    var subType = xmlInterpreter.GetCustomTypeValue<TypedElementSubTypeEnum>("Subtype");
                    // Subtype is turned into its string and parsed as a UiTypeEnum. If the result
                    // is not a UiTypeEnum, UiType stays empty.
                    object uiType = new UiTypeEnumConverter().ConvertFrom(new TypedElementSubTypeEnumConverter().ConvertToString(subType));
                    if (uiType is UiTypeEnum)
                    {
                        xmlInterpreter.SetCustomTypeNode("UiType", (UiTypeEnum)uiType);
                    }
                }
            }
            else if (ProjectImportService.AssocIsOfType(patchedFileName, QualifiedName.TypedElementRef))
            {
                // Every attribute value on the element and its descendants goes through the move,
                // which changes only values whose third '/' segment is the typed element name.
                foreach (var xElement in element.DescendantsAndSelf())
                {
                    foreach (var xAttribute in xElement.Attributes())
                    {
                        xAttribute.Value = MoveTypedElementToCollectionElement(xAttribute.Value);
                    }
                }
            }

            return MoveTypedElementToCollectionElement(patchedFileName);
        }

        private string MoveTypedElementToCollectionElement(string patchedFileName)
        {
            var typedElementString = QualifiedName.TypedElement.ToString().ToLowerInvariant();
            string[] splittedUrl = patchedFileName.Split('/');

            // With t as the lowercase TypedElement name, "p/q/t/r.xml" splits into p, q, t and
            // r.xml. Its prefix "p/q/" is replaced by the collection Uri plus "/", giving
            // "<collectionUri>/t/r.xml". The check is case-sensitive, and any other path is
            // returned unchanged.
            if (splittedUrl.Count() > 2 && splittedUrl[2].Equals(typedElementString))
            {
                return patchedFileName.Replace(patchedFileName.Split(new[] { typedElementString }, StringSplitOptions.None)[0], 
                    locationCollectionElementId.Uri + "/");
            }

            return patchedFileName;
        }
    }
}
