namespace Sollemex.GdsChannels.Timer
{
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.DataPoints;

  /// <summary>
  /// Finds the timers that use a data point; the module reads it to update and delete their references.
  /// </summary>
  public interface IDataPointUsedByControllerTimer : IUsedByController<IDataPointModel>
  {
  }
}
