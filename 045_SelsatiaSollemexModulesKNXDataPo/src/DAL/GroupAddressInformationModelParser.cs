using System;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.DAL
{
    #region Usings
    #endregion

    /// <summary>
    ///     Parser to parse and write from/to file
    /// </summary>
    public class GroupAddressInformationModelParser : EntityParserBase
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="GroupAddressInformationModelParser"/> class.
        /// </summary>
        /// 
        /// <param name="xmlInterpreterCreator">
        ///     Xml interpreter
        /// </param>
        /// 
        /// <param name="templateFetcher">
        ///     Template fetcher
        /// </param>
        public GroupAddressInformationModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher) : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        /// <summary>
        ///     Gets the category.
        /// </summary>
        /// 
        /// <value>
        ///     The category.
        /// </value>
        public override EntityType Category => EntityType.KnxGroupAddressInformation;

        /// <summary>
        ///     Create a new <see cref="IGroupAddressInformationModel"/> and parse basic properties
        /// </summary>
        /// 
        /// <param name="syndicationItem"> The enterprise object. </param>
        /// 
        /// <returns>
        ///     A <see cref="IGroupAddressInformationModel"/>.
        /// </returns>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The model is built with the syndication item's id first, so the base Parse can fill
            // the remaining properties into an object that already carries its identity.
            IGroupAddressInformationModel gaInformationModel = new GroupAddressInformationModel(syndicationItem.Id);
            this.Parse(gaInformationModel, syndicationItem);
            return gaInformationModel;
        }

        /// <summary>
        ///     Serializes the specified <see cref="IGroupAddressInformationModel"/>
        /// </summary>
        /// 
        /// <param name="model">
        ///     The model.
        /// </param>
        /// 
        /// <returns>
        ///     An <see cref="XNode"/>.
        /// </returns>
        public override XNode Serialize(IServiceObject model)
        {
            // A model of another type gives null here; every read below uses ?. so such a model
            // still serializes, with defaults instead of values.
            IGroupAddressInformationModel dataBlockModel = model as IGroupAddressInformationModel;

            IXmlInterpreter xml = this.BeginSerialize(model);
            xml.SetNode(ConfigurationServiceClient.Contracts.XmlConstants.EntityName, dataBlockModel?.EntityName);
            // Null falls back to 0 and is written with XmlConvert, so the text stays
            // culture-invariant and is read back as a ushort by InternalParse.
            xml.SetNode(XmlConstants.GaValue, XmlConvert.ToString(dataBlockModel?.Value ?? 0));
            xml.SetNode(XmlConstants.Description, dataBlockModel?.Description); 
            // Written with XmlConvert as "true" or "false", which is the form the bool read in
            // InternalParse expects.
            xml.SetNode(XmlConstants.IsRemovedFromOriginalSource, XmlConvert.ToString(dataBlockModel?.IsRemovedFromOriginalSource ?? false));
            // Null type id and size become empty elements rather than being left out.
            xml.SetNode(XmlConstants.TypeUrn, dataBlockModel?.DataPointTypeId ?? string.Empty);
            xml.SetNode(XmlConstants.DataSize, dataBlockModel?.ObjectSize ?? string.Empty);
            
            return xml.XmlFile;
        }

        /// <summary>
        ///     Parses the specified <see cref="IXmlInterpreter"/> into an <see cref="IGroupAddressInformationModel"/>.
        /// </summary>
        /// 
        /// <param name="xmlInterpreter">
        ///     The xml interpreter.
        /// </param>
        /// 
        /// <param name="model">
        ///     The model.
        /// </param>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            // The cast is to the concrete class because the setters are used; a model of another
            // type is left unchanged.
            GroupAddressInformationModel groupAddressInformationModel = model as GroupAddressInformationModel;

            if (groupAddressInformationModel != null)
            {
                groupAddressInformationModel.EntityName = xmlInterpreter.GetNodeValue(ConfigurationServiceClient.Contracts.XmlConstants.EntityName);                
                // The group address value is read as a ushort, so it must fit 0 to 65535, the
                // range the serializer writes.
                groupAddressInformationModel.Value = xmlInterpreter.GetCustomTypeValue<ushort>(XmlConstants.GaValue);
                groupAddressInformationModel.ObjectSize = xmlInterpreter.GetNodeValue(XmlConstants.DataSize);
                groupAddressInformationModel.DataPointTypeId = xmlInterpreter.GetNodeValue(XmlConstants.TypeUrn);
                groupAddressInformationModel.Description = xmlInterpreter.GetNodeValue(XmlConstants.Description);
                groupAddressInformationModel.IsRemovedFromOriginalSource = xmlInterpreter.GetCustomTypeValue<bool>(XmlConstants.IsRemovedFromOriginalSource);
            }
        }

        /// <summary>
        ///     Updates the given <see cref="IServiceObject"/>.
        /// </summary>
        /// 
        /// <param name="serviceObj">
        ///     The service object.
        /// </param>
        protected override void UpdateProperties(IServiceObject serviceObj)
        {
            // Base properties are notified first, then each property this parser sets, so bound
            // views refresh after a reload.
            base.UpdateProperties(serviceObj);
            var model = serviceObj as GroupAddressInformationModel;

            model?.NotifyProperty(() => model.EntityName);
            model?.NotifyProperty(() => model.Value);
            model?.NotifyProperty(() => model.ObjectSize);
            model?.NotifyProperty(() => model.DataPointTypeId);
            model?.NotifyProperty(() => model.Description);
            model?.NotifyProperty(() => model.IsRemovedFromOriginalSource);
        }
    }
}
