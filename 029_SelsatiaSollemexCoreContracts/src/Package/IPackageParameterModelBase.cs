namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using Selsatia.Sollemex.Universal.Types;
  using System.Collections.Generic;
  using System.Xml.Linq;

  /// <summary>
  /// Beschreibung eines Parameters
  /// </summary>
  public interface IPackageParameterModelBase : System.ICloneable
  {
    /// <summary>
    /// Id and Key are separate strings, so a parameter can be found by either one, and the adoption
    /// modes below choose between them.
    /// </summary>
    string Id { get; }

    string Key { get; }

    string Label { get; }

    /// <summary>
    /// Index is a string here, while the editable parameter model exposes an int Index, so it has
    /// to be converted when a parameter is created.
    /// </summary>
    string Index { get; }

    /// <summary>
    /// Count tells how many instances of this parameter are created. The generic parameter factory
    /// takes a counter that starts at 1.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// These conditions decide when this parameter applies in relation to other parameters.
    /// </summary>
    IEnumerable<IPackageParameterDependency> Dependencies { get; }

    /// <summary>
    /// Sorgt für einen Hinweis im OBVOBEX.
    /// </summary>
    ObvobexHintEnum ObvobexHint { get; }

    /// <summary>
    /// Kennzeichnet den Parameter dahingehend, ob er kopiert werden muss.
    /// </summary>
    bool CopyToChannel { get; }

    /// <summary>
    /// Persist zum abspeichern einer Eigenschaft 
    /// </summary>
    bool Persist { get; }

    /// <summary>
    /// Regelt darüber, ob der Parameter für die Übernahme verwendet werden soll
    /// </summary>
    ParameterAdoptionType Adoptable { get; }

    /// <summary>
    /// Tells whether the parameter takes part in the configuration.
    /// </summary>
    bool UsedInConfiguration { get; }

    /// <summary>
    /// These are raw XML elements kept as they are, so the XML shape is the contract and no typed
    /// model describes it.
    /// </summary>
    IEnumerable<XElement> GdsMetaInformation { get; }

    /// <summary>
    /// Wenn der Wert gesetzt ist, wird der Parameter einem Parameter in der
    /// PackageDefinition zugeordnet. Alle Parameter, die zu diesem Parameter 
    /// gehören handeln die Änderungen über die definierten ChangeAttributes
    /// ab.
    /// </summary>
    string GroupId { get; }

    /// <summary>
    /// Help text for the parameter.
    /// </summary>
    string HelpText { get; }

    /// <summary>
    /// Only parameters that share a GroupId react to these change attributes.
    /// </summary>
    IEnumerable<IPackageParameterChangeAttributes> ChangeAttributes { get; }
    
    /// <summary>
    /// When Reference is set, ReferenceSet and ReferenceKey name the parameter set and key of the
    /// referenced parameter.
    /// </summary>
    bool Reference { get; }

    string ReferenceSet { get; }
    string ReferenceKey { get; }

    /// <summary>
    /// Says how the reference is resolved. None means it is not resolved in any particular way.
    /// </summary>
    Core.Contracts.Package.ParameterReferenceType ReferenceType { get; }
  }
}
