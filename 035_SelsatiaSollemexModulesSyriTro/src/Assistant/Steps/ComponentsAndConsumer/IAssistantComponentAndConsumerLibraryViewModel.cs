namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer
{
    using Sollemex.Core.Contracts;
    using Sollemex.Core.Contracts.Buildings;
    using Sollemex.Universal.Infrastructure;
    using RelayCommand = Sollemex.Universal.RelayCommand;

    /// <summary>
    /// The base view model supplies the library behaviour; this class only routes the construction
    /// dependencies to it.
    /// </summary>
    internal interface IAssistantComponentAndConsumerLibraryViewModel
    {

    }
}
