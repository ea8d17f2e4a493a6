/*
 * Static string tags for navigation contexts, each property returning a fixed identifier such as
 * "logic" or "alarm"; the struct itself has no instance members.
 */
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Core.Contracts
{
    public struct NavigationContextTags
    {
        public static string GeneralBuildingsAndDevices => "generalBuildingsAndDevices";

        public static string GeneralUsers => "generalUsers";

        public static string Logic => "logic";

        public static string TimerScenesAndSequences => "timerScenesAndSequences";

        public static string Visualization => "visualization";

        public static string Alarm => "alarm";

        public static string Timer => "timer";

        public static string Scenes => "scenes";

        public static string Undefined => "undefined";
    }
}
