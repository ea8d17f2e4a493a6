using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    /// <summary>
    /// Defines the project type converter
    /// </summary>
    public class ProjectTypeConverter : Selsatia.Sollemex.Universal.Converter.CustomEnumTypeConverterBase<ProjectType>
    {
        /// <summary>
        /// These strings are the text forms of each value. As2 and Dcs map to upper-case "AS2" and
        /// "DCS", so configuration text must use those spellings, not the member names.
        /// </summary>
        private static readonly Dictionary<ProjectType, string> ProjectTypeList = new Dictionary<ProjectType, string>
        {
            { ProjectType.Undefined, "Undefined" },
            { ProjectType.SyriTro, "SyriTro" },
            { ProjectType.SelsatiaX1, "SelsatiaX1" },
            { ProjectType.As2, "AS2" },
            { ProjectType.Dcs, "DCS" }
        };

        /// <summary>
        /// Gets the default value.
        /// </summary>
        public override ProjectType GetDefault => ProjectType.Undefined;

        /// <summary>
        /// Gets the enum value dictionary.
        /// </summary>
        protected override Dictionary<ProjectType, string> EnumValueDictionary => ProjectTypeList;
    }
}
