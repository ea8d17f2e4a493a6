/*
 * Plain settable implementation of the group address import options; both flags start false, and
 * the options dialog uses it as its data context.
 */
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.GaInformations
{
    public class ImportKnxProjOptions : IImportOptionsGa
    {
        public bool ChangeNames
        {
            get; 
            set;
        }

        public bool ChangeDatapointTypes
        {
            get; 
            set;
        }
    }
}
