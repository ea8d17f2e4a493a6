using System.Drawing;

namespace Selsatia.Sollemex.Resources.Icons
{
    /// <summary>
    /// The header icons of the alarm system's report chapters. The art is not in the sources: each is a blank placeholder bitmap.
    /// </summary>
    public static class DynamicReportIcons
    {
        public static Bitmap SelsatiaIconTilesAlarms => Blank();

        public static Bitmap SelsatiaIconTilesAlarmsystem => Blank();

        public static Bitmap SelsatiaIconTilesConfigureIon => Blank();

        public static Bitmap SelsatiaIconTilesRemoteAlarms => Blank();

        public static Bitmap SelsatiaIconTilesSecurityAreas => Blank();

        private static Bitmap Blank() => new Bitmap(32, 32);
    }
}
