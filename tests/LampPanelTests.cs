/*
 * Tests the lamp panel form by writing the shared blocks, ticking its timers by hand and checking
 * which lamp labels are visible, along with its menu, mouse, ini and launch behaviour. Whether a
 * lamp is visible depends on its CWL value, on the battery state read on the previous timer1 tick,
 * and on a lamp test that a click or a button press starts and timer3 ends.
 */
using System;
using System.Linq;

using System.Windows.Forms;
using MemoryMap;
using Group = PerpetuumSoft.Instrumentation.Model.Group;
using Label = PerpetuumSoft.Instrumentation.Model.Label;
using Utility;
using Xunit;

/// <summary>Program 1, the caution/warning lamp panel (InstrumentForm).</summary>
public class LampPanelTests : InstrumentTest
{
    /// <summary>
    /// The order is relied on: the first four names are compared with CWL1 to CWL4.
    /// </summary>
    private static readonly string[] Lamps = { "FltCtrlLgt.a", "HydSysLgt.a", "ElecSysLgt.a", "EnvSysLgt.a", "FuelLgt.a", "FireLgt.a", "CommYawLgt.a", "TransmissionLgt.a", "ARMMrgtLgt.a", "EngOilLgt.a", "XmsnOilLgt.a", "EngInltLgt.a", "RADARLgt.a" };

    private bool[] LampsShown() => Lamps.Select(name => Element<Label>(name).Visible).ToArray();

    private void Battery(double on)
    {
        AcfSystemsData.data.Battery1PowerOn = on;
        AcfSystemsData.write();
        Tick("timer1"); // the lamps use the previous tick's battery state
    }

    [Fact]
    public void StartsInDemoMode()
    {
        InstrumentForm panel = new InstrumentForm();
        // Before Show the constructor's own ini name is still set.
        Assert.EndsWith("InstrumentPanelArray.ini", ApplicationSettings.iniPathInstrument);
        Show(panel);
        Assert.True(((Timer)Field(panel, "timer1")).Enabled);
        // Item 5 is the close item used in CloseMenuItemClosesThePanel.
        Assert.True(Widget.ContextMenuStrip.Items[5].Available);
    }

    [Fact]
    public void StartsInLauncherModeAndReadsTheBlocks()
    {
        Show(new InstrumentForm()); // creates the blocks in this test's folder
        // The launched panel should consume this press and clear it in the block.
        ButtonData.data.ButtonPressed = "ILLUMINATION_TEST";
        ButtonData.write();
        using (var panel = Launch("InstrumentPanel.exe", "Panel"))
        {
            // Polls up to 100 times at 100 ms, about ten seconds, until the child has cleared the
            // press.
            for (int i = 0; i < 100 && ButtonData.data.ButtonPressed != ""; i++)
            {
                System.Threading.Thread.Sleep(100);
                ButtonData.getButtonPress();
            }
            // The child must still be running rather than have failed at startup.
            Assert.False(panel.HasExited);
            panel.Kill();
        }
        Assert.Equal("", ButtonData.data.ButtonPressed);
    }

    [Fact]
    public void LampIsHiddenOnlyFromOneToBelowTwoWithBatteryPower()
    {
        Show(new InstrumentForm());
        AnnunciatorData.data.CWL1 = 0.99;
        AnnunciatorData.data.CWL2 = 1;
        AnnunciatorData.data.CWL3 = 1.99;
        AnnunciatorData.data.CWL4 = 2;
        AnnunciatorData.write();
        Battery(1);
        Tick("timer1");
        // CWL 0.99 and 2 show and 1 and 1.99 hide, so a lamp is hidden when 1 <= value < 2.
        Assert.Equal(new[] { true, false, false, true }, LampsShown().Take(4));
        Assert.All(LampsShown().Skip(4), Assert.True);

        // Without battery power every lamp is shown, whatever its CWL.
        Battery(0);
        Tick("timer1");
        Assert.All(LampsShown(), Assert.True);
    }

    [Fact]
    public void LampTestFromClickAndFromButtonEndsWithTimer3()
    {
        Show(new InstrumentForm());
        Battery(1);
        // Pressing the panel starts the lamp test, which hides every lamp at once.
        Press("Form1.a");
        Assert.All(LampsShown(), Assert.False);
        // A timer1 tick does not end the test.
        Tick("timer1");
        Assert.All(LampsShown(), Assert.False);
        Tick("timer3");
        Assert.All(LampsShown(), Assert.True);

        // The same test starts from the ILLUMINATION_TEST press in the block on the next timer1
        // tick.
        ButtonData.data.ButtonPressed = "ILLUMINATION_TEST";
        ButtonData.write();
        Tick("timer1");
        Assert.All(LampsShown(), Assert.False);
    }

