/*
 * Declares an exception type that only passes its message to Exception.
 */
using System;

namespace Selsatia.Sollemex.Modules.Commissioning.Models.Controller
{
    public class ValidationFailedException : Exception
    {
        public ValidationFailedException(string message) : base(message)
        {
        }
    }
}
