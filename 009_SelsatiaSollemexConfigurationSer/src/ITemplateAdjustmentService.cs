/*
 * Rewrites an entry's XML content to match the current template.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface ITemplateAdjustmentService
    {
        XElement AdjustContentToCurrentTemplate(XElement entry);
    }
}