    [Fact]
    public void ButtonPressIsConsumedOnceAndOthersAreLeft()
    {
        Show(new InstrumentForm());
        ButtonData.data.ButtonPressed = "ILLUMINATION_TEST";
        ButtonData.write();
        Tick("timer1");
        // Reads the block back to see what the form left in it.
        ButtonData.read();
        Assert.Equal("", ButtonData.data.ButtonPressed);

        // A press meant for another program stays in the block for it.
        ButtonData.data.ButtonPressed = "Left";
        ButtonData.write();
        Tick("timer1");
        ButtonData.read();
        Assert.Equal("Left", ButtonData.data.ButtonPressed);
    }

    [Fact]
    public void LightingGroupsFollowDarkness()
    {
        Show(new InstrumentForm());
        // Night mode together with darkness switches to the night group.
        InstrumentSettings.enableNightMode = true;
        EnviroData.data.IsDark = 1;
        EnviroData.write();
        Tick("timer1");
        Assert.True(Element<Group>("NightGroup").Visible);
        Assert.False(Element<Group>("DayGroup").Visible);

        // Lighting N keeps the day group even in the dark.
        InstrumentSettings.instrumentLighting = "N";
        Tick("timer1");
        Assert.True(Element<Group>("DayGroup").Visible);
    }

    [Fact]
    public void WheelAndKeysResizeAndResetSizeRestores()
    {
        Show(new InstrumentForm());
        Wheel(120);
        // Together the notch and the plus key give 1.015, which is also stored in the ini and sets
        // the form width.
        Call(Widget, "OnKeyDown", new KeyEventArgs(Keys.Add));
        Assert.Equal(1.015, Widget.ZoomScale, 6);
        Assert.Equal(1.015, double.Parse(Ini("formScale", "scaleVal")), 6);
        Assert.Equal(268, form.Width);

        // Item 3 resets the size to zoom 1.
        Menu(3);
        Assert.Equal(1, Widget.ZoomScale);
    }

    [Fact]
    public void LockIsStoredAndBlocksWheelAndResetSize()
    {
        Show(new InstrumentForm());
        // Item 0 toggles the lock, stored as True.
        Menu(0);
        Assert.Equal("True", Ini("formScaleLocation", "lockFlag"));
        Wheel(120);
        Assert.Equal(1, Widget.ZoomScale);
        Assert.False(Widget.ContextMenuStrip.Items[3].Enabled);
        // A locked panel refuses the drag, which shows as the No cursor instead of Hand.
        Press("FuelLgt.a");
        Assert.Equal(Cursors.No, Cursor.Current);
    }

    [Fact]
    public void BezelChoiceIsStoredAndClearedToDefault()
    {
        Show(new InstrumentForm());
        Assert.True(Element<Group>("Bezel").Visible);
        Menu(1);
        Assert.Equal("False", Ini("showBezel", "ShowBezel"));
        Assert.False(Element<Group>("Bezel").Visible);

        // Turning the bezel back on removes the section rather than writing True, so the default
        // applies.
        Menu(1);
        Assert.DoesNotContain("showBezel", System.IO.File.ReadAllText(ApplicationSettings.iniPathInstrument));
        Assert.True(Element<Group>("Bezel").Visible);
    }

    [Fact]
    public void PositionScaleAndLockAreRestoredAtNextStart()
    {
        Show(new InstrumentForm());
        form.Location = new System.Drawing.Point(40, 50);
        Wheel(240);
        Menu(0);
        // Raised before disposing because the position is saved on deactivation, as the restored
        // location shows.
        Call(form, "OnDeactivate", EventArgs.Empty);
        form.Dispose();

        // A new form reads the same ini back: the location, the 1.015 zoom from the 240 wheel and
        // the checked lock item.
        Show(new InstrumentForm());
        Assert.Equal(new System.Drawing.Point(40, 50), form.Location);
        Assert.Equal(1.015, Widget.ZoomScale, 6);
        Assert.True(((ToolStripMenuItem)Widget.ContextMenuStrip.Items[0]).Checked);
    }

    [Fact]
    public void LeftPressOnUnlockedPanelStartsTheDrag()
    {
        Show(new InstrumentForm());
        Press("FuelLgt.a");
        Assert.Equal(Cursors.Hand, Cursor.Current);
    }

    [Fact]
    public void CloseMenuItemClosesThePanel()
    {
        Show(new InstrumentForm());
        Menu(5);
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void UnlicensedPanelIsHiddenAfterTenMinutes()
    {
        Show(new InstrumentForm());
        // Runs the ten-minute timer of the unlicensed panel, after which the widget is hidden.
        NagTick();
        Assert.False(Widget.Visible);
    }
}
