/*
 * Filters the datapoint views of a set of functions against filter maps keyed by
 * ParameterDatapointviewFilterValue. ReceiveMatchingDatapointviews runs each map over the function
 * list. FunctionsDatapointsMatches keeps functions by function URN and channel type URN.
 * DatapointsMatches then asks the function service for each kept function's datapoint views and
 * keeps those that match the type URN, logical name and index. Any key missing from a map acts as
 * a wildcard, so an empty map returns every datapoint view of every function.
 */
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
            // Used only in DatapointsMatches, to fetch the datapoint views of each function.
            this.functionService = functionService;
        }

        /// <summary>
        /// Each filter map is applied to all functions on its own; a datapoint view matched by
        /// several filters is returned once per filter. A parameter without filter values (null)
        /// matches nothing.
        /// </summary>
        public IEnumerable<IDatapointviewModel> ReceiveMatchingDatapointviews( IEnumerable<IFunctionModel> functionModels, params IDictionary<ParameterDatapointviewFilterValue, string>[] filters )
        {
            if ( filters == null )
            {
                return Enumerable.Empty<IDatapointviewModel>();
            }

            // Materialized once, because the lambda below enumerates the functions again for each
            // filter map.
            var functions = functionModels.ToArray();
            // ToList forces the lazy iterators to run now, so the function service is queried here
            // and not when the caller enumerates; with maps A and B the result holds all A
            // matches, then all B matches.
            return filters.SelectMany( filter => FunctionsDatapointsMatches( filter, functions ) ).ToList();
        }

        private IEnumerable<IDatapointviewModel> FunctionsDatapointsMatches( IDictionary<ParameterDatapointviewFilterValue, string> filter, params IFunctionModel[] functions )
        {
            foreach ( var function in functions )
            {
                // A function passes when the map has no FunctionUrn entry or when its Urn equals
                // that entry.
                if ( ( filter.ContainsKey( ParameterDatapointviewFilterValue.FunctionUrn )
                    && function.Urn.Equals( filter[ParameterDatapointviewFilterValue.FunctionUrn] ) )
                  || !filter.ContainsKey( ParameterDatapointviewFilterValue.FunctionUrn ) )
                {
                    // Same rule for ChannelUrn against the function's ChannelTypeUrn; both tests
                    // must pass before any datapoint view is fetched.
                    if ( ( filter.ContainsKey( ParameterDatapointviewFilterValue.ChannelUrn )
                        && function.ChannelTypeUrn.Equals( filter[ParameterDatapointviewFilterValue.ChannelUrn] ) )
                      || !filter.ContainsKey( ParameterDatapointviewFilterValue.ChannelUrn ) )
                    {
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
            // Fetched again for each function and each map; a null result yields nothing for this
            // function.
            var datapoints = functionService.GetDatapointviews( function )?.ToArray();

            if ( datapoints != null )
            {
                foreach ( var dpt in datapoints )
                {
                    if ( ( filter.ContainsKey( ParameterDatapointviewFilterValue.DatapointUrn )
                        && filter[ParameterDatapointviewFilterValue.DatapointUrn].Equals( dpt.TypeUrn ) )
                      || !filter.ContainsKey( ParameterDatapointviewFilterValue.DatapointUrn ) )
                    {
                        if ( ( filter.ContainsKey( ParameterDatapointviewFilterValue.DatapointName )
                            && filter[ParameterDatapointviewFilterValue.DatapointName].Equals( dpt.LogicalName ) )
                          || !filter.ContainsKey( ParameterDatapointviewFilterValue.DatapointName ) )
                        {
                            // The index string is parsed with the invariant culture; a value that
                            // does not parse, such as "two", matches no datapoint, while
                            // DatapointIndex "2" keeps only views whose Index is 2.
                            if ( ( filter.ContainsKey( ParameterDatapointviewFilterValue.DatapointIndex )
                                && int.TryParse( filter[ParameterDatapointviewFilterValue.DatapointIndex], NumberStyles.Integer, CultureInfo.InvariantCulture, out int index )
                                && dpt.Index == index )
                              || !filter.ContainsKey( ParameterDatapointviewFilterValue.DatapointIndex ) )
                            {
                                // Reached only when each datapoint key present in the map has
                                // matched.
                                yield return dpt;
                            }
                        }
                    }
                }
            }
        }
    }
}
