namespace Selsatia.Service.HostManager.Properties
{
	using System.CodeDom.Compiler;

	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
	internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
	{
		private static Settings defaultInstance =
			(Settings)System.Configuration.ApplicationSettingsBase.Synchronized(new Settings());

		public static Settings Default => defaultInstance;
	}
}
