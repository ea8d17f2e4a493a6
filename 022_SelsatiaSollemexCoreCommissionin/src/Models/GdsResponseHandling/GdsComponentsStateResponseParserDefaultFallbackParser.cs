/*
 * Parser with no version of its own that returns an empty result list for any input. CanParse
 * throws NotSupportedException, so it must not be placed among the parsers chosen through
 * CanParse.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling
{
    using System.Collections.Generic;
    using System;
    using Interfaces;
    using Core.Contracts.Components;
    using Contracts.GdsApi;

    internal class GdsComponentsStateResponseParserDefaultFallbackParser : IGdsComponentsStateResponseParserFallbackParser
    {
        public IEnumerable<IConfigurationResult> Parse(string connectionCommandResult)
        {
            return new IConfigurationResultV1[] { };
        }

        public bool CanParse(Version requestedVersion)
        {
            throw new NotSupportedException("This class shall return an empty list if Parse is called. Invoking CanParse makes no sense. Do NOT register this class as IGdsComponentsStateResponseParser");
        }
    }
}
