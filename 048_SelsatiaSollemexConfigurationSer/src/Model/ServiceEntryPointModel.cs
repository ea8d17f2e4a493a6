/*
 * A service entry point model that adds the IServiceEntryPoint contract to ModelBase. Disposal
 * only records that it has happened and releases nothing of its own.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Web;

using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Model;

using log4net;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Model
{
  public class ServiceEntryPointModel : ModelBase, IServiceEntryPoint
  {
    private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    #region Fields

    private bool alreadyDisposed;

    #endregion

    #region Constructors and Destructors

    public ServiceEntryPointModel(IIdObject idObject)
      : base(idObject)
    {
    }

    public ServiceEntryPointModel(string id, Uri uri)
      : base(id, uri)
    {
    }

    #endregion

    #region Public Methods and Operators

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool isDisposing)
    {
      // A second Dispose call returns at once; the flag is set whether isDisposing is true or
      // false.
      if (this.alreadyDisposed)
      {
        return;
      }

      this.alreadyDisposed = true;
    }

    #endregion
  }
}
