/*
 * Builds new XML entries for settings and access rights. Every entry goes through CreateXmlEntry,
 * which asks IdObject for a new id under the parent, passes id, template and qualified name to the
 * injected creator, and writes the id into EntityId. SDA settings first stamp SystemType Sda into
 * the base template, then use the template of the parser that the parser registration chooses.
 * Application settings use the base template directly, and a user's full access right is a Right
 * template filled with fixed flags and a derived name.
 */
namespace Selsatia.Sollemex.Core.Import.Tools
{
    using System;
    using System.ComponentModel;
    using System.Xml.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Import;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Types;

    internal class XmlEntryFactory : IXmlEntryFactory
    {
        /// <summary>
        /// Turns SystemTypeEnum.Sda into the string written into the SystemType element.
        /// </summary>
        private static readonly System.ComponentModel.TypeConverter SystemTypeConverter = TypeDescriptor.GetConverter(typeof(SystemTypeEnum));

        private readonly IParserRegistration parserRegistration;
        private readonly ITemplateFetcher templateFetcher;
        private readonly Lazy<IKeyFactory> keyFactory;
        private Func<IIdObject, XElement, QualifiedName, IXmlEntry> createXmlEntry;

        public XmlEntryFactory(
            IParserRegistration parserRegistration,
            ITemplateFetcher templateFetcher,
            Lazy<IKeyFactory> keyFactory,
            Func<IIdObject, XElement, QualifiedName, IXmlEntry> createXmlEntry)
        {
            this.parserRegistration = parserRegistration;
            this.templateFetcher = templateFetcher;
            this.keyFactory = keyFactory;
            this.createXmlEntry = createXmlEntry;
        }

        public IXmlEntry CreateSdaSettingsXmlEntry(
            string parentId,
            QualifiedName qualifiedName,
            EntityType entityType)
        {
            XElement baseTemplateWithSystemTypeSda = this.CreateBaseTemplateWithSystemTypeSda(entityType);
            // The SystemType stamp must come first, because the registration picks its parser from
            // the entity type together with this stamped template.
            XElement specializedXmlTemplate = this.GetSpecializedTemplateFromModule(entityType, baseTemplateWithSystemTypeSda);

            return this.CreateXmlEntry(qualifiedName, parentId, specializedXmlTemplate, this.keyFactory);
        }

        public IXmlEntry CreateApplicationSettingsXmlEntry(
            string parentId,
            QualifiedName qualifiedName,
            EntityType entityType)
        {
            XElement baseXmlTemplate = this.templateFetcher.GetTemplate(entityType);
            return this.CreateXmlEntry(qualifiedName, parentId, baseXmlTemplate, this.keyFactory);
        }

        public IXmlEntry CreateUserFullAccessRightModel(IXmlEntry newUser)
        {
            // The right's names come from the user's LogicalName plus "FullAccess", so a user
            // named "Operator" gets "OperatorFullAccess".
            string logicalName = newUser.GetElementValue<string>("LogicalName") + "FullAccess";
            // The right is placed under the same parent uri as the user.
            IXmlEntry xmlEntry = this.CreateXmlEntry(QualifiedNameInfo.System_SdaCatalog_UserType_FullAccessRightModel, newUser.GetParentUri(), this.templateFetcher.GetTemplate(EntityType.Right), this.keyFactory);
            xmlEntry.SetElementValue(nodeName: "Configure", value: true);
            xmlEntry.SetElementValue(nodeName: "Write", value: true);
            xmlEntry.SetElementValue(nodeName: "Read", value: true);
            xmlEntry.SetElementValue(nodeName: "EntityName", value: logicalName);
            xmlEntry.SetElementValue(nodeName: "LogicalName", value: logicalName);

            return xmlEntry;
        }

        private IXmlEntry CreateXmlEntry(
            QualifiedName qualifiedName,
            string parentId,
            XElement xmlTemplate,
            Lazy<IKeyFactory> keyFactory)
        {
            var idObject = IdObject.CreateNewId(parentId, qualifiedName);
            IXmlEntry xmlEntry = this.createXmlEntry(idObject, xmlTemplate, qualifiedName);

            // EntityId is written after the creator returns, so the entry's EntityId holds the Id
            // of the new id object it was created with.
            xmlEntry.SetElementValue(nodeName: "EntityId", value: idObject.Id);
            return xmlEntry;
        }

        private XElement GetSpecializedTemplateFromModule(
            EntityType entityType,
            XElement baseTemplateWithSystemTypeSda)
        {
            IEntityParser parser = this.parserRegistration.GetSuitableParser(entityType, baseTemplateWithSystemTypeSda);
            return parser.GetXmlTemplate();
        }

        private XElement CreateBaseTemplateWithSystemTypeSda(EntityType entityType)
        {
            XElement baseXmlTemplate = this.templateFetcher.GetTemplate(entityType);
            // XElement.SetElementValue edits the fetched element in place: it sets the SystemType
            // child in the Configuration namespace, adding the child if it is missing.
            baseXmlTemplate.SetElementValue(XmlNamespace.Configuration + "SystemType", SystemTypeConverter.ConvertToString(SystemTypeEnum.Sda));
            return baseXmlTemplate;
        }
    }
}
