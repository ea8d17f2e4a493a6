namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Events
{
  /// <summary>
  /// Error codes of the GDS API that an event or response carries in its error (IGdsResponseError.Code).
  /// </summary>
  public static class GdsErrorCodes
  {
    /// <summary>
    /// No error: the code a successful event or response carries.
    /// </summary>
    public const int Success = 0;
  }
}
