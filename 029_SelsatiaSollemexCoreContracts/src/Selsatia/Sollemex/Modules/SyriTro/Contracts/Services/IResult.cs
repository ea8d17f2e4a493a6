using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// The entity a view scrolls to, and a way to get its location when the entity itself is not shown.
    /// </summary>
    public interface IResult
    {
        Func<IIdObject> GetLocation { get; }

        IIdObject TargetId { get; }
    }
}
