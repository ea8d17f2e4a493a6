namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer
{
    using Sollemex.Core.Contracts.Buildings;
    /// <summary>
    /// The device library of the assistant's components and consumer step.
    /// </summary>
    public interface IAssistantComponentAndConsumerLibraryViewModel : IDeviceLibraryBaseViewModel
    {
    }
}
