/*
 * Describes a listener that can be started and stopped and exposes the IController it works with.
 */
using Selsatia.Service.Configuration.Controller;

namespace Selsatia.Service.Configuration.Listener
{
    public interface IListener
    {
        IController Controller { get; }

        void Stop();

        void Start();
    }
}
