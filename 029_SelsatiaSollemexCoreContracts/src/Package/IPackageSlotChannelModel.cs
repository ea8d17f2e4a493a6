namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using System.Collections.Generic;

  /// <summary>
  /// ParameterValueName ties this slot channel to a value of the slot's parameter. Default marks
  /// the preselected channel.
  /// </summary>
  public interface IPackageSlotChannelModel
  {
    string Id { get; }

    string ParameterValueName { get; }

    bool Default { get; }


    /// <summary>
    /// Slot-Function-Pairs, die beschreiben welche Funktion(en) auf dem Kanal
    /// erstellt werden sollen, wenn ein Parameter einen neuen Kanal des selben 
    /// Typs wie <see cref="IPackageSlotCreateFunction.OverChannelId"/> erzeugt/kopiert wird.
    /// </summary>
    IPackageSlotCreateFunction CreateFunction { get; }

    /// <summary>
    /// The functions this slot channel can host.
    /// </summary>
    IEnumerable<IPackageSlotSupportedFunction> SupportedFunctions { get; }
  }
}
