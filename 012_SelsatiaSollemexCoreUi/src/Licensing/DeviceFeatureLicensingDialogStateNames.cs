namespace Selsatia.Sollemex.Core.Ui.Licensing
{
  /// <summary>
  /// Represents the possible licensing states
  /// </summary>
  internal class DeviceFeatureLicensingDialogStateNames
  {
    /// <summary>
    /// State, when all items are still licensed
    /// </summary>
    public const string ItemsAvailableState = "ItemsAvailableState";

    /// <summary>
    /// State, when the points are close to reaching of maximum amount
    /// </summary>
    public const string AlmostReachedState = "AlmostReachedState";

    /// <summary>
    /// State, when the points have reached their maximum amount
    /// </summary>
    public const string ExceededState = "ExceededState";
  }
}
