namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    /// <summary>
    /// This interface defines methods which converts
    /// Datasize values which can be string, int or hex.
    /// </summary>
    public interface IDataSizeConverter
    {
        /// <summary>
        /// converts a hex value to an decimal value
        /// </summary>
        /// <param name="datasize"></param>
        /// <returns></returns>
        int ConvertToInt(string datasize);
    }
}
