using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.Visualization.Converter
{
    /// <summary>
    /// Converter class for trades and their smart indices.
    /// </summary>
    public class TradeToSmartIndexConverter : ITradeToSmartIndexConverter
    {
        /// <summary>
        /// Each trade maps to a fixed index from 1 to 14; trades not in this table have no smart
        /// index. Changing a number changes the index stored for every function of that trade.
        /// </summary>
        private readonly Dictionary<TypedElementSubTypeEnum, int> tradesSmartIndexDictionary = new Dictionary<TypedElementSubTypeEnum, int>() 
        {
            { TypedElementSubTypeEnum.Trade_Sun, 1 }, 
            { TypedElementSubTypeEnum.Trade_Air, 2 }, 
            { TypedElementSubTypeEnum.Trade_Churches, 3 }, 
            { TypedElementSubTypeEnum.Trade_AirConditioned, 4 },
            { TypedElementSubTypeEnum.Trade_EnergyManagement, 5 },
            { TypedElementSubTypeEnum.Trade_FireMonitoring, 6 },
            { TypedElementSubTypeEnum.Trade_Heating, 7 },
            { TypedElementSubTypeEnum.Trade_Lighting, 8 }, 
            { TypedElementSubTypeEnum.Trade_Swimming, 9 }, 
            { TypedElementSubTypeEnum.Trade_Security, 10 }, 
            { TypedElementSubTypeEnum.Trade_Shading, 11 }, 
            { TypedElementSubTypeEnum.Trade_Water, 12 }, 
            { TypedElementSubTypeEnum.Trade_ComfortT, 13 }, 
            { TypedElementSubTypeEnum.Trade_Miscellaneous, 14 }
        };

        /// <summary>
        /// Gets all trades.
        /// </summary>
        public TypedElementSubTypeEnum[] Trades
        {
            get
            {
                // Key order follows insertion into this table, so trades normally come out Sun
                // through Miscellaneous; Dictionary does not promise this order.
                return tradesSmartIndexDictionary.Keys.ToArray(); 
            }
        }

        /// <summary>
        /// Converts the specified type into an integer. 
        /// </summary>
        /// <param name="type">The trade to convert.</param>
        /// <returns>The smart index of the trade, or null if there is no smart index assigned to the given trade.</returns>
        public int? Convert(TypedElementSubTypeEnum type)
        {
            // An unmapped trade gives null instead of throwing KeyNotFoundException.
            if (!tradesSmartIndexDictionary.ContainsKey(type))
            {
                return null;
            }

            return tradesSmartIndexDictionary[type];
        }

        /// <summary>
        /// Converts the specified type into a string. 
        /// </summary>
        /// <param name="type">The trade to convert.</param>
        /// <returns>The smart index of the trade as a string, or null if there is no smart index assigned to the given trade.</returns>
        public string ConvertToString(TypedElementSubTypeEnum type)
        {
            var smartIndex = Convert(type);

            // A mapped trade gives its decimal text, for example Trade_Heating gives "7"; an
            // unmapped one gives null.
            return smartIndex != null ? smartIndex.ToString() : null;
        }
    }
}
