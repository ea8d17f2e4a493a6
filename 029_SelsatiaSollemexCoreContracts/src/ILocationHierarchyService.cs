using System;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Decides whether locations may be added below a given element.
    /// </summary>
    public interface ILocationHierarchyService
    {
        /// <exception cref="ArgumentNullException"><para><paramref name="selfId" /> is <see langword="null" />.</para><para>-or-</para><para><paramref name="items" /> is <see langword="null" />.</para></exception>
        /// <exception cref="ArgumentNullException">items is null</exception>
        bool CanAdd(IIdObject selfId, TypedElementSubTypeEnum subType, bool isEndOfLocationTree, params ILocationModel[] items);

        /// <exception cref="ArgumentNullException"><para><paramref name="selfId" /> is <see langword="null" />.</para><para>-or-</para><para><paramref name="ids" /> is <see langword="null" />.</para></exception>
        /// <exception cref="ArgumentNullException">selfId is null</exception>
        bool CanAdd(IIdObject selfId, TypedElementSubTypeEnum subType, bool isEndOfLocationTree, params IIdObject[] ids);
    }
}
