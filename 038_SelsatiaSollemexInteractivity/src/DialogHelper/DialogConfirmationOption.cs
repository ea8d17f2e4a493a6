/*
 * Holds one dialog option: a name, its display text and a boolean value.
 */
namespace Selsatia.Sollemex.Interactivity.DialogHelper
{
  public class DialogConfirmationOption
  {
		public bool Value { get; set; }

		public string Name { get; set; }

		public string Text { get; set; }
	}
}
