/*
 * Read-only lookup over data point definitions: channel templates, value types, data points and
 * subtypes, found by URN or from a related definition, or listed whole, using the nested types of
 * Definitions.
 */
using System.Collections.Generic;
using static Selsatia.Sollemex.Core.DataPoints.Definitions;

namespace Selsatia.Sollemex.Core.Interfaces.DataPoints
{
    public interface IDefinitions
    {
        IEnumerable<ChannelTemplate> Channels { get; }

        ChannelTemplate GetChannelTemplate(string typeUrn);

        Value GetValueType(string urn);

        DataPoint GetDataPoint(string urn);

        DataPoint GetDataPoint(DataPointTemplate dataPoint);

        Value GetValueType(DataPoint dataPoint);
        
        IEnumerable<DataPoint> GetDataPointCollection();

        IEnumerable<Value> GetValueTypeCollection();

        IEnumerable<Subtype> GetSubTypeCollection();
    }
}
