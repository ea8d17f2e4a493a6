/*
 * Result of the hint step, where Leave starts as true, the same value the Continue command
 * produces.
 */
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.Hints
{
  internal class ConfigurationHintResult : IResult
  {
    public bool Leave { get; set; } = true;
  }
}
