/*
 * Defines a commissioning snapshot entity with a device id, an upload GUID, a snapshot GUID and an
 * inconclusive flag, stored through the base class Get/Set accessors. The parser converts between
 * this model and XML through an IXmlInterpreter. Create makes a model from the syndication item's
 * id and fills it by calling the base Parse. Serialize writes the same four node names that
 * InternalParse reads, so the two methods must stay in step.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    using Contracts;
    using Contracts.Commissioning;
    using System.Xml.Linq;
    using Universal.Types;

    internal class CommissioningSnapshotModel : EntityModelBase, ICommissioningSnapshotModel
    {
        public CommissioningSnapshotModel(IIdObject idObject) : base(idObject)
        {
            // Every new model gets a fresh GUID. InternalParse replaces it with the value read
            // from XML, so the fresh value is kept only for models that were not parsed.
            CommissioningSnapshotGuid = Guid.NewGuid().ToString();
        }

        public string CommissioningUploadGuid
        {
            get => Get<string>();
            set => Set(value);
        }

        public string DeviceId
        {
            get => Get<string>();
            set => Set(value);
        }

        public string CommissioningSnapshotGuid
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool LastCommissioningInconclusive
        {
            get => Get<bool>();
            set => Set(value);
        }
    }

    public class CommissioningSnapshotModelParser : EntityParserBase
    {
        public CommissioningSnapshotModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher = null) : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        public override EntityType Category => EntityType.CommissioningSnapshot;
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            ICommissioningSnapshotModel model = new CommissioningSnapshotModel(syndicationItem.Id);
            Parse(model, syndicationItem);
            return model;
        }

        public override XNode Serialize(IServiceObject model)
        {
            // Serialize accepts any ICommissioningSnapshotModel implementation, unlike
            // InternalParse, which needs the concrete class to set its properties.
            if (!(model is ICommissioningSnapshotModel commissioningUploadModel))
                throw new ArgumentNullException(nameof(model));

            IXmlInterpreter xmlInterpreter = BeginSerialize(model);

            // Node names come from nameof, so renaming a property also renames its XML element,
            // and previously stored XML would then no longer be read into that property.
            xmlInterpreter.SetNode(nameof(commissioningUploadModel.DeviceId), commissioningUploadModel.DeviceId);
            xmlInterpreter.SetNode(nameof(commissioningUploadModel.CommissioningUploadGuid), commissioningUploadModel.CommissioningUploadGuid);
            xmlInterpreter.SetNode(nameof(commissioningUploadModel.CommissioningSnapshotGuid), commissioningUploadModel.CommissioningSnapshotGuid);
            // The boolean is written as a custom-type node and read back with
            // GetCustomTypeValue<bool>, so both sides must use the custom-type form.
            xmlInterpreter.SetCustomTypeNode(nameof(commissioningUploadModel.LastCommissioningInconclusive), commissioningUploadModel.LastCommissioningInconclusive);

            return xmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            // Needs the concrete class because only it is known here to have settable properties.
            // Models created by Create always satisfy this.
            if (!(model is CommissioningSnapshotModel commissioningUploadModel))
                throw new ArgumentNullException(nameof(model));

            commissioningUploadModel.DeviceId = xmlInterpreter.GetNodeValue(nameof(ICommissioningSnapshotModel.DeviceId));
            commissioningUploadModel.CommissioningUploadGuid = xmlInterpreter.GetNodeValue(nameof(ICommissioningSnapshotModel.CommissioningUploadGuid));
            commissioningUploadModel.CommissioningSnapshotGuid = xmlInterpreter.GetNodeValue(nameof(ICommissioningSnapshotModel.CommissioningSnapshotGuid));
            commissioningUploadModel.LastCommissioningInconclusive = xmlInterpreter.GetCustomTypeValue<bool>(nameof(ICommissioningSnapshotModel.LastCommissioningInconclusive));
        }
    }
}
