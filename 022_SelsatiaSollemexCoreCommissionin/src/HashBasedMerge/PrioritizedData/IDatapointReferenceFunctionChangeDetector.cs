using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    internal interface IDatapointReferenceFunctionChangeDetector
    {
        /// <summary>
        /// True when the function referenced by the channel was replaced by obvobex.
        /// </summary>
        bool ReferencedFunctionReplacedByObvobex(IXmlEntry deviceChannel);
    }
}
