using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Interfaces.ChangeLog
{
    /// <summary>
    /// An entity parser for one sub type of change log item.
    /// </summary>
    public interface IChangeLogItemParser : IEntityParser
    {
    }
}
