namespace Sollemex.LegacyModule.Contracts.ChangeLog
{
    /// <summary>
    /// Several localizers can exist; a caller should use Localize only on an instance for which
    /// CanLocalize returned true.
    /// </summary>
    public interface IChangeLogItemLocalizer
    {
        /// <summary>
        /// bestimmt, ob die localier für eine bestimmte Instanz geeignet ist.
        /// </summary>
        bool CanLocalize(IChangeLogItemModel instance);

        /// <summary>
        /// Gibt den lokalisierten Test für ein bestimmtes ChangeLogItem zurück.
        /// </summary>
        string Localize(IChangeLogItemModel instance);
    }
}
