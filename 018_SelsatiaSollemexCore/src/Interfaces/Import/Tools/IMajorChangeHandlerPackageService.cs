/*
 * Package data for major-change handlers. GetSubdevice, GetChannel and GetDataPoint each return
 * another IMajorChangeHandlerPackageService, so calls can chain, and GetModel<T> fetches a model
 * of a class type.
 */
using Selsatia.Sollemex.Core.Contracts;
namespace Selsatia.Sollemex.Core.Interfaces.Import.Tools
{
    public interface IMajorChangeHandlerPackageService
    {
        IMajorChangeHandlerPackageService GetSubdevice();

        IMajorChangeHandlerPackageService GetChannel(IXmlEntry channel);

        IMajorChangeHandlerPackageService GetDataPoint(IXmlEntry datapoint);

        TPackageModel GetModel<TPackageModel>() where TPackageModel : class;
    }
}
