using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Device.Assignment.Interfaces
{
    /// <summary>
    /// The outcome of pairing a device: selection, assignment and password steps nest their
    /// results, and HandleError runs the dialog or navigation the outcome carries.
    /// </summary>
    internal interface IPairServiceResult : INestedResult, IResult
    {
    }
}
