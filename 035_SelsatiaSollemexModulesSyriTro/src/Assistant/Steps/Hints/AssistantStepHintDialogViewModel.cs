/*
 * View model for the hint dialog, holding the unconnected consumers, the unconnected actuators and
 * a no-sensor flag. Show opens the dialog only when at least one of these reports something.
 * Otherwise it returns a result with Leave set to true without showing anything. Close yields
 * Leave false and Continue yields Leave true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.Hints
{
  internal class AssistantStepHintDialogViewModel : DialogViewModelBase<IResult>, IAssistantStepHintDialogViewModel
  {
    private readonly IDialogService dialogService;

    /// <summary>
    /// Both lists default to empty so SevereErrors and Warnings are false when a caller never
    /// assigns them.
    /// </summary>
    public IEnumerable<IViewModel> ConsumersWithoutActuator { get; set; } = Array.Empty<IViewModel>();

    public IEnumerable<IViewModel> ActuatorsWithoutConsumers { get; set; } = Array.Empty<IViewModel>();

    public AssistantStepHintDialogViewModel(IDialogService dialogService) : base()
    {
      this.dialogService = dialogService;
      ViewName = "AssistantStepHintDialog";
      CloseCommand = new RelayCommand(_ => Close(new ConfigurationHintResult() { Leave = false }), false);
      ContinueCommand = new RelayCommand(_ => Close(new ConfigurationHintResult() { Leave = true }), false);
    }

    public ICommand ContinueCommand { get; }

    public ICommand CloseCommand { get; }

    public bool NoSensors { get; set; }

    public bool SevereErrors
    {
      get
      {
        return ConsumersWithoutActuator.Any();
      }
    }

    public bool Warnings
    {
      get
      {
        return ActuatorsWithoutConsumers.Any();
      }
    }

    public IResult Show()
    {
      // SevereErrors and Warnings each enumerate their sequence again, re-running any deferred
      // projection behind it.
      if (SevereErrors || Warnings || NoSensors)
      {
        return dialogService.ShowDialog<IResult>(this, false);
      }

      return new ConfigurationHintResult() { Leave = true };
    }
  }
}
