/*
 * Combines the system-data transfer with template patching for entity XML. Execute picks a path
 * table from the source root's name and returns a new element: the target with those values copied
 * over from the source. The other two methods then let the patcher fill in nodes missing from the
 * device XML, and let the adjustment service reshape the result.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    public class TransferService : ITransferService
    {
        private readonly IXmlContentTransfer xmlContentTransfer;
        private readonly IGdsSystemDataPathService gdsSystemDataPathService;
        private readonly ITemplatePatcherService templatePatcher;
        private readonly ITemplateAdjustmentService templateAdjustmentService;

        public TransferService(IXmlContentTransfer xmlContentTransfer, IGdsSystemDataPathService gdsSystemDataPathService, ITemplatePatcherService templatePatcher, ITemplateAdjustmentService templateAdjustmentService)
        {
            this.xmlContentTransfer = xmlContentTransfer;
            this.gdsSystemDataPathService = gdsSystemDataPathService;
            this.templatePatcher = templatePatcher;
            this.templateAdjustmentService = templateAdjustmentService;
        }

        public XElement Execute(XElement source, XElement target)
        {
            // Only the local name counts, so a namespaced root selects the same paths as an
            // unqualified one with that name.
            var table = gdsSystemDataPathService.Get(source.Name.LocalName);
            return xmlContentTransfer.CreateNewXml(source, target, table);
        }

        public XElement ExecuteAndAdjustToCurrentTemplateWithContent(XElement source, XElement target)
        {
            // From here on, target refers to the element that Execute returned, so patching and
            // adjustment work on that result rather than on the caller's original.
            target = Execute(source, target);
            templatePatcher.AddMissingNodesAndValues(source, target);
            return templateAdjustmentService.AdjustContentToCurrentTemplate(target);
        }

        public XElement AdjustToCurrentTemplate(XElement currentObvobexXml, XElement currentDeviceXml)
        {
            templatePatcher.AddMissingNodesAndValues(currentObvobexXml, currentDeviceXml);
            return templateAdjustmentService.AdjustContentToCurrentTemplate(currentDeviceXml);
        }
    }
}
