/*
 * Event payload holding one IIdObject passed to the constructor and exposed through the read-only
 * Id property; null is stored unchanged.
 */
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal.Infrastructure
{
    /// <summary>
    ///     Represents closing project event args.
    /// </summary>
    public class ClosingProjectEventArgs : SelsatiaEventArgs
    {
        public ClosingProjectEventArgs(IIdObject id)
        {
            this.id = id;
        }

        public IIdObject Id
        {
            get { return id; }
        }

        private IIdObject id;
    }
}
