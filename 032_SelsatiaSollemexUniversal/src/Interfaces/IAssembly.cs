namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// The running program's assembly: its version, folder and language, implemented by
    /// AssemblyWrapper.
    /// </summary>
    public interface IAssembly
    {
        System.Version Version { get; }

        string AssemblyDirectory { get; }

        /// <summary>
        /// The user interface language, such as "en-US".
        /// </summary>
        string CurrentLanguageTag { get; }
    }
}
