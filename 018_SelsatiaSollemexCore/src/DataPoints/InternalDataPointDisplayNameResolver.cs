/*
 * Supplies display names for internal data points. It pushes the entity name through the given
 * setter once right away, and again on each EntityName change. The change observer is registered
 * with the weak listener host, so the host holds it.
 */
namespace Selsatia.Sollemex.Core.DataPoints
{
    using System;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;

    public class InternalDataPointDisplayNameResolver : IDataPointDisplayNameResolver
    {
        public bool CanUpdateDisplayName(IDataPointModel dataPointModel)
        {
            return dataPointModel is IInternalDataPointModel;
        }

        public void UpdateDisplayName(
            IDataPointModel dataPointModel,
            Action<string> setProperty,
            IWeakEventListenerHost host)
        {
            PropertyObserverFactory.CreateStatic(
                    dataPointModel,
                    () => dataPointModel.EntityName,
                    changedDataPoitModel => setProperty(this.SetDisplayName(changedDataPoitModel)),
                    false)
                .Register(host);

            setProperty(this.SetDisplayName(dataPointModel));
        }

        private string SetDisplayName(IDataPointModel dataPointModel)
        {
            if (dataPointModel is IInternalDataPointModel internalModel)
            {
                return internalModel.EntityName;
            }

            // Only internal data points are accepted. UpdateDisplayName registers its observer
            // before this check runs, so CanUpdateDisplayName is the test to make before calling
            // it.
            throw new ArgumentException("The type of the data point model is not internal data point.");
        }
    }
}
