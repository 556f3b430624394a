using System;

namespace Utility
{
    public static class StartUp
    {
        /// <summary>
        /// A launcher's arguments by position; args[0] is the program, args[10] and args[11] are
        /// the launcher's own and not read here.
        /// </summary>
        public static void parseCommandLine(string[] args)
        {
            InstrumentSettings.panelName = args[1];
            InstrumentSettings.instrumentNumber = int.Parse(args[2]);
            InstrumentSettings.interfaceIPAddress = args[3];
            InstrumentSettings.interfacePortNumber = int.Parse(args[4]);
            InstrumentSettings.lockInstrument = Convert.ToBoolean(args[5]);
            InstrumentSettings.showBezel = Convert.ToBoolean(args[6]);
            InstrumentSettings.instrumentLighting = args[7];
            InstrumentSettings.enableNightMode = Convert.ToBoolean(args[8]);
            InstrumentSettings.valueReadInterval = int.Parse(args[9]);
        }
    }
}
