namespace Utility
{
    public static class ApplicationSettings
    {
        /// <summary>The program's own folder, ending with a separator.</summary>
        public static string dataFilePath;

        /// <summary>The ini file that holds this instrument's position, scale, lock and bezel.</summary>
        public static string iniPathInstrument;
    }
}
