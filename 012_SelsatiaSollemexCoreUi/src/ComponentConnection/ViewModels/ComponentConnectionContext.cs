/*
 * Holds the entry point and preselected service objects for a component connection. Consumers read
 * them through the interface, and only the two setters change them; each setter replaces just its
 * own value and accepts anything, including null.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Ui.ComponentConnection.ViewModels
{
    public class ComponentConnectionContext : IComponentConnectionContext
    {
        #region IComponentConnectionContext

        public IServiceObject EntryPointModel { get; private set; }

        public IServiceObject PreSelection { get; private set; }

        #endregion //IComponentConnectionContext

        #region Helper

        public void SetContext(IServiceObject entryPoint)
        {
            this.EntryPointModel = entryPoint;
        }

        public  void SetPreSelection(IServiceObject selectItem)
        {
            this.PreSelection = selectItem;
        }
        #endregion //Helper
    }
}
