/*
 * Builds, once per process, a list of view models for every channel type that ChannelFactory
 * knows. Each model carries its datapoints and their value type URNs. Every ChannelLibrary
 * instance exposes the same shared list.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Channels;
using static Selsatia.Sollemex.Core.DataPoints.Definitions;
using Selsatia.Sollemex.Core.Interfaces.DataPoints;
using Selsatia.Sollemex.Universal.Logging;
using Sollemex.VisuModule.Editor.Models;
using log4net;
using Microsoft.Practices.ServiceLocation;

namespace Sollemex.VisuModule.Editor.Utility
{
    public class ChannelLibrary
    {
        private static readonly List<ChannelViewTemplateModel> ChannelModels;

        /// <summary>
        /// A static constructor runs once, on first use of the type. ServiceLocator.Current must be
        /// configured by then. If anything here throws, the type fails with
        /// TypeInitializationException on every later use.
        /// </summary>
        static ChannelLibrary()
        {
            var definitions = ServiceLocator.Current.GetInstance<IDefinitions>();

            ChannelModels = ChannelFactory.GetChannelUrns()
                .Select(urn => urn.Value)
                .Select(ChannelFactory.CreateChannel)
                .Select(template => new
                {
                    template,
                    datapoints = template.DataPoints
                        .Select(datapoint => new { datapoint, dataPoint = definitions.GetDataPoint(datapoint) })
                        .Select(a => new { a, valueTypeUrn = a.dataPoint != null ? a.dataPoint.ValueTypeUrn : string.Empty })
                        .Select(
                            a => new DatapointViewTemplateModel(
                                a.a.datapoint.TypeUrn, 
                                a.a.datapoint.Index,
                                a.a.datapoint.Name,
                                a.a.datapoint.Mandatory,
                                a.valueTypeUrn))
                })
                .Select(a => new ChannelViewTemplateModel(a.template.EntityName, a.template.Urn, a.datapoints.ToList()))
                .ToList();
        }

        public IEnumerable<ChannelViewTemplateModel> Channels
        {
            // Returns the shared static list itself, not a copy.
            get { return ChannelModels; }
        }
    }
}
