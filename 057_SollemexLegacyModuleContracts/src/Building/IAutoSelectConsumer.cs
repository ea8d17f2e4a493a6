/*
 * Exposes one settable Action, SelectItem, that can be assigned and read back.
 */
using System;

namespace Sollemex.LegacyModule.Contracts.Building
{
    public interface IAutoSelectConsumer
    {
        Action SelectItem { get; set; }

    }
}
