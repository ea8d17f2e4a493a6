namespace Selsatia.Sollemex.Modules.Commissioning.Contracts
{
    /// <summary>
    /// Enthält die verschiedenen Fehlerschweren.
    /// </summary>
    public enum ErrorLevel
    {
      /// <summary>
      /// Erfolg.
      /// </summary>
      Success = 0,
      /// <summary>
      /// Fehler.
      /// </summary>
      Error,
      /// <summary>
      /// Warnung.
      /// </summary>
      Warning
    }
}
