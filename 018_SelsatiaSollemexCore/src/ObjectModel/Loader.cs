/*
 * Base for the fluent loaders; it holds the localizer factory they call when registering.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.ObjectModel
{
  public class Loader
  {
    private readonly IEntityLocalizerFactory entityLocalizerFactory;

    public Loader(IEntityLocalizerFactory localizerFactory)
    {
      this.entityLocalizerFactory = localizerFactory;
    }

    protected IEntityLocalizerFactory EntityLocalizerFactory => entityLocalizerFactory;
  }
}
