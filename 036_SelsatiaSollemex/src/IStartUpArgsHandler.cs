namespace Selsatia.Sollemex
{
    using System.Threading.Tasks;

    /// <summary>
    /// Evaluates the arguments the program was started with (a project file to import, a start-up project).
    /// </summary>
    public interface IStartUpArgsHandler
    {
        Task Execute();
    }
}
