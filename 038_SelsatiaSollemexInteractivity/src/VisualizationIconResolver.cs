/*
 * Turns numeric icon identifiers into resource key strings through a fixed static table, and those
 * keys into DrawingBrush objects through the injected application's typed resource lookup. The
 * string overloads parse the text with the invariant culture and hand the number to the int
 * overloads, so every path ends in the same table and the same fallback. Numbers missing from the
 * table, and text that does not parse, resolve to the DefaultIcon key. GetIcon sits on top of
 * GetIconResourceKey and turns a null application or a null lookup result into a new empty
 * DrawingBrush, so it does not return null. Key resolution alone needs no application.
 */
namespace Selsatia.Sollemex.Interactivity
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Media;
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <summary>
    /// Each instance holds only the application reference, and all number-to-key knowledge lives in
    /// the static table below. Every resolver therefore agrees on keys and differs only in where
    /// its brushes are looked up. GetIconResourceKey never touches the application, so it works
    /// even on a resolver built with null.
    /// </summary>
    public class VisualizationIconResolver : IVisualizationIconResolver
    {
        /// <summary>
        /// Both GetIconResourceKey overloads return this key when no usable key exists: for a
        /// number absent from the table, such as 0, 500 or any negative value, and for text that
        /// does not parse as an integer. GetIcon treats it like any other key, so it yields a
        /// picture only if the resource lookup finds something under this exact spelling. It is a
        /// different string from the table value for 281, so asking for 281 and asking for an
        /// unknown number produce different keys.
        /// </summary>
        private const string DefaultIcon = "SelsatiaIconTodo";

        /// <summary>
        /// Lookup table from icon number to resource key. Entries are grouped by icon family, not
        /// ordered by number, so numbers are not contiguous and gaps simply fall back to
        /// DefaultIcon. The collection initializer calls Add, so a duplicate number throws
        /// ArgumentException when the type is first used, and every resolver call then fails with
        /// TypeInitializationException; check a new number is unused before adding it. Several
        /// values do not share the SelsatiaIcon prefix; they are looked up exactly as written, so
        /// the resource dictionary must use the same spelling. A key with no matching resource is
        /// not caught here and ends as an empty brush, not as DefaultIcon. The dictionary is static
        /// and only read after construction, so all instances share it.
        /// </summary>
        private static readonly Dictionary<int, string> IconRecourceKeys = new Dictionary<int, string>
        {
            {251, "SelsatiaIconAlarmArmedAway"},
            {256, "SelsatiaIconAlarmArmedAwayEvent"},
            {252, "SelsatiaIconAlarmArmedStay"},
            {253, "SelsatiaIconAlarmArmedStayAndAway"},
            {257, "SelsatiaIconAlarmArmedStayEvent"},
            {168, "SelsatiaIconAlarmContact"},
            {254, "SelsatiaIconAlarmDefault"},
            {169, "SelsatiaIconAlarmDoorModul"},
            {258, "SelsatiaIconAlarmExternAlarm"},
            {263, "SelsatiaIconAlarmForwarding"},
            {170, "SelsatiaIconAlarmGlasBreakDetector"},
            {262, "SelsatiaIconAlarmInternAlarm"},
            {176, "SelsatiaIconAlarmKeyFOBConfiguration"},
            {171, "SelsatiaIconAlarmKeyPad"},
            {172, "SelsatiaIconAlarmMainUnit"},
            {276, "SelsatiaIconAlarmManualAlarm"},
            {264, "SelsatiaIconAlarmPanic"},
            {265, "SelsatiaIconAlarmRule"},
            {266, "SelsatiaIconAlarmSabotage"},
            {237, "SelsatiaIconAlarmSecurityArea1"},
            {241, "SelsatiaIconAlarmSecurityArea1multi"},
            {238, "SelsatiaIconAlarmSecurityArea2"},
            {242, "SelsatiaIconAlarmSecurityArea2multi"},
            {239, "SelsatiaIconAlarmSecurityArea3"},
            {243, "SelsatiaIconAlarmSecurityArea3multi"},
            {240, "SelsatiaIconAlarmSecurityArea4"},
            {244, "SelsatiaIconAlarmSecurityArea4multi"},
            {284, "SelsatiaIconAlarmSecurityAreas"},
            {282, "SelsatiaIconAlarmSettings"},
            {173, "SelsatiaIconAlarmSirenIndoor"},
            {174, "SelsatiaIconAlarmSirenOutdoor"},
            {267, "SelsatiaIconAlarmSupervision"},
            {268, "SelsatiaIconAlarmTechnical"},
            {269, "SelsatiaIconAlarmVital"},
            {175, "SelsatiaIconAlarmWindowMagneticDetector"},
            {313, "SelsatiaIconAlarmChangeOver"},
            {314, "SelsatiaIconAlarmNormallyClosed"},
            {315, "SelsatiaIconAlarmNormallyOpen"},
            {316, "SelsatiaIconAlarmOut12V"},
            {317, "SelsatiaIconAlarmOut0V"},
            {319, "SelsatiaIconAlarmTechnicalUrgent"},
            {326, "SelsatiaIconAlarmDisarmed"},
            {407, "SelsatiaIconAlarmMulti"},
            {56, "SelsatiaIconBuildingStructureAnnex"},
            {138, "SelsatiaIconBuildingStructureAttic"},
            {21, "SelsatiaIconBuildingStructureBabyChange"},
            {26, "SelsatiaIconBuildingStructureBalcony"},
            {23, "SelsatiaIconBuildingStructureBathroom"},
            {30, "SelsatiaIconBuildingStructureBedRoom"},
            {43, "SelsatiaIconBuildingStructureBilliard"},
            {140, "SelsatiaIconBuildingStructureBreakRoom"},
            {63, "SelsatiaIconBuildingStructureBuilding"},
            {133, "SelsatiaIconBuildingStructureBuildingPart"},
            {143, "SelsatiaIconBuildingStructureCanteen"},
            {57, "SelsatiaIconBuildingStructureCarPark"},
            {135, "SelsatiaIconBuildingStructureCellar"},
            {141, "SelsatiaIconBuildingStructureCoffeeKitchen"},
            {60, "SelsatiaIconBuildingStructureConferenceRoom"},
            {134, "SelsatiaIconBuildingStructureControlCabinet"},
            {18, "SelsatiaIconBuildingStructureCorridor"},
            {16, "SelsatiaIconBuildingStructureDiningRoom"},
            {5, "SelsatiaIconBuildingStructureDoor"},
            {61, "SelsatiaIconBuildingStructureElevator"},
            {87, "SelsatiaIconBuildingStructureEmergencyExit"},
            {144, "SelsatiaIconBuildingStructureEntrance"},
            {88, "SelsatiaIconBuildingStructureEscape"},
            {32, "SelsatiaIconBuildingStructureExerciseRoom"},
            {64, "SelsatiaIconBuildingStructureFabric"},
            {55, "SelsatiaIconBuildingStructureFloor"},
            {54, "SelsatiaIconBuildingStructureFloorPlan"},
            {34, "SelsatiaIconBuildingStructureGarage"},
            {36, "SelsatiaIconBuildingStructureGarden"},
            {136, "SelsatiaIconBuildingStructureGroundFloor"},
            {31, "SelsatiaIconBuildingStructureHotelRoom"},
            {17, "SelsatiaIconBuildingStructureKitchen"},
            {44, "SelsatiaIconBuildingStructureLavatory"},
            {24, "SelsatiaIconBuildingStructureLivingRoom"},
            {35, "SelsatiaIconBuildingStructureLoadingRamp"},
            {19, "SelsatiaIconBuildingStructureNursery"},
            {29, "SelsatiaIconBuildingStructureOffice"},
            {65, "SelsatiaIconBuildingStructureOfficeBuilding"},
            {132, "SelsatiaIconBuildingStructureOutdoorArea"},
            {58, "SelsatiaIconBuildingStructureParkingSpace"},
            {20, "SelsatiaIconBuildingStructurePlayRoom"},
            {39, "SelsatiaIconBuildingStructurePool"},
            {142, "SelsatiaIconBuildingStructureReception"},
            {139, "SelsatiaIconBuildingStructureRoom"},
            {41, "SelsatiaIconBuildingStructureSauna"},
            {28, "SelsatiaIconBuildingStructureShower"},
            {42, "SelsatiaIconBuildingStructureStairs"},
            {114, "SelsatiaIconBuildingStructureStoreRoom"},
            {25, "SelsatiaIconBuildingStructureStudy"},
            {151, "SelsatiaIconBuildingStructureSunroom"},
            {146, "SelsatiaIconBuildingStructureTerrace"},
            {48, "SelsatiaIconBuildingStructureToiletMen"},
            {49, "SelsatiaIconBuildingStructureToiletWomen"},
            {137, "SelsatiaIconBuildingStructureTopFloor"},
            {27, "SelsatiaIconBuildingStructureTub"},
            {50, "SelsatiaIconBuildingStructureVisitorsToilet"},
            {59, "SelsatiaIconBuildingStructureWardrobe"},
            {40, "SelsatiaIconBuildingStructureWhirlpool"},
            {6, "SelsatiaIconBuildingStructureWindow"},
            {22, "SelsatiaIconBuildingStructureWineCellar"},
            {33, "SelsatiaIconBuildingStructureWorkshop"},
            {295, "SelsatiaIconBuildingStructureCraft"},
            {296, "SelsatiaIconBuildingStructurePercentage"},
            {297, "SelsatiaIconBuildingStructureSkylight"},
            {390, "SelsatiaIconBuildingStructureApartment"},
            {391, "SelsatiaIconBuildingStructureMailbox"},
            {427, "SelsatiaIconBuildingStructureSlidingWindow"},
            {428, "SelsatiaIconBuildingStructureTiltedWindow"},
            {195, "SelsatiaIconChannelDatapointChannel"},
            {196, "SelsatiaIconChannelDatapointDatapoint"},
            {197, "SelsatiaIconChannelDatapointSource"},
            {278, "SelsatiaIconDeviceGeneralDevice"},
            {279, "SelsatiaIconDeviceGeneralAlarm"},
            {1, "SelsatiaIconDeviceLight"},
            {7, "SelsatiaIconDeviceShutter"},
            {11, "SelsatiaIconDeviceHeating"},
            {12, "SelsatiaIconDeviceBoiler"},
            {13, "SelsatiaIconDeviceGasHeating"},
            {14, "SelsatiaIconDeviceThermostat"},
            {15, "SelsatiaIconDeviceSocket"},
            {45, "SelsatiaIconDeviceHotPlate"},
            {53, "SelsatiaIconDeviceTap"},
            {66, "SelsatiaIconDeviceWeatherStation"},
            {67, "SelsatiaIconDeviceBarrier"},
            {86, "SelsatiaIconDeviceCamera"},
            {120, "SelsatiaIconDeviceVentilator"},
            {62, "SelsatiaIconDeviceSolarPanel"},
            {82, "SelsatiaIconDeviceFlatIron"},
            {92, "SelsatiaIconDeviceBell"},
            {158, "SelsatiaIconDeviceREG"},
            {159, "SelsatiaIconDeviceIOModul"},
            {160, "SelsatiaIconDeviceInput"},
            {161, "SelsatiaIconDeviceOutput"},
            {245, "SelsatiaIconDeviceIOModulContactOpen"},
            {162, "SelsatiaIconDeviceMotionDetector"},
            {163, "SelsatiaIconDeviceMotionDetectorCamera"},
            {164, "SelsatiaIconDevicePowerSupply"},
            {165, "SelsatiaIconDeviceRemote"},
            {166, "SelsatiaIconDeviceRepeater"},
            {167, "SelsatiaIconDeviceSmokeDetector"},
            {259, "SelsatiaIconDeviceChime"},
            {324, "SelsatiaIconSDAIcon"},
            {392, "SelsatiaIconDeviceEnergyProfile"},
            {393, "SelsatiaIconDeviceREG1"},
            {394, "SelsatiaIconDeviceREG2"},
            {395, "SelsatiaIconDeviceREG3"},
            {396, "SelsatiaIconDeviceSystemDevice"},
            {412, "SelsatiaIconDeviceAwning"},
            {387, "SelsatiaIconDoorCommunicationMainLine"},
            {388, "SelsatiaIconDoorCommunicationMainSubLine1"},
            {389, "SelsatiaIconDoorCommunicationMainSubLine2"},
            {405, "SelsatiaIconDoorCommunicationMainSubLine3"},
            {398, "SelsatiaIconDoorCommunicationMainSubLine4"},
            {399, "SelsatiaIconDoorCommunicationMainSubLine5"},
            {358, "SelsatiaIconDoorCommunicationCallEnd"},
            {359, "SelsatiaIconDoorCommunicationCallIncoming"},
            {360, "SelsatiaIconDoorCommunicationCallOutgoing"},
            {361, "SelsatiaIconDoorCommunicationInternalCall"},
            {362, "SelsatiaIconDoorCommunicationInternalCallIncoming"},
            {363, "SelsatiaIconDoorCommunicationInternalCallOutgoing"},
            {364, "SelsatiaIconDoorCommunicationFloorBell"},
            {365, "SelsatiaIconDoorCommunicationCallStation"},
            {366, "SelsatiaIconDoorCommunicationAutoCall"},
            {367, "SelsatiaIconDoorCommunicationAutoDoor"},
            {370, "SelsatiaDoorCommunicationBuiltInSpeaker"},
            {371, "SelsatiaDoorCommunicationCallButtonExtension"},
            {372, "SelsatiaDoorCommunicationCallButtonModule1Gang"},
            {373, "SelsatiaDoorCommunicationCallButtonModule3Gang"},
            {374, "SelsatiaDoorCommunicationCallButtonModule4Gang"},
            {375, "SelsatiaDoorCommunicationCameraModule"},
            {376, "SelsatiaDoorCommunicationDisplayModule"},
            {377, "SelsatiaDoorCommunicationHomeStationAudio"},
            {378, "SelsatiaDoorCommunicationHomeStationReceiver"},
            {379, "SelsatiaDoorCommunicationHomeStationVideo"},
            {380, "SelsatiaDoorCommunicationIntercomDisplay"},
            {381, "SelsatiaDoorCommunicationSurfaceMountedHomeStation"},
            {382, "SelsatiaDoorCommunicationStation"},
            {383, "SelsatiaDoorCommunicationStationModule"},
            {384, "SelsatiaDoorCommunicationStationTX44"},
            {385, "SelsatiaIconDoorCommunicationLineSegment1"},
            {386, "SelsatiaIconDoorCommunicationLineSegment2"},
            {397, "SelsatiaDoorCommunicationIntercomModule"},
            {403, "SelsatiaIconDoorCommunicationPhoneCallForwarding"},
            {406, "SelsatiaDoorCommunicationCallButtonModule2Gang"},
            {413, "SelsatiaDoorCommunicationDoorStationStainlessSteel1Gang"},
            {414, "SelsatiaDoorCommunicationDoorStationStainlessSteel1GangVideo"},
            {415, "SelsatiaDoorCommunicationSurfaceMountedDoorStation"},
            {416, "SelsatiaDoorCommunicationDoorStationStainlessSteel12Gang"},
            {417, "SelsatiaDoorCommunicationDoorStationStainlessSteel12GangVideo"},
            {418, "SelsatiaDoorCommunicationHomeStation"},
            {8, "SelsatiaIconFunctionsOpen"},
            {9, "SelsatiaIconFunctionsClose"},
            {10, "SelsatiaIconFunctionsKey"},
            {51, "SelsatiaIconFunctionsHeating"},
            {52, "SelsatiaIconFunctionsCooling"},
            {69, "SelsatiaIconFunctionsAlarm"},
            {293, "SelsatiaIconFunctionsSceneSet"},
            {74, "SelsatiaIconFunctionsScene"},
            {121, "SelsatiaIconFunctionsFolder"},
            {122, "SelsatiaIconFunctionsRoomFunctions"},
            {81, "SelsatiaIconFunctionsRGB"},
            {90, "SelsatiaIconFunctionsUsageValues"},
            {91, "SelsatiaIconFunctionsDiagram"},
            {118, "SelsatiaIconFunctionsManualFunction"},
            {119, "SelsatiaIconFunctionsManual"},
            {99, "SelsatiaIconFunctionsGeothermal"},
            {285, "SelsatiaIconFunctionsTimerAndScenes"},
            {286, "SelsatiaIconFunctionsVisualization"},
            {150, "SelsatiaIconGeneralDisplayColor"},
            {4, "SelsatiaIconGeneralFavourites"},
            {68, "SelsatiaIconGeneralShoppingBasket"},
            {70, "SelsatiaIconGeneralEye"},
            {96, "SelsatiaIconGeneralSettings"},
            {108, "SelsatiaIconGeneralInfo"},
            {294, "SelsatiaIconGeneralInfoMessage"},
            {109, "SelsatiaIconGeneralSave"},
            {113, "SelsatiaIconGeneralWarning"},
            {177, "SelsatiaIconGeneralError"},
            {115, "SelsatiaIconGeneralMessage"},
            {123, "SelsatiaIconGeneralList"},
            {124, "SelsatiaIconGeneralCone"},
            {125, "SelsatiaIconGeneralMagnifier"},
            {129, "SelsatiaIconGeneralAutomate"},
            {131, "SelsatiaIconGeneralStandby"},
            {145, "SelsatiaIconGeneralTag"},
            {152, "SelsatiaIconGeneralX"},
            {153, "SelsatiaIconGeneralReset"},
            {154, "SelsatiaIconGeneralPlus"},
            {408, "SelsatiaIconGeneralMinus"},
            {155, "SelsatiaIconGeneralLink"},
            {156, "SelsatiaIconGeneralCapsLock"},
            {157, "SelsatiaIconGeneralLED"},
            {178, "SelsatiaIconGeneralChangeLog"},
            {179, "SelsatiaIconGeneralChecked"},
            {198, "SelsatiaIconGeneralThumbUp"},
            {180, "SelsatiaIconGeneralColorChooser"},
            {181, "SelsatiaIconGeneralHint"},
            {182, "SelsatiaIconGeneralImportantHint"},
            {183, "SelsatiaIconGeneralMainMenu"},
            {184, "SelsatiaIconGeneralKontextMenu"},
            {185, "SelsatiaIconGeneralOrder"},
            {186, "SelsatiaIconGeneralProjectScope"},
            {187, "SelsatiaIconGeneralRename"},
            {188, "SelsatiaIconGeneralTrashBin"},
            {189, "SelsatiaIconGeneralZoomPageWidth"},
            {190, "SelsatiaIconGeneralMove"},
            {199, "SelsatiaIconGeneralDrafts"},
            {200, "SelsatiaIconGeneralNote"},
            {201, "SelsatiaIconGeneralFast"},
            {202, "SelsatiaIconGeneralSlow"},
            {203, "SelsatiaIconGeneralRocketMode"},
            {232, "SelsatiaIconGeneralPress"},
            {271, "SelsatiaIconGeneralPrint"},
            {272, "SelsatiaIconGeneralBookmark"},
            {273, "SelsatiaIconGeneralPage"},
            {274, "SelsatiaIconGeneralExport"},
            {275, "SelsatiaIconGeneralMedal"},
            {281, "SelsatiaIconGeneralTodo"},
            {287, "SelsatiaIconGeneralCommissioning"},
            {288, "SelsatiaIconGeneralHelp"},
            {289, "SelsatiaIconGeneralBack"},
            {290, "SelsatiaIconGeneralForward"},
            {291, "SelsatiaIconGeneralRedo"},
            {292, "SelsatiaIconGeneralUndo"},
            {312, "SelsatiaIconGeneralMaintenance"},
            {322, "SelsatiaIconGeneralDownload"},
            {210, "SelsatiaIconGeneralBlocker"},
            {321, "SelsatiaIconGeneralQuestion"},
            {328, "SelsatiaIconGeneralArrowUp"},
            {329, "SelsatiaIconGeneralArrowDown"},
            {337, "SelsatiaIconGeneralExclamation"},
            {338, "SelsatiaIconGeneralArrowListLeft"},
            {339, "SelsatiaIconGeneralArrowListRight"},
            {340, "SelsatiaIconGeneralArrowListUp"},
            {341, "SelsatiaIconGeneralArrowListDown"},
            {342, "SelsatiaIconGeneralArrowTriangleLeft"},
            {343, "SelsatiaIconGeneralArrowTriangleRight"},
            {344, "SelsatiaIconGeneralArrowTriangleUp"},
            {345, "SelsatiaIconGeneralArrowTriangleDown"},
            {346, "SelsatiaIconGeneralCloudBackup"},
            {347, "SelsatiaIconGeneralCloudBackupUp"},
            {348, "SelsatiaIconGeneralCloudBackupDown"},
            {349, "SelsatiaIconGeneralMemoryCardBackup"},
            {350, "SelsatiaIconGeneralMemoryCardBackupUp"},
            {351, "SelsatiaIconGeneralMemoryCardBackupDown"},
            {352, "SelsatiaIconGeneralMenu"},
            {353, "SelsatiaIconGeneralCheckList"},
            {354, "SelsatiaIconGeneralTick"},
            {355, "SelsatiaIconGeneralEnter"},
            {356, "SelsatiaIconGeneralShift"},
            {357, "SelsatiaIconGeneralContrast"},
            {409, "SelsatiaIconGeneralCleaningMode"},
            {410, "SelsatiaIconGeneralHaptic"},
            {422, "SelsatiaIconGeneralScrewdriver"},
            {204, "SelsatiaIconLogicMain"},
            {283, "SelsatiaIconLogicEditor"},
            {205, "SelsatiaIconLogicAnd"},
            {206, "SelsatiaIconLogicAnyToAny"},
            {207, "SelsatiaIconLogicCounter"},
            {208, "SelsatiaIconLogicDelay"},
            {209, "SelsatiaIconLogicDemultiplexer"},
            {211, "SelsatiaIconLogicEdgeDetector"},
            {212, "SelsatiaIconLogicHeaterCoolerController"},
            {213, "SelsatiaIconLogicHourMeter"},
            {214, "SelsatiaIconLogicHysteresis"},
            {215, "SelsatiaIconLogicMultiplexer"},
            {216, "SelsatiaIconLogicNot"},
            {217, "SelsatiaIconLogicNumericCompare"},
            {218, "SelsatiaIconLogicOnOffDelay"},
            {219, "SelsatiaIconLogicOr"},
            {220, "SelsatiaIconLogicOscillator"},
            {221, "SelsatiaIconLogicPIController"},
            {222, "SelsatiaIconLogicPIDController"},
            {223, "SelsatiaIconLogicRandomGenerator"},
            {224, "SelsatiaIconLogicRoomDividerController"},
            {225, "SelsatiaIconLogicSendByChange"},
            {226, "SelsatiaIconLogicShading"},
            {228, "SelsatiaIconLogicStairwayLighting"},
            {229, "SelsatiaIconLogicValuegenerator"},
            {230, "SelsatiaIconLogicXor"},
            {100, "SelsatiaIconMediaTablet"},
            {101, "SelsatiaIconMediaTV"},
            {102, "SelsatiaIconMediaIT"},
            {103, "SelsatiaIconMediaInternet"},
            {247, "SelsatiaIconMediaIPNotify"},
            {105, "SelsatiaIconMediaMemoryCard"},
            {106, "SelsatiaIconMediaEmail"},
            {110, "SelsatiaIconMediaCalculator"},
            {130, "SelsatiaIconMediaEarphone"},
            {147, "SelsatiaIconMediaPhone"},
            {255, "SelsatiaIconMediaOutgoingCall"},
            {250, "SelsatiaIconMediaVoiceNotify"},
            {148, "SelsatiaIconMediaMobile"},
            {249, "SelsatiaIconMediaSMSNotify"},
            {149, "SelsatiaIconMediaFax"},
            {104, "SelsatiaIconMediaGlobe"},
            {71, "SelsatiaIconMediaMovie"},
            {72, "SelsatiaIconMediaMusic"},
            {73, "SelsatiaIconMediaGeneral"},
            {191, "SelsatiaIconMediaFirst"},
            {192, "SelsatiaIconMediaLast"},
            {193, "SelsatiaIconMediaNext"},
            {194, "SelsatiaIconMediaPrevious"},
            {280, "SelsatiaIconMediaHelpVideo"},
            {298, "SelsatiaIconDeviceServer"},
            {299, "SelsatiaIconMediaBluetooth"},
            {300, "SelsatiaIconMediaCD"},
            {303, "SelsatiaIconMediaInput"},
            {304, "SelsatiaIconMediaInputJack"},
            {306, "SelsatiaIconMediaNetworkFolder"},
            {307, "SelsatiaIconMediaPortablePlayer"},
            {308, "SelsatiaIconMediaRadio"},
            {309, "SelsatiaIconMediaSpeaker"},
            {248, "SelsatiaIconMediaPhoneNotify"},
            {246, "SelsatiaIconMediaMobileNotify"},
            {305, "SelsatiaIconMediaVolumeLow"},
            {331, "SelsatiaIconMediaVolumeHigh"},
            {333, "SelsatiaIconMediaImage"},
            {334, "SelsatiaIconMediaMic"},
            {336, "SelsatiaIconMediaIncomingCall"},
            {2, "SelsatiaIconOutsideSun"},
            {3, "SelsatiaIconOutsideNight"},
            {37, "SelsatiaIconOutsideFlower"},
            {38, "SelsatiaIconOutsideTools"},
            {46, "SelsatiaIconOutsideWatering"},
            {47, "SelsatiaIconOutsideWateringCan"},
            {111, "SelsatiaIconOutsideDog"},
            {112, "SelsatiaIconOutsideCow"},
            {126, "SelsatiaIconOutsideCloudy"},
            {127, "SelsatiaIconOutsideRain"},
            {97, "SelsatiaIconOutsideFrost"},
            {231, "SelsatiaIconOutsideSunRise"},
            {75, "SelsatiaIconStatusCandle"},
            {76, "SelsatiaIconStatusHeart"},
            {77, "SelsatiaIconStatusParty"},
            {78, "SelsatiaIconStatusComfort"},
            {79, "SelsatiaIconStatusStandby"},
            {80, "SelsatiaIconStatusPresentation"},
            {89, "SelsatiaIconStatusHoliday"},
            {116, "SelsatiaIconStatusSmoking"},
            {117, "SelsatiaIconStatusNoSmoking"},
            {128, "SelsatiaIconStatusEco"},
            {98, "SelsatiaIconStatusHeatCool"},
            {260, "SelsatiaIconStatusFire"},
            {261, "SelsatiaIconStatusMedical"},
            {270, "SelsatiaIconStatusSystemTrouble"},
            {419, "SelsatiaIconStatusBattery"},
            {420, "SelsatiaIconStatusBatteryAlert"},
            {421, "SelsatiaIconStatusSignal"},
            {93, "SelsatiaIconTimeClock"},
            {94, "SelsatiaIconTimeTimer"},
            {95, "SelsatiaIconTimeCalendar"},
            {227, "SelsatiaIconTimerFolder"},
            {107, "SelsatiaIconUserProfile"},
            {233, "SelsatiaIconUserSingle"},
            {234, "SelsatiaIconUserGroup"},
            {235, "SelsatiaIconUserRoleAdmin"},
            {236, "SelsatiaIconUserRoleInstaller"},
            {277, "SelsatiaIconUserSecurityService"},
            {310, "SelsatiaIconUser1"},
            {311, "SelsatiaIconUser2"},
            {83, "SelsatiaIconVehicleForklift"},
            {84, "SelsatiaIconVehicleCar"},
            {85, "SelsatiaIconVehicleHelicopter"},
            {318, "SelsatiaIconDeviceG1"}
        };

        /// <summary>
        /// Both GetIcon overloads get their brushes from this application. It is readonly and set
        /// only by the constructor. When it is null, the GetIcon methods skip the lookup entirely
        /// and return an empty brush.
        /// </summary>
        private readonly IApplication application;

        /// <summary>
        /// Stores the application exactly as given, with no null check and no lookups of its own.
        /// Any problem with the application therefore shows up only on the first GetIcon call. Null
        /// is accepted: key resolution keeps working from the static table, while every GetIcon
        /// call returns a new empty DrawingBrush.
        /// </summary>
        public VisualizationIconResolver(IApplication application)
        {
            this.application = application;
        }

        /// <summary>
        /// Resolution takes two steps. The number is first mapped to a key by GetIconResourceKey,
        /// which always returns a non-empty string, either a table value or DefaultIcon. That key
        /// then goes to the application's typed resource lookup. For example, 1 resolves to the key
        /// SelsatiaIconDeviceLight, and the result is whatever DrawingBrush the lookup returns for
        /// that key.
        /// </summary>
        public DrawingBrush GetIcon(int index)
        {
            // The null-conditional operator short-circuits the whole call, argument included, so
            // with a null application the key is not even computed. The ?? then covers both a null
            // application and a null lookup result by creating a fresh empty DrawingBrush. As a
            // result the method does not return null, and each call that falls back yields its own
            // distinct brush instance rather than a shared one.
            return this.application?.TryFindResource<DrawingBrush>(this.GetIconResourceKey(index)) ?? new DrawingBrush();
        }

        /// <summary>
        /// Follows the same two-step path as the int overload, but the key comes from the string
        /// overload of GetIconResourceKey, which parses the text first. Text such as "1" therefore
        /// produces the same key as GetIcon(1). Text that does not parse, including null, goes
        /// through the DefaultIcon key.
        /// </summary>
        public DrawingBrush GetIcon(string index)
        {
            // Forwarding to GetIcon(int) would not cover a failed parse, which has no number but
            // still needs the DefaultIcon key looked up; this expression handles both cases. Null
            // handling and the fresh empty brush on failure match the int overload exactly.
            return this.application?.TryFindResource<DrawingBrush>(this.GetIconResourceKey(index)) ?? new DrawingBrush();
        }

        /// <summary>
        /// Does a pure lookup in the static table, independent of the application, so every
        /// instance returns the same key for the same number. For example, 42 gives
        /// SelsatiaIconBuildingStructureStairs, 324 gives SelsatiaIconSDAIcon, and 0 or 429 give
        /// DefaultIcon because neither number is in the table.
        /// </summary>
        public string GetIconResourceKey(int index)
        {
            // TryGetValue does a single hash lookup and reports a miss instead of throwing
            // KeyNotFoundException as the indexer would. The IsNullOrEmpty guard makes an entry
            // whose value is null or empty behave like a missing number. Every entry as written
            // holds a non-empty key, so only misses reach the fallback.
            if (!IconRecourceKeys.TryGetValue(index, out var wrappedRes) || string.IsNullOrEmpty(wrappedRes))
            {
                // Unknown numbers are not reported as errors. A caller can tell a fallback from a
                // real match only by comparing the result with the DefaultIcon text, since the
                // constant itself is private.
                return DefaultIcon;
            }

            // No further mapping is applied. For instance, 370 returns
            // SelsatiaDoorCommunicationBuiltInSpeaker unchanged, with no case folding or trimming.
            return wrappedRes;
        }

        /// <summary>
        /// Accepts the icon number as text and funnels it into the int overload, so both overloads
        /// share one table, one empty-value guard and one fallback key.
        /// </summary>
        public string GetIconResourceKey(string index)
        {
            // NumberStyles.Integer allows leading and trailing whitespace and a leading sign, and
            // InvariantCulture fixes the sign symbols, so the result does not depend on the
            // thread's culture. Traced cases: " 42 " parses to 42 and "+1" to 1. The inputs "1.0",
            // "1,000", "0x1", an empty string, null, and a value beyond Int32 range such as
            // "3000000000" all fail the parse and return DefaultIcon. "-5" parses but then misses
            // the table.
            if (!int.TryParse(index, NumberStyles.Integer, CultureInfo.InvariantCulture, out var iIndex))
            {
                // A failed parse and a parsed but unknown number end the same way, so callers
                // cannot tell malformed text from a number missing from the table.
                return DefaultIcon;
            }

            // Delegating keeps the table lookup and the empty-value guard in one place. For
            // example, "7" becomes 7 and then SelsatiaIconDeviceShutter.
            return this.GetIconResourceKey(iIndex);
        }
    }
}
