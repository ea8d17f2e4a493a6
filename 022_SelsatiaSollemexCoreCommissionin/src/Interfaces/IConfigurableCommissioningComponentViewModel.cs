/*
 * Tree view item over one configurable component. The model, the localized configuration state and
 * the error icon flag are writable, while the localized type and the name are read-only.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Items;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    public interface IConfigurableCommissioningComponentViewModel : ITreeViewItem
    {
        IConfigurableCommissioningComponent Model { get; set; }
        string LocalizedType { get; }

        string LocalizedCurrentConfigurationState { get; set; }

        bool ShowErrorIcon { get; set; }
        string Name { get; }
    }
}
