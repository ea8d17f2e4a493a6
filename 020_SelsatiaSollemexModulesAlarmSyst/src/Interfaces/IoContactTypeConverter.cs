/*
 * Maps the two IoContactType values to the short text codes "no" and "nc". It hands that mapping
 * to CustomEnumTypeConverterBase through the overridden EnumValueDictionary, so the conversion
 * itself runs in the base class.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Converter;


namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public class IoContactTypeConverter : CustomEnumTypeConverterBase<IoContactType>
    {
        /// <summary>
        /// Static and readonly, so every converter instance shares one table, which is built once;
        /// an enum value added later needs an entry here.
        /// </summary>
        private static readonly Dictionary<IoContactType, string> ContactTypeList = new Dictionary<IoContactType, string>
                                                                        {
                                                                            { IoContactType.NormallyOpened, "no" },
                                                                            { IoContactType.NormallyClosed, "nc"}
                                                                        };

        protected override Dictionary<IoContactType, string> EnumValueDictionary
        {
            get { return ContactTypeList; }
        }
    }
}
