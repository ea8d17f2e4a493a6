namespace Selsatia.Sollemex.Interactivity.Converter
{
	/// <summary>
	/// How MultipleBoolConverter joins its inputs.
	/// </summary>
	public enum ArithmeticTypeEnum
	{
		AND,
		OR
	}
}
