using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;

namespace Selsatia.Sollemex.Core.Contracts.ChangeLog
{
    /// <summary>
    ///     Localizes a given <see cref="IChangeLogItemModel" />
    /// </summary>
    public interface IChangeLogItemLocalizer
    {
        //Is the structure of the message known? Can it be translated?
        bool CanLocalize(IChangeLogItemModel instance);

        //The message structure is known, translate it
        string Localize(IChangeLogItemModel instance);
    }
}
