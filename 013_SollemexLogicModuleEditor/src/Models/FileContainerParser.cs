/*
 * Converts between repository XML items and FileContainerModel objects. Create builds a model from
 * the item's id and hands it to the base Parse. InternalParse reads FileVersion, FileName, the
 * optional FileUri and FlashSize. Serialize starts from BeginSerialize and writes those values
 * plus the entity id, and UpdateProperties raises change notifications for the three string
 * properties.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Types;

#endregion

namespace Sollemex.LogicModule.Editor.Models
{
    internal class FileContainerParser : EntityParserBase, IEntityParser
    {
        public FileContainerParser(Func<XElement, IXmlInterpreter> interpreterCreator, ITemplateFetcher templateFetcher)
            : base(interpreterCreator, templateFetcher)
        {
        }

        public override EntityType Category => EntityType.FileContainer;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var fileContainer = new FileContainerModel(syndicationItem.Id);
            Parse(fileContainer, syndicationItem);
            return fileContainer;
        }

        public override XNode Serialize(IServiceObject model)
        {
            var xmlInterpreter = BeginSerialize(model);
            var fileContainerModel = model as FileContainerModel;
            // A model of any other type is serialized with only what BeginSerialize produced.
            if (fileContainerModel != null)
            {
                xmlInterpreter.SetNode("FileUri", fileContainerModel.FileUri);
                xmlInterpreter.SetNode("FileVersion", fileContainerModel.FileVersion);
                xmlInterpreter.SetNode("FileName", fileContainerModel.FileName);
                xmlInterpreter.SetNode("EntityId", fileContainerModel.Id.Id);
                // FlashSize is written with the invariant culture, so 1.5 is stored as "1.5"
                // whatever the user's locale.
                xmlInterpreter.SetNode("FlashSize", fileContainerModel.FlashSize.ToString(CultureInfo.InvariantCulture));
            }

            return xmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            if (serviceObject is FileContainerModel fileContainerModel)
            {
                fileContainerModel.FileVersion = xmlInterpreter.GetNodeValue("FileVersion");
                fileContainerModel.FileName = xmlInterpreter.GetNodeValue("FileName");

                // FileUri is optional; when the node is absent, the model keeps the FileUri it
                // already had.
                if (xmlInterpreter.HasNode("FileUri"))
                {
                    fileContainerModel.FileUri = xmlInterpreter.GetNodeValue("FileUri");
                }

                fileContainerModel.FlashSize = xmlInterpreter.GetCustomTypeValue<double>("FlashSize");
            }
        }

        protected override void UpdateProperties(IServiceObject serviceObject)
        {
            var fileContainerModel = serviceObject as FileContainerModel;
            // FlashSize gets no change notification here.
            fileContainerModel.NotifyProperty(() => fileContainerModel.FileUri);
            fileContainerModel.NotifyProperty(() => fileContainerModel.FileName);
            fileContainerModel.NotifyProperty(() => fileContainerModel.FileVersion);
        }
    }
}
