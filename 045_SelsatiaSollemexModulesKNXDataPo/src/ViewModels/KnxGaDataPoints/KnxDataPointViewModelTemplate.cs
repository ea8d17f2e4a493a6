/*
 * A data point view model used as a template for a new data point. It passes its dependencies to
 * the base class with null in one position and replaces SaveCommand with a command whose action
 * does nothing. It checks the name once at construction and again on every change, writing each
 * new name through to Model.EntityName. Both styled addresses start at "0". SetDeviceModel lets
 * the physical device be assigned after construction.
 */
using System;
using System.Linq.Expressions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.KnxGaDataPoints
{
    public class KnxDataPointViewModelTemplate : KnxDataPointViewModelBase, IDataPointViewModelTemplate
    {
        public KnxDataPointViewModelTemplate(
            IKnxDataPointModel newModel,
            IDataPointPropertiesValidator validator,
            IKnx2GdsTypeMapper knx2GdsTypeMapper,
            IGroupAddressStyleObserverFactory groupAddressStyleObserverFactory,
            IPropertyObserverFactory propertyObserverFactory,
            IEntityAddressingScheme entityAddressingScheme,
            IEventAggregator eventAggregator,
            IGroupAddressStyleService styleService,
            IDataPointProducer dataPointProducer,
            Func<IDataPointModel, IDataPointLocalizationViewModel> dataPointLocalizationViewModelCreator,
            IFeatureService featureService, IRepositoryFactory repositoryFactory,
            IGroupAddressStyleService groupAddressStyleService) : base(newModel, validator, knx2GdsTypeMapper,
            groupAddressStyleObserverFactory, propertyObserverFactory, repositoryFactory, entityAddressingScheme, eventAggregator, styleService,
            dataPointProducer, null, dataPointLocalizationViewModelCreator, featureService, groupAddressStyleService)
        {
            // The action body is empty, so running this command does nothing.
            SaveCommand = new RelayCommand(_ => { }, false);

            // The name check runs before any name is assigned, so the starting state is evaluated
            // too.
            GetNameError(() => DataPointName);

            // Both read and write styled addresses start as "0".
            ReadGroupAddressStyledValue = "0";
            WriteGroupAddressStyledValue = "0";
        }


        public string DataPointName
        {
            get => Get<string>();
            set
            {
                // The stored value is set first so the name check sees the new value. The model is
                // then updated, whatever that check reports.
                Set(value);
                GetNameError(() => DataPointName);
                Model.EntityName = value;
            }
        }

        public void SetDeviceModel(IPhysicalDeviceModel physicalDevice)
        {
            // Assigns the inherited PhysicalDeviceModel, so the device can be set or replaced
            // after the template exists.
            PhysicalDeviceModel = physicalDevice;
        }
    }
}
