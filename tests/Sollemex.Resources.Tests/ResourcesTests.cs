using System.Collections;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Resources.Icons;
using Xunit;

namespace Selsatia.Sollemex.Resources.Tests
{
	public class ResourcesTests
	{
		/// <summary>
		/// Each accessor class finds its keys in the resources embedded under its base name; the
		/// icon list, as the visualization reads it, gives only keys with a numeric suffix.
		/// </summary>
		[Fact]
		public void AccessorsFindTheirKeys()
		{
			Assert.False( string.IsNullOrEmpty( Resources.ProjectConversionFirmwareAmbiguous ) );
			Assert.Contains( "{0}", Resources.ChangeLogOutputChannelAddEvent );
			Assert.NotNull( Resources_ChangeLog.ResourceManager.GetString( "EntityName" ) );
			Assert.NotNull( Resources_Defintions.de_selsatia_schema_datapoints_Ascii );
			Assert.NotNull( Resources_Countries.Afghanistan );
			var icons = IconNames.ResourceManager.GetResourceSet( new CultureInfo( "en-US" ), true, true )
				.Cast<DictionaryEntry>().ToList();
			Assert.NotEmpty( icons );
			Assert.All( icons, e => int.Parse( e.Key.ToString().Split( '_' ).Last() ) );
		}
	}
}
