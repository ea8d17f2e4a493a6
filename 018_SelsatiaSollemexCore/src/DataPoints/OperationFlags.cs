namespace Selsatia.Sollemex.Core.DataPoints
{
  using System;

  using Selsatia.Sollemex.Core.Contracts.DataPoints;

  /// <summary>
  /// Operations-Flags für den DataPoint.
  /// </summary>
  public class OperationFlags : IOperationFlags
  {
    /// <summary>
    /// Read-Flag.
    /// </summary>
    private bool read;

    /// <summary>
    /// Write-Flag.
    /// </summary>
    private bool write;

    /// <summary>
    /// Event-Flag.
    /// </summary>
    private bool eventing;

    /// <summary>
    /// All flags default to off, so a new OperationFlags allows no reading, writing or events.
    /// </summary>
    public OperationFlags(bool read = false, bool write = false, bool eventFlag = false)
    {
      this.Read = read;
      this.Write = write;
      this.Event = eventFlag;
    }

    #region IOperationFlags Members

    public bool Read
    {
      get => this.read;
      set => this.read = value;
    }

    public bool Write
    {
      get => this.write;
      set => this.write = value;
    }

    public bool Event
    {
      get => this.eventing;
      set => this.eventing = value;
    }
    #endregion

    /// <summary>
    /// Clone the operation flags
    /// </summary>
    /// <returns>A copy of the operation flags</returns>
    public object Clone()
    {
      // Every field is a bool, so this shallow copy is fully independent. Editing the copy never
      // changes the original.
      return this.MemberwiseClone();
    }

    /// <summary>
    /// Flag-String Darstellung
    /// </summary>
    /// <returns>String-Repräsentation.</returns>
    public override string ToString()
    {
      // Builds a space-separated list in R, W, E order. For example, all set gives "R W E", and
      // Write plus Event gives "W E".
      var result = this.Read ? "R" : null;
      // The conditional has type string, and concatenating a null string yields "". So with no
      // flags set the result is "", not null.
      result += this.Write ? string.IsNullOrEmpty(result) ? "W" : " W" : null;
      result += this.Event ? string.IsNullOrEmpty(result) ? "E" : " E" : null;

      return result;
    }
  }
}
