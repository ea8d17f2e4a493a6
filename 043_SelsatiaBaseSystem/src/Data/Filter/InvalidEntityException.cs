/*
 * Entity filter exception that carries only a message.
 */
namespace Selsatia.BaseSystem.Data.Filter
{
    public class InvalidEntityException : EntityFilterException
    {
        public InvalidEntityException(string message)
            : base(message)
        {
        }
    }
}
