namespace Selsatia.Sollemex.Core.Contracts.Package
{
  /// <summary>
  /// Has the same shape as ISubtypeDefinition.
  /// </summary>
  public interface IValueDefinition
  {
    string Name { get; }

    string Description { get; }

    string Urn { get; }
  }

  /// <summary>
  /// Name is unique and Urn identifies the definition.
  /// </summary>
  public interface ISubtypeDefinition
  {
    /// <summary>
    /// Eindeutiger Name bzw. Wert
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Kurze Beschreibung der Funktion (Funktion bzw. Datenpunktsicht)
    /// </summary>
    string Description { get; }

    /// <summary>
    /// Urn der Definition(eindeutiger Bezeichner)
    /// </summary>
    string Urn { get; }
  }
}
