/*
 * Event arguments carrying one untyped, settable payload in Any.
 */
using System;

namespace Selsatia.Sollemex.Universal.Infrastructure
{
    public class SelsatiaEventArgs : EventArgs
    {
        public object Any { get; set; }
    }
}
