/*
 * Returns a new component with null URN and null progress for any input. A null progress does not
 * parse as a number, so it cannot change any progress. CanParse throws to keep this class out of
 * version-based selection.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling
{
    using System;
    using Contracts.GdsApi;
    using Interfaces;

    internal class GdsCurrentComponentFallBackParser : IGdsCurrentComponentFallBackParser
    {
        public IGdsCurrentComponent Parse(string currentComponentResult)
        {
            return new GdsCurrentComponent();
        }

        public bool CanParse(Version version)
        {
            throw new NotSupportedException("This class shall return an 'empty' result if Parse is called. Invoking CanParse makes no sense. Do NOT register this class as IGdsCurrentComponentFallBackParser");
        }
    }
}
