/*
 * Tests the torque gauge form. Engine values from the shared block go through a spline to the
 * needle, bug and LED sliders; tmr reads the blocks and tmr2 moves the needle in steps. Button
 * presses and knob turns either go out over UDP to the interface or move the bug, depending on the
 * simulator named in the misc block. The menus cover the settings dialog, lock, bezel, size and
 * close.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MemoryMap;
using PerpetuumSoft.Instrumentation.Model;
using Utility;
using Xunit;

/// <summary>Program 2, the torque gauge (MainForm).</summary>
public class TorqueGaugeTests : InstrumentTest
{
    /// <summary>
    /// The three sliders the gauge drives from the engine block.
    /// </summary>
    private Slider Needle => Element<Slider>(InstrumentObjectNames.HDG_SLIDER);
    private Slider Bug => Element<Slider>(InstrumentObjectNames.HSI_SLIDER);
    private Slider Led => Element<Slider>(InstrumentObjectNames.LED_SLIDER);

    /// <summary>Shows the gauge with the simulator and battery given, and reads them in.</summary>
    private MainForm ShowGauge(string simulator = InstrumentSettings.SIMULATOR_A320, double battery = 1)
    {
        MainForm gauge = Show(new MainForm());
        MiscData.data.Simulator = simulator;
        MiscData.write();
        AcfSystemsData.data.Battery1PowerOn = battery;
        AcfSystemsData.write();
        // One tmr tick reads the simulator and battery in before the test goes on.
        Tick("tmr");
        return gauge;
    }

    private void Engine(double torque, double bug = 0, double led = 0)
    {
        EngineData.data.Torque1 = torque;
        EngineData.data.TorqueBug1 = bug;
        EngineData.data.TorqueLed1 = led;
        EngineData.write();
        // tmr takes in the new values; the needle moves on tmr2 ticks.
        Tick("tmr");
    }

    private void PressButton(string button)
    {
        ButtonData.data.ButtonPressed = button;
        ButtonData.write();
        ButtonData.data.ButtonPressed = ""; // the press is in the shared block only, as the interface leaves it
        Tick("tmr");
    }

    /// <summary>A left press on the gauge's own slider at the given value of its 0..6 range.</summary>
    private void TurnKnob(double value)
    {
        var bounds = Widget.Instrument.GetObject(InstrumentObjectNames.HDG_MODE_SLIDER).Bounds;
        // The range 0..6 maps linearly over the slider's width at zoom 1: value 4 on a slider at X
        // 0 with width 60 presses pixel 40.
        Press((int)Math.Round(bounds.X + bounds.Width * value / 6), (int)(bounds.Y + bounds.Height / 2));
    }

    [Fact]
    public void StartsInDemoMode()
    {
        MainForm gauge = new MainForm();
        Assert.EndsWith(InstrumentSettings.DEFAULT_INSTRUMENT_NUMBER_INI, ApplicationSettings.iniPathInstrument);
        Show(gauge);
        Assert.True(((Timer)Field(gauge, "tmr")).Enabled);
        // Without an ini value the scale maximum is 110.
        Assert.Equal(110, Element<Scale>(InstrumentObjectNames.DIV_SCALE).Maximum);
    }

    [Fact]
    public void StartsInLauncherModeAndSendsToTheGivenInterface()
    {
        ShowGauge(); // creates the blocks in this test's folder
        ButtonData.data.ButtonPressed = "Left";
        ButtonData.write();
        // The child gets this socket's port on its command line and forwards the press there.
        using (var gauge = Launch("TorqueGauge.exe", "Torque"))
        {
            Assert.Equal("Left", Received());
            gauge.Kill();
        }
    }

    [Fact]
    public void NeedleGlidesToTheSplineValueWhilePoweredAndToZeroWithout()
    {
        ShowGauge();
        // 0.2530 is the table point for 20.
        Engine(0.2530);
        // The needle glides 2 per tmr2 tick: 10 after five ticks, 20 after ten.
        Tick("tmr2", 5);
        Assert.Equal(10, Needle.Value, 6);
        Tick("tmr2", 5);
        Assert.Equal(20, Needle.Value, 6);

        // With the battery off the target becomes 0, and the needle returns within ten ticks.
        AcfSystemsData.data.Battery1PowerOn = 0;
        AcfSystemsData.write();
        Tick("tmr");
        Tick("tmr2", 10);
        Assert.Equal(0, Needle.Value, 6);
    }

    [Fact]
    public void BugFollowsItsOwnSpline()
    {
        ShowGauge();
        // Bug input 0.5010 maps straight to 55 on the tmr tick, with no glide.
        Engine(0, 0.5010);
        Assert.Equal(55, Bug.Value);
    }

    [Fact]
    public void LedFollowsSimulatorOnA320ElseNeedleAboveBug()
    {
        ShowGauge();
        // On A320 the LED takes the block's value.
        Engine(0, 0, 1);
        Assert.Equal(1, Led.Value);

        // On another simulator the LED comes from the needle and the bug rather than from the
        // block's LED.
        ShowGauge("B737");
        Engine(0.5);
        Tick("tmr2");
        Assert.Equal(1, Led.Value);
        Bug.Value = 1;
        Tick("tmr2");
        Assert.Equal(0, Led.Value);
    }

    [Fact]
    public void BugButtonsSendOnA320AndMoveTheBugElsewhere()
    {
        ShowGauge();
        // On A320 the press goes to the interface and is cleared from the block.
        PressButton("Left");
        Assert.Equal("Left", Received());
        ButtonData.read();
        Assert.Equal("", ButtonData.data.ButtonPressed);

        ShowGauge("B737");
        // Elsewhere Right moves the bug one step, from 0 to 1.
        PressButton("Right");
        Assert.Equal(1, Bug.Value);
        // A press the gauge does not handle stays in the block.
        PressButton("ILLUMINATION_TEST");
        ButtonData.read();
        Assert.Equal("ILLUMINATION_TEST", ButtonData.data.ButtonPressed);
    }

    [Fact]
    public void ClickOnTorqueSliderSendsTheSwitchCommand()
    {
        ShowGauge();
        Press(InstrumentObjectNames.HDG_SLIDER);
        // The command is the SWITCH prefix followed by SWITCH_MParH_ON, sent as one datagram.
        Assert.Equal(InstrumentSettings.SWITCH + InstrumentSettings.SWITCH_MParH_ON, Received());
    }

    [Fact]
    public void ClickOnMiniJointEnlargesItAndFreesTheBug()
    {
        ShowGauge();
        // This pixel falls on the mini joint; the press enlarges it and detaches the bug from the
        // engine block, so the later bug value is ignored.
        Press(130, 190);
        Assert.Equal(113.75, Element<Joint>(InstrumentObjectNames.MINI_HEADING_JOINT).Radius, 6);
        double bug = Bug.Value;
        Engine(0, 0.5010);
        Assert.Equal(bug, Bug.Value);
    }

    [Fact]
    public void TurningTheKnobSendsBugCommands()
    {
        ShowGauge();
        // Moving the knob up sends Right and moving it down sends Left, one datagram per press.
        TurnKnob(4);
        Assert.Equal(4, Widget.Value, 1);
        Assert.Equal("Right", Received());
        TurnKnob(2);
        Assert.Equal("Left", Received());
    }

    [Fact]
    public void KnobDirectionCountsAWrapPastTheScaleEnds()
    {
        // Written before Show so the gauge loads it.
        File.WriteAllText(Path.Combine(folder, "instrument.ini"), "[DivScaleSettings]\nMaxScale=6\n");
        ShowGauge("B737");
        TurnKnob(6); // from 0 straight to the top: backward past the wrap
        Assert.Equal(-1, Bug.Value);
        TurnKnob(0); // from the top to 0: forward past the wrap
        Assert.Equal(0, Bug.Value);
        // Each press moves the bug one step however far the knob jumps, so 0 to 2 adds 1.
        TurnKnob(2);
        Assert.Equal(1, Bug.Value);
        // A press at the same value moves nothing.
        TurnKnob(2);
        Assert.Equal(1, Bug.Value);
    }

    [Fact]
    public void NightOverlayFollowsLighting()
    {
        ShowGauge();
        InstrumentSettings.enableNightMode = true;
        // Single lighting in the dark shows the grey night group, and Double shows the green one.
        InstrumentSettings.instrumentLighting = "Single";
        EnviroData.data.IsDark = 1;
        EnviroData.write();
        Tick("tmr");
        Assert.True(Element<Group>(InstrumentObjectNames.GRP_NIGHT_GREY).Visible);
        InstrumentSettings.instrumentLighting = "Double";
        Tick("tmr");
        Assert.True(Element<Group>(InstrumentObjectNames.GRP_NIGHT_GREEN).Visible);
    }

    [Theory]
    [InlineData(true, "90")]
    [InlineData(false, null)]
    public void SettingsDialogStoresScaleMaximumOnOkOnly(bool ok, string stored)
    {
        ShowGauge();
        // Menu(0) shows the dialog modally and returns only after it closes, so a timer set up
        // beforehand answers it from inside the dialog's message loop.
        Timer answer = new Timer { Interval = 100, Enabled = true };
        answer.Tick += delegate
        {
            SettingsDialog dialog = Application.OpenForms.OfType<SettingsDialog>().FirstOrDefault();
            if (dialog == null)
                return;
            // Stopped first so the handler acts once.
            answer.Stop();
            ((NumericUpDown)Field(dialog, "maxScaleUpDown")).Value = 90;
            ((Button)Field(dialog, ok ? "okButton" : "cancelButton")).PerformClick();
        };
        Menu(0);
        // OK stores 90 and applies it; Cancel stores nothing and keeps 110.
        Assert.Equal(stored, Ini(InstrumentSettings.SECTION_DIV_SCALE_SETTINGS, InstrumentSettings.MAX_SCALE));
        Assert.Equal(ok ? 90 : 110, Element<Scale>(InstrumentObjectNames.DIV_SCALE).Maximum);
    }

    [Fact]
    public void ResizeLockBezelAndPositionAsOnThePanel()
    {
        ShowGauge();
        Wheel(120);
        // On the gauge one 120 notch adds 0.0075.
        Assert.Equal(1.0075, Widget.ZoomScale, 6);
        // The gauge's menu order is 0 settings, 1 lock, 2 bezel, 4 reset size and 6 close; with
        // the lock on, the second notch is ignored.
        Menu(1);
        Wheel(120);
        Assert.Equal(1.0075, Widget.ZoomScale, 6);
        Menu(2);
        Assert.False(Element<Group>(InstrumentObjectNames.BEZEL_GROUP).Visible);
        form.Location = new System.Drawing.Point(30, 20);
        // Saves the location before the form is closed.
        Call(form, "OnDeactivate", EventArgs.Empty);
        Menu(4);
        Assert.Equal(1, Widget.ZoomScale);
        Menu(6);
        Assert.True(form.IsDisposed);

        // A new gauge restores the position, the stored 1.0075 zoom, the lock and the hidden
        // bezel.
        ShowGauge();
        Assert.Equal(new System.Drawing.Point(30, 20), form.Location);
        Assert.Equal(1.0075, Widget.ZoomScale, 6);
        Assert.Equal("True", Ini(InstrumentSettings.SECTION_GENERAL_SETTINGS, InstrumentSettings.LOCK_INSTRUMENT));
        Assert.False(Element<Group>(InstrumentObjectNames.BEZEL_GROUP).Visible);
        // The gauge is locked, so a press gives the No cursor rather than a drag.
        Press(5, 5);
        Assert.Equal(Cursors.No, Cursor.Current);
    }

    [Fact]
    public void UnlicensedGaugeIsHiddenAfterTenMinutes()
    {
        ShowGauge();
        // Runs the ten-minute timer, after which the unlicensed gauge is hidden.
        NagTick();
        Assert.False(Widget.Visible);
    }
}
