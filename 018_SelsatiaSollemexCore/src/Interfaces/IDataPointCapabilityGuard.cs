using System;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.DataPoints.ViewModels;

namespace Selsatia.Sollemex.Core.Interfaces
{
    /// <summary>
    /// Guards that the amount of a requested amount of data points don't exceed the projects capability.
    /// </summary>
    public interface IDataPointCapabilityGuard : IDisposable
    {
        /// <summary>
        /// Additional method specifically for unit testing.
        /// Set aggregator outside of the constructor and inject the device model.
        /// </summary>
        /// <param name="physicalDevice">Device whose channel has to be analysed.</param>
        IDataPointCapabilityGuard For(IDeviceModel physicalDevice);

        /// <summary>
        /// The amount of the requested data points.
        /// </summary>
        /// <param name="amountOfNewDataPoints">Amount of data points that should be created.</param>
        IDataPointCapabilityGuard RequestAmountOfDataPoints(int amountOfNewDataPoints);

        /// <summary>
        /// Run the following method, when the request won't exceed the capability.
        /// </summary>
        /// <param name="action">The following action to perform.</param>
        IDataPointCapabilityGuard IfValidDo(Action action);

        /// <summary>
        /// Task to perform, when the capability gets exceeded.
        /// </summary>
        /// <param name="canNotAddDataPointsDialog">Dialog, that informs the user about the capability.</param>
        IDataPointCapabilityGuard OnCapabilityExceededShow(ICanNotAddRequestedDataPointDialog canNotAddDataPointsDialog);
    }
}
