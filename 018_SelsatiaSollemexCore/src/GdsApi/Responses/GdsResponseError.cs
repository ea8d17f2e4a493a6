namespace Selsatia.Sollemex.Core.GdsApi.Responses
{
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

  /// <summary>
  /// Represents a GDS Error with attributes Code, Text and Hint when communicating via web socket.
  /// </summary>
  /// <seealso cref="Selsatia.Sollemex.Core.Contracts.GdsApi.Responses.IGdsResponseError" />
  public class GdsResponseError : IGdsResponseError
  {
    /// <summary>Initializes a new instance of the <see cref="GdsResponseError" /> class.</summary>
    /// <param name="code">The code.</param>
    /// <param name="text">The text.</param>
    /// <param name="hint">The hint.</param>
    public GdsResponseError(int code, string text, string hint)
    {
      // Code 0 means no error; GdsResponseBase treats any other code as a failure.
      this.Code = code;
      this.Text = text;
      this.Hint = hint;
    }

    /// <summary>
    /// Gets the error code.
    /// </summary>
    public int Code { get; }

    /// <summary>
    /// Gets the error text.
    /// </summary>
    public string Text { get; }

    /// <summary>
    /// Gets the error hint.
    /// </summary>
    public string Hint { get; }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
      return $"GdsResponseError Code: {this.Code}; Text: {this.Text}; Hint: {this.Hint};";
    }
  }
}
