namespace Utility
{
    /// <summary>
    /// The instrument's settings: demo-mode defaults, replaced by StartUp.parseCommandLine when a
    /// launcher starts the program.
    /// </summary>
    public static class InstrumentSettings
    {
        public static string panelName = "";
        public static int instrumentNumber = 0;
        public static string interfaceIPAddress = "127.0.0.1";
        public static int interfacePortNumber = 49500;
        public static bool lockInstrument = false;
        public static bool showBezel = true;
        public static string instrumentLighting = "D";
        public static bool enableNightMode = false;
        public static int valueReadInterval = 100;
        public static int defaultStepping = 10;

        /// <summary>Set by nothing: an unlicensed instrument hides 10 minutes after start.</summary>
        public static bool instrumentLicensed = false;

        public const string DEFAULT_INSTRUMENT_NUMBER_INI = "InstrumentPanelArray.ini";
        public const string SIMULATOR_A320 = "A320";

        public const string SECTION_GENERAL_SETTINGS = "GeneralSettings";
        public const string SCREEN_INDEX = "ScreenIndex";
        public const string SCREEN_POS_X = "ScreenPosX";
        public const string SCREEN_POS_Y = "ScreenPosY";
        public const string LOCK_INSTRUMENT = "LockInstrument";
        public const string SECTION_SCALE_SETTINGS = "ScaleSettings";
        public const string ZOOM_SCALE = "ZoomScale";
        public const string SECTION_DIV_SCALE_SETTINGS = "DivScaleSettings";
        public const string MAX_SCALE = "MaxScale";
        public const string SECTION_TRUE_NORTH_MODE_SETTINGS = "TrueNorthModeSettings";
        public const string TRUE_NORTH_MODE = "TrueNorthMode";
        public const string SECTION_HORIZONTAL_COMPASSROSE_SETTINGS = "HorizontalCompassRoseSettings";
        public const string SHOW_HORIZONTAL_COMPASS_ROSE = "ShowHorizontalCompassRose";

        public const string menuItemShowHorizontalCompassRoseText = "Show Bezel";
        public const string menuItemHideHorizontalCompassRoseText = "Hide Bezel";

        /// <summary>Messages to the interface program.</summary>
        public const string SWITCH = "SWITCH:";
        public const string SWITCH_MParH_ON = "MParH_ON";
        public const string SWITCH_MParH_OFF = "MParH_OFF";

        /// <summary>Directions of a turn of the gauge's own slider.</summary>
        public const string NONE = "NONE";
        public const string NEGATIVE = "NEGATIVE";
        public const string POSITIVE = "POSITIVE";

        /// <summary>What setHdgBug sends the interface for the bug buttons on the A320.</summary>
        public const string GREEN_NIGHT = "Left";
        public const string GREY_NIGHT = "Right";
    }
}
