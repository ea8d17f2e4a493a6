/*
 * Names the XML elements that the KNX parsers write and read back. Serialize and InternalParse
 * look up each field by the same constant, so renaming one changes the stored format in both
 * directions. EntityName comes from a different XmlConstants class.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.DAL
{
    #region XmlConstants
    public class XmlConstants
    {
        public const string DatapointRootNode = "Datapoint";

        public const string TypeUrn = "TypeUrn";

        public const string ValueTypeUrn = "ValueType";

        public const string Urn = "URN";

        public const string Description = "Description";

        public const string DataSize = "DataSize";

        public const string Style = "Style";

        /// <summary>
        /// The parser writes the model's ushort Value with XmlConvert and reads it back with
        /// GetCustomTypeValue&lt;ushort&gt;.
        /// </summary>
        public const string GaValue = "GAValue";

        public const string MainGroupName = "MainGroupName";

        public const string MiddleGroupName = "MiddleGroupName";

        public const string IsRemovedFromOriginalSource = "IsRemovedFromOriginalSource";

        public const string GroupAddressStyle = "GroupAddressStyle";

        public const string PermitReadFromBus = "PermitReadFromBus";

        public const string SaveValue = "SaveValue";
    }
    #endregion
}
