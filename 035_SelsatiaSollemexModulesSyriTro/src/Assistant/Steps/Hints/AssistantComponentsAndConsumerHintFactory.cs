/*
 * Builds and shows the hint dialog for the components and consumer step. It asks the
 * unconnectables provider to validate connections, wraps each reported entity in an item view
 * model, and fills the dialog in priority order. Consumers without an actuator come first,
 * actuators without consumers are filled in only when there are none, and the no-sensor flag is
 * set only when both lists are empty. The dialog's own Show decides whether anything is displayed,
 * and its result is returned.
 */
using System;
using System.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.Hints
{
  internal class AssistantComponentsAndConsumerHintFactory : IAssistantComponentsAndConsumerHintFactory
  {
    private readonly Func<IAssistantStepHintDialogViewModel> createViewModel;
    private readonly IUnconnectablesProvider unconnectablesProvider;
    private readonly Func<IEntityModel, ItemViewModel> createItemViewModel;

    public AssistantComponentsAndConsumerHintFactory(
      Func<IAssistantStepHintDialogViewModel> createViewModel,
      IUnconnectablesProvider unconnectablesProvider,
      Func<IEntityModel, ItemViewModel> createItemViewModel
      )
    {
      this.createViewModel = createViewModel;
      this.unconnectablesProvider = unconnectablesProvider;
      this.createItemViewModel = createItemViewModel;
    }

    public IResult ShowHint()
    {
      IAssistantStepHintDialogViewModel viewModel = createViewModel();

      IUnconnectablesResult unconnectableResult = unconnectablesProvider.ValidateConnections();

      // Select is deferred, so createItemViewModel runs again each time this sequence is
      // enumerated, here by Any and later by the dialog's checks and bindings.
      viewModel.ConsumersWithoutActuator = unconnectableResult.Consumers.Select(namedEntity => createItemViewModel(namedEntity));

      bool consumersUnsatisfied = viewModel.ConsumersWithoutActuator.Any();
      if (!consumersUnsatisfied)
      {
        viewModel.ActuatorsWithoutConsumers = unconnectableResult.Actuators.Select(namedEntity => createItemViewModel(namedEntity));
      }

      // Because of the short-circuit, the actuator list is not read at all when consumers are
      // missing.
      if (!consumersUnsatisfied && !viewModel.ActuatorsWithoutConsumers.Any())
      {
        // For example, with both lists empty and ContainsSensor false, NoSensors becomes true and
        // the dialog is shown for that reason alone.
        viewModel.NoSensors = !unconnectableResult.ContainsSensor;
      }

      return viewModel.Show();
    }
  }
}
