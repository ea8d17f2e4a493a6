using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;

namespace Selsatia.Sollemex.Core.Ui.Parameter
{
    /// <inheritdoc />
    public class ParameterDatapointviewFilterService : IParameterDatapointviewFilterService
    {
        /// <summary>
        ///     <see cref="IFunctionService" />
        /// </summary>
        private readonly IFunctionService functionService;

        /// <inheritdoc cref="IParameterDatapointviewFilterService" />
        public ParameterDatapointviewFilterService( IFunctionService functionService )
        {
            this.functionService = functionService;
        }

        /// <summary>
        /// A filter key that is absent places no constraint, so an empty filter returns every
        /// datapoint of every given function.
        /// </summary>
        private IEnumerable<IDatapointviewModel> FunctionsDatapointsMatches( IDictionary<ParameterDatapointviewFilterValue, string> filter, params IFunctionModel[] functions )
        {
            foreach ( var function in functions )
            {
                // With a function urn present, only the function whose Urn equals it passes.
                if ( ( filter.ContainsKey( ParameterDatapointviewFilterValue.FunctionUrn )
                    && function.Urn.Equals( filter[ParameterDatapointviewFilterValue.FunctionUrn] ) )
                  || !filter.ContainsKey( ParameterDatapointviewFilterValue.FunctionUrn ) )
                {
                    // The function type filter is compared against ChannelTypeUrn.
                    if ( ( filter.ContainsKey( ParameterDatapointviewFilterValue.FunctionTypeUrn )
                        && function.ChannelTypeUrn.Equals( filter[ParameterDatapointviewFilterValue.FunctionTypeUrn] ) )
                      || !filter.ContainsKey( ParameterDatapointviewFilterValue.FunctionTypeUrn ) )
                    {
                        // Datapoints are produced lazily; nothing is queried until the result is
                        // enumerated.
                        foreach ( var datapoint in DatapointsMatches( filter, function ) )
                        {
                            yield return datapoint;
                        }
                    }
                }
            }
        }

        private IEnumerable<IDatapointviewModel> DatapointsMatches( IDictionary<ParameterDatapointviewFilterValue, string> filter, IFunctionModel function )
        {
            // The datapoints are copied to an array once, so the service is queried a single time
            // per function; a null result yields nothing.
            var datapoints = functionService.GetDatapointviews( function )?.ToArray();

            if ( datapoints != null )
            {
                foreach ( var dpt in datapoints )
                {
                    // All datapoint criteria must hold together; for example, type and logical
                    // name given means both must match.
                    if ( ( filter.ContainsKey( ParameterDatapointviewFilterValue.DatapointviewTypeUrn )
                        && filter[ParameterDatapointviewFilterValue.DatapointviewTypeUrn].Equals( dpt.TypeUrn ) )
                      || !filter.ContainsKey( ParameterDatapointviewFilterValue.DatapointviewTypeUrn ) )
                    {
                        if ( ( filter.ContainsKey( ParameterDatapointviewFilterValue.DatapointviewLogicalName )
                            && filter[ParameterDatapointviewFilterValue.DatapointviewLogicalName].Equals( dpt.LogicalName ) )
                          || !filter.ContainsKey( ParameterDatapointviewFilterValue.DatapointviewLogicalName ) )
                        {
                            // The index is parsed with invariant culture; text that does not parse
                            // as an integer matches no datapoint, for example "2" matches index 2
                            // but "two" matches none.
                            if ( ( filter.ContainsKey( ParameterDatapointviewFilterValue.DatapointviewIndex )
                                && int.TryParse( filter[ParameterDatapointviewFilterValue.DatapointviewIndex], NumberStyles.Integer, CultureInfo.InvariantCulture, out int index )
                                && dpt.Index == index )
                              || !filter.ContainsKey( ParameterDatapointviewFilterValue.DatapointviewIndex ) )
                            {
                                yield return dpt;
                            }
                        }
                    }
                }
            }
        }
    }
}
