/*
 * Declares a comparison of device and service XML for one entity path. It reports whether their
 * hashes agree once system data is left out.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ContentComparison
{
    internal interface ISystemDataEvaluation
    {
        ISystemDataEvaluationResult CompareHashesWithoutSystemData(IKey entityPath, XElement fromDevice, XElement fromService);
    }
}
