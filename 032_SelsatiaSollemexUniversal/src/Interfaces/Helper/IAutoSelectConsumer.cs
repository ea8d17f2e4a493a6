/*
 * Exposes a settable, parameterless action slot on an implementing consumer.
 */
namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    using System;

    public interface IAutoSelectConsumer
    {
        Action SelectItem { get; set; } 
    }
}
