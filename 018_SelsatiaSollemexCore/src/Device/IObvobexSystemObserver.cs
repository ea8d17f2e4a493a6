using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Device
{
    /// <summary>
    /// Tells whether the system type may still be changed: not while a physical device of that
    /// type is in the project.
    /// </summary>
    public interface IObvobexSystemObserver : INotifyPropertyChanged
    {
        SystemTypeEnum SystemType { get; set; }

        bool IsChangeAble { get; }
    }
}
