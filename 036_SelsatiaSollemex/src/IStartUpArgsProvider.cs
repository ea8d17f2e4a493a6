namespace Selsatia.Sollemex
{
    /// <summary>
    /// Hands out the arguments the program was started with.
    /// </summary>
    public interface IStartUpArgsProvider
    {
        string GetStartUpArgsAsString(char separator = ' ');
    }
}
