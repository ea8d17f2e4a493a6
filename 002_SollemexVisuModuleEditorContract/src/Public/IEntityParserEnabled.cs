using Selsatia.Sollemex.Universal.Types;

namespace Sollemex.VisuModule.Editor.Contracts.Public
{
    /// <summary>
    /// An interface that ensures that an object is capable of parsing and returning the 
    /// <see cref="Entity"/> represented by the runtime instance.
    /// </summary>
    public interface IEntityParserEnabled
    {
        /// <summary>
        /// Reports which kind of automation entity the implementing runtime object stands for.
        /// </summary>
        EntityType EntityType { get; }
    }
}
