/*
 * Gives each instrument test an isolated setup: a new temporary folder that both the shared blocks
 * (through MEMORY_MAP_DIR) and the ini file point to, and a loopback UDP socket whose port takes
 * the interface program's place, so commands the forms send can be read back. Test parallelization
 * is off for the assembly because these statics, the environment variable and the blocks belong to
 * the whole process. Derived tests call Show first. The helpers then drive the form by reflection,
 * calling protected handlers such as OnTick and OnMouseDown directly, so nothing waits on real
 * timers or input.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using PerpetuumSoft.Instrumentation.Windows.Forms;
using Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets its own folder for the ini file and the shared blocks, and a UDP socket of this
/// machine in the interface program's place.
/// </summary>
public abstract class InstrumentTest : IDisposable
{
    /// <summary>
    /// Reaches private fields and non-public handlers such as OnTick, which the helpers call
    /// directly.
    /// </summary>
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    /// <summary>
    /// A GUID per instance keeps each test's folder apart; the field initializer creates it before
    /// the constructor exports it.
    /// </summary>
    protected readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "instrument-tests", Guid.NewGuid().ToString("N"))).FullName;
    /// <summary>
    /// Port 0 lets the system pick a free loopback port.
    /// </summary>
    protected readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
    protected Form form;

    protected InstrumentTest()
    {
        Environment.SetEnvironmentVariable("MEMORY_MAP_DIR", folder);
        InstrumentConnection.port = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
        // Received throws a SocketException after five seconds rather than blocking forever when
        // nothing is sent.
        udp.Client.ReceiveTimeout = 5000;
        // Statics outlive a test, so values changed by earlier tests are put back here.
        InstrumentSettings.instrumentLighting = "D";
        InstrumentSettings.enableNightMode = false;
    }

    protected IndicatorWidget Widget => (IndicatorWidget)form.Controls[0];

    protected T Show<T>(T instrument) where T : Form
    {
        // Replaces the ini path the form's constructor chose, so settings land in this test's
        // folder.
        ApplicationSettings.iniPathInstrument = Path.Combine(folder, "instrument.ini");
        form = instrument;
        form.Show();
        return instrument;
    }

    protected T Element<T>(string name) where T : class => Widget.Instrument.GetObject(name) as T;

    protected static object Field(object target, string name) => target.GetType().GetField(name, Members).GetValue(target);

    protected static object Call(object target, string name, params object[] args) => target.GetType().GetMethod(name, Members).Invoke(target, args);

    protected void Tick(string timer, int times = 1)
    {
        // OnTick raises the Tick handlers synchronously, whether or not the timer is enabled.
        for (int i = 0; i < times; i++)
            Call(Field(form, timer), "OnTick", EventArgs.Empty);
    }

    protected void Press(int x, int y, MouseButtons button = MouseButtons.Left)
    {
        Call(Widget, "OnMouseDown", new MouseEventArgs(button, 1, x, y, 0));
    }

    /// <summary>A left press on the middle of the element, at the widget's zoom.</summary>
    protected void Press(string name)
    {
        var bounds = Widget.Instrument.GetObject(name).Bounds;
        // Element bounds are unscaled, so the centre is multiplied by the zoom: X 100 and width 40
        // at zoom 1.5 give pixel 180.
        Press((int)((bounds.X + bounds.Width / 2) * Widget.ZoomScale), (int)((bounds.Y + bounds.Height / 2) * Widget.ZoomScale));
    }

    /// <summary>
    /// 120 is one standard wheel notch.
    /// </summary>
    protected void Wheel(int delta) => Call(Widget, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, delta));

    protected void Menu(int item) => ((ToolStripMenuItem)Widget.ContextMenuStrip.Items[item]).PerformClick();

    protected static string Ini(string section, string key) => IniFiles.ReadInstrumentIni(section, key);

    protected string Received()
    {
        IPEndPoint from = null;
        return Encoding.ASCII.GetString(udp.Receive(ref from));
    }

    /// <summary>Runs the timer that hides an unlicensed instrument, after checking its 10 minutes.</summary>
    protected void NagTick()
    {
        Type x11 = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
        // Mono's X11 backend keeps timers in an unattached list and in each thread's message
        // queue; both are copied into one list so none of them is changed.
        ArrayList timers = new ArrayList((ArrayList)x11.GetField("unattached_timer_list", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
        foreach (object queue in ((Hashtable)x11.GetField("MessageQueues", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Values)
            timers.AddRange((ArrayList)Field(queue, "timer_list"));
        // Single fails the test unless exactly one 600000 ms timer has its handler on this form.
        Timer nag = timers.Cast<Timer>().Single(timer => timer.Interval == 600000 && ((Delegate)Field(timer, "Tick")).Target == form);
        Call(nag, "OnTick", EventArgs.Empty);
    }

    /// <summary>Starts the program as a launcher does: twelve arguments, blocks in this test's folder.</summary>
    protected Process Launch(string exe, string panelName)
    {
        // Shell execution is off so the environment and working directory apply; MEMORY_MAP_DIR is
        // inherited, so the child opens this test's blocks.
        ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + " " + panelName + " 1 127.0.0.1 " + ((IPEndPoint)udp.Client.LocalEndPoint).Port + " false true D false 50 - -") { UseShellExecute = false, WorkingDirectory = folder };
        // Makes Mono match file paths regardless of case and slash direction.
        start.EnvironmentVariables["MONO_IOMAP"] = "all";
        return Process.Start(start);
    }

    public void Dispose()
    {
        // Tests that close the form leave it disposed already.
        if (form != null && !form.IsDisposed)
            form.Dispose();
        udp.Close();
    }
}
