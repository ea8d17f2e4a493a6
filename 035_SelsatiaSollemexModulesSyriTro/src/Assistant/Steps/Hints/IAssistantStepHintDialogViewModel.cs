/*
 * Holds consumers lacking an actuator, actuators lacking consumers, and a no-sensors flag for a
 * hint dialog; Show displays the dialog and returns an IResult.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.Hints
{
    internal interface IAssistantStepHintDialogViewModel
    {
        IEnumerable<IViewModel> ConsumersWithoutActuator { get; set; }

        IEnumerable<IViewModel> ActuatorsWithoutConsumers { get; set; }

        bool NoSensors { get; set; }

        IResult Show();
    }
}
