namespace Selsatia.Sollemex.Resources.Texts
{
	using System;
	using System.Windows.Markup;

	/// <summary>
	/// Markup extension that gives the text of a resource key, as in <c>{lang:Loc KeyName}</c>.
	/// </summary>
	public class LocExtension : MarkupExtension
	{
		public LocExtension(string key)
		{
			Key = key;
		}

		public string Key { get; set; }

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return Resources.ResourceManager.GetString(Key, Resources.Culture);
		}
	}
}
