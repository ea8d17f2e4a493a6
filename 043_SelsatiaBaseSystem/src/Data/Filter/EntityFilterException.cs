/*
 * Base exception for entity filter failures, with parameterless, message and
 * message-plus-inner-exception constructors.
 */
using System;

namespace Selsatia.BaseSystem.Data.Filter
{
    public class EntityFilterException : Exception
    {
        public EntityFilterException()
        {
        }

        public EntityFilterException(string message)
            : base(message)
        {
        }

        public EntityFilterException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
