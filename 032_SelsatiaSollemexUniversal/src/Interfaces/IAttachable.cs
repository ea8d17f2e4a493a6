/*
 * An object whose setup runs in a separate Init call rather than in its constructor.
 */
namespace Selsatia.Sollemex.Universal.Interfaces
{
    public interface IAttachable
    {
        void Init();
    }
}
