namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>Provides access to the known parameter data types.</summary>
    public class Types
    {
        /// <summary>Indicates that this parameter is deprecated and only present for backwards compatibility (pnc format version &lt; 2.9).</summary>
        public const string Integer = "integer";

        /// <summary>Indicates that this parameter is deprecated and only present for backwards compatibility (pnc format version &lt; 2.9).</summary>
        public const string Float = "float";

        /// <summary>Indicates that this parameter is deprecated and only present for backwards compatibility (pnc format version &lt; 2.9).</summary>
        public const string Enum = "enum";

        /// <summary>Indicates that this parameter is deprecated and only present for backwards compatibility (pnc format version &lt; 2.9).</summary>
        public const string String = "string";

        /// <summary>Indicates that this parameter is deprecated and only present for backwards compatibility (pnc format version &lt; 2.9).</summary>
        public const string Bool = "bool";

        /// <summary>Indicates that this parameter is deprecated and only present for backwards compatibility (pnc format version &lt; 2.9).</summary>
        public const string Char = "char";

        /// <summary>Indicates that this parameter is deprecated and only present for backwards compatibility (pnc format version &lt; 2.9).</summary>
        public const string UInteger = "unsigned";

        /// <summary>Indicates that this parameter's value represents a reference to a channel.</summary>
        public const string Channel = "channel";

        /// <summary>Indicates that this parameter's value represents a named reference to a channel.</summary>
        public const string ChannelRef = "channelRef";

        /// <summary>Indicates that this parameter's value represents a reference to a datapointview.</summary>
        public const string Datapointview = "datapointview";

        /// <summary>Indicates that this parameter is a JSON array.</summary>
        public const string JsonArray = "jsonArray";

        /// <summary>Indicates that this parameter should be displayed as a header parameter.</summary>
        public const string Header = "header";

        /// <summary>Indicates that this parameter is a group parameter.</summary>
        public const string Group = "group";
    }
}
