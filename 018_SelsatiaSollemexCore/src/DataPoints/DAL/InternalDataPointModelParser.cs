/*
 * Supplies the system-data-point variant of the base parser. It reports EntityType.SystemDataPoint
 * as its category and answers the base class's CreateSpecific hook with an InternalDataPointModel
 * built from the given id object.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.DataPoints.DAL
{
    public class InternalDataPointModelParser: DataPointModelParserBase
    {
        public InternalDataPointModelParser(IXmlInterpreter xmlInterpreter, ITemplateFetcher templateFetcher)
            : base(xmlInterpreter, templateFetcher)
        {
        }

        public override EntityType Category
        {
            get { return EntityType.SystemDataPoint; }
        }

        protected override IDataPointModel CreateSpecific(IIdObject idObject)
        {
            return new InternalDataPointModel(idObject);
        }
    }
}
