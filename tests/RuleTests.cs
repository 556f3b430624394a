/*
 * Checks helper rules the instruments rely on: ini lookup and section removal, the spline through
 * a calibration table, reading the command line by position, and the battery power check.
 */
using System;
using System.IO;
using MemoryMap;
using Utility;
using Xunit;

/// <summary>The rules the jobs rest on: ini files, the spline, the command line, the power check.</summary>
public class RuleTests : InstrumentTest
{
    [Fact]
    public void IniReadsNullWhenAbsentReplacesAndRemovesSections()
    {
        // The file is its own and not yet created, so the first read finds no file.
        ApplicationSettings.iniPathInstrument = Path.Combine(folder, "rules.ini");
        Assert.Null(IniFiles.ReadInstrumentIni("A", "x"));
        IniFiles.WriteInstrumentIni("A", "x", "1");
        IniFiles.WriteInstrumentIni("B", "y", "2");
        // A missing key in an existing section and a missing section both read as null.
        Assert.Null(IniFiles.ReadInstrumentIni("A", "y"));
        Assert.Null(IniFiles.ReadInstrumentIni("C", "x"));

        // Section and key match without regard to case, so this replaces A's x.
        IniFiles.WriteInstrumentIni("a", "X", "3");
        Assert.Equal("3", IniFiles.ReadInstrumentIni("A", "x"));
        Assert.Equal("2", IniFiles.ReadInstrumentIni("B", "y"));

        // A null key removes the whole section, leaving the file with B's two lines only.
        IniFiles.WriteInstrumentIni("A", null, null);
        Assert.Null(IniFiles.ReadInstrumentIni("A", "x"));
        Assert.Equal(new[] { "[B]", "y=2" }, File.ReadAllLines(ApplicationSettings.iniPathInstrument));
    }

    [Fact]
    public void SplinePassesThroughTheTableAndCurvesBetween()
    {
        double[] x = { 0.0850, 0.1300, 0.1720, 0.2140, 0.2530, 0.2890, 0.3260, 0.3620, 0.3950, 0.4300, 0.4660, 0.5010, 0.5370, 0.5730, 0.6070, 0.6390, 0.6760, 0.7100, 0.7460, 0.7850, 0.8260, 0.8650, 0.9080 };
        double[] y = { 0, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60, 65, 70, 75, 80, 85, 90, 95, 100, 105, 110 };
        // y2 holds what initializeSpline derives from the table and is passed back in on every
        // lookup.
        double[] y2 = Spline.initializeSpline(x, y);
        for (int i = 0; i < x.Length; i++)
            Assert.Equal(y[i], Spline.getNewSpline(x, y, y2, x[i]), 9);
        // 0.3 lies between 0.2890 and 0.3260, which map to 25 and 30; a straight line would give
        // about 26.486, while the spline gives 26.50488.
        Assert.Equal(26.50488, Spline.getNewSpline(x, y, y2, 0.3), 5); // natural spline, solved independently
    }

    [Fact]
    public void CommandLineIsReadByPosition()
    {
        // Position 0 is the program; the two trailing dashes leave the licence flag false.
        StartUp.parseCommandLine(new[] { "program.exe", "Overhead", "7", " 127.0.0.2 ", "5001", "true", "false", "N", "true", "250", "-", "-" });
        Assert.Equal("Overhead", InstrumentSettings.panelName);
        Assert.Equal(7, InstrumentSettings.instrumentNumber);
        // The address is kept as given, spaces included.
        Assert.Equal(" 127.0.0.2 ", InstrumentSettings.interfaceIPAddress);
        Assert.Equal(5001, InstrumentSettings.interfacePortNumber);
        Assert.True(InstrumentSettings.lockInstrument);
        Assert.False(InstrumentSettings.showBezel);
        Assert.Equal("N", InstrumentSettings.instrumentLighting);
        Assert.True(InstrumentSettings.enableNightMode);
        Assert.Equal(250, InstrumentSettings.valueReadInterval);
        Assert.False(InstrumentSettings.instrumentLicensed);
        // Lock and bezel are put back because the base constructor does not reset them.
        InstrumentSettings.lockInstrument = false;
        InstrumentSettings.showBezel = true;
    }

    [Fact]
    public void PowerNeedsEitherBatteryBothWhenAskedOrTheModeFlag()
    {
        PowerUtils.initialize();
        AcfSystemsData.data.Battery1PowerOn = 0;
        AcfSystemsData.data.Battery2PowerOn = 1;
        AcfSystemsData.write();
        // Battery 2 alone counts when either battery is enough, but not when the first argument
        // asks for both.
        Assert.True(PowerUtils.IsSwitchedOn(false, false));
        Assert.False(PowerUtils.IsSwitchedOn(true, false));

        AcfSystemsData.data.Battery2PowerOn = 0;
        AcfSystemsData.write();
        Assert.False(PowerUtils.IsSwitchedOn(false, false));
        // With both batteries off, only the second flag gives power.
        Assert.True(PowerUtils.IsSwitchedOn(false, true));
    }
}
