/*
 * Pairs a data point type URN with its localized name. The constructor asks the localizer factory
 * to resolve the URN for the given model, and the callback sets LocalizedDatapointType, whose base
 * Set raises the change.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels
{
    public class DataPointTypeViewModel : NotifyBindableBase, IDataPointTypeViewModel
    {
        public DataPointTypeViewModel(string urn, IDataPointModel dataPointModel, IEntityLocalizerFactory entityLocalizerFactory)
        {
            DataPointTypeUrn = urn;
            entityLocalizerFactory.Create(urn,
                dataPointModel,
                value => LocalizedDatapointType = value,
                this);
        }

        /// <summary>
        /// Assigned only in the constructor.
        /// </summary>
        public string DataPointTypeUrn { get; private set; }

        public string LocalizedDatapointType
        {
            get => Get<string>();
            private set => Set(value);
        }
    }
}
