/*
 * Expected exception for navigation failures, with the usual empty, message, and
 * message-with-inner-exception constructors.
 */
using System;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Core.Contracts
{
    public class NavigationException : ExpectedException
    {
        public NavigationException()
        { }

        public NavigationException(string errorMessage) : base(errorMessage)
        { }

        public NavigationException(string message, Exception exception) : base(message, exception)
        { }
    }
}
