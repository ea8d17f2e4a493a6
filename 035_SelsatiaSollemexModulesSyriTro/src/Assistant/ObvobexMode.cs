/*
 * Tracks whether the assistant is running for the open project. On each opened-project event,
 * AssistantRunning becomes true only when the assistant is enabled in application settings and the
 * project reports SyriTro.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Assistant;
  using Selsatia.Sollemex.Core.Contracts.Projects;
  using Selsatia.Sollemex.Universal.Mvvm;
  using Selsatia.Sollemex.Universal.Properties;

  using Selsatia.Sollemex.Universal.Infrastructure;

  using Prism.Events;

  internal class ObvobexMode : NotifyBindableBase, IObvobexMode
  {
    public ObvobexMode(IEventAggregator eventAggregator, ICurrentProjectProvider currentProjectProvider)
    {
      this.currentProjectProvider = currentProjectProvider;
      // Without an event aggregator nothing subscribes, so AssistantRunning changes only when it
      // is set directly.
      eventAggregator?.GetEvent<OpenedProjectEvent>()?.Subscribe(this.OnOpenedProject);
    }

    public bool AssistantRunning
    {
      get => this.Get<bool>();
      set { this.Set(value); }
    }

    public bool AssistantActive
    {
      get => Settings.Default.SyriTroAssistantEnabled;
      // The setter changes the settings value in memory only; SaveAssistantActivationState also
      // persists it.
      set { Settings.Default.SyriTroAssistantEnabled = value; }
    }

    public bool AssistantIsSupported =>
      this.currentProjectProvider?.GetCurrentOpenedProject()?.SyriTro == true;

    public void SaveAssistantActivationState(bool value)
    {
      this.AssistantActive = value;
      Settings.Default.Save();
    }

    private void OnOpenedProject(OpenProjectEventArgs obj)
    {
      // A project model that is not an IProjectModel counts as not SyriTro.
      bool isSyriTro = (obj.ProjectModel as IProjectModel)?.SyriTro ?? false;
      this.AssistantRunning = this.AssistantActive && isSyriTro;
    }

    private readonly ICurrentProjectProvider currentProjectProvider;
  }
}
