/*
 * Chooses the app shop address from the current thread's UI culture. Because LCIDs are compared,
 * only de-DE gets the German shop; de-AT gets the general one.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
	using System.Globalization;

	public class AppShopUrlProvider
	{
		private const string SelsatiaAppShopUrlDe = "https://appshop-de.example";
		private const string SelsatiaAppShopUrlGeneral = "https://appshop.example";

		public static string GetUrl()
		{
			if (System.Threading.Thread.CurrentThread.CurrentUICulture.LCID.Equals(CultureInfo.GetCultureInfo("de-DE").LCID))
			{
				return SelsatiaAppShopUrlDe;
			}
			return SelsatiaAppShopUrlGeneral;
		}
	}
}
