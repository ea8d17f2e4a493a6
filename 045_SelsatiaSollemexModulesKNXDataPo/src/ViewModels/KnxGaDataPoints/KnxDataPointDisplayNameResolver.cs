/*
 * Builds display names for KNX data points from the entity name and, depending on a display style
 * read once from settings, the write and read group addresses placed before or after the name.
 * UpdateDisplayName sets the name at once and registers observers on the name and both addresses,
 * so the callback runs again whenever one of them changes. Only IKnxDataPointModel instances are
 * supported: CanUpdateDisplayName reports this, and SetDisplayName throws ArgumentException for
 * other models.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.KnxGaDataPoints
{
    public class KnxDataPointDisplayNameResolver : IDataPointDisplayNameResolver
    {
        /// <summary>
        /// Copied once in the constructor, so later settings changes do not affect this instance.
        /// </summary>
        private readonly DataPointDisplayStyleEnum dataPointDisplayStyle;
        private readonly IGroupAddressStyleService groupAddressStyleService;

        public KnxDataPointDisplayNameResolver(ISettingsModel settingsModel, IGroupAddressStyleService groupAddressStyleService)
        {
            dataPointDisplayStyle = settingsModel.DataPointDisplayStyle;
            this.groupAddressStyleService = groupAddressStyleService;
        }

        public bool CanUpdateDisplayName(IDataPointModel dataPointModel)
        {
            return dataPointModel is IKnxDataPointModel;
        }

        /// <summary>
        /// Callers are expected to check CanUpdateDisplayName first. The observers are registered
        /// with the given host.
        /// </summary>
        public void UpdateDisplayName(IDataPointModel dataPointModel, Action<string> setProperty, IWeakEventListenerHost host)
        {
            IKnxDataPointInfo knxDataPointInfo = dataPointModel as IKnxDataPointInfo;
            PropertyObserverFactory.CreateStatic(dataPointModel, () => dataPointModel.EntityName, UpdateProperty(setProperty)).Register(host);
            PropertyObserverFactory.CreateStatic(dataPointModel, () => knxDataPointInfo.WriteGroupAddress, UpdateProperty(setProperty)).Register(host);
            PropertyObserverFactory.CreateStatic(dataPointModel, () => knxDataPointInfo.ReadGroupAddress, UpdateProperty(setProperty)).Register(host);

            setProperty(SetDisplayName(dataPointModel));
        }

        private Action<IDataPointModel> UpdateProperty(Action<string> setProperty)
        {
            return changedDataPointModel => setProperty(SetDisplayName(changedDataPointModel));
        }

        private string SetDisplayName(IDataPointModel dataPointModel)
        {
            if (dataPointModel is IKnxDataPointModel knxDataPointModel)
            {
                // With ShowAddressBeforeName, write address 1/2/3, an empty read address and name
                // Lamp, the result is "1/2/3  -  Lamp". An empty name shows as "---", and any
                // other style shows only the name.
                return $"{(dataPointDisplayStyle == DataPointDisplayStyleEnum.ShowAddressBeforeName ? $"{CreateAddress(knxDataPointModel)}  " : string.Empty)}{(string.IsNullOrEmpty(dataPointModel.EntityName) ? "---" : dataPointModel.EntityName)}{(this.dataPointDisplayStyle == DataPointDisplayStyleEnum.ShowAddressAfterName ? $"  {this.CreateAddress(knxDataPointModel)}" : string.Empty)}";
            }

            throw new ArgumentException("The type of the data point model is not knx data point.");
        }

        private string CreateAddress(IKnxDataPointModel dataPointModel)
        {
            // Write address first, then read address, separated by two spaces.
            return $"{this.CreateGrouAddress(dataPointModel.WriteGroupAddress)}  {this.CreateGrouAddress(dataPointModel.ReadGroupAddress)}";
        }

        private string CreateGrouAddress(ushort address)
        {
            string styledGroupAddress = groupAddressStyleService.GetStyledGroupAddress(address);
            // A blank styled address becomes "-", so both positions always show something.
            return string.IsNullOrWhiteSpace(styledGroupAddress) ? "-" : styledGroupAddress;
        }
    }
}
