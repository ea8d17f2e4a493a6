/*
 * Abstract base for commands whose work runs in Execute.
 */
namespace Selsatia.BaseSystem.Command
{
   public abstract class Command
	{
		public abstract void Execute();
	}
}
