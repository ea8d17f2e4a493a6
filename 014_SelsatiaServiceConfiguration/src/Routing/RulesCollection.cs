using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Routing
{
    public class RulesCollection : List<IRule>, IRulesCollection
    {
    }
}
