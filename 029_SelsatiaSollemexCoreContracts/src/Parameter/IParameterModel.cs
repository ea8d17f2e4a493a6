namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using Package;
  using System.Collections.Generic;
  using System.Xml.Linq;
  using Universal.Collections;
  using Universal.Types;

  /// <summary>
  /// Index is an int here, while the package model keeps it as a string. SetValue and TryGetValue
  /// convert to and from the typed value.
  /// </summary>
  public interface IParameterModel :
    System.ComponentModel.INotifyPropertyChanged,
    IWeakEventListenerHost
  {
    string Id { get; }
    string Key { get; }
    string Label { get; }
    int Index { get; }

    /// <summary>
    /// Ermöglicht eine UI-Zuordnung
    /// </summary>
    string Type { get; }

    /// <summary>
    /// Dependencies, default value and value as text.
    /// </summary>
    IEnumerable<IParameterDependency> Dependencies { get; }
    string DefaultValue { get; }
    string ValueString { get; }

    ObvobexHintEnum ObvobexHint { get; set; }

    /// <summary>
    /// Wird verwendet um zu verhindern, dass der Parameter gespeichert wird
    /// </summary>
    bool Persist { get; }

    /// <summary>
    /// Kennzeichnet den Parameter dahingehend, ob er kopiert werden muss.
    /// </summary>
    bool CopyToChannel { get; }

    /// <summary>
    /// Adoption mode copied from the package parameter.
    /// </summary>
    ParameterAdoptionType Adoptable { get; }

    /// <summary>
    /// Meta-Informationen de GDS im Bezug auf den Parameter (u.a. Default-, Min- und Max-Wert)
    /// </summary>
    IEnumerable<XElement> GdsMetaInformation { get; }

    string GroupId { get; }

    /// <summary>
    /// Change attributes that are applied within the group.
    /// </summary>
    IEnumerable<IParameterChangeAttributes> ChangeAttributes { get; }

    bool Reference { get; }

    string ReferenceSet { get; }
    string ReferenceKey { get; }

    ParameterReferenceType ReferenceType { get; }

    /// <summary>
    /// Sets the typed value of the parameter.
    /// </summary>
    void SetValue<T>(T value);

    /// <summary>
    /// Returns false when the value cannot be given as T.
    /// </summary>
    bool TryGetValue<T>(out T result);
  }
}
