/*
 * Wraps one assistant step for display in a step list, exposing its header, completion state,
 * necessity and a command that shows the step, while Index, IsActive and Enabled are set from
 * outside.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
  using System.Windows.Input;
  using Selsatia.Sollemex.Core.Contracts.Assistant;
  using Selsatia.Sollemex.Universal;
  using Selsatia.Sollemex.Universal.Mvvm;
  using Selsatia.Sollemex.Universal.Helper;
  using Selsatia.Sollemex.Universal.Infrastructure;

  internal class AssistantStepViewModel : NotifyBindableBase, IAssistantStepViewModel
  {
    private readonly IAssistantStep step;

    public AssistantStepViewModel(IAssistantStep step)
    {
      this.step = step;
      this.MoveToViewCommand = new RelayCommand(_ => step.Show());
      // IsNecessary is copied from the step whenever the step reports a change, so the bindable
      // value follows the model.
      PropertyObserverFactory.CreateStatic(this.step, () => this.step.IsNecessary, model => this.IsNecessary = model.IsNecessary)
                             .Register(this);
    }

    public int Index
    {
      get { return this.Get<int>(); }
      set { this.Set(value); }
    }

    public string Name
    {
      get { return this.step.Header; }
    }

    public bool IsNecessary
    {
      get { return this.Get<bool>(); }
      private set { this.Set(value); }
    }

    public bool IsActive
    {
      get { return this.Get<bool>(); }
      set { this.Set(value); }
    }

    public bool Enabled
    {
      get { return this.Get<bool>(); }
      set { this.Set(value); }
    }

    public ICommand MoveToViewCommand { get; }

    public bool IsCompleted
    {
      get { return step.IsCompleted; }
    }

    public void Activate(IAssistantStep assistantStep)
    {
      // Each view model compares itself with the given step by reference, so calling this on every
      // item of a list leaves only the matching one active.
      this.IsActive = this.step == assistantStep;
    }
  }
}
