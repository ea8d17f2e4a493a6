/*
 * A plain data holder for the outcome of creating a component: a success flag, messages, the
 * created model and its position.
 */
namespace Selsatia.Sollemex.Core.Components;

using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Universal.Interfaces;

public class CreateComponentResult : ICreateComponentResult
{
    public bool AddResult { get; set; }

    public IEnumerable<string> Messages { get; set; }

    public IComponentModel CreatedComponent { get; set; }

    public ISmartIndex Position { get; set; }
}
