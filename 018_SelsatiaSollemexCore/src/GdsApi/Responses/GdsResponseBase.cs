namespace Selsatia.Sollemex.Core.GdsApi.Responses
{
  using Selsatia.Sollemex.Core.Contracts.GdsApi;
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
  using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
  using Selsatia.Sollemex.Core.GdsApi.Events;
  using Selsatia.Sollemex.Universal.Logging;
  using log4net;

  /// <summary>
  /// A base class for a response. This class may not be inherited outside of this project.
  /// </summary>
  /// <seealso cref="Selsatia.Sollemex.Core.GdsApi.Events.GdsEventBase" />
  /// <seealso cref="Selsatia.Sollemex.Core.Contracts.GdsApi.Responses.IGdsResponse" />
  /// <seealso cref="Selsatia.Sollemex.Core.Contracts.GdsApi.Responses.IResponse" />
  public abstract class GdsResponseBase : GdsEventBase, IGdsResponse
  {
    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(GdsResponseBase));
    private IGdsRequest request;
    private bool hasInternalError;

    /// <summary>
    /// Initializes a new instance of the <see cref="GdsResponseBase"/> class.
    /// </summary>
    protected GdsResponseBase()
    {
      // A code-0 error with empty text stands for "no error", so Error is never null.
      this.Error = new GdsResponseError(0, string.Empty, string.Empty);
    }

    /// <summary>
    /// Gets the corresponding request.
    /// </summary>
    public IGdsRequest Request
    {
      get
      {
        return this.request;
      }

      internal set
      {
        // A null request is logged but still stored, and ToString then shows an empty ID.
        if (value == null)
        {
          Log.Error(string.Format("The request for the response ({0}) is null.", this));
        }

        this.request = value;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance has an error or not.
    /// </summary>
    public virtual bool HasError
    {
      get
      {
        // A response counts as failed when the internal flag is set or the server sent a non-zero
        // error code; setting false cannot hide a server error.
        return this.hasInternalError || this.Error.Code != 0;
      }

      protected set
      {
        this.hasInternalError = value;
      }
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
      // The base text is built after the ID, so each derived ToString gets both.
      return "ID: " + this.Request?.RequestId + "; " + base.ToString();
    }
  }
}
