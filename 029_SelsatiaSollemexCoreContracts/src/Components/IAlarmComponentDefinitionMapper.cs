using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// Resolves type codes through a backend-specific mapper, obtained from the mapper factory.
    /// </summary>
    public interface IAlarmComponentDefinitionMapper
    {
        /// <summary>
        /// Maps a ComponentTypeCode (e.g.: TRx_MV => "stehend", Twist => "liegend") to a given <paramref name="typeUrn"/> according to its system type and return this value asynchronously.
        /// </summary>
        Task<string> GetComponentTypeCode(string typeUrn, IAlarmComponentModel model);
    }
}
