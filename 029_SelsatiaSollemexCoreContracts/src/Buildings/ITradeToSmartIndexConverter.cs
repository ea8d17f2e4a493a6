using Selsatia.Sollemex.Universal.Types;
using System;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
    /// <summary>
    /// Converts the TypedElementTypeEnum into smartindex
    /// </summary>
    public interface ITradeToSmartIndexConverter
    {
        /// <summary>
        /// Gets the supported trades.
        /// </summary>
        /// <value>
        /// The trades.
        /// </value>
        TypedElementSubTypeEnum[] Trades { get; }

        /// <summary>
        /// Converts the specified type.
        /// </summary>
        /// <param name="type">The type.</param>
        Nullable<int> Convert(TypedElementSubTypeEnum type);

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <param name="type">The type.</param>
        String ConvertToString(TypedElementSubTypeEnum type);
    }
}
