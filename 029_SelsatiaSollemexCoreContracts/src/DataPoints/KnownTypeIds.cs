namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
    /// <summary>
    /// Urns of the data point types and value types that the data point editors treat specially, and
    /// the display names of the string encodings.
    /// </summary>
    public static class KnownTypeIds
    {
        public static class DataPoints
        {
            public const string Percentage = "de.selsatia.schema.datapoints.Percentage";
            public const string Percent = "de.selsatia.schema.datapoints.Percent";
            public const string Degree = "de.selsatia.schema.datapoints.Degree";
            public const string Temperature = "de.selsatia.schema.datapoints.Temperature";
            public const string Float = "de.selsatia.schema.datapoints.Float";
            public const string Iso88591 = "de.selsatia.schema.datapoints.Iso88591";
            public const string Ascii = "de.selsatia.schema.datapoints.Ascii";
            public const string String = "de.selsatia.schema.datapoints.String";
        }

        public static class Valuetypes
        {
            public const string Date = "de.selsatia.schema.valuetypes.Date";
            public const string DateTime = "de.selsatia.schema.valuetypes.DateTime";
            public const string Time = "de.selsatia.schema.valuetypes.Time";
            public const string TimeSpan = "de.selsatia.schema.valuetypes.TimeSpan";
            public const string String = "de.selsatia.schema.valuetypes.String";
        }

        public static class TypeNames
        {
            public static class DataPoints
            {
                public const string Iso88591 = "Iso88591";
                public const string Ascii = "Ascii";
            }
        }
    }
}
