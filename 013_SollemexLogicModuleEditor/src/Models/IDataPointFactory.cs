/*
 * Offers two Create overloads. One returns an untyped object from a service object and a type
 * string, and the other returns a typed DataPoint from a data point model.
 */
namespace Sollemex.LogicModule.Editor.Models
{
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using global::LogicModule.ObjectModel.TypeSystem;

    public interface IDataPointFactory
    {
        object Create(IServiceObject entityModel, string type);
        DataPoint Create(IDataPointModel dataPointInfo);
    }
}
