using Prism.Modularity;

namespace Selsatia.Sollemex.Core
{
	/// <summary>
	/// Prism module of the Core; its types are registered by <see cref="CoreModuleRegistry"/>,
	/// so Initialize has nothing to add to regions.
	/// </summary>
	public class CoreModule : IModule
	{
		/// <inheritdoc/>
		public void Initialize()
		{
		}
	}
}
