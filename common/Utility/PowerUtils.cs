using MemoryMap;

namespace Utility
{
    public static class PowerUtils
    {
        public static void initialize()
        {
            AcfSystemsData.openOrCreate();
            AcfSystemsData.initialize();
        }

        /// <summary>
        /// alwaysOn (the gauge's mode flag) means powered regardless of the batteries; otherwise
        /// either battery will do, or both when bothBatteries is set.
        /// </summary>
        public static bool IsSwitchedOn(bool bothBatteries, bool alwaysOn)
        {
            if (alwaysOn)
                return true;
            AcfSystemsData.read();
            bool first = AcfSystemsData.data.Battery1PowerOn > 0, second = AcfSystemsData.data.Battery2PowerOn > 0;
            return bothBatteries ? first && second : first || second;
        }
    }
}
