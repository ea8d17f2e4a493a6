/*
 * Maps device tile entities between their XML form and DeviceTileModel objects. Create builds a
 * model keyed by the syndication item's id and fills it through the base Parse. InternalParse
 * reads each XML element into a model property, and Serialize writes the same properties into the
 * interpreter that BeginSerialize returns. Element names such as AvailableRAM or DeviceType differ
 * from the property names, so both directions must use the same strings.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Types;

using JetBrains.Annotations;

namespace Sollemex.LogicModule.Editor.Models
{
    internal class DeviceTileParser : EntityParserBase
    {
        public DeviceTileParser([NotNull] Func<XElement, IXmlInterpreter> xmlInterpreterCreator, [NotNull] ITemplateFetcher templateFetcher) : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        public override EntityType Category => EntityType.DeviceTile;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The model takes its identity from the syndication item before any XML value is
            // parsed onto it.
            DeviceTileModel deviceTile = new DeviceTileModel(syndicationItem.Id);
            Parse(deviceTile, syndicationItem);
            return deviceTile;
        }

        public override XNode Serialize(IServiceObject model)
        {
            DeviceTileModel deviceTileModel = model as DeviceTileModel;
            // A null model or a model of any other type both end here with
            // InvalidOperationException, before serialization starts.
            if (deviceTileModel == null)
            {
                throw new InvalidOperationException("The supplied model is not a device tile model");
            }

            IXmlInterpreter xmlInterpreter = BeginSerialize(model);
            // Numbers are written with the invariant culture so the text does not follow the
            // user's locale, e.g. a UsedMemory of 1.5 is stored as "1.5" even under a culture that
            // prints "1,5".
            xmlInterpreter.SetNode("TileSize", deviceTileModel.TileSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xmlInterpreter.SetNode("SmartIndex", deviceTileModel.SmartIndex);
            xmlInterpreter.SetNode("DeviceId", deviceTileModel.DeviceId);
            xmlInterpreter.SetNode("Name", deviceTileModel.Name);
            xmlInterpreter.SetNode("LogicalName", deviceTileModel.LogicalName);
            // The Guid uses its default ToString format, 32 hex digits with hyphens, and
            // InternalParse reads it back as a Guid from TableOfContents.
            xmlInterpreter.SetNode("TableOfContents", deviceTileModel.TableOfContentsId.ToString());
            xmlInterpreter.SetNode("AvailableRAM", deviceTileModel.AvailableMemory.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xmlInterpreter.SetNode("UsedRAM", deviceTileModel.UsedMemory.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xmlInterpreter.SetNode("AvailableFlash", deviceTileModel.AvailableFlash.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xmlInterpreter.SetNode("UsedFlash", deviceTileModel.UsedFlash.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xmlInterpreter.SetNode("DeviceType", deviceTileModel.Type);
            return xmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            DeviceTileModel deviceTileModel = model as DeviceTileModel;
            // The condition holds only when the cast gave null, so wrong model types are rejected
            // as in Serialize.
            if (deviceTileModel != null == false) { throw new InvalidOperationException("The supplied model is not a device tile model"); }
            deviceTileModel.SmartIndex = xmlInterpreter.GetNodeValue("SmartIndex");
            deviceTileModel.DeviceId = xmlInterpreter.GetNodeValue("DeviceId");
            deviceTileModel.Name = xmlInterpreter.GetNodeValue("Name");
            deviceTileModel.LogicalName = xmlInterpreter.GetNodeValue("LogicalName");
            // Typed values are read with the element names Serialize writes: TableOfContents
            // becomes a Guid, TileSize an int, and the four RAM and flash figures doubles.
            deviceTileModel.TableOfContentsId = xmlInterpreter.GetCustomTypeValue<Guid>("TableOfContents");
            deviceTileModel.TileSize = xmlInterpreter.GetCustomTypeValue<int>("TileSize");
            deviceTileModel.AvailableMemory = xmlInterpreter.GetCustomTypeValue<double>("AvailableRAM");
            deviceTileModel.UsedMemory = xmlInterpreter.GetCustomTypeValue<double>("UsedRAM");
            deviceTileModel.AvailableFlash = xmlInterpreter.GetCustomTypeValue<double>("AvailableFlash");
            deviceTileModel.UsedFlash = xmlInterpreter.GetCustomTypeValue<double>("UsedFlash");
            deviceTileModel.Type = xmlInterpreter.GetNodeValue("DeviceType");
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            // Base notifications run first. The device-tile properties below are announced only
            // when the cast succeeds; otherwise the null-conditional calls do nothing.
            base.UpdateProperties(model);
            var derivedModel = model as DeviceTileModel;
            derivedModel?.NotifyProperty(() => derivedModel.UsedMemory);
            derivedModel?.NotifyProperty(() => derivedModel.DeviceId);
            derivedModel?.NotifyProperty(() => derivedModel.Name);
            derivedModel?.NotifyProperty(() => derivedModel.LogicalName);
            derivedModel?.NotifyProperty(() => derivedModel.SmartIndex);
            derivedModel?.NotifyProperty(() => derivedModel.LogicNodeApVersion);
            derivedModel?.NotifyProperty(() => derivedModel.TileSize);
            derivedModel?.NotifyProperty(() => derivedModel.UsedFlash);
        }
    }
}
