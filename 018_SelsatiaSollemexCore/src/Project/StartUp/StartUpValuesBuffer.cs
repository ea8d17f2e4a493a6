/*
 * Process-wide static slot holding the project to open at start-up, shared by every caller.
 */
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.Project.StartUp
{
    public class StartUpValuesBuffer
    {
        public static IObvobexStartUpProject OpenProject { get; set; }
    }
}
