namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>Provides access to the known parameter data types.</summary>
    public class TypeKeys
    {
        /// <summary>Indicates that this parameter is a parameter model.</summary>
        public const string ParameterModelType = "ParameterModelType";
    }
}
