using Prism.Modularity;

namespace Selsatia.Sollemex.Core.EndUserDoc
{
    /// <summary>
    /// The end-user documentation module. Its services are registered by
    /// <see cref="CoreEndUserDocModuleRegistry"/>; it shows no view of its own (the documentation
    /// tile belongs to the SyriTro module).
    /// </summary>
    public class CoreEndUserDocModule : IModule
    {
        /// <inheritdoc />
        public void Initialize()
        {
            //no code needed
        }
    }
}
